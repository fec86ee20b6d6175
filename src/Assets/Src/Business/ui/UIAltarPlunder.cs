/*
 * Builds the altar plunder panel. On load it fills one grid with icons for the player's lineup
 * from GetGuardCastIds(0), plus a combat-power label. A second grid gets one entry per enemy from
 * the altar module, and each entry holds its own small grid of enemy guard icons. Icon frames,
 * pictures and rank text come from lookup tables that are cached from the guard module into
 * fields. A challenge click sends that enemy's user id to the altar module, and RefreshItemData
 * rebuilds only the player's side.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 掠夺界面
/// </summary>
public class UIAltarPlunder : BaseUI
{
    private UISprite titleSprite;
    private UILabel fightValue;         //我的战力
    private UILabel changeBtnLabel;     //调整阵容按钮
    private UIGrid uiGrid;
    private UIGrid enemyGrid;
    private GameObject closeBtn;        //关闭按钮
    private GameObject changeBtn;       //调整阵容按钮
    /// <summary>
    /// Both prefabs are loaded with Resources.Load, so these paths are relative to a Resources
    /// folder; the guard item prefab is also reused for enemy guard icons.
    /// </summary>
    private string guardItemPath = "ui_prefab/ui_altar_plunder_item";
    private string enemyItemPath = "ui_prefab/ui_altar_enemy_item";
    private List<int> currentGuardList = new List<int>();  //我的常规阵容列表
    private List<GuardBgIcon> gardBgIconList = new List<GuardBgIcon>();      //护卫等级对应的ui路径
    private Dictionary<int, GuardData> gardDic = new Dictionary<int, GuardData>();              //护卫配置表
    private List<PlunderEnemyData> enemyDataList = new List<PlunderEnemyData>();                //敌方
    private List<GuardRankLogo> gardRankList = new List<GuardRankLogo>();                       //品级列表

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_altar_plunder_panel;
    }

    override protected void OnLoad()
    {
        titleSprite = transform.FindChild("title/Sprite").GetComponent<UISprite>();
        titleSprite.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_altar_plunder");
        titleSprite.MakePixelPerfect();

        getUIObj();
    }

    private void getUIObj()
    {
        fightValue = transform.FindChild("bg/bg1/valueLabel").GetComponent<UILabel>();
        changeBtnLabel = transform.FindChild("bg/bg1/changeBtn/Label").GetComponent<UILabel>();
        uiGrid = transform.FindChild("bg/bg1/Grid").GetComponent<UIGrid>();
        enemyGrid = transform.FindChild("bg/enemyArray/Grid2").GetComponent<UIGrid>();
        closeBtn = transform.FindChild("closebtn").gameObject;
        changeBtn = transform.FindChild("bg/bg1/changeBtn").gameObject;

        // The rank table is cached first because getGardRankName reads this field while each icon
        // below is filled.
        gardRankList = ModuleManager.Instance.GetModule<GuardModule>().GardRankList;
        // Order matters: initGuardIconItem caches gardDic, which the enemy icons read later
        // through getIconSpritePath.
        initGuardIconItem();
        setUIData();
        initEnemyArrayItem();
        addBtnListener();
    }

    /// <summary>
    /// 按钮添加监听
    /// </summary>
    private void addBtnListener()
    {
        UIEventListener.Get(closeBtn).onClick = onClickClose;
        UIEventListener.Get(changeBtn).onClick = onClickChangeArray;
    }

    /// <summary>
    /// 初始化守卫ICON
    /// </summary>
    private void initGuardIconItem()
    {
        // The three lookups are re-read on every call, so RefreshItemData picks up changes. One
        // icon is made per id, in list order, and an empty list leaves the grid empty.
        currentGuardList = ModuleManager.Instance.GetModule<GuardModule>().GetGuardCastIds(0);
        gardBgIconList = ModuleManager.Instance.GetModule<GuardModule>().GardBgIconList;
        gardDic = ModuleManager.Instance.GetModule<GuardModule>().GuardDic;
        for (int i = 0; i < currentGuardList.Count; i++)
        {
            GameObject prefab = Resources.Load(guardItemPath) as GameObject;
            GameObject item = NGUITools.AddChild(gameObject, prefab);
            uiGrid.AddChild(item.transform);
            setItemData(item, currentGuardList[i]);
        }
    }

    /// <summary>
    /// 设置ICON数据
    /// </summary>
    /// <param name="go">对象池</param>
    /// <param name="guardId">护卫ID</param>
    private void setItemData(GameObject go, int guardId)
    {
        UISprite bgSprite = go.transform.FindChild("lvSprite").GetComponent<UISprite>();
        UISprite gardSprite = go.transform.FindChild("lvSprite/iconSprite").GetComponent<UISprite>();
        UILabel gardRankLabel = go.transform.FindChild("lvLabel").GetComponent<UILabel>();
        // The level picks the frame through the ranges in gardBgIconList, while the rank label
        // comes from the config Rank; a null GetGardData result makes the Rank read below throw.
        int guardLv = ModuleManager.Instance.GetModule<GuardModule>().GetGuardLv(guardId);

        GuardData gardData = ModuleManager.Instance.GetModule<GuardModule>().GetGardData(guardId);

        bgSprite.spriteName = getBgSpritePath(guardLv);
        gardSprite.spriteName = getIconSpritePath(guardId);
        gardRankLabel.text = getGardRankName(gardData.Rank);
    }

    private void setUIData()
    {
        changeBtnLabel.text = Singleton<LanguageManager>.Instance.GetValue("调整阵容", changeBtnLabel);
        // The {0} placeholder is filled with the guard module's current Capacity, which is read on
        // each call.
        fightValue.text = Singleton<LanguageManager>.Instance.GetValue("我方战力：{0}", fightValue, new object[] { ModuleManager.Instance.GetModule<GuardModule>().Capacity.ToString() });
    }

    /// <summary>
    /// Rebuilds the player's lineup icons and power label; the enemy entries built on load are left
    /// as they are.
    /// </summary>
    public void RefreshItemData()
    {
        // DestroyImmediate makes childCount drop on each pass. With Destroy, the child would
        // remain until the frame ends and this loop would not finish. It relies on the items
        // having been added under uiGrid.
        while (uiGrid.transform.childCount > 0)
        {
            DestroyImmediate(uiGrid.transform.GetChild(0).gameObject);
        }

        initGuardIconItem();
        setUIData();
    }

    /// <summary>
    /// 初始化敌方阵容信息
    /// </summary>
    private void initEnemyArrayItem()
    {
        // Makes one entry per enemy, in the order the altar module holds them; an empty list
        // leaves the enemy grid empty.
        enemyDataList = ModuleManager.Instance.GetModule<AltarModule>().EnemyDataList;
        for (int i = 0; i < enemyDataList.Count; i++)
        {
            GameObject prefab = Resources.Load(enemyItemPath) as GameObject;
            GameObject item = NGUITools.AddChild(gameObject, prefab);
            enemyGrid.AddChild(item.transform);
            setEnemyItemData(item, enemyDataList[i]);
        }
    }

    /// <summary>
    /// 设置敌方信息
    /// </summary>
    /// <param name="go">对象池</param>
    /// <param name="data">敌方信息</param>
    private void setEnemyItemData(GameObject go, PlunderEnemyData data)
    {
        GameObject challengeBtn = go.transform.FindChild("challengeBtn").gameObject;
        UILabel challengeLabel = go.transform.FindChild("challengeBtn/Label").GetComponent<UILabel>();
        UILabel playerNameLabel = go.transform.FindChild("nameLabel").GetComponent<UILabel>();
        UILabel playerName = go.transform.FindChild("name").GetComponent<UILabel>();
        UILabel fightValueLabel = go.transform.FindChild("fightValueLable").GetComponent<UILabel>();
        UILabel fightValueValue = go.transform.FindChild("fightValue").GetComponent<UILabel>();
        UILabel resValueLabel = go.transform.FindChild("resValueLable").GetComponent<UILabel>();
        UILabel resValueValue = go.transform.FindChild("resValue").GetComponent<UILabel>();
        UILabel guardArrayLabel = go.transform.FindChild("array").GetComponent<UILabel>();
        UIGrid humanGrid = go.transform.FindChild("Grid").GetComponent<UIGrid>();

        challengeLabel.text = Singleton<LanguageManager>.Instance.GetValue("挑战", challengeLabel);
        playerNameLabel.text = Singleton<LanguageManager>.Instance.GetValue("玩家名称：", playerNameLabel);
        playerName.text = data.UserName;
        fightValueLabel.text = Singleton<LanguageManager>.Instance.GetValue("战力：", fightValueLabel);
        fightValueValue.text = data.EnemyFightValue.ToString();
        resValueLabel.text = Singleton<LanguageManager>.Instance.GetValue("每分钟产出：", resValueLabel);
        resValueValue.text = data.CanPlunderNumber.ToString();
        guardArrayLabel.text = Singleton<LanguageManager>.Instance.GetValue("守卫阵容", guardArrayLabel);
        // The button name carries the UserId so the shared handler onClickPlunder can tell which
        // enemy was chosen; UserId 10023 gives a button named "10023".
        challengeBtn.name = data.UserId.ToString();

        // Enemy guard icons go into this entry's own Grid, not into either panel-level grid.
        for (int i = 0; i < data.EnemyGuardList.Count; i++)
        {
            GameObject prefab = Resources.Load(guardItemPath) as GameObject;
            GameObject item = NGUITools.AddChild(gameObject, prefab);
            humanGrid.AddChild(item.transform);
            setEnemyIconData(item, data.EnemyGuardList[i]);
        }

        UIEventListener.Get(challengeBtn).onClick = onClickPlunder;
    }

    /// <summary>
    /// 设置敌方护卫ICON信息
    /// </summary>
    /// <param name="enemy">图标游戏物体对象池</param>
    /// <param name="data">敌方护卫</param>
    private void setEnemyIconData(GameObject enemy, EnemyGuardData data)
    {
        UISprite bgSprite = enemy.transform.FindChild("lvSprite").GetComponent<UISprite>();
        UISprite gardSprite = enemy.transform.FindChild("lvSprite/iconSprite").GetComponent<UISprite>();
        UILabel gardRankLabel = enemy.transform.FindChild("lvLabel").GetComponent<UILabel>();
        GuardData gardData = ModuleManager.Instance.GetModule<GuardModule>().GetGardData(data.GuardId);

        // No level is looked up for enemy guards, so the level-based frame sprite is cleared.
        bgSprite.spriteName = string.Empty;
        gardSprite.spriteName = getIconSpritePath(data.GuardId); ;
        gardRankLabel.text = getGardRankName(gardData.Rank);
    }

    private void onClickPlunder(GameObject btn)
    {
        // Recovers the UserId that setEnemyItemData stored in the button name and passes it to
        // GetPlunderResult.
        int id = int.Parse(btn.name);
        ModuleManager.Instance.GetModule<AltarModule>().GetPlunderResult(id);
    }

    /// <summary>
    /// Scans every range and keeps the last one that contains guardLv, with inclusive bounds. With
    /// ranges 1-10 and 10-20, level 10 yields the second path. No match gives an empty string.
    /// </summary>
    private string getBgSpritePath(int guardLv)
    {
        string path = string.Empty;
        for (int i = 0; i < gardBgIconList.Count; i++)
        {
            int min = gardBgIconList[i].MinLv;
            int max = gardBgIconList[i].MaxLv;
            if (guardLv >= min && guardLv <= max)
            {
                path = gardBgIconList[i].BgSpritePath;
            }
        }
        return path;
    }

    /// <summary>
    /// An unknown id gives an empty sprite name instead of a lookup exception.
    /// </summary>
    private string getIconSpritePath(int guardId)
    {
        string path = string.Empty;
        if (gardDic.ContainsKey(guardId))
        {
            path = gardDic[guardId].IconName;
        }
        return path;
    }

    /// <summary>
    /// Returns the logo path of the last entry whose RankLv equals the rank, or an empty string
    /// when none matches.
    /// </summary>
    private string getGardRankName(int gardRankLv)
    {
        string name = string.Empty;
        for (int i = 0; i < gardRankList.Count; i++)
        {
            GuardRankLogo rankLogo = gardRankList[i];
            if (rankLogo.RankLv == gardRankLv)
            {
                name = rankLogo.RankLogoPath; ;
            }
        }
        return name;
    }

    private void onClickClose(GameObject btn)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_altar_plunder_panel);
    }

    private void onClickChangeArray(GameObject btn)
    {
        // Opens the adjust panel only if it is absent and places it under this panel's parent;
        // SetType below runs in either case.
        GameObject goAdjust = UIManager.Instance.GetUIObject(EnumUIType.ui_adjust_panel);
        if (null == goAdjust)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_adjust_panel, typeof(UIAdjust));
            UIManager.Instance.GetUIObject(EnumUIType.ui_adjust_panel).gameObject.transform.parent = gameObject.transform.parent;
        }
        UIManager.Instance.GetUI<UIAdjust>(EnumUIType.ui_adjust_panel).SetType(0);   //0为设置常规阵容
    }
}
