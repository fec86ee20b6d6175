/*
 * Builds and maintains the maid panel: on load it subscribes to debris, diamond, language and
 * icon-change notifications, binds its widgets, then clones one list item and one head icon for
 * each entry of MaidModule.MaidList. List item children are addressed by position (child 0 follow
 * button, child 1 chip upgrade button, child 2 crystal upgrade button), and their object names are
 * rewritten to the maid ID so click handlers can parse the ID back out of the name. The
 * crystal-pay toggle decides whether crystal buttons are shown and which affordability masks are
 * refreshed. Paging moves the list one cell per maid, tracked by the static maidIconID, and
 * broadcasts Maid_Icon_Change so the head strip highlights the matching icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaidDesUI : BaseUI {

    /// <summary>
    /// Resources path of the list item prefab; InitMaidDesList loads and clones it once per maid.
    /// </summary>
    private const string maidItemPath = "ui_prefab/maid_item_ui";
    private const string maidHeadPath = "ui_prefab/maid_head_ui";
    /// <summary>
    /// Folder prefix joined with MaidData.MaidTextureName to load a maid's portrait material,
    /// giving "texture/" followed by the texture name.
    /// </summary>
    private const string maidTexturePath = "texture/";

    /// <summary>
    /// Zero-based index of the page and head icon currently shown. Because it is static, every
    /// instance of this panel shares it. A head click sets it to SortId - 1, the slide buttons step
    /// it by one, and MaidIconSpriteChange overwrites it from the notification content. ScrollPage
    /// always receives maidIconID + 1 as its page number.
    /// </summary>
    public static int maidIconID = 0;

    private UIGrid maidDesListGrid;                     //女仆列表
    private UIGrid maidIconGrid;                        //头像列表
    private UIScrollView maidDesScrollView;             //女仆列表scrollView
    private UISprite closeBtn;                          //关闭按钮

    private UISprite leftSpriteBtn;                     //左滑按钮
    private UISprite rightSpriteBtn;                    //右滑按钮
    private UILabel goldenChipNum;                             //碎片数量
    private UILabel Tapatklabel;                               //点击攻击
    private UILabel Atklabel;                                  //英雄攻击
    private UILabel woodChipNum;                              //碎片数量
    private UILabel iceChipNum;                              //碎片数量
    private UILabel fireChipNum;                              //碎片数量
    private UILabel soilChipNum;                              //碎片数量

    private UILabel diaPayLabel;                              //魔晶支付label
    private UILabel maidAddAtkLabel;                          //女仆加成攻击label

    private UISprite isCheckBtn;                        //魔晶支付判断UI
    private UIToggle maidToggle;                        //魔晶支付的Toggle组件

    /// <summary>
    /// Filled only in MaidIconSpriteChange, from the MaidHeadItemUI components under the head grid
    /// and only when that grid has more than four children; indexed by maidIconID.
    /// </summary>
    private MaidHeadItemUI[] maidHeads;                 //女仆icon列表         

    /// <summary>
    /// Holds the reference returned by MaidModule.MaidList; index i here matches maidObj[i], and
    /// OnLanguageChanged depends on that pairing.
    /// </summary>
    private List<MaidData> maidList = new List<MaidData>();      //女仆列表
    /// <summary>
    /// List item objects in the order they were created, which is the order of maidList; every
    /// refresh loop walks this list.
    /// </summary>
    private List<GameObject> maidObj = new List<GameObject>();  //储存maidObj
    /// <summary>
    /// Maps a maid ID to its list item. Only the first item for a given ID is stored, and
    /// BtnIsChange uses this map to reset the follow buttons of the other owned maids.
    /// </summary>
    Dictionary<int, GameObject> dicMaidObjs = new Dictionary<int, GameObject>();

    /// <summary>
    /// Reloaded from the head grid's child count just before each use in the slide and icon
    /// handlers.
    /// </summary>
    private int maidIconGridCount;                             //头像列表子物体个数       

    private int selectCurrentMaidID;

    public override EnumUIType GetUIType()
    {
        // Identifies this panel to UIManager, so opening, closing and GetUI lookups use
        // maid_skill_panel.
        return EnumUIType.maid_skill_panel;
    }

    public int SelectCurrentMaidID
    {
        get { return selectCurrentMaidID; }
        set { selectCurrentMaidID = value; }
    }

    public int MaidIconGridCount
    {
        get { return maidIconGridCount; }
        set { maidIconGridCount = value; }
    }

    //加载
    protected override void OnLoad()
    {
        //绑定消息

        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisThunder_Change.ToString(),UIDebrisThunderChange);
        // Each debris type has two subscribers: its own label updater below and UpdateUI further
        // down. Thunder goes to the golden label, Earth to soil, Flame to fire, Life to wood and
        // Ice to the ice label.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisEarth_Change.ToString(),UIDebrisEarth);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisFlame_Change.ToString(), UIDebrisFlame);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisLife_Change.ToString(), UIDebrisLife);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisIce_Change.ToString(), UIDebrisIce);

        // Every debris change and every Diamond change runs UpdateUI, which re-evaluates the
        // upgrade masks of all items for the current payment mode.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisThunder_Change.ToString(), UpdateUI);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisEarth_Change.ToString(), UpdateUI);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisFlame_Change.ToString(), UpdateUI);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisLife_Change.ToString(), UpdateUI);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_DebrisIce_Change.ToString(), UpdateUI);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Diamond.ToString(), UpdateUI);

        // A language switch rewrites the pay label and every list item through SetMaidtemInfo.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), OnLanguageChanged);
        // Raised by the slide buttons with the new index; this panel handles it itself to move the
        // head highlight.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Maid_Icon_Change.ToString(), MaidIconSpriteChange);

        //组件绑定
        isCheckBtn = transform.Find("UIMaidEquipment/checkbox").GetComponent<UISprite>();
        // The checkbox object provides both the sprite used as the click target and the UIToggle
        // whose value selects crystal or chip payment.
        maidToggle = transform.Find("UIMaidEquipment/checkbox").GetComponent<UIToggle>();
        maidDesListGrid = transform.Find("MaidItemBg/MaidSelectScroll View/Grid").GetComponent<UIGrid>();
        maidIconGrid = transform.Find("MaidItemBg/MaidIconScroll View/Grid").GetComponent<UIGrid>();
        maidDesScrollView = transform.Find("MaidItemBg/MaidSelectScroll View").GetComponent<UIScrollView>();
        leftSpriteBtn = transform.Find("MaidItemBg/ClickBtnPanel/leftSelectBtn").GetComponent<UISprite>();
        rightSpriteBtn = transform.Find("MaidItemBg/ClickBtnPanel/rightSelectBtn").GetComponent<UISprite>();
        closeBtn = transform.Find("UIMaidEquipment/CloseButton").GetComponent<UISprite>();
        goldenChipNum = transform.Find("UIMaidEquipment/golden_sprite/Label").GetComponent<UILabel>();
        woodChipNum = transform.Find("UIMaidEquipment/wood_sprite/Label").GetComponent<UILabel>();
        iceChipNum = transform.Find("UIMaidEquipment/ice_sprite/Label").GetComponent<UILabel>();
        fireChipNum = transform.Find("UIMaidEquipment/fire_sprite/Label").GetComponent<UILabel>();
        soilChipNum = transform.Find("UIMaidEquipment/soil_sprite/Label").GetComponent<UILabel>();
        maidAddAtkLabel = transform.Find("UIMaidEquipment/maidAddAttack").GetComponent<UILabel>();

        // Both attack labels are filled once here from HeroModule and SkillModule; later values
        // are pushed in through UIAddAtk and UIAddTapatkAtk.
        Atklabel = transform.FindChild("UIMaidEquipment").FindChild("AttackBg").FindChild("AttackNumLabel").GetComponent<UILabel>();
        Atklabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<HeroModule>().HeroAttack);

        Tapatklabel = transform.FindChild("UIMaidEquipment").FindChild("MagicAttackBg").FindChild("AttackNumLabel").GetComponent<UILabel>();
        Tapatklabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().TapAtk);

        diaPayLabel = transform.FindChild("UIMaidEquipment/checkbox/Label").GetComponent<UILabel>();
        // The text is looked up by its language key, and OnLanguageChanged repeats the same
        // lookup.
        diaPayLabel.text= Singleton<LanguageManager>.Instance.GetValue("魔晶支付", diaPayLabel);

        //初始化方法
        InitMaidDesList();

        // The sprite named left is wired to RightClickBtn, which steps maidIconID down, and the
        // sprite named right is wired to LeftClickBtn, which steps it up. Keep this pairing in
        // mind when editing either handler.
        UIEventListener.Get(leftSpriteBtn.gameObject).onClick = RightClickBtn;
        UIEventListener.Get(rightSpriteBtn.gameObject).onClick = LeftClickBtn;
        // Clicking the checkbox reads maidToggle.value in CheckIsToggle to switch the buttons
        // between payment modes.
        UIEventListener.Get(isCheckBtn.gameObject).onClick = CheckIsToggle;

        //绑定按钮监听事件
        AddBtnListener();
    }

    /// <summary>
    /// Toggle on shows the crystal button on every item, fills in crystal costs and refreshes
    /// crystal masks. Toggle off hides the crystal buttons of all maids except 6, restores chip
    /// costs and refreshes chip masks. In both modes, maids already at max level end with both
    /// upgrade buttons hidden.
    /// </summary>
    public void CheckIsToggle(GameObject obj)
    {
        if (maidToggle.value)
        {
            ChangeBtnAndUpUsed();
            UpdateMaidUseDiaUI();
        }

        if (!maidToggle.value)
        {
            ReduceBtnAndUpUsed();
            UpdateMaidUseChipUI();
        }       
    }

    /// <summary>
    /// Entry point for outside callers to push a new hero attack total; the value is formatted with
    /// SpecialNumber.ToScientificNotation.
    /// </summary>
    public void UIAddAtk(BigIntegerLibrary.BigInteger Atk)
    {
        Atklabel.text = SpecialNumber.ToScientificNotation(Atk); 
    }

    /// <summary>
    /// Same as UIAddAtk, but for the tap attack label.
    /// </summary>
    public void UIAddTapatkAtk(BigIntegerLibrary.BigInteger Tapatk)
    {
        Tapatklabel.text = SpecialNumber.ToScientificNotation(Tapatk);
    }

    //初始化女仆列表
    private void InitMaidDesList()
    {
        // When the module's list is null, no items or heads are built, but the debris and
        // total-attack labels below are still filled.
        maidList = ModuleManager.Instance.GetModule<MaidModule>().MaidList;

        if (maidList != null)
        {
            for (int i = 0; i < maidList.Count; i++)
            {
                // The prefab is loaded again on every iteration, and each clone is parented to
                // this panel before being moved into the grid.
                GameObject maidItemGo = Resources.Load(maidItemPath) as GameObject;
                GameObject maidItemItem = NGUITools.AddChild(gameObject, maidItemGo);

                //添加女仆升级按钮之类按钮的监听事件
                UIEventListener.Get(maidItemItem.transform.GetChild(1).gameObject).onClick = OnClickMaidUpBtn;      //升级
                // Buttons are taken by index before SetMaidtemInfo renames them, so the prefab
                // must keep its child order: 0 select, 1 chip upgrade, 2 crystal upgrade.
                UIEventListener.Get(maidItemItem.transform.GetChild(2).gameObject).onClick = OnClickMaidUpDiaBtn;      //魔晶升级
                UIEventListener.Get(maidItemItem.transform.GetChild(0).gameObject).onClick = ChangeMaid;     //选择女仆

                maidDesListGrid.AddChild(maidItemItem.transform);
                maidObj.Add(maidItemItem);

                // If two entries share an ID, the first item stays mapped, but both items are
                // still added to maidObj and refreshed.
                if (!dicMaidObjs.ContainsKey(maidList[i].MaidID))
                {
                    dicMaidObjs.Add(maidList[i].MaidID, maidItemItem);
                }

                // Must run before the checks below, because they parse the maid ID from the child
                // names that SetMaidtemInfo writes.
                SetMaidtemInfo(maidItemItem, maidList[i]);          //刷新女仆面板
                CheckIsLockedMaid(maidItemItem);                   //检查女仆是否解锁                
                CheckIsLevelUp(maidItemItem);
                CheckIsDiaLevelUp(maidItemItem);
                // Runs after both affordability checks so that a maid at max level ends with both
                // upgrade buttons hidden and the level mask shown.
                CheckIsLevelIsAll(maidItemItem);
                // Runs last, so the current maid's follow mask is switched on; CheckIsLockedMaid
                // leaves that mask untouched for the current maid.
                CheckMaidIsFollow(maidItemItem);

                //向scrollview中添加头像UI
                GameObject maidHeadGo = Resources.Load(maidHeadPath) as GameObject;
                // SetMaidHeadItemInfo renames the head to the maid's SortId, which
                // OnClickMaidHeadBtn later parses to pick a page.
                GameObject maidHeadItem = NGUITools.AddChild(gameObject, maidHeadGo);
                UIEventListener.Get(maidHeadItem.transform.gameObject).onClick = OnClickMaidHeadBtn;                //头像按钮点击事件
                maidIconGrid.AddChild(maidHeadItem.transform);
                SetMaidHeadItemInfo(maidHeadItem, maidList[i]);               //刷新头像面板
            }
        }

        //刷新碎片值
        goldenChipNum.text = NetMessageStation.Instance.RoleDataTable.DebrisThunder.ToString();
        woodChipNum.text = NetMessageStation.Instance.RoleDataTable.DebrisLife.ToString();
        iceChipNum.text = NetMessageStation.Instance.RoleDataTable.DebrisIce.ToString();
        fireChipNum.text = NetMessageStation.Instance.RoleDataTable.DebrisFlame.ToString();
        soilChipNum.text = NetMessageStation.Instance.RoleDataTable.DebrisEarth.ToString();

        // If ComputeAllMaidAddition returns 35, the label reads the fixed prefix followed by
        // "35%". RefreshMaidUI and RefreshMaidUIUseDia rebuild the same string after an upgrade.
        maidAddAtkLabel.text = "增加总攻击力" + ModuleManager.Instance.GetModule<MaidModule>().ComputeAllMaidAddition().ToString() + "%";
    }

    //绑定按钮的监听器
    private void AddBtnListener()
    {
        //绑定关闭女仆技能界面按钮监听器
        UIEventListener.Get(closeBtn.gameObject).onClick = OnClickCloseBtn;
    }

    //碎片增加
    void UIDebrisThunderChange(Notification notify)
    {
        // The content is unboxed as int, so non-null content of any other type throws
        // InvalidCastException. Null content leaves the label unchanged. The four handlers below
        // follow the same pattern.
        if (notify.Content != null)
        {
            goldenChipNum.text = ((int)notify.Content).ToString();
        }
    }
    void UIDebrisEarth(Notification notify)
    {
        if (notify.Content != null)
        {
            soilChipNum.text = ((int)notify.Content).ToString();
        }
    }
    void UIDebrisFlame(Notification notify)
    {
        if (notify.Content != null)
        {
            fireChipNum.text = ((int)notify.Content).ToString();
        }
    }
    void UIDebrisLife(Notification notify)
    {
        if (notify.Content != null)
        {
            woodChipNum.text = ((int)notify.Content).ToString();
        }
    }
    void UIDebrisIce(Notification notify)
    {
        if (notify.Content != null)
        {
            iceChipNum.text = ((int)notify.Content).ToString();
        }
    }

    //点击关闭ui
    public void OnClickCloseBtn(GameObject btn)
    {
        // Closing while the maid guide is active ends the guide by clearing the flag and closing
        // the guide panel.
        if (Singleton<UserData>.Instance.NeedMaidGuide)
        {
            Singleton<UserData>.Instance.NeedMaidGuide = false;
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_maid_1);
        }
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common);
        // The incoming button is discarded and replaced by the bottom bar's maid button, so
        // UIMain.OnClick runs as if that button had been pressed; this panel is not closed
        // directly here.
        btn = GameObject.Find("Panel_Bottom").gameObject.transform.FindChild("btnGroup/maidBtn").gameObject;
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(btn);
    }

    //设置女仆item信息
    private void SetMaidtemInfo(GameObject go, MaidData maid)
    {
        // Fills every field of one list item and renames its objects. On the first call the
        // buttons are found by their prefab names. After renaming to "ID_chip" and "ID_dia", those
        // name lookups return null, so later calls, such as those from OnLanguageChanged, fall
        // back to child indexes 1 and 2.
        if (go != null && maid != null)
        {
            GameObject maidChipBtnItem = null;
            Transform maidChipTransform = go.transform.FindChild("upChipBtn");
            if (maidChipTransform == null)
            {
                maidChipBtnItem = go.transform.GetChild(1).gameObject;
            }
            else
            {
                maidChipBtnItem = maidChipTransform.gameObject;
            }

            GameObject maidDiaBtnItem = null;
            Transform maidDiaTransform = go.transform.FindChild("upDiaBtn");
            if (maidDiaTransform == null)
            {
                maidDiaBtnItem = go.transform.GetChild(2).gameObject;
            }
            else
            {
                maidDiaBtnItem = maidDiaTransform.gameObject;
            }

            UILabel maidAtkLabel = go.transform.FindChild("maidAtkLabel").GetComponent<UILabel>();
            UILabel maidNameUp = go.transform.FindChild("maidNameLableUp").GetComponent<UILabel>();
            UILabel maidLevelLabel = go.transform.FindChild("maidLevel").GetComponent<UILabel>();
            UILabel maidTalentNameLbale = go.transform.FindChild("talentNameLable").GetComponent<UILabel>();
            UILabel maidTalentDesLable = go.transform.FindChild("talentDesLable").GetComponent<UILabel>();
            // These paths are built from the buttons' current names, so the lookups must come
            // before the renaming further down.
            UISprite maidUpchipIconSprite = go.transform.Find(maidChipBtnItem.name + "/element_sprite").GetComponent<UISprite>();
            UILabel maidNeedChipNum = go.transform.Find(maidChipBtnItem.name + "/elementNeedLabel").GetComponent<UILabel>();
            UILabel maidNeedDiaNum = go.transform.FindChild(maidDiaBtnItem.name + "/elementNeedDia").GetComponent<UILabel>();
            UITexture maidTexture = go.transform.FindChild("MaidIcon").GetComponent<UITexture>();
            UILabel maidNameDown = go.transform.FindChild("MaidNameLableDown").GetComponent<UILabel>();
            UILabel maidDesLabel = go.transform.FindChild("DesLabel").GetComponent<UILabel>();
            UILabel followLabel = go.transform.FindChild("Label").GetComponent<UILabel>();

            // The follow label shows the followed text only for the maid whose ID equals
            // RoleDataTable.CurrentMaidId.
            if (NetMessageStation.Instance.RoleDataTable.CurrentMaidId == maid.MaidID)
            {
                followLabel.text = Singleton<LanguageManager>.Instance.GetValue("已跟随", followLabel);
            }
            else
            {
                followLabel.text = Singleton<LanguageManager>.Instance.GetValue("跟随", followLabel);
            }

            GameObject followBtnItem = null;
            // The follow button is found by name first and by index 0 otherwise; because it is
            // renamed to the bare ID, later calls use the index.
            Transform followBtnTransform = go.transform.FindChild("SelectBtn");
            if (followBtnTransform != null)
            {
                followBtnItem = followBtnTransform.gameObject;
            }
            else
            {
                followBtnItem = go.transform.GetChild(0).gameObject;
            }

            // The item takes the maid's ID as its name. GetMaidAddAtk reads it back through
            // int.Parse(go.name), and the refresh methods do the same.
            go.name = maid.MaidID.ToString();
            maidAtkLabel.text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidAddAtk(int.Parse(go.name)) + "%";

            if (maidChipBtnItem != null)
            {
                // For maid 3 the buttons become "3_chip" and "3_dia"; the click handlers split on
                // '_' and parse "3".
                maidChipBtnItem.name = maid.MaidID.ToString() + "_chip";
            }

            if (maidDiaBtnItem != null)
            {
                maidDiaBtnItem.name = maid.MaidID.ToString() + "_dia";
            }

            maidNameUp.text = Singleton<LanguageManager>.Instance.GetValue(maid.MaidName, maidNameUp);
            // The level is passed as a format argument to the "Lv.{0}" entry, so maid level 7
            // renders as that entry filled with "7".
            maidLevelLabel.text = Singleton<LanguageManager>.Instance.GetValue("Lv.{0}", maidLevelLabel, new object[] { maid.MaidLevel.ToString() });
            maidTalentNameLbale.text = Singleton<LanguageManager>.Instance.GetValue(maid.MaidTalentName, maidTalentNameLbale);
            maidTalentDesLable.text = Singleton<LanguageManager>.Instance.GetValue(maid.MaidTalentDes, maidTalentDesLable, new object[] { ModuleManager.Instance.GetModule<MaidModule>().GetMaidTalentValue(maid.MaidID) });
            maidUpchipIconSprite.spriteName = maid.MaidChipIcon;
            maidNeedChipNum.text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNum(maid.MaidID).ToString();
            maidNeedDiaNum.text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNeedDiaNum(maid.MaidID).ToString();
            // If the material is missing or not a Material, the cast gives null and the texture
            // gets no material.
            maidTexture.material = Resources.Load(maidTexturePath + maid.MaidTextureName) as Material;
            maidNameDown.text = Singleton<LanguageManager>.Instance.GetValue(maid.MaidName, maidNameDown);
            maidDesLabel.text = Singleton<LanguageManager>.Instance.GetValue(maid.MaidDescription, maidDesLabel);

            if (followBtnItem != null)
            {
                // ChangeMaid switches on this bare ID name, and the check methods read it through
                // GetChild(0).name.
                followBtnItem.name = maid.MaidID.ToString();
            }

            //对6号女仆的特殊化处理
            if (maid.MaidID == 6)
            {
                // Maid 6 has no talent text and no crystal button. Its chip button shows the
                // unlock text instead of a cost and is hidden once JudgeMaidUnlock reports the
                // maid as unlocked.
                maidTalentDesLable.gameObject.SetActive(false); 
                
                maidChipBtnItem.SetActive(true);
                maidDiaBtnItem.SetActive(false);
                maidNeedChipNum.text = "解锁";

                bool isUnlock = ModuleManager.Instance.GetModule<MaidModule>().JudgeMaidUnlock(maid.MaidID);
                if (isUnlock)
                {
                    maidChipBtnItem.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Re-runs SetMaidtemInfo on each item with the maid at the same index, which refreshes all
    /// localized text. Outside maid 6, this does not reset button visibility.
    /// </summary>
    void OnLanguageChanged(Notification notify)
    {
        diaPayLabel.text = Singleton<LanguageManager>.Instance.GetValue("魔晶支付", diaPayLabel);
        for (int i = 0; i < maidList.Count; i++)
        {
            SetMaidtemInfo(maidObj[i], maidList[i]);
        }
    }

    //设置头像列表item信息
    private void SetMaidHeadItemInfo(GameObject go, MaidData maid)
    {
        if (go != null && maid != null)
        {
            // The head's own sprite is the highlight that MaidIconSpriteChange turns on and off;
            // the child "maidHead" sprite shows the portrait.
            UISprite maidHead = go.transform.GetComponent<UISprite>();
            UISprite maidHeadImg = go.transform.FindChild("maidHead").GetComponent<UISprite>();
            // Naming by SortId means a head with SortId 2 scrolls to page 2 and sets maidIconID to
            // 1 when clicked.
            maidHead.name = maid.SortId.ToString();
            maidHeadImg.spriteName = maid.MaidHeadName;
        }
    }

    //点击头像按钮
    private void OnClickMaidHeadBtn(GameObject objHead)
    {
        if (objHead != null)
        {
            // The page follows SortId, not MaidID, so list order must match SortId for heads and
            // pages to line up.
            int id = int.Parse(objHead.name);
            ScrollPage(id, false);
            maidIconID = id - 1;
        }
    }

    //检查女仆是否解锁
    private void CheckIsLockedMaid(GameObject maid)
    {
        if (maid != null)
        {
            // An unlocked maid that is not followed gets its follow mask cleared, and a locked
            // maid gets it set. The unlocked, currently followed maid is left as it is, for
            // CheckMaidIsFollow and BtnIsChange to handle.
            int maidId = int.Parse(maid.transform.GetChild(0).name);
            bool isUnlock = ModuleManager.Instance.GetModule<MaidModule>().JudgeMaidUnlock(maidId);
            if (isUnlock)
            {
                if (NetMessageStation.Instance.RoleDataTable.CurrentMaidId != maidId)
                {                   
                    maid.transform.FindChild("followBtnMask").gameObject.SetActive(false);
                }
            }
            else
            {
                maid.transform.FindChild("followBtnMask").gameObject.SetActive(true);
            }
        }
    }

    //检查女仆是否是解锁女仆，并将按钮设置成跟随
    private void CheckMaidIsFollow(GameObject maid)
    {
        if (maid != null)
        {
            int maidId = int.Parse(maid.transform.GetChild(0).name);
            // Only an unlocked, currently followed maid gets its mask set and the followed label;
            // every other maid is left unchanged.
            if (maidId == NetMessageStation.Instance.RoleDataTable.CurrentMaidId && ModuleManager.Instance.GetModule<MaidModule>().JudgeMaidUnlock(maidId))
            {
                maid.transform.FindChild("followBtnMask").gameObject.SetActive(true);
                UILabel followLabel = maid.transform.FindChild("Label").GetComponent<UILabel>();
                followLabel.text = Singleton<LanguageManager>.Instance.GetValue("已跟随", followLabel); ;
            }
        }
    }

    //刷新女仆界面信息
    private void RefreshMaidUI(GameObject go, MaidData maid)
    {
        // After a chip upgrade, updates only the fields that change with level (level, talent
        // value, chip cost, per-maid attack), plus the panel's total attack label.
        if (go != null && maid != null)
        {
            UILabel maidLevel = go.transform.FindChild("maidLevel").GetComponent<UILabel>();
            UILabel talentDesLable = go.transform.FindChild("talentDesLable").GetComponent<UILabel>();
            // The chip cost label is reached through child index 1, because the button has already
            // been renamed.
            UILabel needChipNum = go.transform.GetChild(1).Find("elementNeedLabel").GetComponent<UILabel>();
            UILabel maidAtkLabel = go.transform.FindChild("maidAtkLabel").GetComponent<UILabel>();

            maidLevel.text = "Lv." + maid.MaidLevel.ToString();
            talentDesLable.text = Singleton<LanguageManager>.Instance.GetValue(maid.MaidTalentDes, talentDesLable, new object[] { ModuleManager.Instance.GetModule<MaidModule>().GetMaidTalentValue(maid.MaidID) });
            needChipNum.text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNum(maid.MaidID).ToString();
            maidAtkLabel.text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidAddAtk(int.Parse(go.name)) + "%";

            maidAddAtkLabel.text = "增加总攻击力" + ModuleManager.Instance.GetModule<MaidModule>().ComputeAllMaidAddition().ToString() + "%";
        }
    }

    //刷新女仆界面信息
    private void RefreshMaidUIUseDia(GameObject go, MaidData maid)
    {
        // Refreshes crystal masks on all items first, since spending crystals can change what
        // every other maid can afford.
        UpdateMaidUseDiaUI();

        if (go != null && maid != null)
        {
            UILabel maidLevel = go.transform.FindChild("maidLevel").GetComponent<UILabel>();
            UILabel talentDesLable = go.transform.FindChild("talentDesLable").GetComponent<UILabel>();
            UILabel needChipNum = go.transform.GetChild(2).Find("elementNeedDia").GetComponent<UILabel>();
            UILabel maidAtkLabel = go.transform.FindChild("maidAtkLabel").GetComponent<UILabel>();

            maidLevel.text = "Lv." + maid.MaidLevel.ToString();
            talentDesLable.text = Singleton<LanguageManager>.Instance.GetValue(maid.MaidTalentDes, talentDesLable, new object[] { ModuleManager.Instance.GetModule<MaidModule>().GetMaidTalentValue(maid.MaidID) });
            needChipNum.text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNeedDiaNum(maid.MaidID).ToString();
            maidAtkLabel.text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidAddAtk(int.Parse(go.name)) + "%";

            maidAddAtkLabel.text = "增加总攻击力" + ModuleManager.Instance.GetModule<MaidModule>().ComputeAllMaidAddition().ToString() + "%";

            if (maid.MaidID == 6)
            {
                // Maid 6 has no crystal upgrade, so its crystal button is hidden again after a
                // refresh.
                go.transform.GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    //点击女仆升级按钮
    public void OnClickMaidUpBtn(GameObject obj)
    {
        // The sound plays even when obj is null.
        AudioManager.Instance.PlayAudioEffect("s15a_girls_interface", AudioEffectType.Common);
        if (obj != null)
        {
            char c = '_';
            // The name has the form "ID_chip", so for "4_chip" the split yields "4" and id becomes
            // 4.
            string[] strs = obj.name.Split(c);
            int id = int.Parse(strs[0]);
            Debug.Log(id + "所点击的按钮的ID");
            // Re-reads MaidModule.MaidList into the field before upgrading.
            maidList = ModuleManager.Instance.GetModule<MaidModule>().MaidList;
            ModuleManager.Instance.GetModule<MaidModule>().UpMaidLv(id);

            // The item is refreshed only when the button's parent carries the MaidUI tag.
            if (obj.transform.parent.CompareTag("MaidUI"))
            {
                RefreshMaidUI(obj.transform.parent.gameObject, ModuleManager.Instance.GetModule<MaidModule>().GetMaid(id));
            }

            // Attack totals are recomputed in this order: equipment, tap attack, then hero attack.
            // They run after every click, whether or not UpMaidLv raised the level.
            ModuleManager.Instance.GetModule<RoleEquipmentModule>().CaculateEquipToaltAtk();
            ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();
            ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(null);
            // Hides the upgrade buttons if this upgrade reached max level, then updates the follow
            // mask, which matters when the upgrade unlocks the maid.
            CheckIsLevelIsAll(obj.transform.parent.gameObject);
            CheckIsLockedMaid(obj.transform.parent.gameObject);
        }
    }

    //点击女仆魔晶升级按钮
    private void OnClickMaidUpDiaBtn(GameObject obj)
    {
        AudioManager.Instance.PlayAudioEffect("s15a_girls_interface", AudioEffectType.Common);
        if (obj != null)
        {
            char c = '_';
            string[] strs = obj.name.Split(c);
            int id = int.Parse(strs[0]);
            Debug.Log(id + "所点击的按钮的ID");
            // Follows the same flow as OnClickMaidUpBtn, but upgrades through UpMaidLvUseDia and
            // refreshes with crystal costs.
            ModuleManager.Instance.GetModule<MaidModule>().UpMaidLvUseDia(id);

            if (obj.transform.parent.CompareTag("MaidUI"))
            {
                RefreshMaidUIUseDia(obj.transform.parent.gameObject, ModuleManager.Instance.GetModule<MaidModule>().GetMaid(id));
            }

            ModuleManager.Instance.GetModule<RoleEquipmentModule>().CaculateEquipToaltAtk();
            ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();
            ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(null);
            CheckIsLevelIsAll(obj.transform.parent.gameObject);
            CheckIsLockedMaid(obj.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// For each item, toggle on re-runs the crystal check for all items, so n items cause n full
    /// passes. Toggle off runs the chip check, except for maid 6, which gets the crystal pass.
    /// Every item is then checked for max level.
    /// </summary>
    private void UpdateUI(Notification notify)
    {
        for (int i = 0; i < maidObj.Count; i++)
        {
            GameObject maid = maidObj[i];

            if (maid != null)
            {
                if (maidToggle.value)
                {
                    UpdateMaidUseDiaUI();
                }
                else
                {
                    // The ID comes from the follow button, which SetMaidtemInfo named with the
                    // bare maid ID.
                    int maidID = int.Parse(maid.transform.GetChild(0).gameObject.name);

                    if (maidID == 6)
                    {
                        UpdateMaidUseDiaUI();
                    }
                    else
                    {
                        CheckIsLevelUp(maid);
                    }
                }
                
                CheckIsLevelIsAll(maid);
            }
        }
    }

    //检测碎片是否多到可以升级
    private void CheckIsLevelUp(GameObject maid)
    {
        // The ID is parsed from child 1's "ID_chip" name. IDs 1 to 5 each compare one HeroModule
        // debris count (Thunder, Earth, Flame, Life, Ice) with GetMaidUpNum, and the mask is
        // hidden when the count is at least the cost. For example, ID 2 with DebrisEarth 40 and a
        // cost of 30 clears the mask. Any other ID leaves the mask unchanged.
        if (maid != null)
        {
            char c = '_';
            string[] strs = maid.transform.GetChild(1).name.Split(c);
            int id = int.Parse(strs[0]);

            switch (id)
            {
                case 1:

                    if (ModuleManager.Instance.GetModule<HeroModule>().DebrisThunder >= ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNum(id))
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(false);
                    }
                    else
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(true);
                    }

                    break;

                case 2:

                    if (ModuleManager.Instance.GetModule<HeroModule>().DebrisEarth >= ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNum(id))
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(false);
                    }
                    else
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(true);
                    }

                    break;

                case 3:

                    if (ModuleManager.Instance.GetModule<HeroModule>().DebrisFlame >= ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNum(id))
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(false);
                    }
                    else
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(true);
                    }

                    break;

                case 4:

                    if (ModuleManager.Instance.GetModule<HeroModule>().DebrisLife >= ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNum(id))
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(false);
                    }
                    else
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(true);
                    }

                    break;

                case 5:

                    if (ModuleManager.Instance.GetModule<HeroModule>().DebrisIce >= ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNum(id))
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(false);
                    }
                    else
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(true);
                    }

                    break;

                //对maid6进行特殊判断
                case 6:

                    // Maid 6 is not priced in debris; its chip button mask only reflects whether
                    // the maid is unlocked.
                    if (ModuleManager.Instance.GetModule<MaidModule>().JudgeMaidUnlock(id))
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(false);
                    }
                    else
                    {
                        maid.transform.GetChild(1).Find("upChipBtnMask").gameObject.SetActive(true);
                    }

                    break;

                default:
                    break;
            }
        }
    }

    //检测魔晶是否可以升级
    private void CheckIsDiaLevelUp(GameObject maid)
    {
        if (maid != null)
        {
            char c = '_';
            // The ID is parsed from child 2's "ID_dia" name.
            string[] strs = maid.transform.GetChild(2).name.Split(c);
            int id = int.Parse(strs[0]);

            // Equal amounts count as affordable: Diamond 100 against a cost of 100 hides the mask.
            if (ModuleManager.Instance.GetModule<HeroModule>().Diamond >= ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNeedDiaNum(id))
            {
                maid.transform.GetChild(2).Find("upDiaBtnMask").gameObject.SetActive(false);
            }
            else
            {
                maid.transform.GetChild(2).Find("upDiaBtnMask").gameObject.SetActive(true);
            }
        }
    }

    //检测是否可以满级
    private void CheckIsLevelIsAll(GameObject maid)
    {
        if (maid != null)
        {
            char c = '_';
            string[] strs = maid.transform.GetChild(1).name.Split(c);
            int id = int.Parse(strs[0]);

            // Uses GetMaid(id) and GetMaidMaxLv for the ID found in child 1's name. This method
            // only ever hides buttons; showing them again is left to ChangeBtnAndUpUsed.
            int nowLevel = ModuleManager.Instance.GetModule<MaidModule>().GetMaid(id).MaidLevel;
            int maxLevel = ModuleManager.Instance.GetModule<MaidModule>().GetMaidMaxLv(id);

            if (nowLevel >= maxLevel)
            {
                maid.transform.FindChild("levelMask").gameObject.SetActive(true);
                maid.transform.GetChild(1).gameObject.SetActive(false);
                maid.transform.GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    //修改按钮，升级显示魔晶
    private void ChangeBtnAndUpUsed()
    {
        for (int i = 0; i < maidObj.Count; i++)
        {
            GameObject maid = maidObj[i];
            // Shows the crystal button on every item first; CheckIsLevelIsAll then hides both
            // buttons again on max-level items, so it must stay after this line.
            maid.transform.GetChild(2).gameObject.SetActive(true);
            CheckIsLevelIsAll(maid);

            // Reads the bare ID from the follow button's name to look up the crystal cost.
            int maidId = int.Parse(maid.transform.GetChild(0).gameObject.name);
            maid.transform.GetChild(2).FindChild("elementNeedDia").GetComponent<UILabel>().text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNeedDiaNum(maidId).ToString();
        }
    }

    //修改按钮，升级删除魔晶显示
    private void ReduceBtnAndUpUsed()
    {
        for (int i = 0; i < maidObj.Count; i++)
        {
            GameObject maid = maidObj[i];
            char c = '_';
            // The ID is read from the crystal button's "ID_dia" name. Maid 6 keeps its current
            // crystal button state and its chip label, which holds the unlock text set in
            // SetMaidtemInfo.
            string[] strs = maid.transform.GetChild(2).name.Split(c);
            int id = int.Parse(strs[0]);

            if (id != 6)
            {
                maid.transform.GetChild(2).gameObject.SetActive(false);
            }

            CheckIsLevelIsAll(maid);
            if (id != 6)
            {
                maid.transform.GetChild(1).FindChild("elementNeedLabel").GetComponent<UILabel>().text = ModuleManager.Instance.GetModule<MaidModule>().GetMaidUpNum(id).ToString();
            }
        }
    }

    //改变后刷新界面
    private void UpdateMaidUseChipUI()
    {
        // Re-evaluates the chip masks on every item, used when chip payment is selected.
        for (int i = 0; i < maidObj.Count; i++)
        {
            GameObject maid = maidObj[i];
            CheckIsLevelUp(maid);
        }
    }

    /// <summary>
    /// Re-evaluates the crystal masks on every item. It is called from the toggle, from UpdateUI
    /// and after crystal upgrades.
    /// </summary>
    private void UpdateMaidUseDiaUI()
    {
        for (int i = 0; i < maidObj.Count; i++)
        {
            GameObject maid = maidObj[i];
            CheckIsDiaLevelUp(maid);
        }
    }

    /// <summary>
    /// 控制女仆列表左右滑动
    /// </summary>
    /// <param name="pageNum">要跳到的页码索引（总列表从“1”开始）</param>
    /// <param name="isInstant">直接瞬间滑到该页面（不播放中间的滑行过程）</param>
    public void ScrollPage(int pageNum, bool isInstant = false)
    {
        // Computes an absolute target from the page number. Horizontally x = -(pageNum - 1) *
        // cellWidth, so page 3 with a cellWidth of 600 gives x = -1200, and y and z are kept.
        // Vertically y = (pageNum - 1) * cellHeight. If the view can move in neither direction,
        // the target stays Vector3.zero.
        if (maidDesListGrid != null && maidDesScrollView != null)
        {
            Vector3 startPos = maidDesScrollView.transform.localPosition;

            Vector3 moveDelta = Vector3.zero;

            if (maidDesScrollView.canMoveHorizontally)
            {
                float horizontalOffset = -(pageNum - 1) * maidDesListGrid.cellWidth;
                moveDelta = new Vector3(horizontalOffset, startPos.y, startPos.z);
            }
            else if (maidDesScrollView.canMoveVertically)
            {
                float verticalOffset = (pageNum - 1) * maidDesListGrid.cellHeight;
                moveDelta = new Vector3(startPos.x, verticalOffset, startPos.z);
            }

            if (isInstant)
            {
                // Instant mode shifts by the difference between the target and the current
                // position, in one step.
                maidDesScrollView.MoveRelative(moveDelta - startPos);
            }
            else
            {
                // Animated mode springs toward the target with strength 13. Panel restriction is
                // turned off so the spring is not pulled back, and it is restored when the
                // movement stops.
                SpringPanel.Begin(maidDesScrollView.gameObject, moveDelta, 13f);
                maidDesScrollView.restrictWithinPanel = false;
                maidDesScrollView.onStoppedMoving = OnScrollViewStop;
            }
        }
    }

    /// <summary>
    /// Set as onStoppedMoving by ScrollPage; it turns panel restriction back on after an animated
    /// page move.
    /// </summary>
    void OnScrollViewStop()
    {
        maidDesScrollView.restrictWithinPanel = true;
    }
    //向左滑动按钮
    public void LeftClickBtn(GameObject btn)
    {
        // Advances one page while maidIconID is below the last head index. With 5 heads, index 4
        // does nothing, and index 2 moves to 3 and scrolls to page 4. The new index is broadcast
        // to MaidIconSpriteChange.
        MaidIconGridCount = maidIconGrid.transform.childCount;      
        if (maidIconID >= 0 && maidIconID < MaidIconGridCount - 1)
        {
            maidIconID++;
            ScrollPage(maidIconID + 1, false);
            MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Maid_Icon_Change.ToString(), this, maidIconID);
        }
    }


    //向右滑动按钮
    public void RightClickBtn(GameObject btn)
    {
        // Steps back one page while maidIconID is above 0. At 0 nothing happens; at 3 it moves to
        // 2 and scrolls to page 3.
        MaidIconGridCount = maidIconGrid.transform.childCount;
        if (maidIconID > 0 && maidIconID <= MaidIconGridCount - 1)
        {
            maidIconID--;
            ScrollPage(maidIconID + 1, false);
            MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Maid_Icon_Change.ToString(), this, maidIconID);
        }
    }

    //向scrollview 切换滑块图标
    public void MaidIconSpriteChange(Notification notify)
    {
        // Refreshes maidHeads only when the grid has more than four heads. It then disables every
        // head's highlight sprite and enables the one at the index carried by the notification.
        if (notify != null)
        {
            if (maidIconGrid != null)
            {
                MaidIconGridCount = maidIconGrid.transform.childCount;
                if (MaidIconGridCount > 4)
                {
                    maidHeads = maidIconGrid.GetComponentsInChildren<MaidHeadItemUI>();
                }     
            }
                       

            // Content must be a boxed int; the static index is updated here for every listener of
            // this notification.
            maidIconID = (int)notify.Content;

            for (int i = 0; i < maidHeads.Length; i++)
            {
                if (maidHeads[i] != null)
                {
                    maidHeads[i].GetComponent<UISprite>().enabled = false;
                }
            }

            if (maidHeads[maidIconID] != null)
            {
                maidHeads[maidIconID].GetComponent<UISprite>().enabled = true;
            }
        }
    }

    //设置控制女仆的按钮是否被选中
    public void ChangeMaid(GameObject btn)
    {
        // btn.name holds the bare maid ID set in SetMaidtemInfo. Cases 1 to 5 open the matching
        // spine maid UI and play a voice clip, and case 6 opens its UI with no clip. After the
        // switch, int.Parse(btn.name) runs for every name, so a non-numeric name that reaches the
        // default case throws FormatException there.
        AudioManager.Instance.PlayAudioEffect("select_maid", AudioEffectType.Common);

        switch (btn.name.ToString())
        {
            //选择1女仆
            case "1":
                SelectMaid(EnumUIType.ui_spine_maid_baixuegongzhu);
                AudioManager.Instance.PlayAudioEffect("vc_01_l01");
                break;

            //选择2女仆
            case "2":
                SelectMaid(EnumUIType.ui_spine_maid_xinderuila);
                AudioManager.Instance.PlayAudioEffect("vc_02_l01");

                break;

            //选择3女仆
            case "3":
                SelectMaid(EnumUIType.ui_spine_maid_xiaohongmao);
                AudioManager.Instance.PlayAudioEffect("vc_03_l01");
                break;

            //选择4女仆
            case "4":
                SelectMaid(EnumUIType.ui_spine_maid_ailisi);
                AudioManager.Instance.PlayAudioEffect("vc_04_l01");
                break;

            //选择5女仆
            case "5":
               SelectMaid(EnumUIType.ui_spine_maid_bingxuenvwang);
               AudioManager.Instance.PlayAudioEffect("vc_05_l01");
               break;

            case "6":
                SelectMaid(EnumUIType.ui_spine_maid_cungu);
                break;

            default:

                Debug.Log("btn.name is null");
                break;
        }

        //设置当前按钮选中状态
        BtnIsChange(btn.transform.parent.gameObject);
        //修改总数据表-角色数据表 中的女仆id
        NetMessageStation.Instance.RoleDataTable.CurrentMaidId = int.Parse(btn.name);

        //刷新boss血条的icon
        GameObject bossLifeBar = UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar);

        // The boss life bar exists only while it is open; when it is absent, the refresh is
        // skipped.
        if (bossLifeBar != null)
        {
            bossLifeBar.GetComponent<UIBossLifeBar>().CheckMaidId();
        }

        //刷新蓄力条头部显示
        UIMain uiMain = UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main);

        // Called unconditionally, so the main UI is expected to be registered whenever this panel
        // is used.
        uiMain.CheckJinDuIsShow();

        if (PowerGaugeController._instance != null)
        {
            // Uses CurrentMaidId, which was set from the button name just above.
            PowerGaugeController._instance.ChangeElementIcon(NetMessageStation.Instance.RoleDataTable.CurrentMaidId);
        }
       
        // Reports a ChangeMaid event through TalkingDataSDK, carrying the selected maid's name.
        Dictionary<string, object> eventData = new Dictionary<string, object>();
        eventData.Add("Maid", ModuleManager.Instance.GetModule<MaidModule>().GetMaid(int.Parse(btn.name)).MaidName);
        TalkingDataSDK.OnEvent("ChangeMaid", eventData);
    }

    //设置当前按钮状态
    private void BtnIsChange(GameObject btn)
    {
        // Marks the clicked item as followed only if that maid is unlocked. It then clears the
        // mask and restores the follow label on every other owned maid that has a list item. Owned
        // IDs without an item are skipped, and the local maidObj here is not the field.
        if (btn != null)
        {
            int maidId = int.Parse(btn.transform.GetChild(0).name);

            if (ModuleManager.Instance.GetModule<MaidModule>().JudgeMaidUnlock(maidId))            
            {
                btn.transform.FindChild("followBtnMask").gameObject.SetActive(true);
                UILabel followLabel = btn.transform.FindChild("Label").GetComponent<UILabel>();
                followLabel.text = Singleton<LanguageManager>.Instance.GetValue("已跟随", followLabel); ;
            }

            int id = 0;
            List<int> ownedMaidIds = NetMessageStation.Instance.MaidDataTable.OwnedMaidIds;
            GameObject maidObj = null;

            for (int i = 0; i < ownedMaidIds.Count; i++)
            {
                maidObj = null;
                id = ownedMaidIds[i];

                if (dicMaidObjs.ContainsKey(id) && id != maidId)
                {
                    maidObj = dicMaidObjs[id];
                }

                if (null != maidObj)
                {
                    maidObj.transform.FindChild("followBtnMask").gameObject.SetActive(false);

                    UILabel followLabel = maidObj.transform.FindChild("Label").GetComponent<UILabel>();
                    followLabel.text = Singleton<LanguageManager>.Instance.GetValue("跟随", followLabel); ;
                }
            }
        }
    }

    //切换maid面板
    public void SelectMaid(EnumUIType uiType)
    {
        // The keys are copied into a list first, so the loop does not enumerate dicAllOpenUI while
        // CloseUI runs.
        List<EnumUIType> list = new List<EnumUIType>(UIManager.Instance.dicAllOpenUI.Keys);
        for (int i = 0; i < list.Count; i++)
        {
            EnumUIType v = list[i];
            // Every enum value from baixuegongzhu through cungu, inclusive, is treated as a spine
            // maid panel, so this relies on those values being declared together in that order.
            if (v >= EnumUIType.ui_spine_maid_baixuegongzhu && v <= EnumUIType.ui_spine_maid_cungu)
            {
                UIManager.Instance.CloseUI(v);
            }
        }
        // Only the chosen maid's spine UI stays open, opened with the MaidController component
        // type.
        UIManager.Instance.OpenUI(uiType, typeof(MaidController));

    }
}
