/*
 * Wraps this object's Spine SkeletonAnimation so other code can start, queue and clear animations
 * on numbered tracks. It loops "breath" on track 0 from Start and exposes the last awakened
 * instance through _instance.
 */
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

    public void PlayAnimation(int index, string animationName, bool loop)
    {
        // Resets slots to the setup pose so attachments left by an earlier animation do not
        // linger, then replaces the track's current animation.
        maidAnimation.Skeleton.SetSlotsToSetupPose();
        maidAnimation.state.SetAnimation(index, animationName, loop);
    }

    public void PlayAnimation(int index, string animationName, bool loop, int delay)
    {
        maidAnimation.state.AddAnimation(index,animationName,loop,delay);
    }

    public void PlayAnimation(int index, string animationName, bool loop, Spine.AnimationState.CompleteDelegate e)
    {
        // Queues the animation after the track's current entry with no delay, and e fires whenever
        // that new entry completes.
        TrackEntry entry = maidAnimation.state.AddAnimation(index,animationName,loop,0);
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
