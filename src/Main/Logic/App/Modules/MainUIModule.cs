/*
 * Passes main-screen updates from local messages to the UIMain panel. OnLoad subscribes one
 * handler per message type. Each handler takes the value from the notification, keeps it where a
 * property exists, looks up UIMain again and forwards only when it is found. A fight-point update
 * also adjusts the UI for the transcript mode and checks whether a guide should open. The
 * background methods are called directly by other code rather than through messages.
 */
using UnityEngine;
using BigIntegerLibrary;

public class MainUIModule : BaseObject
{
    public MainUIModule()
    {
        // Flags this module to be registered with ModuleManager automatically.
        this.AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// Fetched again by uiMainTo before every use, so a reopened main panel is always the one that
    /// gets updates.
    /// </summary>
    private UIMain uiMain;
    public BigInteger Gold { get; set; }
    public BigInteger Atk { get; set; }
    public int Diamond { get; set; }
    public int CurrentPointId { get; set; }
    public int bgFirstID { get; set; }
    public int bgAfterID { get; set; }

    protected override void OnLoad()
    {
        base.OnLoad();
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.GoldUIAdd.ToString(), UIAddGold);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.AtkuiAdd.ToString(), UIAddAtk);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Tapatk.ToString(), UIAddTapatk);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Diamond.ToString(), UIAddDiamond);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_Refresh_Crystal.ToString(), UIAddPowerCrystal);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.MonthCard.ToString(), CheckMonthC);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_UpdateCPoint.ToString(), Pointui);
    }

    private void uiMainTo()
    {
        // May be null while the main panel is not open; every caller checks that first.
        uiMain = UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main);
    }

    private void OpensUpMainUI(Notification notify)
    {
        // Sends the fight-load message with false as its content.
        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.CC_LOAD_Fight.ToString(), this, false);
    }

    /// <summary>
    /// 更新探索关卡
    /// </summary>
    private void Pointui(Notification notify)
    {
        // The point id is read from RoundModule, not from the notification.
        CurrentPointId = ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id;
        uiMainTo();
        if (uiMain != null)
        {
            uiMain.UpdatePointui(CurrentPointId);
        }
        checkUIByGardTranscript();
        checkGuide();
    }
    private void UIAddGold(Notification notify)
    {
        // Notifications with no content are skipped; the content must be a BigInteger for the cast
        // to work.
        if (notify.Content != null)
        {
            Gold = (BigInteger)notify.Content;
            uiMainTo();
            if (uiMain != null)
            {
                uiMain.UIAddGold(Gold);
            }
        }
    }

    private void CheckMonthC(Notification notify)
    {
        if (notify.Content != null)
        {
            // The content must be a boxed float; UIMain refreshes the month-card display from its
            // own state.
            float monthcardnumber = (float)notify.Content;
            uiMainTo();
            if (uiMain != null)
            {
                uiMain.CheckMonthCUpData();
            }
        }
    }

    private void UIAddAtk(Notification notify)
    {
        if (notify.Content != null)
        {
            Atk = (BigInteger)notify.Content;
            uiMainTo();
            if (uiMain != null)
            {
                uiMain.UIAddAtk(Atk);
            }
        }
    }

    private void UIAddTapatk(Notification notify)
    {
        // This checks the notification itself, not its content, before casting.
        if (notify != null)
        {
            BigInteger tapatk = (BigInteger)notify.Content;
            uiMainTo();
            if (uiMain != null)
            {
                uiMain.UIAddTapAtk(tapatk);
            }
        }
    }

    private void UIAddDiamond(Notification notify)
    {
        if (notify != null)
        {
            // The content must be a boxed int.
            Diamond = (int)notify.Content;
            uiMainTo();
            if (uiMain != null)
            {
                uiMain.UIAddDiamond(Diamond);
            }

        }
    }

    private void UIAddPowerCrystal(Notification notify)
    {
        if (notify != null)
        {
            int PowerCrystals = (int)notify.Content;
            uiMainTo();
            if (uiMain != null)
            {
                uiMain.UIAddPowerCrystal(PowerCrystals);
            }
        }
    }

    public void BgFirst(int first)
    {
        uiMainTo();
        if (uiMain != null)
        {
            uiMain.UpdateBgFirstIDUI(first);
        }
    }

    public void BgAfter(int after)
    {
        uiMainTo();
        if (uiMain != null)
        {
            uiMain.UpdateBgAfterIDUI(after);
        }
    }
    /// <summary>
    /// 更新背景
    /// </summary>
    public void Bgchange(bool isPrevPoint, int prevId, int currId)
    {
        uiMainTo();
        if (uiMain != null)
        {
            // After the background switches, the pop list, castle button and rank button are
            // checked again.
            uiMain.ChangeBackground(isPrevPoint, prevId, currId);
            uiMain.CheckIsShowPopList();
            uiMain.CheckIsCaslebtn();
            uiMain.CheckIsRankGamebtn();
        }
    }

    private void checkUIByGardTranscript()
    {
        uiMainTo();
        if (uiMain != null)
        {
            uiMain.ChangeUIByTranscript();
        }
    }

    /// <summary>
    /// 检查指引状态
    /// </summary>
    private void checkGuide()
    {
        //签到领取指引
        if (Singleton<UserData>.Instance.NeedSignUpGuide &&
            !Game.Instance.IsGuideState &&
            !Singleton<UserData>.Instance.NeedMaidGuide &&
            ModuleManager.Instance.GetModule<SignUpModule>().SignupDataTable.TodayCanSignUp == 1 &&
            NetMessageStation.Instance.StatisticsDataTable.PassRoundId + 1 >= 10 &&
            !guideCanShowSign)
        {
            guideCanShowSign = true;
            Game.Instance.IsGuideState = true;
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_signup, typeof(GuideSignup));
        }

        //重生大厅指引
        if (Singleton<UserData>.Instance.NeedReincarnGuide &&
            !Game.Instance.IsGuideState &&
            !Singleton<UserData>.Instance.NeedMiracleGuide &&
            NetMessageStation.Instance.StatisticsDataTable.PassRoundId + 1 >= ModuleManager.Instance.GetModule<ReincarnModule>().RecainData.UnlockRound &&
            !guideCanShowReincarn)
        {
            guideCanShowReincarn = true;
            Game.Instance.IsGuideState = true;
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_reincarn, typeof(GuideReincarn));
        }

        //英雄城指引
        if (Singleton<UserData>.Instance.NeedCastleGuide &&
            !Game.Instance.IsGuideState &&
            !Singleton<UserData>.Instance.NeedReincarnGuide &&
            NetMessageStation.Instance.StatisticsDataTable.PassRoundId + 1 >= 150 &&
            !guideCanShowCastle)
        {
            guideCanShowCastle = true;
            Game.Instance.IsGuideState = true;
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_castle, typeof(GuideCastle));
        }
    }

    /// <summary>
    /// Each guide is opened once per instance of this module; these flags are never cleared here.
    /// </summary>
    bool guideCanShowSign;
    bool guideCanShowReincarn;
    bool guideCanShowCastle;
}
