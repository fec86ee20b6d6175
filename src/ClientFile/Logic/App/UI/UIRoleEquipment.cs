/*
 * Shows the role-equipment list panel: one row per equipment entry in RoleEquipmentModule, filled
 * with name, level, price, attack and attack gain, plus a strip of level stars. OnLoad reads the
 * module's shared data, builds the rows, wires the close and multiplier buttons, then registers a
 * click handler on each row and on each row's first child. Row index i always stands for equipment
 * id i+1, so the data dictionary is expected to hold keys 1 to Count. Clicking the first child
 * upgrades that equipment by the current multiplier, may slide the star strip, then refreshes
 * every row. Clicking the row stores its id on the module and opens the detail panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BigIntegerLibrary;

public class UIRoleEquipment : BaseUI
{
    /// <summary>
    /// The module's own dictionary, not a copy, so upgrades made there show up here; read with keys
    /// 1 to Count.
    /// </summary>
    private Dictionary<int, RoleEquipmentData> RoleEquipDataDic;
    /// <summary>
    /// Index i holds the row for equipment id i+1; OnClick, waittime and CheckIsShow all rely on
    /// this order.
    /// </summary>
    public List<GameObject> EquipmentItems = new List<GameObject>();
    private GameObject EquipmentItem;
    private GameObject Close_UIRoleEquipment;
    private GameObject suxingitem;
    private GameObject scrollview;
    private GameObject multiple;
    private RoleEquipmentModule roleequipmentModule;
    private UIGrid myGrid;
    /// <summary>
    /// CreatEffect adds one star and at once takes index 0 back out, so this list is empty again
    /// after every call.
    /// </summary>
    private List<GameObject> txObjList = new List<GameObject>();
    /// <summary>
    /// Pending slide steps per star: ItweenPos adds one per call and onMoveDone takes one away
    /// after each finished tween.
    /// </summary>
    private Dictionary<GameObject, int> dicGos = new Dictionary<GameObject, int>();
    BigInteger allAtk;
    private UILabel Atklabel;
    private UILabel Clickatklabel;
    private UILabel multipleNumlb;

    public UIRoleEquipment() { }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_role_equipment;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // On a language change every row is filled again through RefreshData, so translated names
        // update.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), OnLanguageChanged);
        roleequipmentModule = ModuleManager.Instance.GetModule<RoleEquipmentModule>();
        RoleEquipDataDic = roleequipmentModule.RoleEquipDataDic;
        allAtk = roleequipmentModule.EquipTotalAtk;
        myGrid = transform.FindChild("Panel/Grid").gameObject.GetComponent<UIGrid>();

        Close_UIRoleEquipment = transform.FindChild("Close_UIRoleEquipment").gameObject;

        multiple = transform.FindChild("beishu").gameObject;

        Atklabel = transform.FindChild("Attack/AttackLabel").GetComponent<UILabel>();
        Clickatklabel = transform.FindChild("MagicAttack/MagicAttackLabel").GetComponent<UILabel>();
        multipleNumlb = multiple.transform.FindChild("Label").GetComponent<UILabel>();
        Atklabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<HeroModule>().HeroAttack);
        Clickatklabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().TapAtk);
        // Shows the current upgrade multiplier, e.g. "X25".
        multipleNumlb.text = "X" + roleequipmentModule.multipleNum;
        AddBtnListener();
        // The coroutine does all of its work before its single yield, so every row exists by the
        // time OnLoad returns.
        StartCoroutine(OnLoadEquipment());
    }

    private void AddBtnListener()
    {
        UIEventListener.Get(Close_UIRoleEquipment).onClick = OnClickClose_;
        UIEventListener.Get(multiple.gameObject).onClick = OnClickBeishu_;
    }

    IEnumerator OnLoadEquipment()
    {
        for (int i = 0; i < RoleEquipDataDic.Count; i++)
        {
            EquipmentItem = Instantiate(roleequipmentModule.EquipmentItem);
            Utilities.ResetShader(EquipmentItem);
            EquipmentItem.transform.parent = myGrid.transform;
            EquipmentItem.transform.localScale = new Vector3(1, 1, 1);
            // The star strip is built while the row is still active; SetActive(false) then hides
            // every row until RefreshData shows owned ones and CheckIsShow shows the next one to
            // buy.
            Instantiateitem(EquipmentItem, i + 1);
            EquipmentItem.SetActive(false);
            EquipmentItems.Add(EquipmentItem);
            // RefreshData also names the row and its first child, which GetEquipmentID and OnClick
            // read back later.
            RefreshData(EquipmentItem, i + 1);
            refresh(EquipmentItem, i + 1);
        }
        // Runs the gold and "new" checks again once every row exists, because the "new" flag is
        // shared on the module.
        UpdateUI(null);
        myGrid.Reposition();

        // Handlers are attached only after all rows are built; child 0 is the upgrade button and
        // the row itself opens the detail panel.
        RegisteredEvents();
        CheckIsShow();
        yield return null;
    }

    public void RegisteredEvents()
    {
        for (int i = 0; i < EquipmentItems.Count; i++)
        {
            UIEventListener.Get(EquipmentItems[i].transform.GetChild(0).gameObject).onClick = OnClick;
            UIEventListener.Get(EquipmentItems[i].gameObject).onClick = OpenInfoPanel;
        }
    }
    /// <summary>
    /// 创建一个闪星
    /// </summary>
    void CreatEffect(GameObject obj, float X)
    {
        // Setting the parent appends the star as the last child of obj; Show and ItweenPos depend
        // on that sibling order.
        GameObject suxingitem = Instantiate(roleequipmentModule.suxingitem);
        txObjList.Add(suxingitem);

        GameObject onetemp = txObjList[0];
        txObjList.RemoveAt(0);
        onetemp.transform.parent = obj.transform;
        onetemp.transform.localScale = new Vector3(1, 1, 1);
        onetemp.transform.localPosition = new Vector3(X, 0, 0);
    }

    /// <summary>
    /// Slides a star 90 local units to the left. iTween's "x" is a world position here, so the
    /// target is found by briefly setting the local x to x-90, reading the world position and
    /// restoring the start. Example: local x 90 gives a target equal to local 0. The 0.3 s linear
    /// tween calls onMoveDone on this object when it ends.
    /// </summary>
    public void ChangePos(GameObject target)
    {
        //目标初始位置
        Vector3 temp = target.transform.localPosition;
        //目标初始localPosition.x
        float tempx = target.transform.localPosition.x;
        //设置item localPosition=目标最终localpos-目标初始localpos
        Vector3 temp_1 = new Vector3(tempx - 90, 0, 0);
        target.transform.localPosition = temp_1;
        //取最终位置
        Vector3 vector3 = target.transform.position;
        //设置目标初始位置
        target.transform.localPosition = temp;
        //将目标最终位置赋值Vector3 vector31
        Vector3 vector3_1 = vector3;

        Hashtable args = new Hashtable();
        args.Add("x", vector3_1.x);//目标最终位置
        args.Add("time", 0.3f);//时间
        args.Add("oncomplete", "onMoveDone");
        args.Add("oncompletetarget", this.gameObject);
        args.Add("oncompleteparams", target);
        args.Add("onupdate", "updatePos");
        args.Add("onupdatetarget", this.gameObject);
        args.Add("onupdateparams", target);
        args.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(target, args);
    }

    void updatePos(GameObject target)
    {
    }

    void onMoveDone(GameObject go)
    {
        // Snaps y back to 0 once the tween ends.
        go.transform.localPosition = new Vector3(go.transform.localPosition.x, 0, go.transform.localPosition.z);
        //判断item是否该删掉 -90
        if (go.transform.localPosition.x < -90)
        {
            if (dicGos.ContainsKey(go))
            {
                dicGos.Remove(go);
            }
            Destroy(go);
        }
        else
        {
            // If ItweenPos ran again while this star was moving, its count is above zero and it
            // slides one more step.
            dicGos[go]--;

            if (dicGos[go] > 0)
            {
                ChangePos(go);
            }
            else
            {
                dicGos.Remove(go);
            }
        }
    }

    /// <summary>
    /// Builds the star strip for a row. Below level 10 it is one star at x 0 with a blank label.
    /// From level 10 up it is two stars at -90 and 0, which Show then fills in.
    /// </summary>
    void Instantiateitem(GameObject item, int id)
    {
        GameObject wrapContent = item.transform.FindChild("ScrollView").transform.FindChild("WrapContent").gameObject;
        if (roleequipmentModule.GetEquipLv(id) < 10)//创建一个闪星
        {
            CreatEffect(wrapContent, 0);//创建闪星
            // Child 0 is the star just made, since the wrap content holds no stars before this
            // call.
            GameObject obj = wrapContent.transform.GetChild(0).gameObject;
            obj.transform.FindChild("LevelLabel").GetComponent<UILabel>().text = string.Empty;
            obj.GetComponent<UISprite>().spriteName = texiaospritename(roleequipmentModule.GetEquipLv(id), id);
        }
        else//创建多个闪星  -90
        {
            CreatEffect(wrapContent, -90);
            CreatEffect(wrapContent, 0);
            Show(wrapContent, id);//灵魂装备贴图
        }
    }


    /// <summary>
    /// Adds a star at x 90 and shifts every star one step left, so the strip ends with the same two
    /// slots holding new content. A star that is already moving only gets one more pending step and
    /// is not tweened twice. Show runs at once and fills the last two children, which are the stars
    /// that will come to rest at -90 and 0.
    /// </summary>
    void ItweenPos(GameObject wrapContent, int id)
    {
        //整体移动一位
        GameObject star = null;
        CreatEffect(wrapContent, 90);//创建闪星
        for (int i = 0; i < wrapContent.transform.childCount; i++)
        {
            star = wrapContent.transform.GetChild(i).gameObject;
            if (dicGos.ContainsKey(star))
            {
                dicGos[star]++;
            }
            else
            {
                dicGos.Add(star, 1);
                ChangePos(star);
            }
        }

        Show(wrapContent, id);//灵魂装备贴图
    }

    /// <summary>
    ///最后两个item 赋值
    /// </summary>
    void Show(GameObject wrapContent, int id)
    {
        // Levels 10 to 24 label the unlocked star as level 10.
        if (roleequipmentModule.GetEquipLv(id) >= 10 && roleequipmentModule.GetEquipLv(id) < 25)
        {
            //倒数第二个item
            GameObject obj = wrapContent.transform.GetChild(wrapContent.transform.childCount - 2).gameObject;
            UILabel Levellabel = obj.transform.FindChild("LevelLabel").GetComponent<UILabel>();
            Levellabel.text = "Lv.\n" + 10;
            obj.GetComponent<UISprite>().spriteName = texiaospritename(roleequipmentModule.GetEquipLv(id), id);//第一张贴图
            obj.transform.FindChild("jiesuoSprite").gameObject.SetActive(false);

            //倒数第一个item(下一张贴图)
            GameObject obj1 = wrapContent.transform.GetChild(wrapContent.transform.childCount - 1).gameObject;
            obj1.transform.FindChild("LevelLabel").GetComponent<UILabel>().text = string.Empty;
            // The last star previews the sprite for 25 levels higher and shows the lock marker.
            obj1.GetComponent<UISprite>().spriteName = texiaospritename(roleequipmentModule.GetEquipLv(id) + 25, id);//第二张贴图
            obj1.transform.FindChild("jiesuoSprite").gameObject.SetActive(true);
        }
        if (roleequipmentModule.GetEquipLv(id) >= 25)
        {
            //倒数第二个item
            GameObject objg = wrapContent.transform.GetChild(wrapContent.transform.childCount - 2).gameObject;
            UILabel Levellabelg = objg.transform.FindChild("LevelLabel").GetComponent<UILabel>();
            // Rounds the level down to a multiple of 25, e.g. level 63 gives 63/25 = 2 and the
            // label "Lv.\n50".
            Levellabelg.text = "Lv.\n" + (roleequipmentModule.GetEquipLv(id) / 25) * 25;
            objg.GetComponent<UISprite>().spriteName = texiaospritename(roleequipmentModule.GetEquipLv(id), id);//第一张贴图
            objg.transform.FindChild("jiesuoSprite").gameObject.SetActive(false);

            //倒数第一个item(下一张贴图)
            GameObject objf = wrapContent.transform.GetChild(wrapContent.transform.childCount - 1).gameObject;
            objf.transform.FindChild("LevelLabel").GetComponent<UILabel>().text = string.Empty;
            objf.GetComponent<UISprite>().spriteName = texiaospritename(roleequipmentModule.GetEquipLv(id) + 25, id);//第二张贴图
            objf.transform.FindChild("jiesuoSprite").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called from outside when hero attack changes; it keeps the value and formats it in
    /// scientific notation.
    /// </summary>
    public void UIAddAtk(BigInteger Atk)
    {
        allAtk = Atk;
        Atklabel.text = SpecialNumber.ToScientificNotation(Atk);
    }

    public void UIAddTapatkAtk(BigInteger ClickAtk)
    {
        Clickatklabel.text = SpecialNumber.ToScientificNotation(ClickAtk);
    }
    //进入详细页面
    public void OpenInfoPanel(GameObject equipment)
    {
        GetEquipmentID(equipment);
        GameObject infoObj = UIManager.Instance.GetUIObject(EnumUIType.ui_equipment_inof);

        if (infoObj == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_equipment_inof, typeof(Equipmentinof));
            infoObj = UIManager.Instance.GetUIObject(EnumUIType.ui_equipment_inof);
            infoObj.transform.parent = this.transform.parent;
            UIManager.Instance.SetUITweenPos(EnumUIType.ui_equipment_inof, new Vector3(0, 0, 0), new Vector3(0, 0, 0));
        }
        else
        {
            UIManager.Instance.SetUITweenPos(EnumUIType.ui_equipment_inof, new Vector3(0, 0, 0), new Vector3(0, 0, 0), isTween: true);
        }
    }

    /// <summary>
    /// Matches the row's GameObject name, set to EquipmentName in RefreshData, against each entry.
    /// There is no break, so with duplicate names the last id wins, and with no match the previous
    /// id stays.
    /// </summary>
    public void GetEquipmentID(GameObject equipment)
    {
        for (int i = 0; i < RoleEquipDataDic.Count; i++)
        {
            if (equipment.name == RoleEquipDataDic[i + 1].EquipmentName)
            {
                roleequipmentModule.Onclickequipmentid = i + 1;
            }
        }
    }

    /// <summary>
    /// The button's name is the equipment id written by RefreshData.
    /// </summary>
    public void OnClick(GameObject equipmentBtn)
    {
        AudioManager.Instance.PlayAudioEffect("equip_upgrade", AudioEffectType.Common);

        int EquipmentId = int.Parse(equipmentBtn.name);
        GameObject equipment = equipmentBtn.transform.parent.transform.FindChild("Sprite_EquipmenItem").gameObject;
        GameObject aniObject = GameObject.Instantiate(roleequipmentModule.btnani);
        aniObject.transform.parent = equipment.transform;
        aniObject.transform.localScale = new Vector3(1, 1, 1);
        aniObject.transform.localPosition = new Vector3(0, 0, 0);
        // The 0.5 s removal runs on the Game instance, so it is not tied to this component.
        Game.Instance.StartCoroutine(DestroyObj(aniObject, 0.5f));
        GameObject wrapContent = equipmentBtn.transform.parent.transform.FindChild("ScrollView").FindChild("WrapContent").gameObject;

        // Equipment not yet owned is bought at level 1 whatever the multiplier.
        if (!roleequipmentModule.OwnedEquipIds.Contains(EquipmentId))
        {
            roleequipmentModule.UpgradeEquipmet(EquipmentId, 1);
        }
        else
        {
            roleequipmentModule.UpgradeEquipmet(EquipmentId, roleequipmentModule.multipleNum);
        }
        //当数量为1时,10和25的整数倍贴图刷新
        if (roleequipmentModule.multipleNum == 1)
        {
            // With multiplier 1 the strip only slides when a new tier is reached, e.g. level 49 to
            // 50 or 9 to 10. With 25 or 100 it slides on every click from level 10 up.
            if (roleequipmentModule.GetEquipLv(EquipmentId) == 10 || roleequipmentModule.GetEquipLv(EquipmentId) % 25 == 0)
            {
                ItweenPos(wrapContent, EquipmentId);
            }
        }
        //等级大于等于10级的贴图刷新
        else if (roleequipmentModule.GetEquipLv(EquipmentId) >= 10)
        {
            ItweenPos(wrapContent, EquipmentId);
        }

        //升级的装备刷新
        for (int i = 0; i < roleequipmentModule.OwnedEquipIds.Count; i++)
        {
            refresh(EquipmentItems[i], i + 1);

            if (roleequipmentModule.OwnedEquipIds[i] == EquipmentId)
            {
                RefreshData(EquipmentItems[i], EquipmentId);
                // Level 1 means the equipment was just bought, so the next row is revealed.
                if (roleequipmentModule.GetEquipLv(EquipmentId) == 1)
                {
                    StartCoroutine(waittime(EquipmentId, 0.25f));
                }
            }
        }
        //未升级的装备检查是否可以买
        for (int i = 0; i < EquipmentItems.Count; i++)
        {
            RefreshData(EquipmentItems[i], i + 1);

        }
        UpdateUI(null);
        myGrid.repositionNow = true;
        myGrid.Reposition();
    }

    /// <summary>
    /// id is 1-based, so EquipmentItems[id] is the row for the next equipment; this is skipped when
    /// the last equipment was bought. After the delay, once more than four are owned the scroll bar
    /// is set to 1 so the new row is in view.
    /// </summary>
    IEnumerator waittime(int id, float waittime)
    {
        if (id != EquipmentItems.Count)
        {
            EquipmentItems[id].SetActive(true);
        }
        yield return new WaitForSeconds(waittime);
        if (roleequipmentModule.OwnedEquipIds.Count > 4)
        {
            this.transform.FindChild("scrollbar").GetComponent<UIScrollBar>().value = 1;
        }
    }

    /// <summary>
    /// Index equal to the owned count is the next row to buy; nothing is shown once every equipment
    /// is owned.
    /// </summary>
    void CheckIsShow()
    {
        List<int> ownedEquipIds = roleequipmentModule.OwnedEquipIds;
        if (ownedEquipIds.Count != EquipmentItems.Count)
        {
            EquipmentItems[ownedEquipIds.Count].SetActive(true);
        }
    }

    /// <summary>
    /// Shows this equipment's share of the total equipment attack as a percent; level 0 shows 0.
    /// </summary>
    void refresh(GameObject obj, int id)
    {
        UILabel atkpercentlb = obj.transform.FindChild("atkpercentlb").GetComponent<UILabel>();
        int equiplv = roleequipmentModule.GetEquipLv(id);
        BigInteger atkPercent;
        if (equiplv != 0)
        {
            BigInteger atk = roleequipmentModule.GetEquimentAtk(id, equiplv);
            atkPercent = CalculateSliderV(atk, roleequipmentModule.MyEquipAtk);
        }
        else
        {
            atkPercent = 0;
        }
        atkpercentlb.text = Singleton<LanguageManager>.Instance.GetValue("({0}%)", atkpercentlb, atkPercent);
    }
    /// <summary>
    /// 计算进度条值
    /// </summary>
    int CalculateSliderV(BigInteger a, BigInteger b)
    {
        BigInteger p = BigInteger.Percent(a, b, 2);
        return int.Parse(p.ToString());
    }

    /// <summary>
    /// Fills a row from the data table and the module. Price and "+lv" use 1 for unowned equipment
    /// and the multiplier for owned ones.
    /// </summary>
    public void RefreshData(GameObject obj, int id)
    {
        UISprite EquipmentSprite = obj.transform.FindChild("Sprite_EquipmenItem").GetComponent<UISprite>();
        UILabel EquipmentName = obj.transform.FindChild("ItemName").GetComponent<UILabel>();
        UILabel EquipmentLV = obj.transform.FindChild("ItemNameLV").GetComponent<UILabel>();
        UILabel EquipmentPrice = obj.transform.FindChild("ItemNeedGold").GetComponent<UILabel>();
        UILabel EquipmentAtk = obj.transform.FindChild("ItemAttack_Label").GetComponent<UILabel>();
        UILabel Equipmentlvup = obj.transform.FindChild("fontsize").GetComponent<UILabel>();
        UILabel AddAtk = obj.transform.FindChild("AddAtk").GetComponent<UILabel>();
        int equiplv = roleequipmentModule.GetEquipLv(id);


        obj.name = RoleEquipDataDic[id].EquipmentName;
        // OnClick parses this name back into the id.
        obj.transform.GetChild(0).name = id.ToString();
        EquipmentName.text = Singleton<LanguageManager>.Instance.GetValue(RoleEquipDataDic[id].EquipmentName, EquipmentName);
        EquipmentSprite.spriteName = RoleEquipDataDic[id].EquipmentSpriteName;
        if (!roleequipmentModule.OwnedEquipIds.Contains(id))
        {
            EquipmentPrice.text = SpecialNumber.ToScientificNotation(roleequipmentModule.GetEquipmentPrice(id, 1));
        }
        else
        {
            EquipmentPrice.text = SpecialNumber.ToScientificNotation(roleequipmentModule.GetEquipmentPrice(id, roleequipmentModule.multipleNum));
        }
        EquipmentLV.text = "LV" + equiplv;
        if (!roleequipmentModule.OwnedEquipIds.Contains(id))
        {
            Equipmentlvup.text = "+lv" + 1;
        }
        else
        {
            Equipmentlvup.text = "+lv" + roleequipmentModule.multipleNum;
        }

        BigInteger cur_atk = roleequipmentModule.GetEquimentAtk(id, equiplv);
        EquipmentAtk.text = "Atk " + SpecialNumber.ToScientificNotation(cur_atk);

        // Gain for the next click: owned equipment shows attack at level+multiplier minus current
        // attack, e.g. level 10 with X25 gives Atk(35) - Atk(10); level 0 shows Atk(1).
        AddAtk.text = SpecialNumber.ToScientificNotation(equiplv > 0 ? roleequipmentModule.GetEquimentAtk(id, equiplv + roleequipmentModule.multipleNum) - cur_atk : roleequipmentModule.GetEquimentAtk(id, 1));
        CheckIsEquiped(obj, id);
    }

    /// <summary>
    /// Closes the equipment guide tip if it is open and ends the guide, then fakes a click on the
    /// main bar's equipment button so UIMain closes this panel.
    /// </summary>
    public void OnClickClose_(GameObject button)
    {
        GameObject go_tip = UIManager.Instance.GetUIObject(EnumUIType.panel_guide_equip_2);
        if (go_tip)
        {
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_equip_2);

            Game.Instance.IsGuideState = false;
            Singleton<UserData>.Instance.NeedMainUIGuide = false;
        }

        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common);

        button = GameObject.Find("Panel_Bottom").gameObject.transform.FindChild("btnGroup/equipmentBtn").gameObject;
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(button);
    }

    /// <summary>
    /// The Notification parameter lets this serve as a message handler; it is not read.
    /// </summary>
    public void UpdateUI(Notification notify)
    {
        for (int i = 0; i < EquipmentItems.Count; i++)
        {
            CheckIsLevelUP(EquipmentItems[i], i + 1);
        }
    }

    /// <summary>
    /// Only ever shows the row; rows at level 0 keep whatever state they have.
    /// </summary>
    void CheckIsEquiped(GameObject equipment, int id)
    {
        int equiplv = roleequipmentModule.GetEquipLv(id);
        if (equiplv > 0)
        {
            equipment.SetActive(true);
        }

        CheckIsLevelUP(equipment, id);
    }

    /// <summary>
    /// The mask covers the row when gold is below the current price.
    /// </summary>
    public void CheckIsLevelUP(GameObject equipment, int id)
    {
        if (equipment != null)
        {
            //是否可以升级
            BigInteger mygold = ModuleManager.Instance.GetModule<HeroModule>().HeroGold;
            BigInteger equipprice = roleequipmentModule.GetCurrEquipmentPrice(id);
            if (mygold >= equipprice)
            {
                equipment.transform.FindChild("mask").gameObject.SetActive(false);


            }
            else
            {
                equipment.transform.FindChild("mask").gameObject.SetActive(true);

            }
            //是否升过级
            if (roleequipmentModule.GetEquipLv(id) >= 1)
            {
                // IsPlay is one flag shared by all rows on the module, so the last row checked
                // decides its value.
                roleequipmentModule.IsPlay = false;
                equipment.transform.FindChild("new").gameObject.SetActive(roleequipmentModule.IsPlay);
                // Equipment 30 at level 1 also clears the main UI's equipment "new" marker.
                if (id == 30 && roleequipmentModule.GetEquipLv(id) < 2)
                {
                    UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).CheckEquipmentNew(false);
                }
            }
            //检查装备的new
            if (id == roleequipmentModule.OwnedEquipIds.Count + 1)
            {
                CheckEquipmentBuyNew(equipment, id);
            }
        }
    }

    private void CheckEquipmentBuyNew(GameObject equipment, int id)
    {
        // From 30 owned on there is nothing left to buy.
        if (roleequipmentModule.OwnedEquipIds.Count >= 30)
        {
            return;
        }
        BigInteger mygold = ModuleManager.Instance.GetModule<HeroModule>().HeroGold;
        BigInteger equipprice = roleequipmentModule.GetCurrEquipmentPrice(id);
        if (mygold >= equipprice)
        {
            if (roleequipmentModule.GetEquipLv(id) == 0)
            {
                // The marker turns on only for affordable equipment that is still at level 0.
                roleequipmentModule.IsPlay = true;
            }
            equipment.transform.FindChild("new").gameObject.SetActive(roleequipmentModule.IsPlay);
            return;
        }
        else
        {
            roleequipmentModule.IsPlay = false;
            equipment.transform.FindChild("new").gameObject.SetActive(roleequipmentModule.IsPlay);
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).CheckEquipmentNew(roleequipmentModule.IsPlay);
        }
    }

    /// <summary>
    /// Cycles the multiplier 1 to 25 to 100 and back to 1; any other value is left unchanged.
    /// </summary>
    public void OnClickBeishu_(GameObject button)
    {
        if (roleequipmentModule.multipleNum == 1)
        {
            roleequipmentModule.multipleNum = 25;
        }
        else if (roleequipmentModule.multipleNum == 25)
        {
            roleequipmentModule.multipleNum = 100;
        }
        else if (roleequipmentModule.multipleNum == 100)
        {
            roleequipmentModule.multipleNum = 1;
        }
        Debug.Log(roleequipmentModule.multipleNum);
        multipleNumlb.text = "X" + roleequipmentModule.multipleNum;

        // Only owned rows are refreshed, because unowned rows always show the price for one level.
        // Row i is paired with the i-th owned id.
        for (int i = 0; i < roleequipmentModule.OwnedEquipIds.Count; i++)
        {
            RefreshData(EquipmentItems[i], roleequipmentModule.OwnedEquipIds[i]);
        }
    }

    void OnCenterFinishedCallback()
    {
        // Turns off grid centering so the list no longer snaps to a child.
        myGrid.GetComponent<UICenterOnChild>().enabled = false;
    }

    void OnLanguageChanged(Notification notify)
    {
        UpdateEquip();
    }

    public void UpdateEquip()
    {
        for (int i = 0; i < EquipmentItems.Count; i++)
        {
            RefreshData(EquipmentItems[i], i + 1);
        }
    }

    IEnumerator DestroyObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(obj);
    }

    /// <summary>
    /// Chooses a star sprite by level. Below 75 one shared sprite is used; 75 to 99 use the last
    /// effect sprite in that equipment's data; then 100 to 174, 175 to 199 and 200 to 999 each have
    /// their own sprite.
    /// </summary>
    private string texiaospritename(int equiplv, int id)
    {
        if (equiplv < 75)
        {//一样的贴图      
            return "wangzhepihu_01";
        }if (equiplv < 100)  {
             return RoleEquipDataDic[id].
                        EquipmentEffectList[RoleEquipDataDic[id].EquipmentEffectList.Count - 1].
                        Effectsprite;
        }
           else if (equiplv >= 90 && equiplv < 175)
        {
            return "wangzhepihu_02";
        }
        else if (equiplv >= 175 && equiplv < 200)
        {
            return "wangzhepihu_03";
        }
        else if (equiplv >= 200 && equiplv < 1000)
        {
            return "wangzhepihu_4bei";
        }
        else
        {
            // From 1000 up the sprite depends on the remainder, e.g. 1010 gives 10, which is at
            // most 25, so "wangzhepihu_10bei", while 1050 gives 50 and "wangzhepihu_4bei".
            if (equiplv % 1000 <= 25)
            {
                return "wangzhepihu_10bei";
            }
            else
            {
                return "wangzhepihu_4bei";
            }
        }
    }
}
