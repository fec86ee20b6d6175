/*
 * Builds the activity panel from ActiviyModule.ActivityDatas. For each entry it instantiates that
 * activity's content prefab under diban and a toggle button under btnGrid, and the button's
 * UIToggledObjects activate list holds just that content. The close button resets the game's
 * opened-panel state and closes the panel. For the lucky-wheel activity, the button spins the
 * wheel clockwise with iTween by a random 720 to 1079 degrees, nudged off sector edges. onMoveDone
 * then maps the final z angle to one of ten 36-degree sectors and logs that sector's prize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIActiviy : BaseUI
{

    private ActiviyModule activityModule;
    private GameObject LuckGo;
    private GameObject LuckGobtn;
    private GameObject Closebtn;
    private GameObject btnGrid;
    private GameObject diban;
    private List<GameObject> itemlist = new List<GameObject>();
    private List<GameObject> btnlist = new List<GameObject>();
    private static Dictionary<string, int> ft;
    private List<GameObject> fanliitems = new List<GameObject>();

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_activity_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        activityModule = ModuleManager.Instance.GetModule<ActiviyModule>();

        Closebtn = transform.FindChild("titletexture").FindChild("closebtn").gameObject;
        btnGrid = transform.FindChild("btnGrid").gameObject;
        diban = transform.FindChild("diban").gameObject;
        Initiative();
    }

    /// <summary>
    /// 初始化界面数据 
    /// </summary>
    void Initiative()
    {
        foreach (var item in activityModule.ActivityDatas)
        {
            int id = item.Key;
            string activityName = activityModule.ActivityDatas[id].ActivityName;


            // activityModule.itemlist must hold a prefab under every activity name, or this lookup
            // fails.
            GameObject activityItem = Instantiate(activityModule.itemlist[activityName]);

            activityItem.transform.parent = diban.transform;
            // Unity keeps the world transform when parent is assigned, so the scale is reset to 1
            // in the new parent's space; the button below gets the same reset.
            activityItem.transform.localScale = new Vector3(1, 1, 1);

            GameObject activityBtn = GameObject.Instantiate(activityModule.uiactivitybtn);
            activityBtn.transform.parent = btnGrid.transform;
            activityBtn.transform.localScale = new Vector3(1, 1, 1);
            UISprite activityBtnBg = activityBtn.GetComponent<UISprite>();
            UISprite activityBtnZi = activityBtn.transform.FindChild("btnsprite").GetComponent<UISprite>();

            activityBtnBg.spriteName = activityModule.ActivityDatas[id].ActivityBtnBg;
            activityBtnZi.spriteName = activityModule.ActivityDatas[id].ActivityBtnZi;

            // A fresh activate list for each button, holding only this button's content.
            activityBtn.GetComponent<UIToggledObjects>().activate = new List<GameObject>();
            activityBtn.GetComponent<UIToggledObjects>().activate.Add(activityItem);

            Debug.Log(activityName);
            switch (activityName)
            {
                // If several entries are the wheel, LuckGo and LuckGobtn end up holding the last
                // entry's objects.
                case "houdong_lunpan":
                    LuckGo = activityItem.transform.FindChild("lunpan").gameObject;
                    LuckGobtn = activityItem.transform.FindChild("luckbtn").gameObject;
                    UIEventListener.Get(LuckGobtn).onClick = OnRotation;
                    break;
                case "houdong_fanli"://这个xxx.FindChild（）的find要精确到活动界面的位置
                    GameObject fanligrid = activityItem.transform.FindChild("Scroll View").FindChild("Grid").gameObject;
                    break;
                case "houdong_shuangbei":
                    break;
                default:
                    Debug.Log("没有这个活动");
                    break;
            }

        }
        AddBtnListener();
    }

    /// <summary>
    /// 给领取按钮添加事件 
    /// </summary>
    private void RegisteredEvents()
    {
        for (int i = 0; i < fanliitems.Count; i++)
        {
            // The click target is each item's first child, and fanliClick then looks for a child
            // named mash under that object.
            UIEventListener.Get(fanliitems[i].transform.GetChild(0).gameObject).onClick = fanliClick;
        }
    }

    void fanliClick(GameObject go)
    {
        
        Debug.Log("领取啦");
        go.transform.FindChild("mash").gameObject.SetActive(true);

    }

    private void AddBtnListener()
    {
        {
            UIEventListener.Get(Closebtn).onClick = ClosePanel;
        }
    }
    private void ClosePanel(GameObject go)
    {
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        GameObject mOpenedSubPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_activity_panel);
        if (mOpenedSubPanel != null)
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_activity_panel);
        }
    }

    /// <summary>
    /// 点击转盘按钮开始旋转
    /// </summary>
    public void OnRotation(GameObject go)
    {
        float addAngle = 1;
        // The int overload of Random.Range excludes the upper bound, so the spin is 720 to 1079
        // whole degrees, two to three turns.
        addAngle = UnityEngine.Random.Range(720, 1080); //在一定范围内随机生成一个数
        float newAngle = Mathf.Round(LuckGo.transform.localEulerAngles.z);
        // newAngle - addAngle is where the clockwise spin would stop, and an exact sector edge (18
        // plus a multiple of 36) gets 3 more degrees. Example: from 0 with 738, 0 - 738 - 18 =
        // -756 is a multiple of 36, so the spin becomes 741 and stops at 339 degrees, inside the
        // 306 to 342 sector.
        if ((newAngle - addAngle - 18) % 36 == 0 || (newAngle - addAngle + 18) % 36 == 0)
        {
            addAngle += 3;
        }
        CreatHT(addAngle);
    }

    private void CreatHT(float angle)
    {
        // iTween RotateBy takes amounts in full turns, so the degrees are divided by 360; the
        // negative z gives the clockwise direction that the edge check in OnRotation assumes.
        float turns = angle / 360;
        Debug.Log(turns);
        Hashtable ht = new Hashtable();
        ht.Add("z", -turns);  //沿着z轴旋转 为负是顺时针旋转
        ht.Add("time", 3);
        // When the 3-second ease-out ends, iTween calls onMoveDone by name on this panel's
        // GameObject.
        ht.Add("oncomplete", "onMoveDone");
        ht.Add("oncompletetarget", gameObject);
        ht.Add("oncompleteparams", LuckGo);
        ht.Add("easetype", iTween.EaseType.easeOutCubic);

        iTween.RotateBy(LuckGo, ht);
    }

    private float Round(float f)
    {
        // Truncates toward zero to two decimals: 3.149 gives 3.14 and -1.239 gives -1.23.
        float tempf = f - (int)f;
        tempf *= 100;
        int i = (int)tempf;
        return (int)f + ((float)i / 100);
    }

    private void onMoveDone()
    {
        float angle = LuckGo.transform.localEulerAngles.z;
        // Ten 36-degree sectors are centred on multiples of 36, and the first covers both sides of
        // 0. The comparisons are strict, so an angle exactly on 18, 54 and so on falls through to
        // the final else.
        if (angle > 342f || angle < 18)
        {
            Debug.Log("一箱");
        }
        else if (angle > 18 && angle < 54)
        {
            Debug.Log("少量");
        }
        else if (angle > 54 && angle < 90)
        {
            Debug.Log("一盒");
        }
        else if (angle > 90 && angle < 126)
        {
            Debug.Log("一袋");
        }
        else if (angle > 126 && angle < 162)
        {
            Debug.Log("少量");
        }
        else if (angle > 162 && angle < 198)
        {
            Debug.Log("一袋");
        }
        else if (angle > 198 && angle < 234)
        {
            Debug.Log("少量");
        }
        else if (angle > 234 && angle < 270)
        {
            Debug.Log("一箱");
        }
        else if (angle > 270 && angle < 306)
        {
            Debug.Log("一盒");
        }
        else if (angle > 306 && angle < 342)
        {
            Debug.Log("少量");
        }
        else
        {
            Debug.Log("错误 " + angle);
        }
    }
}
