/*
 * Builds the mail window from MailModule's notice and mail dictionaries, which it shares by
 * reference rather than copying, and creates one clickable item per entry. Clicking a notice swaps
 * the notice list for its body text. Clicking a mail opens the mail info panel and, if the mail is
 * not yet handled (dispose state 2), sends a single-mail dispose request. The dispose button sends
 * an all-mail request instead. Server replies come back through the two notifications registered
 * in OnLoad, whose handlers update the mail data, refresh the item masks and the all-handled mask,
 * and have the main panel's mail indicator rechecked.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

public class UIMail : BaseUI
{
    MailModule mailModule;

    UIGrid noticegrid;
    UIGrid mailgrid;

    UILabel noticelb;
    UIScrollBar scrollbar; //notice
    GameObject backbtn;
    GameObject notice;
    GameObject closebtn;
    GameObject disposebtn;
    GameObject allmaildispose;
    UIScrollView noticescrollview;
    UIScrollView mailsrollview;

    /// <summary>
    /// NGUI colour tags: unvisited notice titles use the first and clicked ones the second, and
    /// nothing switches a title back.
    /// </summary>
    string titleColor = "[09607f]";
    string clickedTitleColor = "[0044ff]";

    /// <summary>
    /// Keyed by mail id. OnLoad replaces these with MailModule's own dictionaries, so changes made
    /// here change the module's data.
    /// </summary>
    Dictionary<int, MailData> dicmaildatas = new Dictionary<int, MailData>();
    Dictionary<int, MailData> dicnoticedatas = new Dictionary<int, MailData>();
    /// <summary>
    /// The item instance for each mail id, filled by InitMailData so later server replies can
    /// refresh one item.
    /// </summary>
    Dictionary<int, GameObject> dicmailitemobj = new Dictionary<int, GameObject>();

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_mail_panel;
    }
    protected override void OnLoad()
    {
        base.OnLoad();
        mailModule = ModuleManager.Instance.GetModule<MailModule>();
        dicnoticedatas = mailModule.DicNoticeDatas;
        dicmaildatas = mailModule.DicMailDatas;
        // These names match the names the request notifications are sent under, so replies reach
        // OnSingleMailDispose and OnGetAllMailDispose.
        MessageController.Instance.AddNotification("set_mail_dispose_state", OnSingleMailDispose);
        MessageController.Instance.AddNotification("set_mail_all_state", OnGetAllMailDispose);
        // Must run after the dictionaries are assigned, since it builds both lists from them.
        GetComponement();
    }

    void GetComponement()
    {
        noticegrid = transform.FindChild("bg/bg1/noticebg/noticescrollview/Grid").GetComponent<UIGrid>();
        notice = transform.FindChild("bg/bg1/noticebg/noticescrollview/noticeinfolb").gameObject;
        noticelb = notice.GetComponent<UILabel>();
        backbtn = transform.FindChild("bg/bg1/noticebg/noticescrollview/noticeinfolb/noticeback").gameObject; //notice back btn
        scrollbar = transform.FindChild("bg/bg1/noticebg/scrollbar").GetComponent<UIScrollBar>();
        noticescrollview = transform.FindChild("bg/bg1/noticebg/noticescrollview").GetComponent<UIScrollView>();
        closebtn = transform.FindChild("bg/closebtn").gameObject;
        mailsrollview = transform.FindChild("bg/bg1/mailbg/mailscrollview").GetComponent<UIScrollView>();
        mailgrid = mailsrollview.transform.FindChild("Grid").GetComponent<UIGrid>();
        disposebtn = transform.FindChild("bg/bg1/mailbg/disposebtn").gameObject;
        allmaildispose = transform.FindChild("bg/bg1/mailbg/disposebtn/mask").gameObject;
        // Starts shown. Item refreshes can only hide it, so it stays up only while no mail is
        // unhandled and no type 2 mail has an unclaimed award.
        allmaildispose.SetActive(true);
        UIEventListener.Get(backbtn).onClick = OnBackNoticeInfo;
        UIEventListener.Get(closebtn).onClick = OnCloseThisPanel;
        UIEventListener.Get(disposebtn).onClick = OnDispose;
        InitNoticeData();
        InitMailData();
    }

    void InitNoticeData()
    {
        foreach (KeyValuePair<int, MailData> item in dicnoticedatas)
        {
            GameObject noticeItem = Instantiate(mailModule.noticeitem);
            noticeItem.transform.parent = noticegrid.transform;
            noticeItem.transform.localScale = new Vector3(1f, 1f, 1f);
            RefershNoticeData(noticeItem, item.Key);
        }
        noticegrid.Reposition();
    }
    void RefershNoticeData(GameObject go, int id)
    {
        // The name holds the id so OnClickNotice can parse it back.
        go.name = id.ToString();
        UILabel lb = go.GetComponent<UILabel>();
        lb.text = "[u]" + titleColor + dicnoticedatas[id].Mail_Title + "[/u]";
        UIEventListener.Get(go).onClick = OnClickNotice;
    }
    void OnClickNotice(GameObject go)
    {
        int id = int.Parse(go.name);
        UILabel lb = go.GetComponent<UILabel>();
        lb.text = "[u]" + clickedTitleColor + dicnoticedatas[id].Mail_Title + "[/u]";
        // Hides the list and shows the body; OnBackNoticeInfo reverses this.
        noticegrid.gameObject.SetActive(false);
        NoticeInfo(id);
    }
    void NoticeInfo(int id)
    {
        notice.SetActive(true);
        noticelb.text = dicnoticedatas[id].Mail_Info;
        // Scrolls back to the top so a long body starts at its beginning.
        noticescrollview.ResetPosition();
    }
    void OnBackNoticeInfo(GameObject go)
    {
        notice.SetActive(false);
        noticegrid.gameObject.SetActive(true);
        noticegrid.Reposition();
        noticescrollview.ResetPosition();      
    }
    void InitMailData()
    {
        foreach (KeyValuePair<int, MailData> item in dicmaildatas)
        {
            GameObject mailItem = Instantiate(mailModule.mailitem);
            mailItem.transform.parent = mailgrid.transform;
            mailItem.transform.localScale = new Vector3(1f, 1f, 1f);
            // Registered by id so replies can later refresh exactly this item.
            dicmailitemobj.Add(item.Key, mailItem);
            RefershMailData(mailItem, item.Key);
        }
    }
    void updatamailitem(GameObject go, int id)
    {
        MailDisposeState(go,id);
    }
    /// <summary>
    /// Dispose state 2 means handled and shows the item's mask. Any other state hides the mask and
    /// the all-handled mask. For type 2 mail the award state is checked in both cases.
    /// </summary>
    void MailDisposeState(GameObject go,int id)
    {
        GameObject mask = go.transform.FindChild("mask").gameObject;
        if (dicmaildatas[id].Mail_Dispose_State == 2)
        {
            mask.SetActive(true);
            if (dicmaildatas[id].Mail_Type == 2)
            {
                MailAwardState(id);
            }
        }
        else
        {
            mask.SetActive(false);
            allmaildispose.SetActive(false);
            if (dicmaildatas[id].Mail_Type == 2)
            {
                MailAwardState(id);
            }
        }
    }
    void MailAwardState(int id)
    {
        // A type 2 mail whose award is not at state 2 counts as outstanding, even when the mail
        // itself is handled.
        if (dicmaildatas[id].Mail_Award_State != 2)
        {
            allmaildispose.SetActive(false);    
        }
    }
    void RefershMailData(GameObject go, int id)
    {
        go.name = id.ToString();
        UISprite sp = go.transform.FindChild("typeicon").GetComponent<UISprite>();
        UILabel lb = go.transform.FindChild("titlelabel").GetComponent<UILabel>();
        lb.text = dicmaildatas[id].Mail_Title;
        UIEventListener.Get(go).onClick = OnClickMail;
        updatamailitem(go, id);
    }
    void OnClickMail(GameObject go)
    {
        // Set first, because the info panel and makeSingleMailRequestData read MailId.
        mailModule.MailId = int.Parse(go.name);
        GameObject infoobj = UIManager.Instance.GetUIObject(EnumUIType.ui_mail_info_panel);
        // The first click creates the info panel and parents it under this panel; later clicks
        // reactivate it and re-run InitData.
        if (infoobj == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_mail_info_panel, typeof(UIMailInfo));
            UIManager.Instance.GetUIObject(EnumUIType.ui_mail_info_panel).gameObject.transform.parent = gameObject.transform;
        }
        else
        {
            infoobj.SetActive(true);
            infoobj.GetComponent<UIMailInfo>().InitData();
        }
        // Only unhandled mails send a request; reopening a handled mail sends nothing.
        if (dicmaildatas[mailModule.MailId].Mail_Dispose_State != 2)
        {
            GetSingleMailDispose();
        }
        // Clears the main panel's indicator before MailModule rechecks it.
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).MailTX(false);
        mailModule.CheckMailTX();
    }
    void OnDispose(GameObject go)
    {
        GetAllMailDispose();
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).MailTX(false);
        mailModule.CheckMailTX();
    }
    void OnCloseThisPanel(GameObject go)
    {
        GameObject mailPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_mail_panel);
        // Deactivates rather than destroys, so the items, listeners and notification handlers stay
        // in place.
        mailPanel.SetActive(false);
    }
    /// <summary>
    /// 获取全部邮件处理信息
    /// </summary>
    void GetAllMailDispose()
    {
        JsonData getData = makeAllMailDisposeRequestData();
        string type = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string action = NetDefine.GetRoleAction(EnumRoleAction.Set_Mail_All_State);
        NetMessageBuilder builder = new NetMessageBuilder(type, action, getData);
        string strJson = builder.ToJson();
        Notification notify = new Notification("set_mail_all_state", this, strJson, "tcp");
        notify.Send(true);
    }
    JsonData makeAllMailDisposeRequestData()
    {
        // Writes {"uid": ...} as text, then parses it into JsonData for NetMessageBuilder.
        StringBuilder context = new StringBuilder();
        LitJson.JsonWriter writer = new LitJson.JsonWriter(context);
        writer.WriteObjectStart();
        writer.WritePropertyName("uid");
        writer.Write(NetMessageStation.Instance.RoleDataTable.UID);
        writer.WriteObjectEnd();
        return JsonMapper.ToObject(context.ToString());
    }
    void OnGetAllMailDispose(Notification notify)
    {
        int id = mailModule.MailId;
        int disposestate = 2;
        int received = 0;
        // The content is turned into JSON text and parsed again, so its keys can be read through
        // JsonData.
        string Json = JsonMapper.ToJson(notify.Content);
        if (Json == null)
        {
            return;
        }
        JsonData jd = JsonMapper.ToObject(Json);
        JsonData awardJson = null;
        // Awards are granted only when received is 1. Any other or missing value leaves awards
        // alone, but the loop below still marks every mail as handled.
        if (jd.Keys.Contains("received")) received = int.Parse(jd["received"].ToString());
        if (jd.Keys.Contains("mail_award"))
        {
            JsonData maila = jd["mail_award"];
            for (int i = 0; i < maila.Count; i++)
            {
                awardJson = maila[i];
                MailAwardData madata = new MailAwardData();
                if (awardJson.Keys.Contains("id")) madata.Id = int.Parse(awardJson["id"].ToString());
                if (awardJson.Keys.Contains("mail_id")) madata.MailId = int.Parse(awardJson["mail_id"].ToString());
                if (awardJson.Keys.Contains("mail_award_type")) madata.MailAwardType = int.Parse(awardJson["mail_award_type"].ToString());
                if (awardJson.Keys.Contains("mail_award_count")) madata.MailAwardCount = awardJson["mail_award_count"].ToString();
                // Example: two award entries for mail 7 with received 1 set mail 7's award state
                // to 2 twice and grant both awards.
                if (received == 1)
                {
                    mailModule.SetGetAward(madata.MailId, disposestate);
                    mailModule.GetAward(madata.MailAwardType, madata.MailAwardCount);
                }
            }
        }
        // Shown again before the loop. The loop sets every mail's dispose and award states to 2,
        // so no refresh hides it afterwards.
        allmaildispose.SetActive(true);
        Debug.Log(4);
        foreach (KeyValuePair<int,MailData> item in dicmaildatas)
        {
            int mailId = item.Key;
            if (dicmaildatas[mailId].Mail_Dispose_State != 2)
            {
                dicmaildatas[mailId].Mail_Dispose_State = 2;
            }
            if (dicmaildatas[mailId].Mail_Award_State != 2)
            {
                dicmaildatas[mailId].Mail_Award_State = 2;
            }
            RefershMailData(dicmailitemobj[mailId], mailId);
        }
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).MailTX(false);
        mailModule.CheckMailTX();
    }
     /// <summary>
     /// Refreshes every item from the current data. It never re-shows the all-handled mask, so it
     /// can only hide it.
     /// </summary>
     public void UpdataMail()
     {
         foreach(KeyValuePair<int,MailData> item in dicmaildatas)
         {
             int id = item.Key;
             RefershMailData(dicmailitemobj[id], id);
         }
     }



     JsonData makeSingleMailRequestData()
     {
         StringBuilder context = new StringBuilder();
         LitJson.JsonWriter writer = new LitJson.JsonWriter(context);
         writer.WriteObjectStart();
         writer.WritePropertyName("uid");
         writer.Write(NetMessageStation.Instance.RoleDataTable.UID);
         writer.WritePropertyName("mail_id");
         // MailId is set by OnClickMail just before it calls GetSingleMailDispose.
         writer.Write(mailModule.MailId);
         writer.WriteObjectEnd();
         return JsonMapper.ToObject(context.ToString());
     }
    /// <summary>
    /// 获取单个邮件处理信息
    /// </summary>
    void GetSingleMailDispose()
    {
        Debug.Log("发送处理邮件");
        JsonData getData = makeSingleMailRequestData();
        string type = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string action = NetDefine.GetRoleAction(EnumRoleAction.Set_Mail_Dispose_State);
        NetMessageBuilder builder = new NetMessageBuilder(type, action, getData);
        string strJson = builder.ToJson();
        Notification notify = new Notification("set_mail_dispose_state", this, strJson, "tcp");
        notify.Send(true);
    }
    void OnSingleMailDispose(Notification notify)
    {
        int id = mailModule.MailId;
        // Defaults used when the reply lacks a key. For example, {"mail_id":5,"dispose_state":2}
        // calls SetDispose(5, 2) and refreshes item 5.
        int disposestate = 1;
        string Json = JsonMapper.ToJson(notify.Content);
        if (Json == null)
        {
            return;
        }
        JsonData jd = JsonMapper.ToObject(Json);
        if (jd.Keys.Contains("mail_id")) id = int.Parse(jd["mail_id"].ToString());
        if (jd.Keys.Contains("dispose_state")) disposestate = int.Parse(jd["dispose_state"].ToString());
        mailModule.SetDispose(id,disposestate);
        // The id must be one InitMailData created an item for, or the lookup throws.
        updatamailitem(dicmailitemobj[id],id);
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).MailTX(false);
        mailModule.CheckMailTX();
    }
}
