/*
 * Drives the boss-fight overlay. It shows a health bar and label that other code updates through
 * ChangeValue, and the boss name, prefix and element icon, read from the first child of the object
 * tagged MonsterFather. It also runs a countdown slider that starts only once RoundModule allows
 * it. OnLoad caches the child widgets, Start fills them, and Update runs the timer; when time runs
 * out the overlay closes itself and opens the failure screen. SetBossTime extends the fight, and
 * language changes re-run SetBossName until OnDestroy removes the listener.
 */
using UnityEngine;
using BigIntegerLibrary;

using TalkingDataGA;

public class UIBossLifeBar : BaseUI
{

    /// <summary>
    /// Countdown length in seconds and the denominator of the timer slider; Start copies it into
    /// currentTime, and only SetBossTime changes it afterwards.
    /// </summary>
    float allTime = 30.999f;
    float currentTime;          //当前时间
    int showNumber;

    private BigInteger monsterBlood = 0; //boss的总血量 

    UILabel blood_current;//现在的血量
    UILabel blood_total;//总的血量
    UILabel blood_name; //boss的名字
    UILabel bossPreName; //boss的前缀

    UILabel gardLabel;

    UISprite bossPropertyIcon;

    UISlider _BossbloodSlider; //boss血条的slider组件.
    UISlider timeSlider;//倒计时的slider.

    float _currentValue;

    float _increaseRate = 0.0002f; //tweenvalue的增长率.

    int bossTypeId;

    /*--------------------------*/
    //女仆 对boss属性具有伤害的标签 属性伤害那边用到

    GameObject maidPropertyHurt;

    RoundModule roundModule;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_boss_life_bar;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // Registered here and removed in OnDestroy, so the name labels follow language switches
        // only while the overlay exists.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), OnLanguageChanged);

        _BossbloodSlider = transform.FindChild("bossLifeBar").GetComponent<UISlider>();
        blood_current = transform.FindChild("bossLifeBar/bossCurrentBlood").GetComponent<UILabel>();
        blood_total = transform.FindChild("bossLifeBar/bossTotalBlood").GetComponent<UILabel>();
        blood_name = transform.FindChild("bossLifeBar/BossNameLabel").GetComponent<UILabel>();
        timeSlider = transform.FindChild("bossLifeBar/TimeSprite").GetComponent<UISlider>();

        maidPropertyHurt = transform.FindChild("bossType").gameObject;


        bossPreName = transform.FindChild("bossLifeBar/bossPrefixName").GetComponent<UILabel>();
        bossPropertyIcon = transform.FindChild("bossLifeBar/boossLabel").GetComponent<UISprite>();
        gardLabel = transform.FindChild("gardLabel").GetComponent<UILabel>();
        roundModule = ModuleManager.Instance.GetModule<RoundModule>();
        GlobalManager.currentFightState = FightState.FightingBoss;
    }
    void Start()
    {
        GameObject uiman = UIManager.Instance.GetUIObject(EnumUIType.ui_main);
        // Reparents the overlay under the main UI object when that object exists; otherwise it
        // stays where it was created.
        if (uiman != null)
            transform.parent = uiman.transform;

        // Normal stages take the total from RoundModule; every other transcript state takes it
        // from GuardModule.
        if (GlobalManager.currentTranscriptState == TranscriptState.NormalTranscript)
        {
            monsterBlood = ModuleManager.Instance.GetModule<RoundModule>().Current_TotalBlood;
        }
        else
        {
            monsterBlood = ModuleManager.Instance.GetModule<GuardModule>().GuardBlood;
        }

        // Both labels start at the full total; afterwards ChangeValue updates only the current
        // label.
        blood_current.text = SpecialNumber.ToScientificNotation(monsterBlood);
        blood_total.text = SpecialNumber.ToScientificNotation(monsterBlood);

        currentTime = allTime;

        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).ShowChallengeBtn();

        // SetBossName must run before CheckMaidId, because SetBossName is where bossTypeId is read
        // from the spawned boss.
        SetBossName();
        CheckMaidId();

        if (GlobalManager.currentTranscriptState == TranscriptState.GardTranscript)
        {
            gardLabel.gameObject.SetActive(true);
        }
        else
        {
            gardLabel.gameObject.SetActive(false);
        }
    }

    private void SetBossName()
    {
        // If the tag finds nothing, the labels, icon and bossTypeId keep their previous values.
        GameObject monters = GameObject.FindWithTag("MonsterFather");


        if (monters != null)
        {

            bossTypeId = monters.transform.GetChild(0).GetComponent<MonsterController>().TypeID;

            string bossName = monters.transform.GetChild(0).name;

            string _bossName = ModuleManager.Instance.GetModule<MonsterModule>().GetBossName(bossName);

            string _bossPreName = ModuleManager.Instance.GetModule<MonsterModule>().GetBossPreName(bossTypeId);

            bossPropertyIcon.spriteName = ModuleManager.Instance.GetModule<MonsterModule>().GetBossPropretyIconName(bossTypeId);

            blood_name.text = Singleton<LanguageManager>.Instance.GetValue(_bossName, blood_name);

            bossPreName.text = Singleton<LanguageManager>.Instance.GetValue(_bossPreName, bossPreName);
        }
    }

    private void OnLanguageChanged(Notification notify)
    {
        SetBossName();
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), OnLanguageChanged);
    }
    public void ChangeValue(float bloodPercent, BigInteger currentBossBlood)
    {
        _currentValue = _BossbloodSlider.value;
        // Lerp clamps its factor to 0..1, so once Time.time passes one second the slider is set
        // straight to bloodPercent.
        _BossbloodSlider.value = Mathf.Lerp(_currentValue, bloodPercent, Time.time);
        // A negative remaining health is shown as "0" instead of a negative number.
        if (currentBossBlood >= 0)
        {
            blood_current.text = SpecialNumber.ToScientificNotation(currentBossBlood);
        }
        else
        {
            blood_current.text = "0";
        }
    }
    public void CheckMaidId()
    {
        // The property-damage tag shows only when the current maid's type equals the boss type and
        // that type is not 1.
        if (ModuleManager.Instance.GetModule<MaidModule>().GetMaidTypeId(NetMessageStation.Instance.RoleDataTable.CurrentMaidId) == bossTypeId && bossTypeId != 1)
        {
            maidPropertyHurt.SetActive(true);
        }
        else
        {
            maidPropertyHurt.SetActive(false);
        }
    }

    void Update()
    {
        //当还没到挑战前，不更新倒计时.
        if (!roundModule.canFightTimeBegin)
        {
            return;
        }
        if (currentTime > 0)
        {
            currentTime -= Time.deltaTime;
        }
        // Shows the fraction of time left; for example, 15 s left of 30.999 gives about 0.48.
        timeSlider.value = currentTime / allTime;
        // On timeout it closes itself, opens the failure screen, clears the boss, plays the hero's
        // lose animation and reports the failed stage id to TalkingData.
        if (currentTime <= 0)
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_boss_life_bar);
            UIManager.Instance.OpenUI(EnumUIType.ui_challenge_failure, typeof(UIChallengeFailure));
            ModuleManager.Instance.GetModule<MonsterModule>().ClearBoss();
            ModuleManager.Instance.GetModule<HeroModule>().PlayAnimation(1, "lose", false);
            TalkingDataSDK.OnMissionFailed(ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id.ToString(), "规定时间内未击杀Boss");
        }
    }

    private void SetBossBlood(Notification notify)
    {

    }

    /// <summary>
    /// Adds the same amount to the time left and the total: 10 s left of 30.999 plus 10 becomes 20
    /// of 40.999, moving the slider from about 0.32 to about 0.49.
    /// </summary>
    public void SetBossTime(float time)
    {
        currentTime += time;
        allTime += time;

        Debug.Log("alltime" + allTime);
    }
}
