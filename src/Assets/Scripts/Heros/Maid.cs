using UnityEngine;
using Spine.Unity;
using Spine;

public class Maid : MonoBehaviour {

    public static Maid _instance;
    SkeletonAnimation maidAnimation;
    TrackEntry CurrentEntry;
    void Awake()
    {
        _instance = this;
    }
	
	// Use this for initialization
	void Start () 
    {
        maidAnimation = transform.GetComponent<SkeletonAnimation>();
        PlayAnimation(0, "breath", true);
	}

    public void PlayAnimation(int index, string animationName, bool isTrue)
    {
        maidAnimation.Skeleton.SetSlotsToSetupPose();
        maidAnimation.state.SetAnimation(index, animationName, isTrue);
    }

    public void PlayAnimation(int index, string animationName, bool isTrue, int Timer)
    {
        maidAnimation.state.AddAnimation(index,animationName,isTrue,Timer);
    }

    public void PlayAnimation(int index, string animationName, bool isTrue, Spine.AnimationState.CompleteDelegate e)
    {
        TrackEntry entry = maidAnimation.state.AddAnimation(index,animationName,isTrue,0);
        entry.Complete += e;
    }

    public void ClearAnimation(int index)
    {
        maidAnimation.state.ClearTrack(index);
    }

    public void ClearAllAnimation()
    {
        maidAnimation.state.ClearTracks();
    }
}
