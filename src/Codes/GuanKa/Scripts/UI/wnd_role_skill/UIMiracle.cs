/*
 * Runs the miracle panel. On load it caches MiracleModule's miracle data dictionary, builds one
 * list item per owned miracle under a UIGrid, and subscribes to crystal, diamond, language and
 * new-miracle notifications. Each item's root and first child are renamed to the miracle ID, so
 * click handlers and mask checks get the ID back by parsing object names rather than from stored
 * references. An upgrade click goes to MiracleModule. Then the item's labels, the total-attack
 * label and every item's affordability masks are refreshed. The checkbox toggle switches items
 * between crystal and diamond upgrade buttons, and several handlers also move the miracle tutorial
 * from one guide panel to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using MessageTypes;
using UnityEngine.UI;

/// <summary>
/// Panel managed by UIManager. OnLoad resolves every UI reference that the click and notification
/// handlers below dereference.
/// </summary>
public class UIMiracle : BaseUI
{
    //UI
    private GameObject closeBtn;
    private UISprite handbookBtn;
    private UISprite callnewbookBtn;
    /// <summary>
    /// Sprite on the checkbox, used only to attach the click handler. The UIToggle on the same
    /// object (miracleToggle) decides whether crystal or diamond upgrade buttons are active.
    /// </summary>
    private UISprite ischeckBtn;
    private UILabel crystalLabel;
    private UILabel labelUseCrystalText;
    //--data--//
    private Dictionary<int, MiracleData> miracleDataDic;
    //游戏实际生成的miracle
    private List<GameObject> maracleItems = new List<GameObject>();
    /// <summary>
    /// Maps each miracle ID to its list item, so the toggle handlers can reach an item by ID.
    /// </summary>
    private Dictionary<int, GameObject> miracleItemsDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Holds IDs in the same order as maracleItems, so index i in both lists refers to one miracle.
    /// OnLanguageChanged relies on this pairing.
    /// </summary>
    private List<int> miracleIDs = new List<int>();
    //排序的miracle
    private UIGrid miracleGrid;
    private UIToggle miracleToggle;
    private UIPanel mirIntroducePanel;
    private UITexture mirTexture;
    private UILabel miracleAddAllAtkLabel;
    private UILabel miracleUnlockDes;//第3个神迹提示
    //数据缓存
    private List<MiracleData> miracleList = new List<MiracleData>();
    //--game--//
    private GameObject miracleItem;
    private bool guideCanShowMiracle = false;
    //----Unity Mono Function----//
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_miracle_panel;
    }
    protected override void OnLoad()
    {
        base.OnLoad();
        //---register event---//
        MessageController.Instance.AddNotification(LocalMessageType.Game_Refresh_Crystal.ToString(), RefreshCrystal);
        // Diamond changes recheck only the diamond masks, and crystal changes (registered above)
        // recheck only the crystal masks.
        MessageController.Instance.AddNotification(LocalMessageType.Diamond.ToString(), RefreshMiracleUseDiamond);
        MessageController.Instance.AddNotification(LocalMessageType.LanguageChanged.ToString(), OnLanguageChanged);
        //---- data init ---//
        miracleDataDic = ModuleManager.Instance.GetModule<MiracleModule>().MiracleDataDic;

        //---- UI init----//
        MessageController.Instance.AddNotification(LocalMessageType.Miracle_Refresh.ToString(), OnLoadMriacleBook);
        // These lookups follow the prefab's child names. If a child is renamed, FindChild returns
        // null and the chained .gameObject or GetComponent call throws.
        closeBtn = transform.FindChild("close_btn").gameObject;
        handbookBtn = transform.FindChild("handbookbtn").GetComponent<UISprite>();
        callnewbookBtn = transform.FindChild("callnewbookbtn").GetComponent<UISprite>();

        ischeckBtn = transform.FindChild("checkbox").GetComponent<UISprite>();
        miracleGrid = transform.Find("Panel/Grid").GetComponent<UIGrid>();
        // The same checkbox object supplies the sprite used for the click registration and the
        // toggle whose value selects the upgrade currency.
        miracleToggle = transform.FindChild("checkbox").GetComponent<UIToggle>();
        mirIntroducePanel = transform.FindChild("introduce").GetComponent<UIPanel>();
        mirTexture = transform.FindChild("miraclebg").GetComponent<UITexture>();
        miracleAddAllAtkLabel = transform.FindChild("miracleAllAtkLabel").GetComponent<UILabel>();
        // Must come after miracleAddAllAtkLabel is assigned on the line above, because RefAtkLabel
        // writes its text.
        RefAtkLabel();
        crystalLabel = transform.Find("crystal/Label").GetComponent<UILabel>();
        // Sets the starting crystal count from HeroModule. Later values arrive through the
        // Game_Refresh_Crystal notification.
        crystalLabel.text = ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal.ToString();
        labelUseCrystalText = transform.FindChild("checkbox/Label").GetComponent<UILabel>();
        labelUseCrystalText.text = Singleton<LanguageManager>.Instance.GetValue("使用魔晶支付", labelUseCrystalText);
        miracleUnlockDes = transform.FindChild("introduce/Label").GetComponent<UILabel>();
        // Uses the label's own prefab text as the localization key.
        miracleUnlockDes.text = Singleton<LanguageManager>.Instance.GetValue(miracleUnlockDes.text, miracleUnlockDes);
        AddBtnListener();
        
        // Items are built only after miracleToggle is resolved, because RefreshData reads its
        // value to choose which cost label to fill.
        OnLoadOwnMriacleBook();

        CheckMiracleSystemIsOpen();
        CheckMiracleBgIsOpen();
    }
    private void AddBtnListener()
    {
        UIEventListener.Get(closeBtn).onClick = OnClickCloseBtn;
        UIEventListener.Get(handbookBtn.gameObject).onClick = OnClickHandBookBtn;
        UIEventListener.Get(callnewbookBtn.gameObject).onClick = OnCallNewBookBtn;
        // CheckIsToggle reads miracleToggle.value to decide which currency mode to apply.
        UIEventListener.Get(ischeckBtn.gameObject).onClick = CheckIsToggle;
    }
    
    //--------Function---------//刷新水晶数量&科技猜测升级所需水晶数量
    private void RefreshCrystal(Notification notify)
    {
      
        if (null != notify)
        {
            // Casts the payload straight to int, so the sender must box an int. Any other payload
            // type throws InvalidCastException.
            int currentcrystal = (int)notify.Content;
            crystalLabel.text = currentcrystal.ToString();
        }
        UpdateMiracleUI();
    }
    //----------关闭按钮（还回主UI）
    public void OnClickCloseBtn(GameObject btn)
    {
        // Closing the panel ends the miracle tutorial: the flag is cleared and the first guide
        // panel is closed.
        if (Singleton<UserData>.Instance.NeedMiracleGuide)
        {
            Singleton<UserData>.Instance.NeedMiracleGuide = false;
            //引导3
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_miracle_1);
        }
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        // Looks up the main UI's bottom miracle button by path and passes it to UIMain.OnClick as
        // if it had been clicked. The incoming btn argument is overwritten and not used.
        btn = GameObject.Find("Panel_Bottom").gameObject.transform.FindChild("btnGroup/miracleBtn").gameObject;
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(btn);
        
    }

    //-----------打开手册界面按钮
    private void OnClickHandBookBtn(GameObject btn)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        UIManager.Instance.OpenUI(EnumUIType.ui_miracle_book_panel,typeof(UIMiracleBook));
        // Reparents the handbook panel under this panel's parent, so both sit at the same level of
        // the hierarchy.
        UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_book_panel).gameObject.transform.parent = this.gameObject.transform.parent;
    }

    //----------打开召唤界面按钮
    public void OnCallNewBookBtn(GameObject btn)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        UIManager.Instance.OpenUI(EnumUIType.ui_miracle_callnew_panel,typeof(UIMiracleCallBook));
        UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_callnew_panel).gameObject.transform.parent = this.gameObject.transform.parent;
        //guide 3
        GameObject go = UIManager.Instance.GetUIObject(EnumUIType.panel_guide_miracle_1);
        // If the first tutorial panel is showing, this click advances the guide: guide 1 is closed
        // and guide 2 opened.
        if (go)
        {
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_miracle_1);
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_miracle_2, typeof(GuideMiracle_2));
        }
    }


    //--------函数： 加载手册 --------//
    public void OnLoadMriacleBook(Notification notify)  //加载单个神迹
    {
        if (notify!=null)
        {
            // Parses the payload from its string form; for example, a boxed 5 becomes "5" and then
            // ID 5.
            int index = int.Parse(notify.Content.ToString());
            miracleItem = Instantiate(Resources.Load("ui_prefab/ui_miracle_item") as GameObject);
            miracleItem.transform.parent = miracleGrid.transform;
            miracleItem.transform.localScale = new Vector3(1f, 1f, 1f);
            UIEventListener.Get(miracleItem.transform.GetChild(0).gameObject).onClick = OnClickMiracleUpBtn;
            UIEventListener.Get(miracleItem.transform.GetChild(1).gameObject).onClick = OnClickMiracleUpDiamondBtn;
            // Records the new miracle as owned in the shared data table before its item is filled
            // in.
            NetMessageStation.Instance.MiracleDataTable.AddOwnedMiracle(index);
            maracleItems.Add(miracleItem);
            // Dictionary.Add throws ArgumentException if this ID already has an item, so each ID
            // can be loaded only once per panel.
            miracleItemsDic.Add(index, miracleItem);
            miracleIDs.Add(index);
            // RefreshData must run before the mask checks below. It renames child 0 to the ID, and
            // CheckUpCrystalMiracle finds that child by the ID string.
            RefreshData(miracleItem, index);
            miracleGrid.repositionNow = true;
            // Asks the call panel to rebuild its list of miracle IDs, so the new miracle is
            // reflected there too.
            UIManager.Instance.GetUI<UIMiracleCallBook>(EnumUIType.ui_miracle_callnew_panel).RefreshMriacleIDs();
            CheckUpCrystalMiracle(miracleItem,index);
            CheckUpDiamondMiracle(miracleItem, index);
            // Unlike the bulk load, a newly added item's diamond button is shown or hidden to
            // match the current toggle state.
            CommonCheckToggleValue(miracleItem);
            ModuleManager.Instance.GetModule<MiracleModule>().MiracleUseFuncation(index);
        }
        
    }
    public void OnLoadOwnMriacleBook()   //玩家已有神迹加载
    {
        
        // Non-maxed miracles come first and fully levelled ones last, so upgradeable items head
        // the grid.
        List<int> miracleIDList = MiracleIDSort();
        if (null == miracleIDList)
        {
            return;
        }
        for (int i = 0; i < miracleIDList.Count; i++)
        {
            miracleItem = Instantiate(Resources.Load("ui_prefab/ui_miracle_item") as GameObject);
            miracleItem.transform.parent = miracleGrid.transform;
            miracleItem.transform.localScale = new Vector3(1f, 1f, 1f);
            UIEventListener.Get(miracleItem.transform.GetChild(0).gameObject).onClick = OnClickMiracleUpBtn;
            UIEventListener.Get(miracleItem.transform.GetChild(1).gameObject).onClick = OnClickMiracleUpDiamondBtn;
            maracleItems.Add(miracleItem);
            miracleItemsDic.Add(miracleIDList[i],miracleItem);
            miracleIDs.Add(miracleIDList[i]);
            RefreshData(miracleItem, miracleIDList[i]);
            // Hides the upgrade buttons of miracles that are already at max level. It parses child
            // 0's name, so it must follow RefreshData.
            CheckIsLevelIsAll(miracleItem);
            CheckUpCrystalMiracle(miracleItem, miracleIDList[i]);
            CheckUpDiamondMiracle(miracleItem, miracleIDList[i]);
        }
    }
    public List<int> MiracleIDSort()
    {
        List<int> miracleIDList = new List<int>();
        int[] miracleids = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        for (int i = 0; i < miracleids.Length; i++)
        {
            // Compares the current level as text against MiracleMaxLv. A result of 0 means the
            // texts are equal, for example "10" and "10", which counts as maxed. Only equality is
            // tested, never ordering.
            int result = string.Compare(miracleDataDic[miracleids[i]].MiracleCurrentLv.ToString(), miracleDataDic[miracleids[i]].MiracleMaxLv);
            if (result != 0)
            {
                miracleIDList.Add(miracleids[i]);
            }
        }
        // The second pass appends the maxed miracles. For example, owned IDs [3,1,7] where only 1
        // is maxed give [3,7,1]; each group keeps the data table's order.
        for (int i = 0; i < miracleids.Length; i++)
        {
            int result = string.Compare(miracleDataDic[miracleids[i]].MiracleCurrentLv.ToString(), miracleDataDic[miracleids[i]].MiracleMaxLv);
            if (result == 0)
            {
                miracleIDList.Add(miracleids[i]);
            }
        }
        return miracleIDList;
    }
    public void RefreshData(GameObject obj,int index)
    {
        // Child 0 is the crystal upgrade button. Its current prefab name is used in the paths
        // below before it is renamed to the ID.
        UISprite icon = obj.transform.FindChild("miracleIcon").GetComponent<UISprite>();
        UILabel name = obj.transform.FindChild("miracleName").GetComponent<UILabel>();
        UILabel level = obj.transform.FindChild("miracleLevel").GetComponent<UILabel>();
        UILabel describe = obj.transform.FindChild("miracleDescribe").GetComponent<UILabel>();
        UILabel upneed = obj.transform.Find(obj.transform.GetChild(0).name + "/upneedMcNum").GetComponent<UILabel>();
        UILabel upneedDiamond = obj.transform.Find("upmiraceUseDiaBtn/upneedMcNum").GetComponent<UILabel>();
        UILabel label1 = obj.transform.Find(obj.transform.GetChild(0).name + "/Label").GetComponent<UILabel>();
        UILabel label2 = obj.transform.Find(obj.transform.GetChild(1).name + "/Label").GetComponent<UILabel>(); ;
        label1.text = Singleton<LanguageManager>.Instance.GetValue("升级", label1);
        label2.text = Singleton<LanguageManager>.Instance.GetValue("升级", label2);
        // Both the root and child 0 take the miracle ID as their name. UpdateMiracleUI parses the
        // root's name, while the click handlers and CheckIsLevelIsAll parse child 0's name.
        obj.name = miracleDataDic[index].MiracleID.ToString();
        obj.transform.GetChild(0).name = miracleDataDic[index].MiracleID.ToString();
        icon.spriteName = miracleDataDic[index].MiracleIconName;
        name.text = Singleton<LanguageManager>.Instance.GetValue(miracleDataDic[index].MiracleName,name);
        // Produces text such as "Lv.3/10" from current level 3 and max level 10.
        level.text = "Lv."+miracleDataDic[index].MiracleCurrentLv + "/" + miracleDataDic[index].MiracleMaxLv;
        describe.text = Singleton<LanguageManager>.Instance.GetValue(miracleDataDic[index].MiracleDe,describe,ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleOrigionValue(miracleDataDic[index].MiracleID).ToString());
        // Only the cost label for the active currency is filled. The other keeps its previous text
        // until ChangeBtnAndUpUsed or ChangeUpBtn sets it.
        if (!miracleToggle.value)
        {
            upneed.text = ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleUpNum(miracleDataDic[index].MiracleID).ToString();   
        }
        else
        {
            upneedDiamond.text = ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleUpNeedDiamondNum(miracleDataDic[index].MiracleID).ToString();
        }

    }
    void OnLanguageChanged(Notification notify)
    {
        // Re-localizes every item by walking the parallel item and ID lists together.
        for (int i = 0; i < maracleItems.Count; i++)
        {
            RefreshData(maracleItems[i], miracleIDs[i]);
        }
    }

    private void RegisteredEvents()
    {
        // Reattaches both upgrade handlers to child 0 and child 1 of every built item.
        for (int i = 0; i < maracleItems.Count; i++)
        {
            if (maracleItems[i].transform.GetChild(0).gameObject!=null)
            {
                UIEventListener.Get(maracleItems[i].transform.GetChild(0).gameObject).onClick = OnClickMiracleUpBtn;
                UIEventListener.Get(maracleItems[i].transform.GetChild(1).gameObject).onClick = OnClickMiracleUpDiamondBtn;
            }
        }
    }
    private void CheckMiracleSystemIsOpen()
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        MiracleModule miracleModule = ModuleManager.Instance.GetModule<MiracleModule>();
        int upneed = miracleModule.GetMiracleUpNum(1);
        // The introduction panel is hidden once PassRoundId reaches 69 (69 + 1 = 70). Below that
        // it stays visible.
        if (NetMessageStation.Instance.StatisticsDataTable.PassRoundId + 1 >= 70)
        {
            mirIntroducePanel.gameObject.SetActive(false);
        }
        else
        {
            mirIntroducePanel.gameObject.SetActive(true);
        }
    }

    private void CheckMiracleBgIsOpen()
    {
        // The miracle background texture is shown from PassRoundId 7 upward and hidden below it.
        if (NetMessageStation.Instance.StatisticsDataTable.PassRoundId >= 7)
        {
            mirTexture.gameObject.SetActive(true);
        }
        else
        {
            mirTexture.gameObject.SetActive(false);
        }
    }

    #region 刷新神迹
    //水晶刷新神迹
    public void OnClickMiracleUpBtn(GameObject obj)
    {
        AudioManager.Instance.PlayAudioEffect("s16_miracle_upgrade", AudioEffectType.Common, false);
        if (null != obj)
        {
            // The clicked button is child 0, whose name RefreshData set to the miracle ID.
            int miracleIndex = int.Parse(obj.name);
            ModuleManager.Instance.GetModule<MiracleModule>().UpMiracleLv(miracleIndex);

            // Upgrading miracle 12 also refreshes the equipment panel, but only while that panel
            // exists.
            if(miracleIndex==12&&UIManager.Instance.GetUIObject(EnumUIType.ui_role_equipment)!=null)
            {
                Debug.Log(12);
                UIManager.Instance.GetUIObject(EnumUIType.ui_role_equipment).GetComponent<UIRoleEquipment>().UpdateEquip();
            }
            //--刷新神迹--//
            if (obj.transform.parent.CompareTag("MiracleUI"))  //判断是不是神迹UI.CompareTag
            {
                // Re-reads the dictionary from the module, then refreshes this item's level,
                // description and crystal cost.
                miracleDataDic = ModuleManager.Instance.GetModule<MiracleModule>().MiracleDataDic;
                RefreshMiracleUI(obj.transform.parent.gameObject, ModuleManager.Instance.GetModule<MiracleModule>().GetMiracle(miracleIndex));
            }
            // Recomputes tap attack and hero attack so they reflect the new miracle level.
            ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();
            ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(null);
            CheckIsLevelIsAll(obj.transform.parent.gameObject);
            CheckUpCrystalMiracle(obj.transform.parent.gameObject ,miracleIndex);

            // Rechecks the crystal mask of every item, since the crystals just spent can leave
            // other upgrades unaffordable.
            UpdateMiracleUI();
            ModuleManager.Instance.GetModule<MiracleModule>().MiracleUseFuncation(miracleIndex);
        }
    }
    //钻石刷新神迹
    void OnClickMiracleUpDiamondBtn(GameObject obj)
    {
        AudioManager.Instance.PlayAudioEffect("s16_miracle_upgrade", AudioEffectType.Common, false);
        if (null != obj)
        {
            // The diamond button is not renamed, so the ID is read from its sibling child 0.
            int miracleIndex = int.Parse(obj.transform.parent.GetChild(0).name);
            ModuleManager.Instance.GetModule<MiracleModule>().UpMiracleLvUseDia(miracleIndex);

            //--刷新神迹--//
            if (obj.transform.parent.CompareTag("MiracleUI"))  //判断是不是神迹UI
            {
                miracleDataDic = ModuleManager.Instance.GetModule<MiracleModule>().MiracleDataDic;
                RefreshMiracleDiamondUI(obj.transform.parent.gameObject, ModuleManager.Instance.GetModule<MiracleModule>().GetMiracle(miracleIndex));
            }
            ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();
            ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(null);
            CheckIsLevelIsAll(obj.transform.parent.gameObject);
            // Rechecks every item's diamond mask after the spend, then updates this item's diamond
            // mask.
            UpdateDiamondMiracleUI();
            CheckUpDiamondMiracle(obj.transform.parent.gameObject, miracleIndex);
            ModuleManager.Instance.GetModule<MiracleModule>().MiracleUseFuncation(miracleIndex);

        }

    }
    public void RefAtkLabel()
    {
        // Values up to 1000 are shown as a percentage, for example 250 gives "250%".
        int allAtk = ModuleManager.Instance.GetModule<MiracleModule>().ComputeAllMiracleAddition();
        if (allAtk <= 1000)
        {
            miracleAddAllAtkLabel.text = Singleton<LanguageManager>.Instance.GetValue("增加总攻击力{0}%", miracleAddAllAtkLabel,allAtk);
        }
        else
        {
            // Above 1000 the value is shown as a multiple using integer division; for example,
            // 1550 becomes 15. Exactly 1000 still shows as "1000%".
            miracleAddAllAtkLabel.text = Singleton<LanguageManager>.Instance.GetValue("增加总攻击力{0}倍", miracleAddAllAtkLabel,allAtk / 100);
        }
    }
    private void RefreshMiracleUI(GameObject go, MiracleData miracle)
    {
        if (null != go && null != miracle)
        {
            UILabel level = go.transform.FindChild("miracleLevel").GetComponent<UILabel>();
            UILabel describe = go.transform.FindChild("miracleDescribe").GetComponent<UILabel>();
            // Finds the crystal cost label under the child named with the miracle ID, which
            // RefreshData assigned.
            UILabel cost = go.transform.FindChild(miracle.MiracleID.ToString()).FindChild("upneedMcNum").GetComponent<UILabel>();
            level.text = "Lv." + miracle.MiracleCurrentLv + "/" + miracle.MiracleMaxLv;
            describe.text = Singleton<LanguageManager>.Instance.GetValue(miracle.MiracleDe,describe,ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleOrigionValue(miracle.MiracleID).ToString());
            cost.text = ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleUpNum(miracle.MiracleID).ToString();
        }
        // The total-attack label is refreshed even when go or miracle is null.
        RefAtkLabel();
    }
    private void RefreshMiracleDiamondUI(GameObject go, MiracleData miracle)
    {
        if (null != go && null != miracle)
        {
            UILabel level = go.transform.FindChild("miracleLevel").GetComponent<UILabel>();
            UILabel describe = go.transform.FindChild("miracleDescribe").GetComponent<UILabel>();
            UILabel cost = go.transform.Find("upmiraceUseDiaBtn/upneedMcNum").GetComponent<UILabel>();
            level.text = "Lv." + miracle.MiracleCurrentLv + "/" + miracle.MiracleMaxLv;
            describe.text = Singleton<LanguageManager>.Instance.GetValue(miracle.MiracleDe,describe,ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleOrigionValue(miracle.MiracleID).ToString());
            cost.text = ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleUpNeedDiamondNum(miracle.MiracleID).ToString();
        }
        RefAtkLabel();
    }
    private void CheckIsLevelIsAll(GameObject miracle)
    {
        if (null != miracle)
        {
            int index = int.Parse(miracle.transform.GetChild(0).name);
            // Equal level texts mean the miracle is maxed, using the same test as MiracleIDSort.
            int result = string.Compare(ModuleManager.Instance.GetModule<MiracleModule>().MiracleDataDic[index].MiracleCurrentLv.ToString(), ModuleManager.Instance.GetModule<MiracleModule>().MiracleDataDic[index].MiracleMaxLv);
            if (result == 0)
            {
                // For a maxed miracle, hides the crystal button (named by the ID) and the diamond
                // button, and shows the full-level mask.
                miracle.transform.FindChild(index.ToString()).gameObject.SetActive(false);
                miracle.transform.FindChild("upmiraceUseDiaBtn").gameObject.SetActive(false);
                miracle.transform.FindChild("miracleLvfullmask").gameObject.SetActive(true);
            }
        } 
    }

    void RefreshMiracleUseDiamond(Notification notify)
    {
        // Triggered by the Diamond notification; rechecks the diamond affordability of every item.
        UpdateDiamondMiracleUI();
    }
    void RefreshMiracleUseCrystal()
    {
        UpdateMiracleUI();
    }
    private void CheckUpCrystalMiracle(GameObject miracle, int id)
    {
        if (null != miracle)
        {
            int crystal = ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal;
            int crystalNum = ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleUpNum(id);
            // Shows the mask when crystals are below the cost; for example, 50 crystals against a
            // cost of 80 turns the mask on, and 80 against 80 turns it off.
            if (crystal >= crystalNum)
            {
                miracle.transform.FindChild(id.ToString()).FindChild("useCrystalMask").gameObject.SetActive(false);
            }
            else { miracle.transform.FindChild(id.ToString()).FindChild("useCrystalMask").gameObject.SetActive(true); }
        }
    }
    private void CheckUpDiamondMiracle(GameObject miracle, int id)
    {
        if (null != miracle)
        {
            int heroDiamond = ModuleManager.Instance.GetModule<HeroModule>().Diamond;
            int diamondNum = ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleUpNeedDiamondNum(id);
            // Follows the same rule with diamonds: the mask is hidden only when the hero's
            // diamonds meet or exceed the upgrade cost.
            if (heroDiamond >= diamondNum)
            {
                miracle.transform.Find("upmiraceUseDiaBtn/useDiaMask").gameObject.SetActive(false);
            }
            else { miracle.transform.Find("upmiraceUseDiaBtn/useDiaMask").gameObject.SetActive(true); }
        }
    }
    private void UpdateMiracleUI()
    {
        for (int i = 0; i < maracleItems.Count; i++)
        {
            GameObject go = maracleItems[i];
            if (null != go)
            {
                // Gets the ID by parsing the item's root name, which RefreshData set to the
                // miracle ID.
                CheckUpCrystalMiracle(go, int.Parse(maracleItems[i].name.ToString()));
            }
        }
    }
    private void UpdateDiamondMiracleUI()
    {
        for (int i = 0; i < maracleItems.Count; i++)
        {
            GameObject go = maracleItems[i];
            // Applies the diamond affordability check to every built item in list order.
            CheckUpDiamondMiracle(go, int.Parse(maracleItems[i].name.ToString()));
        }
    }

    private void CommonCheckToggleValue(GameObject miracle)
    {
        // Shows each new item's diamond button only while the toggle is on.
        if (miracleToggle.value)
        {
            miracle.transform.FindChild("upmiraceUseDiaBtn").gameObject.SetActive(true);
        }
        else
        {
            miracle.transform.FindChild("upmiraceUseDiaBtn").gameObject.SetActive(false);
        }
    }
    private void CheckIsToggle(GameObject obj)
    {
        
        if (miracleToggle.value)
        {
            // With the toggle on but no items in the grid, nothing is changed.
            if (miracleGrid.transform.childCount > 0)
            {
                ChangeBtnAndUpUsed();
                UpdateDiamondMiracleUI();
            }
            else
            {
                return;
            }
            
        }
        if (!miracleToggle.value)
        {
            ChangeUpBtn();
            UpdateMiracleUI();
        }
    }
    public void ChangeToggleValue()
    {
        // While the fifth tutorial panel is open, closes it and opens the sixth.
        GameObject go = UIManager.Instance.GetUIObject(EnumUIType.panel_guide_miracle_5);
        if (go)
        {
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_miracle_5);
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_miracle_6, typeof(GuideMiracle_6));
        }
    }
    private void ChangeBtnAndUpUsed()
    {
        int index = 0;
        GameObject miracle = null;
        for (int i = 0; i < miracleIDs.Count; i++)
        {
            miracle = null;
            index = miracleIDs[i];
            if (miracleItemsDic.ContainsKey(index))
            {
                miracle = miracleItemsDic[index];
            }
            if (null != miracle)
            {
                // The diamond button is shown first, and CheckIsLevelIsAll then hides it again for
                // maxed miracles. This order keeps maxed items without any upgrade button.
                miracle.transform.FindChild("upmiraceUseDiaBtn").gameObject.SetActive(true);
                CheckIsLevelIsAll(miracle);
                // Fills the diamond cost label, because RefreshData filled only the crystal cost
                // while the toggle was off.
                miracle.transform.FindChild("upmiraceUseDiaBtn").FindChild("upneedMcNum").GetComponent<UILabel>().text = ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleUpNeedDiamondNum(index).ToString();
            }
        }
    }
    private void ChangeUpBtn()
    {
        int index = 0;
        GameObject miracle = null;
        for (int i = 0; i < miracleIDs.Count; i++)
        {
            miracle = null;
            index = miracleIDs[i];
            if (miracleItemsDic.ContainsKey(index))
            {
                miracle = miracleItemsDic[index];
            }
            if (null != miracle)
            {
                // Hides the diamond button and fills the crystal cost under the ID-named child,
                // mirroring ChangeBtnAndUpUsed for crystal mode.
                miracle.transform.FindChild("upmiraceUseDiaBtn").gameObject.SetActive(false);
                miracle.transform.FindChild(index.ToString()).FindChild("upneedMcNum").GetComponent<UILabel>().text = ModuleManager.Instance.GetModule<MiracleModule>().GetMiracleUpNum(index).ToString();
                
            }
        }
    }
    #endregion

}
