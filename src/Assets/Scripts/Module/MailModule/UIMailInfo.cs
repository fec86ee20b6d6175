/*
 * Shows one mail's title, text and award list, and lets the player claim the awards through a TCP
 * request. OnLoad fetches MailModule from ModuleManager and registers OnGetMailAward for the
 * "set_mail_award_state" notification. It then finds the widgets by child path and fills them in
 * InitData for the mail whose id is in MailModule.MailId. The claim button sends a request under
 * that same notification name. OnGetMailAward reads the reply, passes each award to MailModule,
 * and updates the stored state and the button mask. Closing only deactivates the panel and asks
 * the mail list panel to refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Text;

/// <summary>
/// One award entry parsed from the claim reply. Its fields keep their defaults (0 or null) when the
/// reply omits a key.
/// </summary>
public class MailAwardData
{
    public int Id;

    public int MailId;

    public int MailAwardType;

    public string MailAwardCount;

}

public class UIMailInfo : BaseUI
{

    #region data

    private MailModule mailmodule;

    /// <summary>
    /// Holds the dictionary that MailModule.DicMailDatas returns in OnLoad, keyed by mail id. Every
    /// lookup below indexes it with mailmodule.MailId.
    /// </summary>
    private Dictionary<int,MailData> dicmaildatas = new Dictionary<int, MailData>();

    #endregion

    #region ui

    private GameObject closebtn;

    private GameObject getawardbtn;

    private GameObject getawardbtnmask;

    private UIScrollView scrollview;

    private UIGrid grid;

    private UILabel mailtitlelb;

    private UILabel mailinfolb;

    #endregion




    #region override methods

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_mail_info_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        mailmodule = ModuleManager.Instance.GetModule<MailModule>();

        dicmaildatas = mailmodule.DicMailDatas;

        // Uses the same name that GetMailAward gives its outgoing Notification.
        MessageController.Instance.AddNotification("set_mail_award_state", OnGetMailAward);


        closebtn = transform.FindChild("bg/closebtn").gameObject;

        getawardbtn = transform.FindChild("bg/bg1/bg2/getawardbtn").gameObject;

        getawardbtnmask = transform.FindChild("bg/bg1/bg2/getawardbtn/mask").gameObject;

        scrollview = transform.FindChild("bg/bg1/bg2/mailawardscrollview").GetComponent<UIScrollView>();

        grid = transform.FindChild("bg/bg1/bg2/mailawardscrollview/Grid").GetComponent<UIGrid>();

        mailtitlelb = transform.FindChild("bg/bg1/title").GetComponent<UILabel>();

        mailinfolb = transform.FindChild("bg/bg1/bg2/mailinfoscrollview/mailinfo").GetComponent<UILabel>();

        UIEventListener.Get(closebtn).onClick = CloseMailInfoPanel;

        UIEventListener.Get(getawardbtn).onClick = OnGetAward;


        InitData();

    }

    #endregion

    #region methods

    public void InitData()
    {
        Debug.Log(mailmodule.MailId);

        

        // The indexer throws KeyNotFoundException if MailId is not in the dictionary.
        mailtitlelb.text = dicmaildatas[mailmodule.MailId].Mail_Title;

        mailinfolb.text = dicmaildatas[mailmodule.MailId].Mail_Info;

        // Clears the items of a previously shown mail so that reopening the panel does not stack
        // award items.
        NGUITools.DestroyChildren(grid.transform);


        if (dicmaildatas[mailmodule.MailId].AwardDataList.Count >0)
        {
            getawardbtn.SetActive(true);

            UpdataGetAward();


            for (int i = 0; i < dicmaildatas[mailmodule.MailId].AwardDataList.Count; i++)
            {
                GameObject item = GameObject.Instantiate(mailmodule.mailawarditem) as GameObject;
                item.transform.parent = grid.transform;
                // Setting the parent keeps the world scale, so the local scale is reset to 1 to
                // size the item relative to the grid.
                item.transform.localScale = new Vector3(1, 1, 1);

                RefreshData(item,i);

            }

            // Lays out the new children, then scrolls the view back to its start.
            grid.Reposition();

            scrollview.ResetPosition();
        }
        else
        {
            getawardbtn.SetActive(false);
        }

    }

    /// <summary>
    /// Award state 2 shows the mask over the claim button; every other value hides it.
    /// </summary>
    private void UpdataGetAward()
    {
        
        if (dicmaildatas[mailmodule.MailId].Mail_Award_State ==2)
        {
            getawardbtnmask.SetActive(true);
        }
        else
        {
            getawardbtnmask.SetActive(false);
        }
    }



    private void RefreshData(GameObject go, int index)
    {
        UILabel awardcount = go.transform.FindChild("awardcount").GetComponent<UILabel>();

        UISprite awardicon = go.transform.FindChild("awardicon").GetComponent<UISprite>();

        // Type 1 counts are parsed as BigInteger and shown in scientific notation by
        // SpecialNumber. Other types show the count text unchanged.
        if (dicmaildatas[mailmodule.MailId].AwardDataList[index].Mail_Award_Type == 1)
        {
            BigIntegerLibrary.BigInteger awardcountnum = BigIntegerLibrary.BigInteger.Parse(dicmaildatas[mailmodule.MailId].AwardDataList[index].Mail_Award_Count.ToString());
            awardcount.text = SpecialNumber.ToScientificNotation(awardcountnum);

        }
        else
        {
            awardcount.text = dicmaildatas[mailmodule.MailId].AwardDataList[index].Mail_Award_Count.ToString();
        }



        awardicon.spriteName = GetAwardSprite(dicmaildatas[mailmodule.MailId].AwardDataList[index].Mail_Award_Type);
    }

    private void OnGetAward(GameObject go)
    {
        GetMailAward();

    }


    private void CloseMailInfoPanel(GameObject go)
    {
        GameObject mailInfoPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_mail_info_panel);

        mailInfoPanel.SetActive(false);

        UIManager.Instance.GetUI<UIMail>(EnumUIType.ui_mail_panel).UpdataMail();
    }




    private void GetMailAward()
    {
        JsonData root = makeMailAwardRequestData();

        // The request type is ROLE and the action is Set_Mail_Award_State. NetMessageBuilder wraps
        // them together with the body into one JSON string.
        string type = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string action = NetDefine.GetRoleAction(EnumRoleAction.Set_Mail_Award_State);

        NetMessageBuilder builder = new NetMessageBuilder(type, action, root);

        string content = builder.ToJson();

        Notification sendNotify = new Notification("set_mail_award_state", this, content, "tcp");

        sendNotify.Send(true);
    }

    /// <summary>
    /// Writes {"uid": ..., "mail_id": ...} as text with JsonWriter and parses it back into
    /// JsonData, the form NetMessageBuilder takes. For MailId 7 the body carries "mail_id":7.
    /// </summary>
    private JsonData makeMailAwardRequestData()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("uid");
        jw.Write(NetMessageStation.Instance.RoleDataTable.UID);
        jw.WritePropertyName("mail_id");
        jw.Write(mailmodule.MailId);
        jw.WriteObjectEnd();
        return JsonMapper.ToObject(sb.ToString());
    }


    private void OnGetMailAward(Notification notify)
    {

        // These are the defaults when the reply lacks the keys: the open mail's id and state 1.
        int mailid = mailmodule.MailId;
        int mailstate = 1;

        // Content is serialized back to JSON text and parsed again, so the handler reads it
        // through JsonData whatever object type it arrived as.
        string notifyContent = JsonMapper.ToJson(notify.Content);

        if (notifyContent == null) return;


        JsonData jdAward = null;

        JsonData root = JsonMapper.ToObject(notifyContent);

        if (root.Keys.Contains("mail_id"))
        {
            mailid = int.Parse(root["mail_id"].ToString());

        }
        if (root.Keys.Contains("mail_award_state"))
        {
            mailstate = int.Parse(root["mail_award_state"].ToString());
        }


        if (root.Keys.Contains("mail_award"))
        {
            JsonData dataAwardlist = root["mail_award"];
            for (int i = 0; i < dataAwardlist.Count; i++)
            {
                jdAward = dataAwardlist[i];

                MailAwardData mailaward = new MailAwardData();

                if (jdAward.Keys.Contains("id"))
                {
                    mailaward.Id = int.Parse(jdAward["id"].ToString());

                }

                if (jdAward.Keys.Contains("mail_id"))
                {
                    mailaward.MailId = int.Parse(jdAward["mail_id"].ToString());

                }
                if (jdAward.Keys.Contains("mail_award_type"))
                {
                    mailaward.MailAwardType = int.Parse(jdAward["mail_award_type"].ToString());

                }

                if (jdAward.Keys.Contains("mail_award_count"))
                {
                    mailaward.MailAwardCount = jdAward["mail_award_count"].ToString();

                }

                // Each award is passed to MailModule with its type and count string; a missing
                // count passes null.
                mailmodule.GetAward(mailaward.MailAwardType, mailaward.MailAwardCount);

                // The state update and the mask refresh run once per award inside the loop. An
                // empty or absent "mail_award" list therefore leaves the stored state and the mask
                // unchanged.
                mailmodule.SetGetAward(mailid,mailstate);

                UpdataGetAward();

            }
        }
    }

    /// <summary>
    /// Maps award types 1 to 15 to sprite names; for example, 7 gives "element_fire". Any other
    /// type gives an empty string.
    /// </summary>
    private string GetAwardSprite(int type)
    {

        string spritename = string.Empty;

        switch (type)
        {
            case 1:
                spritename = "jinbishao";
                break;
            case 2:
                spritename = "mojinduo";
                break;
            case 3:
                spritename = "liliangjiejing";
                break;
            case 4:
                spritename = "shouweisuipian";
                break;
            case 5:
                spritename = "element_golden";
                break;
            case 6:
                spritename = "element_soil";
                break;
            case 7:
                spritename = "element_fire";
                break;
            case 8:
                spritename = "element_wood";
                break;
            case 9:
                spritename = "element_ice";
                break;
            case 10:
                spritename = "cungu";
                break;
            case 11:
                spritename = "baixuegongzhu";
                break;
            case 12:
                spritename = "xinderuila";
                break;
            case 13:
                spritename = "xiaohongmao";
                break;
            case 14:
                spritename = "ailisi";
                break;
            case 15:
                spritename = "bingxuenvwang";
                break;
            default:
                break;
        }

        return spritename;

    }

    #endregion


}
