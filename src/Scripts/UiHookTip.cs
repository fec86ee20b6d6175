/*
 * Offers the player a hook before it starts, showing the reachable arrival round, the expected
 * time and the diamond price, and starts the hook through HookModule.StarHook. On load the title
 * sprite and all fixed text come from LanguageManager, the values come from HookModule, and a
 * month-card check decides which start button is visible. With a month card, the free button calls
 * StarHook directly. Without one, the diamond button first deducts GetStartHookDiamond diamonds;
 * when the player has too few, it closes this panel and opens the shop through the main UI.
 */
using UnityEngine;
public class UiHookTip : BaseUI
{
    private GameObject hookBtn;
    private GameObject closeBtn;
    private GameObject diamondHookBtn;

    private UILabel nameLabel;
    private UILabel timeLabel;
    private UILabel roundLabel;

    private UILabel tipLabel01;
    private UILabel tipLabel02;
    private UILabel tipLabel03;
    private UILabel btnNameLabel;
    private UILabel btnDianmondLabel01;
    private UILabel btnDianmondLabel02;

    private UILabel moonDesLabel;
    private UILabel diamondDesLabel;
    private UISprite spriteTitle;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_hooktip_panel;
    }

    protected override void OnLoad()
    {
        spriteTitle = transform.FindChild("title/name").GetComponent<UISprite>();
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_hook");
        spriteTitle.MakePixelPerfect();
        // Keep this order: SetUIData and AddBtnListener use the objects found here, and
        // checkIsOwnMonthCard toggles them.
        GetObjAndLabel();
        SetUIData();
        AddBtnListener();
        checkIsOwnMonthCard();
    }

    private void GetObjAndLabel()
    {
        hookBtn = transform.FindChild("btn_moon").gameObject;
        closeBtn = transform.FindChild("closeBtn").gameObject;
        diamondHookBtn = transform.FindChild("btn_diamond").gameObject;

        nameLabel = transform.FindChild("des_label").gameObject.GetComponent<UILabel>();
        timeLabel = transform.FindChild("whitebg_sprite/time_label").gameObject.GetComponent<UILabel>();
        roundLabel = transform.FindChild("whitebg_sprite/roundid_label").gameObject.GetComponent<UILabel>();
        tipLabel01 = transform.FindChild("whitebg_sprite/roundtip_label").gameObject.GetComponent<UILabel>();
        tipLabel02 = transform.FindChild("whitebg_sprite/timetip_label").gameObject.GetComponent<UILabel>();
        tipLabel03 = transform.FindChild("whitebg_sprite/tip_sprite/label").gameObject.GetComponent<UILabel>();
        btnNameLabel = hookBtn.transform.FindChild("label").gameObject.GetComponent<UILabel>();

        btnDianmondLabel01 = diamondHookBtn.transform.FindChild("label1").gameObject.GetComponent<UILabel>();
        btnDianmondLabel02 = diamondHookBtn.transform.FindChild("label2").gameObject.GetComponent<UILabel>();

        moonDesLabel= transform.FindChild("icon_sprite/des_moon_label").gameObject.GetComponent<UILabel>();
        diamondDesLabel= transform.FindChild("icon_sprite/des_diamond_label").gameObject.GetComponent<UILabel>();
    }
    private void SetUIData()
    {
        // LanguageManager looks up entries by these Chinese source strings, so editing a string
        // changes which entry is fetched.
        nameLabel.text = Singleton<LanguageManager>.Instance.GetValue("开始挂机后，离线不会受到影响", nameLabel);
        tipLabel01.text = Singleton<LanguageManager>.Instance.GetValue("可到达关卡：", tipLabel01);
        tipLabel02.text = Singleton<LanguageManager>.Instance.GetValue("预计共耗时：", tipLabel02);
        tipLabel03.text = Singleton<LanguageManager>.Instance.GetValue("本轮有效", tipLabel03);

        // The remaining time is shown; a fresh parse or a Normal reincarnation sets it equal to
        // the total.
        float time = ModuleManager.Instance.GetModule<HookModule>().HookRemainTime;
        timeLabel.text = TranTimeFormat(time);
        int arriveId = ModuleManager.Instance.GetModule<HookModule>().HookArriveId;
        int currentPoint = ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id;
        roundLabel.text = arriveId.ToString();
        btnNameLabel.text = Singleton<LanguageManager>.Instance.GetValue("开始挂机", btnNameLabel);
        btnDianmondLabel01.text = Singleton<LanguageManager>.Instance.GetValue("购买", btnDianmondLabel01);
        // This is the same span-based cost that onClickDiamondHookBtn charges, so the label and
        // the charge agree.
        int needDiamond = ModuleManager.Instance.GetModule<HookModule>().GetStartHookDiamond();
        btnDianmondLabel02.text = needDiamond.ToString();

        moonDesLabel.text = Singleton<LanguageManager>.Instance.GetValue("管他什么卡反正免费", moonDesLabel);
        diamondDesLabel.text = Singleton<LanguageManager>.Instance.GetValue("购买月卡可免费挂机",diamondDesLabel);
    }

    private void checkIsOwnMonthCard()
    {
        float monthCardTime = NetMessageStation.Instance.RoleDataTable.MonthCardOverTime;
        // Any stored value of at least 1 counts as owning the card. Exactly one of the two
        // buttons, with its matching description, is left visible.
        if (monthCardTime >= 1)
        {
            hookBtn.SetActive(true);
            diamondHookBtn.SetActive(false);
            moonDesLabel.gameObject.SetActive(true);
            diamondDesLabel.gameObject.SetActive(false);
        }
        else
        {
            hookBtn.SetActive(false);
            diamondHookBtn.SetActive(true);
            moonDesLabel.gameObject.SetActive(false);
            diamondDesLabel.gameObject.SetActive(true);
        }
    }
    private void AddBtnListener()
    {
        UIEventListener.Get(hookBtn).onClick = OnClickBtn;
        UIEventListener.Get(closeBtn).onClick = OnClickCloseBtn;
        UIEventListener.Get(diamondHookBtn).onClick = onClickDiamondHookBtn;
    }

    private void OnClickBtn(GameObject btn)
    {
        ModuleManager.Instance.GetModule<HookModule>().StarHook();
    }
    private void onClickDiamondHookBtn(GameObject btn)
    {
        int currentDiamond = ModuleManager.Instance.GetModule<HeroModule>().Diamond;
        int needDiamond = ModuleManager.Instance.GetModule<HookModule>().GetStartHookDiamond();

        // When the player has enough, diamonds are deducted before StarHook runs.
        if (currentDiamond >= needDiamond)
        {
            ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroDiamond(needDiamond);
            ModuleManager.Instance.GetModule<HookModule>().StarHook();
        }
        else
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_hooktip_panel);
            // Finds the shop button under the bottom panel by name and passes it to UIMain.OnClick
            // as if it had been clicked. GameObject.Find returns null when "Panel_Bottom" is
            // missing or inactive.
            GameObject shopBtn = GameObject.Find("Panel_Bottom").gameObject.transform.FindChild("btnGroup/shopBtn").gameObject;
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(shopBtn);
        }
    }

    private void OnClickCloseBtn(GameObject btn)
    {
        // Resets CurrentOpenedPanel to None before closing, the same as the reward panel's confirm
        // button.
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        UIManager.Instance.CloseUI(EnumUIType.ui_hooktip_panel);
    }

    private string TranTimeFormat(float time)
    {
        // Treats time as seconds and splits it into hours, minutes and seconds: 3725 gives 1, 2
        // and 5, shown as "01:02:05". The "00" format only pads, so 100 hours or more prints three
        // digits.
        int hour = Mathf.FloorToInt(time / 3600);
        int minu = Mathf.FloorToInt((time - 3600 * hour) / 60);
        int second = Mathf.FloorToInt((time - 3600 * hour) % 60);
        return hour.ToString("00") + ":" + minu.ToString("00") + ":" + second.ToString("00");
    }
}
