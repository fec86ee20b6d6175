/*
 * Drives the crystal altar panel. On load it fetches the guard and altar modules, binds child
 * widgets by path, wires button handlers, then fills the labels and spawns guard spine models and
 * cast cards. Every altar value shown is read from AltarModule using the fixed type, and
 * RefreshData runs again after each action that changes the altar, such as collecting output or
 * upgrading. Energy changes that arrive through the EnergyPoint notification update only the
 * energy label. Plunder access depends on altar level and the module's plunder counts, and other
 * buttons open the energy and guard-setup panels.
 */
using System.Collections.Generic;
using BigIntegerLibrary;
using MessageTypes;
using Spine.Unity;
using UnityEngine;

public class UIFortuneAlatr : BaseUI
{
    private GameObject bg;

    private GameObject closebtn;

    private GameObject getresbtn;

    private GameObject setguardcastbtn;

    private GameObject addenergybtn;

    private GameObject plunderBtn;

    private GameObject upgreadbtn;

    private GameObject upgreadmask;

    private GameObject addenergypanel;

    private GameObject buyenergybtn;

    private GameObject cancelenergybtn;

    private GameObject plunderMask;

    private GameObject unstartplunder;

    private UIGrid grid;

    private Transform spinepos;

    private UILabel lvlb;

    private UILabel sliderlb;

    private UILabel reslb;

    private UILabel energylb;

    private UILabel attacklb;
    private UILabel desLabel;
    private UILabel plunderCountLabel;

    private UILabel multiplyinglb;

    private UILabel hintlabel;

    private UISlider slider;

    private GuardModule guardmodule;

    private AltarModule altarmodule;
    
    private int type = 1; // 祭坛类型 为水晶
    private List<int> spinelistids = new List<int>(); // 装备护卫id

    /// <summary>
    /// Level-range table for card backgrounds; OnLoad replaces this empty list with the guard
    /// module's own list.
    /// </summary>
    private List<GuardBgIcon> gardBgIconList = new List<GuardBgIcon>();
    
    #region spine 
    /// <summary>
    /// Spawned guard spine objects keyed by their loop index in CreatSpine, so keys run 0, 1, 2 in
    /// cast-id order.
    /// </summary>
    private Dictionary<int, GameObject> dicSpineObj = new Dictionary<int, GameObject>();
    /// <summary>
    /// Holds the animation of the last guard spawned by CreatSpine; it stays null if the scene is
    /// not a FightScene or there are no cast ids.
    /// </summary>
    public SkeletonAnimation skeletonani;


    #endregion

    #region 实现接口


    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_fortune_altar_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // The energy label is kept current by this notification rather than by polling; OnEnergy
        // expects the content to be a BigInteger.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.EnergyPoint.ToString(), OnEnergy);
        guardmodule = ModuleManager.Instance.GetModule<GuardModule>();
        altarmodule = ModuleManager.Instance.GetModule<AltarModule>();
        gardBgIconList = guardmodule.GardBgIconList;
        // The cast ids are read once at load, so cards and spines reflect the guards assigned when
        // the panel opened.
        spinelistids = guardmodule.GetGuardCastIds(type);
        
        // Widgets must be bound before InitData, because RefreshData writes into them.
        Getcomponement();
        AddBtnListener();
        InitData();
    }


    #endregion

    #region 寻找实例化物体

    private void Getcomponement()
    {
        bg = transform.FindChild("bg").gameObject;
        closebtn = transform.FindChild("closebtn").gameObject;
        getresbtn = bg.transform.FindChild("bg2/getres").gameObject;
        setguardcastbtn = bg.transform.FindChild("bg2/setguardcast").gameObject;
        addenergybtn = bg.transform.FindChild("bg2/addenergy").gameObject;
        upgreadbtn = bg.transform.FindChild("bg1/upgread").gameObject;
        upgreadmask = bg.transform.FindChild("bg1/upgread/mask").gameObject;
        multiplyinglb = bg.transform.FindChild("bg1/multiplying").GetComponent<UILabel>();
        lvlb = bg.transform.FindChild("bg1/level").GetComponent<UILabel>();
        sliderlb = bg.transform.FindChild("bg1/slider/progress").GetComponent<UILabel>();
        reslb = bg.transform.FindChild("bg2/bg3/reslabel").GetComponent<UILabel>();
        attacklb = bg.transform.FindChild("bg2/bg3/attacklb").GetComponent<UILabel>();
        energylb = bg.transform.FindChild("bg2/bg4/energy").GetComponent<UILabel>();
        slider = bg.transform.FindChild("bg1/slider").GetComponent<UISlider>();
        grid = bg.transform.FindChild("bg2/bg5/Grid").GetComponent<UIGrid>();
        spinepos = bg.transform.FindChild("bg1/spinepos").transform;
        plunderBtn = bg.transform.FindChild("plunderBtn").gameObject;
        plunderCountLabel = bg.transform.FindChild("plunderBtn/countLabel").GetComponent<UILabel>();
        plunderMask = bg.transform.FindChild("plunderBtn/mask").gameObject;
        hintlabel = bg.transform.FindChild("bg1/hintLabel").GetComponent<UILabel>();
        unstartplunder = bg.transform.FindChild("plunderBtn/lock").gameObject;
        // The hint stays hidden until the plunder lock is clicked.
        hintlabel.gameObject.SetActive(false);
    }

    #endregion

    #region 监听按钮

    private void AddBtnListener()
    {
        UIEventListener.Get(closebtn).onClick = OnClosePanel;
        UIEventListener.Get(getresbtn).onClick = OnGetRes;
        UIEventListener.Get(setguardcastbtn).onClick = OnSetGuardCast;
        UIEventListener.Get(addenergybtn).onClick = OnAddenergy;
        UIEventListener.Get(plunderBtn).onClick = onClickPlunder;
        UIEventListener.Get(upgreadbtn).onClick = OnUpGread;
        UIEventListener.Get(plunderMask).onClick = onClickPlunderMask;
        UIEventListener.Get(unstartplunder).onClick = OnUnStartPlunder;
    }

    // 没有开放掠夺 提示
    private void OnUnStartPlunder(GameObject go)
    {
        hintlabel.gameObject.SetActive(true);
        TweenAlpha ta = hintlabel.gameObject.transform.GetComponent<TweenAlpha>();
        // Rewinding first lets the fade replay on every click, even mid-tween.
        ta.ResetToBeginning();
        ta.PlayForward();
    }

    #endregion

    #region 初始化面板数据

    /// <summary>
    ///  初始化面板数据
    /// </summary>
    private void InitData()
    {
        // Labels are filled before models and cards are created; only RefreshData is re-run later
        // by the action handlers.
        RefreshData();
        CreatSpine(spinepos);
        CreatCastItem();
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    public void RefreshData()
    {
        // A still-locked altar is added and seeded: guard data is computed for the type-1 cast
        // ids, and the guard module's Resource and Capacity become the altar's per-minute output
        // and attack.
        if (!altarmodule.Isunlock(type))
        {
            altarmodule.AddAltar(type); // 加成祭坛
            guardmodule.GetArrayOurData(guardmodule.GetGuardCastIds(1));
            altarmodule.SetMinuteOutput(type, guardmodule.Resource);
            altarmodule.SetAltarAttack(type, guardmodule.Capacity);
        }
        lvlb.text = "LV." + altarmodule.GetAltarLv(type);
        sliderlb.text = altarmodule.GetExperience(type) + "/" + altarmodule.GetMaxExperience(type);

        // Fill fraction from current and maximum experience, so a full bar (1) is what enables the
        // upgrade button below.
        slider.value = CalculateSliderV(altarmodule.GetExperience(type), altarmodule.GetMaxExperience(type));

        attacklb.text = altarmodule.GetAltarAttack(type).ToString();
        reslb.text = altarmodule.GetMinuteOutput(type).ToString();
        energylb.text = altarmodule.GetEnergyPoint(type) + "/" + altarmodule.GetMaxEnergy(type);

        multiplyinglb.text = "金币获得量+" + altarmodule.AdditionMultiplying(type);

        plunderCountLabel.text = "剩余挑战次数：" + ModuleManager.Instance.GetModule<AltarModule>().GetPlunderCount();

        // The plunder lock is only hidden here, from altar level 3 upward.
        if (altarmodule.GetAltarLv(type) >= 3)
        {
            unstartplunder.SetActive(false);
        }

        // The mask covers the upgrade button until experience reaches the maximum.
        if (slider.value >= 1)
        {
            upgreadmask.SetActive(false);
        }
        else
        {
            upgreadmask.SetActive(true);
        }

        checkIsCanPlunder();
    }

    /// <summary>
    /// 计算滑动条的值 
    /// </summary>
    private float CalculateSliderV(BigInteger value, BigInteger maxValue)
    {
        float result = 0;
        // Only when value's Length does not exceed maxValue's is a percentage computed; otherwise
        // the bar is treated as full.
        if (value.Length <= maxValue.Length)
        {
            BigInteger percent = BigInteger.Percent(value, maxValue, 2);
            float x = float.Parse(percent.ToString());
            // The percent text is parsed as a float and scaled, so a percent of 50 gives a fill of
            // 0.5.
            result = x / 100f;
        }
        else
        {
            result = 1;
        }

        return result;
    }

    /// <summary>
    /// 创建守卫卡牌 装备
    /// </summary>
    private void CreatCastItem()
    {
        // One card per cast id is parented under the grid with zero local position and unit scale.
        for (int i = 0; i < spinelistids.Count; i++)
        {
            GameObject castItem = GameObject.Instantiate(guardmodule.altarguarditem) as GameObject;
            castItem.transform.parent = grid.transform;
            castItem.transform.localPosition = new Vector3(0, 0, 0);
            castItem.transform.localScale = new Vector3(1, 1, 1);
            ReferDataSpine(castItem, spinelistids[i]);
        }
    }

    /// <summary>
    ///  填充数据
    /// </summary>
    private void ReferDataSpine(GameObject go, int id)
    {
        int lv = guardmodule.GetGuardLv(id);
        UILabel reslb = go.transform.FindChild("resoucenum").GetComponent<UILabel>();
        UISprite guardicon = go.transform.FindChild("guardicon").GetComponent<UISprite>();
        UISprite bgsp = go.GetComponent<UISprite>();
        // Shows the resource figure for this guard at its current level.
        reslb.text = guardmodule.GetResource(id, lv).ToString();
        guardicon.spriteName = guardmodule.GuardDic[id].IconName;
        // The background is chosen by guard level from the range table.
        bgsp.spriteName = getBgSpritePath(lv);
    }


    /// <summary>
    /// 获取背景图片
    /// </summary>
    private string getBgSpritePath(int gardLv)
    {
        // Stays empty when no range matches the level; if ranges overlap, the last matching entry
        // wins because the loop does not stop.
        string result = string.Empty;
        for (int i = 0; i < gardBgIconList.Count; i++)
        {
            int minLv = gardBgIconList[i].MinLv;
            int maxLv = gardBgIconList[i].MaxLv;

            if (gardLv >= minLv && gardLv <= maxLv)
            {
                result = gardBgIconList[i].BgSpritePath;
            }
        }

        return result;
    }

    #endregion

    #region 监听

    /// <summary>
    /// 能量监听
    /// </summary>
    private void OnEnergy(Notification notify)
    {
        // Uses the pushed value for the current energy but still reads the maximum from the
        // module.
        BigInteger energy = (BigInteger) notify.Content;
        energylb.text = energy + "/" + altarmodule.GetMaxEnergy(type);
    }

    #endregion

    #region 创建模型spine

    /// <summary>
    /// 创建spine 
    /// </summary>
    private void CreatSpine(Transform pos)
    {
        FightScene scene = null;
        GameObject guardSpine = null;
        // Spines are supplied by the fight scene; in any other scene the loop below does not run
        // and no models appear.
        if (Game.Instance.CurrentScene is FightScene)
        {
            scene = Game.Instance.CurrentScene as FightScene;
        }

        for (int i = 0; scene != null && i < spinelistids.Count; i++)
        {
            guardSpine = scene.GetGardTranscriptBoss(spinelistids[i]);
            guardSpine.transform.parent = pos.transform;
            // Guards are spaced 150 units apart along x at a fixed height, e.g. index 2 sits at
            // (300, -250).
            guardSpine.transform.localPosition = new Vector3(0 + i * 150, -250, 0);
            guardSpine.transform.localScale = new Vector3(20, 20, 0);
            guardSpine.transform.rotation = Quaternion.identity;

            guardSpine.layer = 5;//5uicamer
            skeletonani = guardSpine.GetComponent<SkeletonAnimation>();
            // Sorting order 1 with layer 5 draws the model in the UI camera's view.
            skeletonani.GetComponent<MeshRenderer>().sortingOrder=1;
            skeletonani.loop = true;
            skeletonani.timeScale = 0.7f;
            skeletonani.AnimationName = "run";
            guardSpine.AddComponent<SpineAltarController>();
            // Add throws if a key repeats, so CreatSpine is only safe to run once per panel
            // instance.
            dicSpineObj.Add(i, guardSpine);
        }
    }

    #endregion

    #region 升级按钮

    /// <summary>
    /// 升级
    /// </summary>
    private void OnUpGread(GameObject go)
    {
        Debug.Log("升级祭坛");
        // The negated maximum experience is read before the level changes below.
        altarmodule.SetExperience(type, -altarmodule.GetMaxExperience(type)); // 处理祭坛经验
        altarmodule.SetAltarLv(type, altarmodule.GetAltarLv(type) + 1); // 增加等级
        // The maximum energy is read after the level has been raised.
        altarmodule.SetMaxEnergyPoint(type, altarmodule.GetMaxEnergy(type)); // 设置最大能量值 
        RefreshData();
    }

    #endregion

    #region 增加能量

    private void OnAddenergy(GameObject go)
    {
        Debug.Log("增加能量");

        #region 添加增加能量面板

        GameObject ui = UIManager.Instance.GetUIObject(EnumUIType.ui_altar_addenergy_panel);
        // Opens the energy panel only if it is not already open, and makes it a child of this
        // panel.
        if (ui == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_altar_addenergy_panel, typeof(UIAltarAddEnergy));
            UIManager.Instance.GetUIObject(EnumUIType.ui_altar_addenergy_panel).gameObject.transform.parent = this.transform;
        }

        #endregion
    }

    /// <summary>
    /// 获取 祭坛 产出值
    /// </summary>
    private void OnGetRes(GameObject go)
    {
        // Current energy is read and handed to SetExperience before being gathered to zero;
        // reversing the order would pass zero.
        altarmodule.SetExperience(type, altarmodule.GetEnergyPoint(type));
        altarmodule.GatherEnergyPoint(type, new BigInteger(0));
        RefreshData();
    }

    #endregion

    #region 祭坛配置面板

    /// <summary>
    /// 设置守卫护法
    /// </summary>
    private void OnSetGuardCast(GameObject go)
    {
        GameObject ui = UIManager.Instance.GetUIObject(EnumUIType.ui_adjust_panel);
        if (ui == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_adjust_panel, typeof (UIAdjust));
            // Placed beside this panel rather than inside it, since this panel closes immediately
            // afterwards.
            UIManager.Instance.GetUIObject(EnumUIType.ui_adjust_panel).gameObject.transform.parent =
                gameObject.transform.parent;
        }
        // Tells the adjust panel which altar type it is configuring.
        UIManager.Instance.GetUI<UIAdjust>(EnumUIType.ui_adjust_panel).SetType(type);
        OnClosePanel(null);
    }

    #endregion

    #region 关闭面板

    public void OnClosePanel(GameObject go)
    {
        // Clears the opened-panel marker before closing.
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        UIManager.Instance.CloseUI(EnumUIType.ui_fortune_altar_panel);
    }

    #endregion

    #region 挑战

    private void onClickPlunder(GameObject btn)
    {
        ModuleManager.Instance.GetModule<AltarModule>().GetAltarPlunderData();
    }

    private void checkIsCanPlunder()
    {
        // With no plunder count left the mask covers the button, so clicks go to
        // onClickPlunderMask.
        int count = ModuleManager.Instance.GetModule<AltarModule>().GetPlunderCount();
        if (count > 0)
        {
            plunderMask.SetActive(false);
        }
        else
        {
            plunderMask.SetActive(true);
        }
    }

    private void onClickPlunderMask(GameObject btn)
    {
        int restCount = ModuleManager.Instance.GetModule<AltarModule>().GetRestPlunderCount();
        // Chooses which tip to show from the rest count: "butplunder" when more remain,
        // "noplunder" otherwise.
        if (restCount > 0)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_tip_panel, typeof(UIGuardShopInfo), "butplunder");
        }
        else
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_tip_panel, typeof(UIGuardShopInfo), "noplunder");
        }
    }

    #endregion
}
