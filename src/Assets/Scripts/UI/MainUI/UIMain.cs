using System;
using System.Collections.Generic;
using UnityEngine;
using BigIntegerLibrary;

/// <summary>
/// The main screen (ui_main): counters, round, background, bottom bar and hints.
/// </summary>
public class UIMain : BaseUI
{
    /// <summary>
    /// The panel (and its class) that each button opens and closes, by the button's name.
    /// </summary>
    private static readonly Dictionary<string, KeyValuePair<EnumUIType, Type>> buttonPanels = new Dictionary<string, KeyValuePair<EnumUIType, Type>>
    {
        { "heroBtn", panel(EnumUIType.ui_hero_skill, typeof(UIHeroSkill)) },
        { "equipmentBtn", panel(EnumUIType.ui_role_equipment, typeof(UIRoleEquipment)) },
        { "maidBtn", panel(EnumUIType.maid_skill_panel, typeof(MaidDesUI)) },
        { "miracleBtn", panel(EnumUIType.ui_miracle_panel, typeof(UIMiracle)) },
        { "shopBtn", panel(EnumUIType.ui_shop_panel, typeof(UIShop)) },
        { "signup_btn", panel(EnumUIType.ui_signup_panel, typeof(UISignUp)) },
        { "castlebtn", panel(EnumUIType.ui_castle_panel, typeof(UICastle)) },
        { "RankGameBtn", panel(EnumUIType.ui_rankgame_panel, typeof(UIRankGame)) },
        { "offlineaward_btn", panel(EnumUIType.ui_offlineaward_panel, typeof(OffLineAward)) },
        { "rank_btn", panel(EnumUIType.ui_rank_panel, typeof(UIRanklistView)) },
        { "chat_btn", panel(EnumUIType.ui_chat_panel, typeof(UIChat)) },
        { "mail_btn", panel(EnumUIType.ui_mail_panel, typeof(UIMail)) },
        { "hook_btn", panel(EnumUIType.ui_hooktip_panel, typeof(UiHookTip)) },
        { "activity_btn", panel(EnumUIType.ui_activity_panel, typeof(UIActiviy)) },
        { "achieve_btn", panel(EnumUIType.ui_achieve_panel, typeof(UIAchieve)) },
        { "statistics_btn", panel(EnumUIType.ui_statistics_panel, typeof(UiStatistics)) },
        { "society_btn", panel(EnumUIType.ui_society_panel, typeof(UISociety)) },
    };

    /// <summary>
    /// The bottom bar's panels: one open at a time.
    /// </summary>
    private static readonly string[] bottomButtons = { "heroBtn", "equipmentBtn", "maidBtn", "miracleBtn", "shopBtn" };

    /// <summary>
    /// The guides' first steps that point at a button: button, first step, and the step (and its class) that follows
    /// once the button's panel is open.
    /// </summary>
    private static readonly object[][] guideSteps =
    {
        new object[] { "heroBtn", EnumUIType.panel_guide_skill, EnumUIType.panel_guide_skill_1, typeof(GuideSkill_1) },
        new object[] { "heroBtn", EnumUIType.panel_guide_reincarn, EnumUIType.panel_guide_reincarn_1, typeof(GuideReincarn_1) },
        new object[] { "equipmentBtn", EnumUIType.panel_guide_equip, EnumUIType.panel_guide_equip_1, typeof(GuideEquip_1) },
        new object[] { "maidBtn", EnumUIType.panel_guide_maid, EnumUIType.panel_guide_maid_1, typeof(GuideMaid_1) },
        new object[] { "signup_btn", EnumUIType.panel_guide_signup, EnumUIType.panel_guide_signup_1, typeof(GuideSignup_1) },
        new object[] { "miracleBtn", EnumUIType.panel_guide_miracle, EnumUIType.panel_guide_miracle_1, typeof(GuideMiracle_1) },
    };

    private UILabel goldLabel;
    private UILabel atkLabel;
    private UILabel tapAtkLabel;
    private UILabel diamondLabel;
    private UILabel crystalLabel;
    private GameObject monthCard;
    private UILabel monthCardLabel;
    private GameObject point;
    private UILabel pointLabel;
    private GameObject bossMark;
    private UILabel monsterCountLabel;
    private UISprite bgFirstSprite;
    private UISprite bgAfterSprite;
    private GameObject challengeBtn;
    private GameObject castleBtn;
    private GameObject rankGameBtn;
    private GameObject signUpTip;
    private GameObject mailTip;
    private GameObject achieveTip;
    private GameObject equipmentNew;
    private GameObject powerGauge;

    /// <summary>
    /// The second of the last tap and the taps in it.
    /// </summary>
    private int tapSecond;
    private int tapsInSecond;

    /// <summary>
    /// The current maid's element icon.
    /// </summary>
    public UISprite ElementSprite { get; set; }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_main;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // These paths must match the prefab. A missing child makes FindChild return null, and the
        // call on it throws.
        goldLabel = transform.FindChild("Panel_Top/gold/Label").GetComponent<UILabel>();
        atkLabel = transform.FindChild("Panel_Top/atk/Label").GetComponent<UILabel>();
        tapAtkLabel = transform.FindChild("Panel_Top/tapatk/Label").GetComponent<UILabel>();
        diamondLabel = transform.FindChild("Panel_Top/diamond/Label").GetComponent<UILabel>();
        crystalLabel = transform.FindChild("Panel_Top/crystal/Label").GetComponent<UILabel>();
        monthCard = transform.FindChild("Panel_Top/monthcard").gameObject;
        monthCardLabel = transform.FindChild("Panel_Top/monthcard/Label").GetComponent<UILabel>();
        point = transform.FindChild("Panel_Top/point").gameObject;
        pointLabel = transform.FindChild("Panel_Top/point/Label").GetComponent<UILabel>();
        bossMark = transform.FindChild("Panel_Top/point/boss").gameObject;
        monsterCountLabel = transform.FindChild("Panel_Top/point/monstercount").GetComponent<UILabel>();
        bgFirstSprite = transform.FindChild("Panel_Top/point/bgFirst").GetComponent<UISprite>();
        bgAfterSprite = transform.FindChild("Panel_Top/point/bgAfter").GetComponent<UISprite>();
        challengeBtn = transform.FindChild("Panel_Top/challenge_btn").gameObject;
        ElementSprite = transform.FindChild("Panel_Top/element").GetComponent<UISprite>();
        castleBtn = transform.FindChild("Grid1/castlebtn").gameObject;
        rankGameBtn = transform.FindChild("Grid1/RankGameBtn").gameObject;
        signUpTip = transform.FindChild("Grid1/signup_btn/tip").gameObject;
        mailTip = transform.FindChild("Grid1/mail_btn/tip").gameObject;
        achieveTip = transform.FindChild("Grid1/achieve_btn/tip").gameObject;
        equipmentNew = transform.FindChild("Panel_Bottom/btnGroup/equipmentBtn/new").gameObject;
        powerGauge = transform.FindChild("jindu").gameObject;

        // Bottom bar buttons sit under Panel_Bottom/btnGroup and all others under Grid1. Every key
        // of buttonPanels must exist at its path.
        foreach (string name in buttonPanels.Keys)
        {
            string path = Array.IndexOf(bottomButtons, name) >= 0 ? "Panel_Bottom/btnGroup/" : "Grid1/";
            UIEventListener.Get(transform.FindChild(path + name).gameObject).onClick = OnClick;
        }
        UIEventListener.Get(challengeBtn).onClick = OnClick;
        UIEventListener.Get(ElementSprite.gameObject).onClick = OnClick;

        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        UIAddGold(heroModule.HeroGold);
        UIAddAtk(heroModule.HeroAttack);
        UIAddTapAtk(ModuleManager.Instance.GetModule<SkillModule>().TapAtk);
        UIAddDiamond(heroModule.Diamond);
        UIAddPowerCrystal(heroModule.PowerCrystal);
        CheckMonthCUpData();
        CheckIsCaslebtn();
        CheckIsRankGamebtn();
        // Only the value 1 shows the sign-up hint.
        signUpTip.SetActive(ModuleManager.Instance.GetModule<SignUpModule>().SignupDataTable.TodayCanSignUp == 1);
        mailTip.SetActive(false);
        DesTx();
        equipmentNew.SetActive(false);
        CheckJinDuIsShow();

        // the maid that the role follows stands on the fight screen (maid ids 1..6: the maid panels in their order)
        int maidId = NetMessageStation.Instance.RoleDataTable.CurrentMaidId;
        // 0 means no maid. An id n opens female_start + n, so id 2 opens the panel two places
        // after female_start.
        if (maidId > 0)
        {
            UIManager.Instance.OpenUI(EnumUIType.female_start + maidId, typeof(MaidController));
        }
    }

    /// <summary>
    /// A click on a button of the main screen: opens its panel as a child of the main screen, or closes it when it
    /// is open (panels close themselves through here with their button). The bottom bar's panels replace each other.
    /// A guide pointing at the button goes on to its next step.
    /// The challenge button goes on to the boss. The element icon opens the element picker.
    /// </summary>
    public void OnClick(GameObject go)
    {
        // Checked before the name lookup, because neither of these buttons is in buttonPanels.
        if (go == ElementSprite.gameObject)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_choose_element, typeof(UIChooseElement));
            return;
        }
        if (go.name == "challenge_btn")
        {
            MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_FightScene_ChallengeBtn.ToString(), this, null);
            return;
        }
        KeyValuePair<EnumUIType, Type> target;
        if (!buttonPanels.TryGetValue(go.name, out target))
        {
            return;
        }
        GameObject openPanel = UIManager.Instance.GetUIObject(target.Key);
        // A panel that is hidden but not closed is shown again instead of being closed.
        if (openPanel != null && !openPanel.activeSelf)
        {
            // a panel hidden by its own close button shows again as it was
            openPanel.SetActive(true);
            return;
        }
        if (openPanel != null)
        {
            UIManager.Instance.CloseUI(target.Key);
            return;
        }
        // Only a bottom bar button first closes the other bottom panels, so at most one of them is
        // open.
        if (Array.IndexOf(bottomButtons, go.name) >= 0)
        {
            foreach (string name in bottomButtons)
            {
                UIManager.Instance.CloseUI(buttonPanels[name].Key);
            }
        }
        UIManager.Instance.OpenUI(target.Key, target.Value);
        GameObject panelObject = UIManager.Instance.GetUIObject(target.Key);
        if (panelObject != null)
        {
            // Parented under the main screen after it opens.
            panelObject.transform.parent = transform;
        }
        // Every matching step runs, so a button shared by two guides moves on whichever guide has
        // its first step open.
        foreach (object[] step in guideSteps)
        {
            if ((string)step[0] == go.name && UIManager.Instance.GetUIObject((EnumUIType)step[1]) != null)
            {
                UIManager.Instance.CloseUI((EnumUIType)step[1]);
                UIManager.Instance.OpenUI((EnumUIType)step[2], (Type)step[3]);
            }
        }
    }

    /// <summary>
    /// A touch on the fight screen is the tap attack.
    /// </summary>
    protected override void OnUpdate(float deltaTime)
    {
        // Set every frame, so it is true only in the frame the button goes down.
        GlobalManager.IsClickScreen = Input.GetMouseButtonDown(0);
        if (GlobalManager.IsClickScreen)
        {
            TapScreen(Input.mousePosition);
        }
    }

    /// <summary>
    /// The tap attack at the screen position: the tap effect of the current maid hits the monsters on screen, the rage
    /// gauge fills while it may, and the statistics count the tap (taps, most taps in a second).
    /// </summary>
    public void TapScreen(Vector3 tapPos)
    {
        ModuleManager.Instance.GetModule<ClickSEffectModule>().InitializeTX(tapPos);
        PowerGaugeController gauge = PowerGaugeController._instance;
        if (gauge != null && gauge.IsRageValueAdd)
        {
            gauge.RageValue++;
        }
        StatisticsDataTable statistics = NetMessageStation.Instance.StatisticsDataTable;
        statistics.TapCount++;
        // Whole seconds since start. Example: taps at 4.1, 4.6 and 4.9 count 3, and a tap at 5.0
        // starts again at 1.
        int second = (int)Time.time;
        tapsInSecond = second == tapSecond ? tapsInSecond + 1 : 1;
        tapSecond = second;
        if (tapsInSecond > statistics.MaxPerSecondTap)
        {
            statistics.MaxPerSecondTap = tapsInSecond;
        }
    }

    public void UIAddGold(BigInteger gold)
    {
        goldLabel.text = SpecialNumber.ToScientificNotation(gold);
    }

    public void UIAddAtk(BigInteger atk)
    {
        atkLabel.text = SpecialNumber.ToScientificNotation(atk);
    }

    public void UIAddTapAtk(BigInteger tapAtk)
    {
        tapAtkLabel.text = SpecialNumber.ToScientificNotation(tapAtk);
    }

    public void UIAddDiamond(int diamond)
    {
        diamondLabel.text = diamond.ToString();
    }

    public void UIAddPowerCrystal(int crystal)
    {
        crystalLabel.text = crystal.ToString();
    }

    /// <summary>
    /// The round: its number, the boss mark on every 5th, the monsters killed, the challenge button.
    /// </summary>
    public void UpdatePointui(int pointId)
    {
        pointLabel.text = pointId.ToString();
        // Every 5th round is a boss round, so rounds 5, 10 and 15 show the mark.
        bossMark.SetActive(pointId % 5 == 0);
        UpdateMonsterCountUI();
        ShowChallengeBtn();
    }

    /// <summary>
    /// Monsters killed of the round's monsters (none shown at a boss).
    /// </summary>
    public void UpdateMonsterCountUI()
    {
        RoundModule roundModule = ModuleManager.Instance.GetModule<RoundModule>();
        // This uses the same every-5th-round rule as UpdatePointui.
        bool isBoss = roundModule.CurrentPoint_Id % 5 == 0;
        monsterCountLabel.gameObject.SetActive(!isBoss);
        // Set even while hidden, so the text is current when it shows again.
        monsterCountLabel.text = ModuleManager.Instance.GetModule<MonsterModule>().DeadMonsterCount + "/" + roundModule.CRound_MonsterCount;
    }

    /// <summary>
    /// The background of the first round, shown in the round strip.
    /// </summary>
    public void UpdateBgFirstIDUI(int bgId)
    {
        bgFirstSprite.spriteName = "bg_" + bgId;
    }

    /// <summary>
    /// The background of the next round.
    /// </summary>
    public void UpdateBgAfterIDUI(int bgId)
    {
        bgAfterSprite.spriteName = "bg_" + bgId;
    }

    /// <summary>
    /// The background changes with the round: the strip shows the current background first (isPrevPoint: back to the
    /// previous round).
    /// </summary>
    public void ChangeBackground(bool isPrevPoint, int prevId, int currId)
    {
        bgFirstSprite.spriteName = "bg_" + prevId;
        bgAfterSprite.spriteName = "bg_" + currId;
    }

    /// <summary>
    /// In a guard transcript the round strip is hidden.
    /// </summary>
    public void ChangeUIByTranscript()
    {
        point.SetActive(GlobalManager.currentTranscriptState != TranscriptState.GardTranscript);
    }

    /// <summary>
    /// The challenge button shows while the rounds go on before a boss that was lost to.
    /// </summary>
    public void ShowChallengeBtn()
    {
        challengeBtn.SetActive(GlobalManager.currentFightState == FightState.EndlessPoint);
    }

    /// <summary>
    /// The month card with its days left, while it lasts.
    /// </summary>
    public void CheckMonthCUpData()
    {
        float time = NetMessageStation.Instance.RoleDataTable.MonthCardOverTime;
        // Shown while at least 1 second is left.
        monthCard.SetActive(time >= 1);
        // The time is read in seconds and days round up. Example: 90000 seconds shows 2.
        monthCardLabel.text = Mathf.CeilToInt(time / 86400f).ToString();
    }

    public void CheckIsShowPopList()
    {
    }

    /// <summary>
    /// The castle button shows at every round: below the round that the castle opens at, the castle panel shows
    /// itself locked (UICastle.Refersh).
    /// </summary>
    public void CheckIsCaslebtn()
    {
        castleBtn.SetActive(true);
    }

    /// <summary>
    /// The rank game button shows from the round reincarnation opens.
    /// </summary>
    public void CheckIsRankGamebtn()
    {
        // Example: PassRoundId 99 and a reincarnation round of 100 give 100 >= 100, so the button
        // shows.
        rankGameBtn.SetActive(NetMessageStation.Instance.StatisticsDataTable.PassRoundId + 1 >= ModuleManager.Instance.GetModule<ReincarnModule>().GetReincarnRound());
    }

    /// <summary>
    /// The rage gauge shows while a maid follows.
    /// </summary>
    public void CheckJinDuIsShow()
    {
        powerGauge.SetActive(NetMessageStation.Instance.RoleDataTable.CurrentMaidId != 0);
    }

    public void CheckEquipmentNew(bool isNew)
    {
        equipmentNew.SetActive(isNew);
    }

    /// <summary>
    /// Shows or hides the mail hint.
    /// </summary>
    public void MailTX(bool show)
    {
        mailTip.SetActive(show);
    }

    /// <summary>
    /// Refreshes the achievement hint.
    /// </summary>
    public void DesTx()
    {
        achieveTip.SetActive(ModuleManager.Instance.GetModule<AchieveModule>().AchieveIsComplete());
    }

    public void HideSignUpTip()
    {
        signUpTip.SetActive(false);
    }

    private static KeyValuePair<EnumUIType, Type> panel(EnumUIType uiType, Type type)
    {
        return new KeyValuePair<EnumUIType, Type>(uiType, type);
    }
}
