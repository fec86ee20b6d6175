/*
 * A read-only version of the guard detail panel. OnLoad takes the guard tables, background ranges
 * and star prefab from GuardModule, finds the widgets, wires only the close button and builds
 * twenty hidden Spine figures. InitData(id) fills the name, quality, background sprite, six stats,
 * resource value, star row and visible figure for one guard. It has no navigation, debris or
 * upgrade controls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色信息界面
/// </summary>
public class UIGuardInfoCast : BaseUI
{
    private GuardModule gardmodule;

    private GameObject closebtn;
    private GameObject bg;
    private GameObject bg3;
    private GameObject staritem;

    private UILabel lifelb;
    private UILabel attacklb;
    private UILabel thumplb;
    private UILabel toughlb;
    private UILabel agilitylb;
    private UILabel powerlb;
    private UILabel namelb;
    private UILabel qualitylb;
    private UILabel getresouce;


    private Transform spinepos;
    private UIGrid Stargrid;

    public Spine.Unity.SkeletonAnimation skeletonani;
    /// <summary>
    /// Replaced in OnLoad with GuardModule's dictionaries; dicgd must contain every id passed to
    /// InitData.
    /// </summary>
    private Dictionary<int, GuardData> dicgd = new Dictionary<int, GuardData>();
    private Dictionary<int, GuardStarLevel> dictgsl = new Dictionary<int, GuardStarLevel>();

    private UILabel starlevellb;



    /// <summary>
    /// 当前显示的id
    /// </summary>
    public int Currentid = 1;
    private Dictionary<int, GameObject> dicSpineObj = new Dictionary<int, GameObject>();
    private UISprite bg2;
    /// <summary>
    /// 守卫背景图集
    /// </summary>
    List<GuardBgIcon> gardBgIconList = new List<GuardBgIcon>();

    /// <summary>
    /// Number of Spine figures built and the highest id UpdataSpineShow can show.
    /// </summary>
    private const int MaxGuardCount = 20;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_guard_info_cast_panel;
    }

    /// <summary>
    /// Widgets are found before AddBtnListener wires closebtn. CreatSpine runs last and needs the
    /// current scene to be a FightScene.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();
        gardmodule = ModuleManager.Instance.GetModule<GuardModule>();
        gardBgIconList = gardmodule.GardBgIconList;
        staritem = gardmodule.staritem;
        dicgd = gardmodule.GuardDic;
        dictgsl = gardmodule.DicGSL;
        closebtn = transform.FindChild("closebtn").gameObject;
        bg = transform.FindChild("bg").gameObject;
        bg3 = bg.transform.FindChild("bg3").gameObject;
        spinepos = bg.transform.FindChild("bg2/spinepos").transform;
        getresouce = bg.transform.FindChild("bg4/enernum").GetComponent<UILabel>();
        qualitylb = bg.transform.FindChild("bg2/quality").GetComponent<UILabel>();
        starlevellb = bg.transform.FindChild("bg2/starlevel").GetComponent<UILabel>();
        namelb = bg.transform.FindChild("name").FindChild("Label").GetComponent<UILabel>();
        lifelb = bg3.transform.FindChild("life").GetComponent<UILabel>();
        attacklb = bg3.transform.FindChild("attack").GetComponent<UILabel>();
        thumplb = bg3.transform.FindChild("thump").GetComponent<UILabel>();
        toughlb = bg3.transform.FindChild("tough").GetComponent<UILabel>();
        agilitylb = bg3.transform.FindChild("agility").GetComponent<UILabel>();
        powerlb = bg3.transform.FindChild("power").GetComponent<UILabel>();
        bg2 = bg.transform.FindChild("bg2").GetComponent<UISprite>();
        Stargrid = bg.transform.FindChild("bg2/starlevel/Grid").GetComponent<UIGrid>();
        AddBtnListener();
        CreatSpine(spinepos);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="id"></param>
    public void InitData(int id)
    {
        // Currentid is set first because GetQuality and UpdataSpineShow read it. The id must exist
        // in dicgd and dicSpineObj (1 to 20).
        Currentid = id;
        int lv = gardmodule.GetGuardLv(id);
        namelb.text = dicgd[id].Name;
        qualitylb.text = GetQuality(Currentid);
        bg2.spriteName = getBgSpritePath(lv);
        lifelb.text = gardmodule.GetGuardLife(id, lv).ToString();
        attacklb.text = gardmodule.GetGuardAttack(id, lv).ToString();
        thumplb.text = gardmodule.GetCritAttack(id, lv).ToString();
        toughlb.text = gardmodule.GetTenacity(id, lv).ToString();
        agilitylb.text = gardmodule.GetAgility(id, lv).ToString();
        powerlb.text = gardmodule.GetFightCapacity(id, lv).ToString();
        getresouce.text = gardmodule.GetResource(id, lv).ToString();
        InitStarLevel(lv);
        UpdataSpineShow(Currentid);
    }

    /// <summary>
    /// 获取守卫背景图集
    /// </summary>
    /// <param name="gardLv"></param>
    /// <returns></returns>
    private string getBgSpritePath(int gardLv)
    {
        // The last list entry whose MinLv..MaxLv range holds gardLv wins; with no match the sprite
        // name is an empty string.
        string bgSpritePath = string.Empty;
        for (int i = 0; i < gardBgIconList.Count; i++)
        {
            int min = gardBgIconList[i].MinLv;
            int max = gardBgIconList[i].MaxLv;
            if (gardLv >= min && gardLv <= max)
            {
                bgSpritePath = gardBgIconList[i].BgSpritePath;
            }
        }
        return bgSpritePath;
    }

    /// <summary>
    /// 星级显示
    /// </summary>
    /// <param name="lv"></param>
    private void InitStarLevel(int lv)
    {
        // Clearing the grid first stops stars from piling up across calls. Slot counts are 1 below
        // level 3, 2 for levels 3–5, 3 for 6–9, 4 for 10–29 and 5 from level 30.
        NGUITools.DestroyChildren(Stargrid.transform);
        float pos = 0;
        int numstar = 1;
        int numhavestar = 0;
        if (lv < 3)
        {
            pos = 0;
            numstar = 1;
            if (lv < 2)
            {
                numhavestar = 0;
            }
            if (lv > 1)
            {
                numhavestar = 1;
            }
        }
        else if (lv > 2 && lv < 6)
        {
            pos = -25;
            numstar = 2;
            // Level 3 gives 0 filled stars, 4 gives 1 and 5 gives 2.
            numhavestar = lv % 3;
        }
        else if (lv > 5 && lv < 10)
        {
            pos = -50;
            numstar = 3;
            // Level 6 gives 0 filled stars, and level 9 gives 3, filling every slot.
            numhavestar = lv % 6;
        }
        else if (lv > 9 && lv < 30)
        {
            pos = -75;
            numstar = 4;
            // Level 11 gives 1 filled star; any level from 14 to 29 is capped at 4.
            numhavestar = Mathf.Min(lv - 10, 4);
        }
        else if (lv >= 30)
        {
            pos = -100;
            numstar = 5;
            numhavestar = 5;
        }
        CreatStar(pos, numstar, numhavestar);
    }

    /// <summary>
    /// 设置星级显示
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="numstar"></param>
    /// <param name="numhavestar"></param>
    private void CreatStar(float pos, int numstar, int numhavestar)
    {
        // The first numhavestar copies get their "star" child switched on. The grid is then
        // shifted 25 units left per extra slot and repositioned.
        for (int i = 0; i < numstar; i++)
        {
            GameObject sta = Instantiate(staritem);
            sta.transform.parent = Stargrid.transform;
            sta.transform.localPosition = new Vector3(0, 0, 0);
            sta.transform.localScale = new Vector3(1, 1, 1);
            if (numhavestar > 0)
            {
                numhavestar--;
                sta.transform.FindChild("star").gameObject.SetActive(true);
            }
        }
        Stargrid.transform.localPosition = new Vector3(pos, 0, 0);
        Stargrid.Reposition();
    }

    /// <summary>
    /// 获取现在质变石增加的容量
    /// </summary>
    /// <param name="id"></param>
    private int Getaltar(int id)
    {
        // Clamps the level to 1..30, so an unowned guard reads level 1's capacity. dictgsl needs
        // keys 1 through 30.
        int lv = gardmodule.GetGuardLv(id);
        if (lv <= 0)
        {
            lv = 1;
        }
        if (lv > 30)
        {
            lv = 30;
        }
        return dictgsl[lv].capacity;
    }

    private string GetQuality(int id)
    {
        string quality = string.Empty;
        // Ranks 1 to 4 map to C, B, A and S; any other rank logs and yields an empty string.
        switch (dicgd[id].Rank)
        {
            case 1:
                quality = "C";
                break;
            case 2:
                quality = "B";
                break;
            case 3:
                quality = "A";
                break;
            case 4:
                quality = "S";
                break;
            default:
                Debug.Log("没有这物品");
                break;
        }
        return quality;
    }

    private void CreatSpine(Transform pos)
    {
        // Builds figures for ids 1..20 under pos, each inactive, looping "run" on layer 5.
        // dicSpineObj.Add throws on a repeat, so this runs once per instance.
        FightScene my_FightScene = Game.Instance.CurrentScene as FightScene;
        GameObject gardTranscriptBoss = null;
        for (int i = 1; i < MaxGuardCount + 1; i++)
        {
            gardTranscriptBoss = my_FightScene.GetGardTranscriptBoss(i);
            gardTranscriptBoss.transform.parent = pos.transform;
            gardTranscriptBoss.transform.localPosition = new Vector3(0f, 0, 5000);
            gardTranscriptBoss.transform.localScale = new Vector3(35, 35);
            gardTranscriptBoss.transform.rotation = Quaternion.identity;
            gardTranscriptBoss.layer = 5;
            skeletonani = gardTranscriptBoss.GetComponent<Spine.Unity.SkeletonAnimation>();
            // Sorting order 2 here, where UIGuardInfo uses 1.
            skeletonani.GetComponent<MeshRenderer>().sortingOrder = 2;
            skeletonani.loop = true;
            skeletonani.timeScale = 0.8f;
            skeletonani.AnimationName = "run";
            gardTranscriptBoss.SetActive(false);
            dicSpineObj.Add(i, gardTranscriptBoss);
        }
    }

    /// <summary>
    /// 刷新spine动画显示
    /// </summary>
    /// <param name="id"></param>
    private void UpdataSpineShow(int id)
    {
        // Activates the chosen figure and hides every spinepos child whose index+1 differs from
        // id, which relies on children staying in creation order.
        dicSpineObj[id].SetActive(true);
        for (int i = 0; i < spinepos.transform.childCount; i++)
        {
            int guardId = i + 1;
            if (guardId == id)
            {
                continue;
            }
            spinepos.GetChild(i).gameObject.SetActive(false);
        }
    }

    private void AddBtnListener()
    {
        // Only the close button is wired; the panel has no other controls.
        UIEventListener.Get(closebtn).onClick = OnClosePanel;
    }

    /// <summary>
    /// 缓存ui
    /// </summary>
    /// <param name="go"></param>
    private void OnClosePanel(GameObject go)
    {
        // Hides the panel object instead of closing it through UIManager, so its figures stay
        // built for reuse.
        GameObject UI_Self = UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_cast_panel);
        UI_Self.SetActive(false);
    }
}
