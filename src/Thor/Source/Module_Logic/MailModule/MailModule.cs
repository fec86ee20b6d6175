using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

/// <summary>
/// Holds mail fetched from the server, split into two dictionaries: notices, which have mail_type
/// 3, and all other mail.
/// </summary>
public class MailModule : BaseObject
{
    HeroModule heromodule;
    MaidModule maidmodule;
    public GameObject noticeitem;
    public GameObject mailitem;
    public GameObject mailinfoitem;
    public GameObject mailawarditem;

    /// <summary>
    /// Id of the mail last clicked in UIMail. The single-mail dispose request reads it.
    /// </summary>
    public int MailId = 0;
    Dictionary<int, MailData> dicmaildatas = new Dictionary<int, MailData>();
    Dictionary<int, MailData> dicmailnoticedatas = new Dictionary<int, MailData>();

    public Dictionary<int, MailData> DicMailDatas
    {
        get { return dicmaildatas; }
    }
    public Dictionary<int, MailData> DicNoticeDatas
    {
        get { return dicmailnoticedatas; }
    }
    public MailModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        InitLocalData();
    }

    /// <summary>
    /// GetAward uses heromodule and maidmodule, so awards can only be applied once this method has
    /// finished.
    /// </summary>
    public void InitLocalData()
    {
        GetMail();
        heromodule = ModuleManager.Instance.GetModule<HeroModule>();
        maidmodule = ModuleManager.Instance.GetModule<MaidModule>();
        noticeitem = Resources.Load("ui_prefab/ui_notice_item") as GameObject;
        mailinfoitem = Resources.Load("ui_prefab/ui_mail_info_item") as GameObject;
        mailitem = Resources.Load("ui_prefab/ui_mail_item") as GameObject;
        mailawarditem = Resources.Load("ui_prefab/ui_mail_award_item") as GameObject;
    }


    /// <summary>
    /// Unknown ids are ignored. Notices are never in dicmaildatas, so this never touches them.
    /// </summary>
    public void SetDispose(int id,int dispose)
    {
        if (dicmaildatas.ContainsKey(id))
        {
            dicmaildatas[id].Mail_Dispose_State = dispose;
        }
    }
    public void SetGetAward(int id, int awardstate)
    {
        if (dicmaildatas.ContainsKey(id))
        {
            dicmaildatas[id].Mail_Award_State = awardstate;
        }
    }
    /// <summary>
    /// Sets both states of every mail to 2. CheckMailTX and UIMail test for this value, and a mail
    /// at 2 raises no indicator.
    /// </summary>
    public void SetAllMailDispose()
    {
        int dispose = 2;
        foreach (KeyValuePair<int, MailData> item in dicmaildatas)
        { 
            if (item.Value.Mail_Dispose_State != dispose)
            {
                item.Value.Mail_Dispose_State = dispose;
            }
            if (item.Value.Mail_Award_State != dispose)
            {
                item.Value.Mail_Award_State = dispose;
            }
        }

    }
    /// <summary>
    /// 获取邮件信息
    /// </summary>
    void GetMail()
    {
        JsonData getData = makeMailRequestData();
        string type = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string action = NetDefine.GetRoleAction(EnumRoleAction.Get_Mail);
        NetMessageBuilder builder = new NetMessageBuilder(type, action, getData);
        string strJson = builder.ToJson();
        Notification notify = new Notification("get_mail", this, strJson, "tcp");
        notify.Send(true);
        MessageController.Instance.AddNotification("get_mail", OnGetMail);
    }

    JsonData makeMailRequestData()
    {
        StringBuilder context = new StringBuilder();
        LitJson.JsonWriter writer = new LitJson.JsonWriter(context);
        writer.WriteObjectStart();
        writer.WritePropertyName("uid");
        writer.Write(NetMessageStation.Instance.RoleDataTable.UID);
        writer.WriteObjectEnd();
        return JsonMapper.ToObject(context.ToString());
    }

    void OnGetMail(Notification notify)
    {

        // The content is serialized to JSON text and then parsed back into JsonData before Init
        // reads it.
        string json = JsonMapper.ToJson(notify.Content);
        if (json == null)
        {
            return;
        }
        JsonData jd = JsonMapper.ToObject(json);
        Init(jd);
        // CheckMailTX calls into UIMain, so it only runs once the main UI exists.
        if (UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null)
        {
            CheckMailTX();
        }
    }

    /// <summary>
    /// Replaces both dictionaries in place, so holders of the same instances see the new contents.
    /// Missing fields keep their defaults, such as id 0 or a null title. A repeated mail_id makes
    /// Add throw, which leaves the dictionaries partly filled.
    /// </summary>
    public void Init(JsonData jds)
    {
        dicmaildatas.Clear();
        dicmailnoticedatas.Clear();
        JsonData mailJson = null;
        JsonData awardJson = null;
        if (jds.Keys.Contains("mail") == true)
        {
            JsonData mails = jds["mail"];
            for (int i = 0; i < mails.Count; i++)
            {
                mailJson = mails[i];
                MailData data = new MailData();
                if (mailJson.Keys.Contains("mail_id")) data.Mail_Id = int.Parse(mailJson["mail_id"].ToString());
                if (mailJson.Keys.Contains("mail_type")) data.Mail_Type = int.Parse(mailJson["mail_type"].ToString());
                if (mailJson.Keys.Contains("mail_title")) data.Mail_Title = mailJson["mail_title"].ToString();
                if (mailJson.Keys.Contains("mail_info")) data.Mail_Info = mailJson["mail_info"].ToString();
                if (mailJson.Keys.Contains("mail_dispose_state")) data.Mail_Dispose_State = int.Parse(mailJson["mail_dispose_state"].ToString());
                if (mailJson.Keys.Contains("mail_award_state")) data.Mail_Award_State = int.Parse(mailJson["mail_award_state"].ToString());
                if (mailJson.Keys.Contains("mail_award"))
                {
                    JsonData mailawards = mailJson["mail_award"];
                    for (int j = 0; j < mailawards.Count; j++)
                    {
                        awardJson = mailawards[j];
                        MailAwardDatas awards = new MailAwardDatas();
                        if (awardJson.Keys.Contains("mail_award_type")) awards.Mail_Award_Type = int.Parse(awardJson["mail_award_type"].ToString());
                        // The count is kept as text because GetAward parses gold as a BigInteger
                        // and other awards as int.
                        if (awardJson.Keys.Contains("mail_award_count")) awards.Mail_Award_Count = awardJson["mail_award_count"].ToString();
                        data.AwardDataList.Add(awards);
                    }
                }
                if (data.Mail_Type == 3)
                {
                    dicmailnoticedatas.Add(data.Mail_Id, data);
                }
                else
                {
                    dicmaildatas.Add(data.Mail_Id, data);
                }
            }
        }
    
    }
    /// <summary>
    /// Turns the mail indicator on if any mail has a dispose state other than 2. It never turns the
    /// indicator off, so callers call MailTX(false) first. An empty dictionary leaves it unchanged.
    /// </summary>
    public void CheckMailTX()
    {
        foreach (KeyValuePair<int, MailData> item in DicMailDatas)
        {
            int id = item.Key;
            if (DicMailDatas[id].Mail_Dispose_State != 2)
            {
                UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).MailTX(true);
            }
        }
    }
    /// <summary>
    /// Type 1 parses the count as a BigInteger. Types 2 to 9 use int.Parse, which throws for text
    /// that is not an int or does not fit in one. Types 10 to 15 ignore the count and pass a fixed
    /// argument: 10 passes 6, and 11 to 15 pass 1 to 5. Other types do nothing.
    /// </summary>
    public void GetAward(int type,string awardcount)
    {
        int count = 0;
        switch(type)
        {
            case 1:
                BigIntegerLibrary.BigInteger bigcount = BigIntegerLibrary.BigInteger.Parse(awardcount);
                heromodule.AddHeroGold(bigcount);
                break;
            case 2:
                count = int.Parse(awardcount);
                heromodule.AddDiamond(count);
                break;
            case 3:
                count = int.Parse(awardcount);
                heromodule.AddPowerCrystal(count);
                break;
            case 4:
                count = int.Parse(awardcount);
                heromodule.AddOmnipotent_Debris(count);
                break;
            case 5:
                count = int.Parse(awardcount);
                heromodule.DebrisThunder = heromodule.DebrisThunder + count;
                break;
            case 6:
                count = int.Parse(awardcount);
                heromodule.DebrisEarth = heromodule.DebrisEarth + count;
                break;
            case 7:
                count = int.Parse(awardcount);
                heromodule.DebrisFlame = heromodule.DebrisFlame + count;
                break;
            case 8:
                count = int.Parse(awardcount);
                heromodule.DebrisLife = heromodule.DebrisLife + count;
                break;
            case 9:
                count = int.Parse(awardcount);
                heromodule.DebrisIce = heromodule.DebrisIce + count;
                break;
            case 10:
                maidmodule.MailChangeMaidLv(6);
                break;
            case 11:
                maidmodule.MailChangeMaidLv(1);
                break;
            case 12:
                maidmodule.MailChangeMaidLv(2);
                break;
            case 13:
                maidmodule.MailChangeMaidLv(3);
                break;
            case 14:
                maidmodule.MailChangeMaidLv(4);
                break;
            case 15:
                maidmodule.MailChangeMaidLv(5);
                break;
            default:
                break;
        }
    }
}

public class MailData
{
    public int Mail_Id;
    public int Mail_Type;
    public string Mail_Title;
    public string Mail_Info;
    public int Mail_Dispose_State;
    public int Mail_Award_State;
    public List<MailAwardDatas> AwardDataList = new List<MailAwardDatas>();
}
public class MailAwardDatas
{
    public int Mail_Award_Type;
    public string Mail_Award_Count;
}
