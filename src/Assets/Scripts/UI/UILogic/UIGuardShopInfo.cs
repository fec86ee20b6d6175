/*
 * Shows a confirmation popup, as ui_tip_panel, for diamond purchases tied to guards and the altar.
 * OnLoad caches the guard module's data and wires the labels and the cancel button. OnLoadData
 * then reads a mode string from its first parameter and sets the message text and the OK button's
 * handler. Each purchase handler compares the cost with the hero's diamonds, then either makes the
 * purchase or opens the shop panel, and closes the popup afterwards. OnLoad finds the labels, so
 * it has to run before OnLoadData.
 */
using UnityEngine;

public class UIGuardShopInfo : BaseUI {
    private UILabel desLabel;
    private UILabel sureBtnLabel;
    private UILabel cancelBtnLabel;
    private GameObject sureBtn;
    private GameObject cancelBtn;
    /// <summary>
    /// OnLoad replaces this with the guard module's GTData; only MaxPowerValue is read from it.
    /// </summary>
    private GuardTranscriptData gtData = new GuardTranscriptData();


    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_tip_panel;
    }

    protected override void OnLoad()
    {
        gtData = ModuleManager.Instance.GetModule<GuardModule>().GTData;
        getUIObj();
    }

    protected override void OnLoadData(params object[] uiParams)
    {
        // Modes are "power", "challenge" (with a guard id as the second parameter), "butplunder"
        // and "noplunder". An empty array, an unknown mode, or "challenge" without an id leaves
        // both the message and the OK handler unset here.
        if (uiParams.Length>0)
        {
            string strFlag = uiParams[0].ToString();
            if (strFlag=="power")
            {
                setUIDataByPower();
            }
            else if (strFlag == "challenge" && uiParams.Length > 1)
            {
                // int.Parse throws if the second parameter's text is not a whole number; for
                // example, "12" gives 12.
                int guardId = int.Parse(uiParams[1].ToString());
                setUIDataByChallengeCount(guardId);
            }
            else if (strFlag == "butplunder")
            {
                setUIDataBuyPlunderCount();
            }
            else if (strFlag == "noplunder")
            {
                setUIDataByNoPlunder();
            }
        }
    }

    void getUIObj()
    {
        desLabel = transform.FindChild("bg_sprite/tip").GetComponent<UILabel>();
        desLabel.fontSize = 40;
        sureBtnLabel = transform.FindChild("bg_sprite/ok_btn/Label").GetComponent<UILabel>();
        cancelBtnLabel = transform.FindChild("bg_sprite/cancel_btn/Label").GetComponent<UILabel>();
        sureBtn = transform.FindChild("bg_sprite/ok_btn").gameObject;
        cancelBtn = transform.FindChild("bg_sprite/cancel_btn").gameObject;

        sureBtnLabel.text = Singleton<LanguageManager>.Instance.GetValue("确定", sureBtnLabel);
        cancelBtnLabel.text = Singleton<LanguageManager>.Instance.GetValue("取消", cancelBtnLabel);
        UIEventListener.Get(cancelBtn).onClick = onClickCancel;
      
    }

    void setUIDataByPower()
    {
        desLabel.text = Singleton<LanguageManager>.Instance.GetValue("是否花费{0}魔晶购买{1}体力", desLabel, ModuleManager.Instance.GetModule<GuardModule>().GetAddPowerDiamond(), gtData.MaxPowerValue);
        // onClick is assigned rather than added to, so each mode replaces any earlier OK handler.
        UIEventListener.Get(sureBtn).onClick = onClickAddPower;
    }

    void setUIDataByChallengeCount(int guardId)
    {
        desLabel.text = Singleton<LanguageManager>.Instance.GetValue("是否花费{0}魔晶重置挑战次数", desLabel, ModuleManager.Instance.GetModule<GuardModule>().GetResetChallengeCountDiamond(guardId));
        // The guard id reaches onClickAddChallengeCount through the button's name; for example, id
        // 12 renames the button "12".
        sureBtn.name = guardId.ToString();
        UIEventListener.Get(sureBtn).onClick = onClickAddChallengeCount;
    }
    void setUIDataBuyPlunderCount()
    {
        // The cost of 50 and count of 5 are fixed here and match the values used in
        // onClickBuyPlunderCount.
        desLabel.text = Singleton<LanguageManager>.Instance.GetValue("是否花费{0}魔晶购买{1}挑战次数", desLabel, 50, 5);
        UIEventListener.Get(sureBtn).onClick = onClickBuyPlunderCount;
    }
    void setUIDataByNoPlunder()
    {
        desLabel.text = Singleton<LanguageManager>.Instance.GetValue("您今日挑战次数已用完", desLabel);
        // With no plunders left, the OK button only dismisses the popup, like cancel.
        UIEventListener.Get(sureBtn).onClick = onClickCancel;
    }
    void onClickCancel(GameObject btn)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_tip_panel);

    }
    void onClickAddPower(GameObject btn)
    {
        int usedDiamond =ModuleManager.Instance.GetModule<GuardModule>().GetAddPowerDiamond();
        int haveDiamond = ModuleManager.Instance.GetModule<HeroModule>().Diamond ;
        // The purchase goes through only when the diamonds cover the cost; for example, 30
        // diamonds against a cost of 40 opens the shop instead.
        if (haveDiamond >= usedDiamond)
        {
            ModuleManager.Instance.GetModule<GuardModule>().BuyPower( );
        }
        else
        {
            // This shop fallback is repeated in the other handlers. It sets the shop module's id
            // to 1. If no shop object exists, it opens UIShopInfo, moves it under this popup's
            // parent and tweens it from (0, -1890, 0) to the origin. Otherwise it re-runs that
            // tween with the extra true argument.
            ModuleManager.Instance.GetModule<ShopModule>().id = 1; 
            GameObject obj = UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info);
            if (obj == null)
            {
                UIManager.Instance.OpenUI(EnumUIType.ui_shop_info, typeof(UIShopInfo));
                UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info).gameObject.transform.parent = gameObject.transform.parent;
                UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0));
            }
            else
            {
                UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), true);
            }
        
        }
        // The popup closes on both branches.
        UIManager.Instance.CloseUI(EnumUIType.ui_tip_panel);
    }
    void onClickAddChallengeCount(GameObject btn)
    {
        // Reads back the id stored by setUIDataByChallengeCount.
        int id = int.Parse(btn.name);
        int usedDiamond = ModuleManager.Instance.GetModule<GuardModule>().GetResetChallengeCountDiamond(id);
        int haveDiamond = ModuleManager.Instance.GetModule<HeroModule>().Diamond;
        if (haveDiamond >= usedDiamond)
        {
            ModuleManager.Instance.GetModule<GuardModule>().AddTranscriptChallengeCount(id);
            // The transcript panel is refreshed for this guard right after the reset.
            UIManager.Instance.GetUI<UIGardTranscript>(EnumUIType.ui_gard_transcript_panel).RefreshGuardItemUIInfo(id);
        }
        else
        {
            ModuleManager.Instance.GetModule<ShopModule>().id = 1;
            GameObject obj = UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info);
            if (obj == null)
            {
                UIManager.Instance.OpenUI(EnumUIType.ui_shop_info, typeof(UIShopInfo));
                UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info).gameObject.transform.parent = gameObject.transform.parent;
                UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0));
            }
            else
            {
                UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), true);
            }

        }
        UIManager.Instance.CloseUI(EnumUIType.ui_tip_panel);
    }
    void onClickBuyPlunderCount(GameObject btn)
    {
        // The cost is fixed at 50 and is deducted here directly from the hero module. The power
        // and challenge purchases call GuardModule instead.
        int usedDiamond = 50;
        int haveDiamond = ModuleManager.Instance.GetModule<HeroModule>().Diamond;
        if (haveDiamond >= usedDiamond)
        {
            ModuleManager.Instance.GetModule<HeroModule>().Diamond -= usedDiamond;
            // Sets the plunder count to 5, then lowers the rest count by one from its current
            // value. For example, a rest count of 3 becomes 2, and a hero with 120 diamonds keeps
            // 70.
            ModuleManager.Instance.GetModule<AltarModule>().SetPlunderCount(5);
            int count = ModuleManager.Instance.GetModule<AltarModule>().GetRestPlunderCount();
            ModuleManager.Instance.GetModule<AltarModule>().SetRestPlunderCount(count - 1);
            // The altar panel is refreshed so it shows the new counts.
            UIManager.Instance.GetUI<UIFortuneAlatr>(EnumUIType.ui_fortune_altar_panel).RefreshData();
        }
        else
        {
            ModuleManager.Instance.GetModule<ShopModule>().id = 1;
            GameObject obj = UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info);
            if (obj == null)
            {
                UIManager.Instance.OpenUI(EnumUIType.ui_shop_info, typeof(UIShopInfo));
                UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info).gameObject.transform.parent = gameObject.transform.parent;
                UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0));
            }
            else
            {
                UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), true);
            }

        }
        UIManager.Instance.CloseUI(EnumUIType.ui_tip_panel);
    }
}
