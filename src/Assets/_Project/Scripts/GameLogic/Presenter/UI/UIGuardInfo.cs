/*
 * Shows one guard's details. When the panel loads, OnLoad reads the guard tables and star prefab
 * from GuardModule, finds every widget and wires the buttons. It also builds twenty hidden Spine
 * figures, one per guard id. InitData(id) is the single refresh path: it fills the stats,
 * background, star row, visible figure, arrow buttons and the debris/upgrade block for the guard
 * in Currentid. The left and right arrows, the checkbox and the upgrade button all change state
 * and then call InitData or CheckBoxToggle again. omnipotentdebris is shared between the display
 * logic and the notification handler that updates it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角色信息界面
/// </summary>
public class UIGuardInfo : BaseUI
{
    private GuardModule gardmodule;
    private GameObject closebtn;
    private GameObject bg;
    private GameObject bg3;
    private GameObject debriscount;
    private GameObject upgread;
    private GameObject upgreadmask;
    private GameObject left;
    private GameObject rigth;
    private UILabel lifelb;
    private UILabel attacklb;
    private UILabel thumplb;
    private UILabel toughlb;
    private UILabel agilitylb;
    private UILabel powerlb;
    private UILabel namelb;
    private UILabel qualitylb;
    private UILabel getresouce;
    private UILabel debrislb;
    private UILabel upgeadlb;
    private UILabel magnadebrislb;
    private GameObject checkbox;
    /// <summary>
    /// These empty dictionaries only stand until OnLoad replaces them with GuardModule's GuardDic
    /// and DicGSL. Both are indexed directly, so every guard id shown needs an entry in dicgd.
    /// </summary>
    private Dictionary<int, GuardData> dicgd = new Dictionary<int, GuardData>();
    private Dictionary<int, GuardStarLevel> dictgsl = new Dictionary<int, GuardStarLevel>();

    private GameObject adddebris;
    /// <summary>
    /// 质变石滑动条
    /// </summary>
    private UISlider guarddebrisslider;
    private UISlider magnadebrisslider;

    /// <summary>
    /// Guard id (1 to MaxGuardCount) to its Spine figure, filled once by CreatSpine and used by
    /// UpdataSpineShow.
    /// </summary>
    private Dictionary<int, GameObject> dicSpineObj = new Dictionary<int, GameObject>();
    private UISlider magnaslider;
    private GameObject notget;
    private GameObject staritem;
    private UIToggle checkboxtoggle;
    private Transform spinepos;
    private UIGrid Stargrid;
    /// <summary>
    /// After CreatSpine this points at the last figure built, id MaxGuardCount.
    /// </summary>
    public Spine.Unity.SkeletonAnimation skeletonani;
    private UILabel starlevellb;
    private UISprite bg2;
    /// <summary>
    /// 守卫背景图集
    /// </summary>
    List<GuardBgIcon> gardBgIconList = new List<GuardBgIcon>();

    /// <summary>
    /// 当前显示的id
    /// </summary>
    public int Currentid = 1;

    /// <summary>
    /// Upper bound for Currentid in OnLeft/OnRigth/CheckLR and the number of Spine figures
    /// CreatSpine builds, so ids run 1 to 20.
    /// </summary>
    private const int MaxGuardCount = 20;

    /// <summary>
    /// Read once when the component instance is created, then kept current only through OnDebris.
    /// CheckBoxToggle uses it as the pool of universal debris that can cover a shortfall.
    /// </summary>
    private int omnipotentdebris=NetMessageStation.Instance.RoleDataTable.Omnipotent_Debris;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_guard_info_panel;
    }

    /// <summary>
    /// The order matters. The notification is registered before anything else, and all widgets must
    /// be found before AddBtnListener wires them. CreatSpine runs last and needs
    /// Game.Instance.CurrentScene to be a FightScene, otherwise my_FightScene is null and the loop
    /// throws.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Omnipotent_Debris.ToString(), OnDebris);
        gardmodule = ModuleManager.Instance.GetModule<GuardModule>();
        gardBgIconList = gardmodule.GardBgIconList;
        staritem = gardmodule.staritem;
        dicgd = gardmodule.GuardDic;
        dictgsl = gardmodule.DicGSL;
        closebtn = transform.FindChild("closebtn").gameObject;
        bg = transform.FindChild("bg").gameObject;
        bg3 = bg.transform.FindChild("bg3").gameObject;
        notget = bg.transform.FindChild("notget").gameObject;
        spinepos = bg.transform.FindChild("bg2/spinepos").transform;
        rigth = bg.transform.FindChild("rigth").gameObject;
        left = bg.transform.FindChild("left").gameObject;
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
        debriscount = bg.transform.FindChild("bg5/debris_count").gameObject;
        adddebris = debriscount.transform.FindChild("adddebris").gameObject;
        guarddebrisslider = debriscount.transform.FindChild("guarddebrisslider").GetComponent<UISlider>();
        magnadebrisslider = debriscount.transform.FindChild("magnadebrisslider").GetComponent<UISlider>();
        debrislb = debriscount.transform.FindChild("Label").GetComponent<UILabel>();
        upgread = debriscount.transform.FindChild("upgread").gameObject;
        upgreadmask = upgread.transform.FindChild("mask").gameObject;
        upgeadlb = upgread.transform.FindChild("Label").GetComponent<UILabel>();
        checkbox = bg.transform.FindChild("bg5/checkbox").gameObject;
        magnadebrislb = checkbox.transform.FindChild("magnaslider/number").GetComponent<UILabel>();
        magnaslider = checkbox.transform.FindChild("magnaslider/guarddebrisslider").GetComponent<UISlider>();
        bg2= bg.transform.FindChild("bg2").GetComponent<UISprite>();
        Stargrid = bg.transform.FindChild("bg2/starlevel/Grid").GetComponent<UIGrid>();
        checkboxtoggle = checkbox.transform.GetComponent<UIToggle>();
        AddBtnListener();
        CreatSpine(spinepos);
    }

    private void OnDebris(Notification notify)
    {
        if (notify != null)
        {
            // The cast requires the notification content to be a boxed int; a null notification
            // leaves the old count in place.
            omnipotentdebris = (int)notify.Content;
        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="id"></param>
    public void InitData(int id)
    {
        // Currentid is set first because the helpers below read it. lv 0 or less means the guard
        // is not owned yet, which drives the "synthesize" state in CheckLv and the notget overlay.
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
        CheckLR(Currentid);
        InitStarLevel(lv);
        UpdataSpineShow(Currentid);
        CheckBoxToggle(id, lv);
        if (lv > 0)
        {
            notget.SetActive(false);
        }
        else
        {
            notget.SetActive(true);
        }
    }

    /// <summary>
    /// 获取守卫背景图集
    /// </summary>
    /// <param name="gardLv"></param>
    /// <returns></returns>
    private string getBgSpritePath(int gardLv)
    {
        // Every entry is checked and the last range containing gardLv wins. If no range matches,
        // the sprite name becomes an empty string.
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
        // Old stars are destroyed first so repeated InitData calls do not stack rows. Levels map
        // to slots and filled stars as follows: 0–1 give 1 slot with 0 filled, 2 gives 1 slot with
        // 1 filled, 3–5 give 2 slots, 6–9 give 3, 10–29 give 4, and 30 or more give 5 slots all
        // filled. Negative levels fall into the first case.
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
            // Each extra slot shifts the grid another 25 units left, from 0 for one slot down to
            // -100 for five.
            pos = -25;
            numstar = 2;
            // Filled count is lv % 3: level 3 gives 0, level 4 gives 1, level 5 gives 2.
            numhavestar = lv % 3;
        }
        else if (lv > 5 && lv < 10)
        {
            pos = -50;
            numstar = 3;
            // Filled count is lv % 6: level 6 gives 0 and level 9 gives 3, filling all three
            // slots.
            numhavestar = lv % 6;
        }
        else if (lv > 9 && lv < 30)
        {
            pos = -75;
            numstar = 4;
            // Level 10 gives 0 and level 12 gives 2; from level 14 through 29 the count is capped
            // at 4.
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
        // Instantiates numstar copies of the star prefab. The first numhavestar copies get their
        // "star" child activated, and the rest keep the prefab's default state.
        for (int i = 0; i < numstar; i++)
        {
            GameObject sta = Instantiate(staritem);
            // Local position and scale are reset after reparenting so each copy starts at the grid
            // origin with unit scale.
            sta.transform.parent = Stargrid.transform;
            sta.transform.localPosition = new Vector3(0, 0, 0);
            sta.transform.localScale = new Vector3(1, 1, 1);
            if (numhavestar > 0)
            {
                numhavestar--;
                sta.transform.FindChild("star").gameObject.SetActive(true);
            }
        }
        // The offset is applied after all children exist, and Reposition then lays them out inside
        // the grid.
        Stargrid.transform.localPosition = new Vector3(pos, 0, 0);
        Stargrid.Reposition();
    }

    /// <summary>
    /// 获取现在质变石增加的容量
    /// </summary>
    /// <param name="id"></param>
    private int Getaltar(int id)
    {
        // Clamps the level to 1..30 before the lookup, so level 0 reads level 1's capacity and
        // level 45 reads level 30's. dictgsl must hold keys 1 through 30.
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
        // Rank 1–4 becomes C, B, A or S. Any other rank logs a message and returns an empty
        // string.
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

    /// <summary>
    /// 设置质变石的用量复选框
    /// </summary>
    /// <param name="id"></param>
    /// <param name="lv"></param>
    private void CheckBoxToggle(int id, int lv)
    {
        // count is the guard's own debris and reduce is the amount needed at level lv; both labels
        // and sliders are derived from them. Below level 30, the checkbox decides whether
        // universal debris may cover a shortfall. At level 30 or above, the bars show full.
        int count = gardmodule.GetGuardDebrisCount(id);
        int reduce = gardmodule.GetReduceDebris(id, lv);
        if (lv < 30)
        {
            // Unchecked: only the guard's own debris counts. The upgrade mask hides once count
            // reaches reduce; for example, 6 of 10 leaves it shown with the slider at 0.6.
            if (!checkboxtoggle.value)//未选用质变石
            {
                magnadebrislb.text = 0+"/"+omnipotentdebris;
                debrislb.text = count + " /" + reduce;
                guarddebrisslider.value = (float)count / reduce;
                magnadebrisslider.value = (float)0 / reduce;
                magnaslider.value = 0;
                if (count >= reduce)
                {
                    upgreadmask.SetActive(false);
                }
                else
                {
                    upgreadmask.SetActive(true);
                }
            }
            else/*选用质变石*/
            {
                // An unowned guard (level 0 or less) ignores universal debris even when the box is
                // checked. The early return stops CheckLv from running a second time at the end.
                if (lv <= 0)//合成界面
                {
                    if (count >= reduce)
                    {
                        upgreadmask.SetActive(false);
                    }
                    else
                    {
                        upgreadmask.SetActive(true);
                    }
                    magnadebrislb.text = 0 + "/" + omnipotentdebris;
                    magnaslider.value = 0;

                    debrislb.text = count + " /" + reduce;
                    guarddebrisslider.value = (float)count / reduce;
                    CheckLv(lv);
                    return;
                }
                // A negative value is the shortfall. For example, count 3 and reduce 10 give -7.
                int debris = count - reduce;
                if (debris < 0)
                {
                    // The shortfall exceeds the universal pool. With count 3, reduce 10 and pool
                    // 4, the sum is -3, so the mask stays on and the labels read "4/4" and "7 /10"
                    // with the slider at 0.7. With an empty pool, only the guard's own debris is
                    // shown.
                    if ((debris + omnipotentdebris) < 0)
                    {
                        upgreadmask.SetActive(true);
                        if (omnipotentdebris > 0)
                        {
                            magnaslider.value = (float)omnipotentdebris / omnipotentdebris;
                            magnadebrislb.text = omnipotentdebris + "/" + omnipotentdebris;
                            guarddebrisslider.value = (float)(count + omnipotentdebris) / reduce;
                            debrislb.text = count + omnipotentdebris + " /" + reduce;
                        }
                        else
                        {
                            magnadebrislb.text = 0 + "/" + omnipotentdebris;
                            magnaslider.value = 0;
                            guarddebrisslider.value = (float)count / reduce;
                            debrislb.text = count + " /" + reduce;
                        }
                       
                    }
                    else
                    {
                        // The pool covers the shortfall. With count 3, reduce 10 and pool 9, the
                        // universal bar shows "7/9" (about 0.78), the own-debris slider stays at
                        // 0.3, and the label reads "10 /10".
                        upgreadmask.SetActive(false);
                        magnaslider.value = (float)(reduce - count) / omnipotentdebris;
                        magnadebrislb.text = (reduce - count) + "/" + omnipotentdebris;
                        guarddebrisslider.value = (float)count / reduce;
                        debrislb.text = reduce + " /" + reduce;
                    }
                }
                else
                {
                    // The guard's own debris is enough, so no universal debris is drawn on and the
                    // label shows the requirement as met.
                    upgreadmask.SetActive(false);
                    magnaslider.value = 0;
                    magnadebrislb.text = 0 + "/" + omnipotentdebris;
                    guarddebrisslider.value = (float)count / reduce;
                    debrislb.text = reduce + " /" + reduce;
                }
            }
        }
        else
        {
            // At level 30 or above, both bars are full and the label reads "满级". CheckLv below
            // then keeps the mask on.
            magnaslider.value = 0;
            magnadebrislb.text = 0 + "/" + omnipotentdebris;
            debrislb.text = "满级";
            guarddebrisslider.value = 1;
            magnadebrisslider.value = 1;
        }
        CheckLv(lv);
    }

    private void CreatSpine(Transform pos)
    {
        // Takes the boss figures for ids 1..MaxGuardCount from the current FightScene. It moves
        // each figure under pos, puts it on layer 5 (Unity's built-in UI layer) with sorting order
        // 1, sets it looping "run" at 0.8 speed, and leaves it inactive. dicSpineObj.Add throws on
        // a duplicate key, so this may run only once per instance.
        FightScene my_FightScene = Game.Instance.CurrentScene as FightScene;
        GameObject gardTranscriptBoss = null;
        for (int i = 1; i < MaxGuardCount+1; i++)
        {
            gardTranscriptBoss = my_FightScene.GetGardTranscriptBoss(i);
            gardTranscriptBoss.transform.parent = pos.transform;
            gardTranscriptBoss.transform.localPosition = new Vector3(0f, 0, 5000);
            gardTranscriptBoss.transform.localScale = new Vector3(35, 35);
            gardTranscriptBoss.transform.rotation = Quaternion.identity;
            gardTranscriptBoss.layer = 5;
            skeletonani = gardTranscriptBoss.GetComponent<Spine.Unity.SkeletonAnimation>();
            skeletonani.GetComponent<MeshRenderer>().sortingOrder = 1;
            skeletonani.loop = true;
            skeletonani.timeScale = 0.8f;
            skeletonani.AnimationName = "run";
            gardTranscriptBoss.SetActive(false);
            dicSpineObj.Add(i, gardTranscriptBoss);
        }
    }

    private void CheckLv(int lv)
    {
        // Sets the button caption from the level: 0 or below reads "合成" and hides the add-debris
        // button, 1–29 reads "升级" and shows it, and 30 or above reads "满级" with the upgrade mask
        // forced on.
        if (lv <= 0)//0级
        {
            upgeadlb.text = "合成";
            adddebris.SetActive(false);
        }
        else if (lv > 0 && lv < 30)
        {
            upgeadlb.text = "升级";
            adddebris.SetActive(true);
        }
        else if (lv > 29)
        {
            upgeadlb.text = "满级";
            upgreadmask.SetActive(true);
            adddebris.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新spine动画显示
    /// </summary>
    /// <param name="id"></param>
    private void UpdataSpineShow(int id)
    {
        // Turns on the figure for id, then turns off every spinepos child at index i whose i+1
        // differs from id. This assumes the children sit in the same order CreatSpine added them,
        // with no other children before them.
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
        UIEventListener.Get(closebtn).onClick = OnClosePanel;
        UIEventListener.Get(upgread).onClick = OnUpGread;
        UIEventListener.Get(left).onClick = OnLeft;
        UIEventListener.Get(rigth).onClick = OnRigth;
        UIEventListener.Get(checkbox).onClick = OnCheckBox;
        UIEventListener.Get(adddebris).onClick = OnAddDebris;
    }

    private void OnAddDebris(GameObject go)
    {
        // Hides this panel, then opens the transcript panel only if UIManager returns no object
        // for it. The new panel is moved under this panel's parent.
        OnClosePanel(null);
        GameObject UI_Self = UIManager.Instance.GetUIObject(EnumUIType.ui_gard_transcript_panel);
        if (UI_Self == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_gard_transcript_panel, typeof(UIGardTranscript));
            UIManager.Instance.GetUIObject(EnumUIType.ui_gard_transcript_panel).gameObject.transform.parent = this.gameObject.transform.parent;//试验场景UI
        }
    }

    private void OnCheckBox(GameObject go)
    {
        // Recomputes the debris block from the toggle's current value and the current guard's
        // level.
        CheckBoxToggle(Currentid, gardmodule.GetGuardLv(Currentid));
    }

    private void OnRigth(GameObject go)
    {
        // Clamps at MaxGuardCount, so clicking right on guard 20 just redraws guard 20. CheckLR
        // normally hides the arrow there anyway.
        if (Currentid >= MaxGuardCount)//试验场最多20个守卫
        {
            Currentid = MaxGuardCount;
        }
        else
        {
            Currentid++;
        }
        InitData(Currentid);
    }

    private void OnLeft(GameObject go)
    {
        if (Currentid <= 1)
        {
            Currentid = 1;
        }
        else
        {
            Currentid--;
        }
        InitData(Currentid);
    }

    private void CheckLR(int currentid)
    {
        // Hides the left arrow at id 1 or below and the right arrow at MaxGuardCount or above,
        // keeping navigation inside 1..20.
        if (currentid <= 1)
        {
            left.SetActive(false);
            rigth.SetActive(true);
        }
        else if (currentid >= MaxGuardCount)
        {
            rigth.SetActive(false);
            left.SetActive(true);
        }
        else
        {
            left.SetActive(true);
            rigth.SetActive(true);
        }
    }

    private void OnUpGread(GameObject go)
    {
        /*删除质变石*/
        int lv = gardmodule.GetGuardLv(Currentid);
        // First spends debris: debris is the guard's count minus what its current level requires.
        // For example, 3 owned and 10 required give -7.
        int count = gardmodule.GetGuardDebrisCount(Currentid);
        int debris = count - gardmodule.GetReduceDebris(Currentid, lv);
        if (debris < 0)
        {
            // On a shortfall the guard's debris drops to 0, and the negative remainder (-7 in the
            // example) is passed to AddOmnipotent_Debris.
            gardmodule.SetGuardDebrisCount(Currentid, 0);
            ModuleManager.Instance.GetModule<HeroModule>().AddOmnipotent_Debris(debris);
        }
        else
        {
            gardmodule.SetGuardDebrisCount(Currentid, debris);
        }
        /*增加守卫等级*/
        if (!NetMessageStation.Instance.GuardDataTable.OwnedGuardIds.Contains(Currentid))
        {
            // A guard not in OwnedGuardIds is added (synthesized) instead of levelled. An open
            // transcript panel then refreshes its grid; an owned guard's level is raised by one
            // and only that guard's item is refreshed.
            Debug.Log("合成守卫的id： " + Currentid);
            gardmodule.AddGuard(Currentid);
            UIGardTranscript ui_Gard = UIManager.Instance.GetUI<UIGardTranscript>(EnumUIType.ui_gard_transcript_panel);//通知试验场界面添加守卫
            if (ui_Gard != null)
            {
                ui_Gard.RefreshUIGridAfterUnlockGuard();
            }
        }
        else
        {
            gardmodule.SetGuardLv(Currentid, gardmodule.GetGuardLv(Currentid) + 1);
            UIGardTranscript ui_Gard = UIManager.Instance.GetUI<UIGardTranscript>(EnumUIType.ui_gard_transcript_panel);//通知试验场界面更新
            if (ui_Gard != null)
            {
                ui_Gard.RefreshGuardItemUIInfo(Currentid);
            }
        }
        // Redraws from the updated module state so the level, stars, mask and counts reflect the
        // spend.
        InitData(Currentid);
    }

    /// <summary>
    /// 缓存ui
    /// </summary>
    /// <param name="go"></param>
    private void OnClosePanel(GameObject go)
    {
        // The panel is deactivated rather than closed through UIManager, so its Spine figures and
        // wired listeners stay attached for the next time it is shown.
        GameObject UI_Self = UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_panel);
        UI_Self.SetActive(false);
    }
}
