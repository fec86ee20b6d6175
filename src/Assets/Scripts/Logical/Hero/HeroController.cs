/*
 * Moves a Spine-animated hero rightward each frame and starts a random attack on track 1 when any
 * monster transform is within 2.5 units on x. Spine start, end and event callbacks reset the walk
 * speed multiplier, play sounds and broadcast HeroAtk messages. Hero, fight and movement state are
 * shared through GlobalManager. Two tutorial pauses hold the hero on "loading" until
 * MainUIGuideOver or FightBossGuideOver is called. restPos places the hero off-screen left of the
 * camera and turns off camera and background following until the hero passes the camera's x.
 */
using UnityEngine;
using System.Collections;
using Spine;
using System;
using System.Collections.Generic;

public class HeroController : MonoBehaviour
{
    /// <summary>
    /// Base units per second; heroSpeed is always this times the multiplier given to changeSpeed,
    /// e.g. 0.2 gives 0.4.
    /// </summary>
    private const float basicHeroSpeed = 2.0f;
    /// <summary>
    /// Only the first Awake assigns this; later instances leave it unchanged.
    /// </summary>
    public static HeroController Instance;
    private Spine.Unity.SkeletonAnimation heroAnimation;
    private float iTime = 100.0f;
    private float curTime;
    private List<MonsterController> targetEnemy = new List<MonsterController>();
    private GameObject Bg;
    private TrackEntry currentEntry;
    /// <summary>
    /// Cleared by restPos and set again in Update once the hero's x passes the camera's x; while
    /// false, Update disables camera and background following every frame.
    /// </summary>
    private bool isCameraFollow = true;
    public float Speed
    {
        get { return heroSpeed; }
    }
    private float heroSpeed = 1.0f;

    private Vector3 _targetPos;
    private Camera _uiCamera;
    private Transform myTransform;
    private Vector3 heroPos;
    public Vector3 currentPos
    {
        get { return currentHeroPos; }
    }

    private Vector3 currentHeroPos;

    private BgController _bgController;
    private RoundModule roundModule;
    /// <summary>
    /// Where restPos put the hero when it armed the boss guide; Update halts the hero 4 units to
    /// the right of it.
    /// </summary>
    Vector3 bossGuideHeroPos;
    public bool guideFightBoss = false;
    /// <summary>
    /// Once set, the main UI guide pause never triggers again for this instance.
    /// </summary>
    bool guideMainUICanMove = false;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // Spawn point; the main UI guide halts the hero at x >= -4, four units to the right.
        heroPos = new Vector3(-8, -2, 1);
        currentHeroPos = new Vector3(-8, -2, -1);//世界坐标
        myTransform = transform;
        myTransform.position = heroPos;
        myTransform.rotation = Quaternion.identity;
        heroAnimation = transform.GetComponent<Spine.Unity.SkeletonAnimation>();
    }
    /// <summary>
    /// Replaced in Start by MonsterModule's MonsterTran list, which CheckMonsterPos scans.
    /// </summary>
    List<Transform> monsterTran = new List<Transform>();
    /// <summary>
    /// Compared against horizontal distance only; y and z are ignored.
    /// </summary>
    float attackDistance = 2.5f;
    // Use this for initialization
    void Start()
    {
        GlobalManager.currentHeroState = HeroState.Run;
        heroSpeed = basicHeroSpeed;
        currentEntry = heroAnimation.state.SetAnimation(0, "run2", true);
        heroAnimation.state.Event += HandleEvent;
        monsterTran = ModuleManager.Instance.GetModule<MonsterModule>().MonsterTran;
        heroAnimation.state.Start += onAttackStart;
        heroAnimation.state.End += EndAnimation;
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.OnReincarn.ToString(),OnReincarn);
        roundModule = ModuleManager.Instance.GetModule<RoundModule>();
    }
    private void OnReincarn(Notification notify)
    {
        heroAnimation.Skeleton.SetSlotsToSetupPose();
    }

    bool hookBgMove = true;
    void Update()
    {
        // Monsters are only checked while running, so an attack in progress is not restarted every
        // frame.
        if (GlobalManager.currentHeroState == HeroState.Run)
        {
            CheckMonsterPos();
        }

        // Retried every frame until an object with this tag exists.
        if (Bg == null)
            Bg = GameObject.FindGameObjectWithTag("BackGroundCamera");

        if (Bg != null && _bgController == null)
        {
            _bgController = Bg.GetComponent<BgController>();
        }
        currentHeroPos = myTransform.position;
        // Main UI guide pause at point 1: once the hero has walked 4 units from spawn, the early
        // return skips movement and camera handling until MainUIGuideOver sets guideMainUICanMove.
        if (!guideMainUICanMove && roundModule.CurrentPoint_Id == 1 && Singleton<UserData>.Instance.NeedMainUIGuide && currentHeroPos.x >= heroPos.x+4)
        {
            // The name check keeps "loading" from restarting every frame; starting it also sets
            // the speed multiplier to 0 in onAttackStart.
            if ( heroAnimation.state.GetCurrent(0).animation.name != "loading")
            {
                heroAnimation.state.SetAnimation(0, "loading",true);
            }
            GlobalManager.CanMonsterMove = false;
            return;
        }
        // Boss guide pause at point 5, armed by restPos; FightBossGuideOver clears guideFightBoss
        // to release it.
        if (guideFightBoss && roundModule.CurrentPoint_Id == 5 && Singleton<UserData>.Instance.NeedFightBossGuide && currentHeroPos.x >= bossGuideHeroPos.x+4)
        {
            if (heroAnimation.state.GetCurrent(0).animation.name != "loading")
            {
                heroAnimation.state.SetAnimation(0, "loading", true);
            }
            GlobalManager.CanMonsterMove = false;
            return;
        }
        if (GlobalManager.CanMonsterMove)
        {
            // Moves heroSpeed world units per second along +x.
            myTransform.Translate(Vector3.right * Time.deltaTime * heroSpeed, Space.World);
        }
        // 主角与摄像机距离为负表示应该移动spine
        float distance = Camera.main.transform.position.x - myTransform.position.x;
        // restPos puts the hero 8 units left of the camera; once the hero walks past the camera's
        // x, following resumes.
        if (distance < 0)
        {
            Camera.main.GetComponent<CameraFllow>().enabled = true;
            if (Bg != null)
            {
                BgController tempController = Bg.GetComponent<BgController>();

                if (tempController != null)
                    tempController.enabled = true;
            }
            isCameraFollow = true;
        }

        if (!isCameraFollow)
        {
            Camera.main.GetComponent<CameraFllow>().enabled = false;
            if (Bg != null)
            {
                BgController tempController = Bg.GetComponent<BgController>();

                if (tempController != null)
                    tempController.enabled = false;
            }
        }
    }
    /// <summary>
    /// Ends the first guide pause and starts waiting for enough gold to show the skill guide.
    /// </summary>
    public void MainUIGuideOver()
    {
        heroAnimation.state.SetAnimation(0, "run2", true);
        GlobalManager.CanMonsterMove = true;
        guideMainUICanMove = true;
        StartCoroutine(guideShowSkill());
    }

    /// <summary>
    /// Waits one frame, then polls each frame until HeroGold reaches the initiative skill's
    /// BasicCoin; the panel opens only if the guide is still needed and no other guide is active.
    /// </summary>
    IEnumerator guideShowSkill()
    {
        yield return null;
        HeroModule hm = ModuleManager.Instance.GetModule<HeroModule>();
        SkillModule sm = ModuleManager.Instance.GetModule<SkillModule>();
        while (hm.HeroGold < sm.InitiativeSkill.BasicCoin)
        {
            yield return null;
        }
        if (Singleton<UserData>.Instance.NeedMainUIGuide && !Game.Instance.IsGuideState)
        {
            GlobalManager.CanMonsterMove = false;
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_skill, typeof(GuideSkill));
            Game.Instance.IsGuideState = true;
        }
    }

    public void FightBossGuideOver()
    {
        heroAnimation.state.SetAnimation(0,"run2",true);
        GlobalManager.CanMonsterMove = true;
        guideFightBoss = false;
        // Lets RoundModule start its fight timer now that the boss guide is finished.
        roundModule.canFightTimeBegin = true;
    }

    void CheckMonsterPos()
    {
        // No attacks are started while the fight state is StartBoss or Idle.
        if (GlobalManager.currentFightState == FightState.StartBoss ||
            GlobalManager.currentFightState == FightState.Idle)
        {
            return;
        }
        if (monsterTran != null && monsterTran.Count != 0)
        {

            for (int i = 0; i < monsterTran.Count; i++)
            {
                Transform monster_transform = monsterTran[i];

                if (monster_transform != null)
                {
                    // The first monster in list order within range triggers the attack and the
                    // break ends the scan; null entries are skipped.
                    if (Mathf.Abs(monster_transform.transform.position.x - myTransform.position.x) < attackDistance)
                    {
                        // Until EndAnimation sets Run again, Update stops calling CheckMonsterPos.
                        GlobalManager.currentHeroState = HeroState.Atk;
                        RandomPlayAnimation();
                        break;
                    }
                }
            }
        }
    }

    void RandomPlayAnimation()
    {
        // The int overload excludes the upper bound, so this yields 1 to 5. GetAnimationName maps
        // that to indexes 0 to 4 of AnimationNameList.
        int number = UnityEngine.Random.Range(1, 6);

        string animationName = GetAnimationName(number);

        if (animationName != null && animationName != string.Empty)
        {
            // Track 1 without looping, layered over the run loop on track 0.
            playAnimation(1, animationName, false);
        }
    }

    public void addAttackEnemy(MonsterController enemy, int currentAT)
    {
    }

    private string GetAnimationName(int current)
    {
        // Values below 1 give null, which RandomPlayAnimation treats as no animation.
        if (current >= 1)
        {
            return ModuleManager.Instance.GetModule<HeroModule>().AnimationNameList[current - 1];
        }

        return null;
    }

    public void removeAttackEnemy(MonsterController enemy)
    {

        if (targetEnemy.Contains(enemy))
            targetEnemy.Remove(enemy);
    }

    //动态改变速度方法
    public void changeSpeed(float speed)
    {
        // Example: changeSpeed(2.0f) gives 4 units per second, and changeSpeed(0) stops the hero.
        heroSpeed = basicHeroSpeed*speed;
    }

    //改变spine动画播放速度
    public void ChangeHeroAnimationSpeed(float animationSpeed)
    {
        // Scales the playback rate of every track at once.
        heroAnimation.timeScale = animationSpeed;
    }

    /// <summary>
    /// Runs when any track entry ends. Atk or Idle goes back to Run so monster checks resume. The
    /// walk multiplier returns to 1 only when nothing is queued after the ending entry.
    /// </summary>
    private void EndAnimation(Spine.AnimationState state, int trackIndex)
    {
        heroAnimation.Skeleton.SetSlotsToSetupPose();
        if (GlobalManager.currentHeroState == HeroState.Atk)
        {
            GlobalManager.currentHeroState = HeroState.Run;
        }

        if(GlobalManager.currentHeroState == HeroState.Idle)
        {
            GlobalManager.currentHeroState = HeroState.Run;
        }

        if (state.GetCurrent(trackIndex).next == null)
        {
            changeSpeed(1.0f);
        }
    }

    public void CompleteAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
    }

    public void playAnimation(int index, string animationName, bool loop)
    {
        // Resets slots first so attachments keyed by the previous animation do not linger.
        heroAnimation.Skeleton.SetSlotsToSetupPose();
        currentEntry = heroAnimation.state.SetAnimation(index, animationName, loop);
     }

    /// <summary>
    /// Runs for every animation start on any track. Attack animations from AnimationNameList play
    /// one of four shouts. "attack-tuci" runs a dash, "lose" and "loading" stop the hero, and any
    /// other animation, run2 included, sets the multiplier to 0.2.
    /// </summary>
    public void onAttackStart(Spine.AnimationState state, int trackIndex)
    {
        string[] hero_touch = new string[]
        {
            "ee",
            "ha",
            "ho",
            "ya"
        };

        if (ModuleManager.Instance.GetModule<HeroModule>().AnimationNameList.Contains(state.GetCurrent(trackIndex).animation.name))
            AudioManager.Instance.PlayAudioEffect(hero_touch[UnityEngine.Random.Range(0,4)], AudioEffectType.Role);

        if (state.GetCurrent(trackIndex).animation.name == "attack-tuci")
        {
            Game.Instance.StartCoroutine(tuci_Move(trackIndex));
        }

        else if (state.GetCurrent(trackIndex).animation.name == "lose")
        {
            changeSpeed(0);
        }
        else if (state.GetCurrent(trackIndex).animation.name == "loading")
        {
            changeSpeed(0);
        }
        else
        {
            changeSpeed(0.2f);
        }
        
    }

    /// <summary>
    /// After 0.1 s the hero dashes at double speed (4 units per second); tuci_Reset then ends the
    /// dash.
    /// </summary>
    IEnumerator tuci_Move(int index)
    {
        AudioManager.Instance.PlayAudioEffect("s43a_sword_punch");
        yield return new WaitForSeconds(0.1f);
        changeSpeed(2.0f);
        Game.Instance.StartCoroutine(tuci_Reset(index));
    }

    IEnumerator tuci_Reset(int index)
    {
        if(heroAnimation.state.GetCurrent(index) != null)
        {
            // Restores normal speed 0.6 s before the animation's duration, e.g. 0.4 s into the
            // dash for a 1.0 s clip. Nothing is waited for or restored if the track is empty.
            yield return new WaitForSeconds(heroAnimation.state.GetCurrent(index).animation.Duration - 0.6f);
            changeSpeed(1.0f);
        }
        
    }

    public void playAnimation(int index, string animationName, bool loop, Spine.AnimationState.CompleteDelegate e)
    {
        // Queued with delay 0 after whatever is on the track, unlike SetAnimation, which replaces
        // the current entry.
        TrackEntry entry = heroAnimation.state.AddAnimation(index, animationName, loop, 0);

        entry.Complete += e;
    }

    public void SetAnimation(int index, string animationName, bool loop, Spine.AnimationState.CompleteDelegate e)
    {
        TrackEntry entry = heroAnimation.state.SetAnimation(index, animationName, loop);
       
        entry.Complete += e;

        if (animationName == "win")
        {
            // This changes the Animation object the entry points to, not only this entry.
            entry.animation.Duration = 0.8f;
        }
    }

    public void SetAnimation(int index, string animationName, bool loop)
    {
        heroAnimation.state.SetAnimation(index, animationName, loop);
    }

    public void clearAnimation(int index)
    {
        heroAnimation.state.ClearTrack(index);
    }

    /// <summary>
    /// Clears every track and resets slots; with isAddDefault the run loop restarts on track 0.
    /// </summary>
    public void clearAllAnimation(bool isAddDefault)
    {
        heroAnimation.state.ClearTracks();
        heroAnimation.skeleton.SetSlotsToSetupPose();
        if (isAddDefault)
        {
            heroAnimation.state.SetAnimation(0, "run2", true);
        }
    }

    public void restPos()
    {
        // After a win, clears the victory animation and closes the reach-the-point panel before
        // repositioning.
        if (GlobalManager.currentHeroState == HeroState.Win)
        {
            clearAllAnimation(true);
            UIManager.Instance.CloseUI(EnumUIType.ui_reach_the_point);
        }

        GlobalManager.currentHeroState = HeroState.Run;
        // Camera and background stay frozen until Update sees the hero pass the camera.
        isCameraFollow = false;

        Vector3 currentCameraPos = Camera.main.transform.position;  //获取摄像机坐标
        // Example: with the camera at x 20, the hero goes to (12, -2, 1).
        Vector3 Pos = new Vector3(currentCameraPos.x - 8, -2, 1); //设置人物坐标（超出屏幕）
        myTransform.position = Pos; //人物赋值坐标
        myTransform.rotation = Quaternion.identity; //初始角度

        // Stops the hero; starting run2 next triggers onAttackStart, which sets the multiplier to
        // 0.2.
        changeSpeed(0);
        playAnimation(0, "run2", true);

        // Arms the boss guide pause, measured 4 units from this new position.
        if (ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id == 5 && Singleton<UserData>.Instance.NeedFightBossGuide)
        {
            bossGuideHeroPos = Pos;
            guideFightBoss = true;
        }

    }

    public void destroyHero()
    {
        // OnDestroy then removes the Event handler and the OnReincarn notification.
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        heroAnimation.state.Event -= HandleEvent;
        MessageController.Instance.RemoveNotification(MessageTypes.LocalMessageType.OnReincarn.ToString(), OnReincarn);
    }

    /// <summary>
    /// 清理技能特效
    /// </summary>
    public void ClearSkillEffect()
    {
        // Unity's Destroy takes effect at the end of the frame, so childCount and the indexes stay
        // stable during this loop.
        GameObject skill_buff = transform.FindChild("skill_buff").gameObject;
        int count = skill_buff.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Destroy(skill_buff.transform.GetChild(i).gameObject);
        }
    }

    // Event Handling
    void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {

        // Maps Spine animation event names to sounds. The *_shaguai events also send HeroAtk with
        // this controller and the event name; xiachuo_shaguai plays no sound.
        switch (e.Data.Name)
        {
            case "huidao":
                AudioManager.Instance.PlayAudioEffect("s32_huidao");
                break;
            case "cisha":
                AudioManager.Instance.PlayAudioEffect("s30_zhichuo");
                break;
            case "qitiao":
                AudioManager.Instance.PlayAudioEffect("s28_qitiao");
                break;
            case "xiachuo":
                AudioManager.Instance.PlayAudioEffect("s33_xiachuo");
                break;
            case "huidao_shaguai":
                MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.HeroAtk.ToString(), this, "huidao_shaguai");
                AudioManager.Instance.PlayAudioEffect("s32_huidao");
                break;
            case "cisha_shaguai":
                MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.HeroAtk.ToString(), this, "cisha_shaguai");
                AudioManager.Instance.PlayAudioEffect("s30_cisha");
                break;
            case "xiachuo_shaguai":
                MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.HeroAtk.ToString(), this, "xiachuo_shaguai");
                break;
        }
    }
}
