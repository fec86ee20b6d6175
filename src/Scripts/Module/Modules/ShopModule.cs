/*
 * Loads the shop catalogue from a JSON resource into a dictionary keyed by entry id, which the
 * shop panels share, and carries out the purchases chosen there. ShopModule.id is the handoff
 * point: UIShop sets it on click, and UIShopInfo reads it to build its message and passes it back
 * to BuyShop. Purchases credit or debit diamonds on HeroModule and grant gold or consumable
 * counts. A month-card purchase sends a request whose reply arrives through the "buy_month_card"
 * notification, handled by OnGetMonthCardTime. ReleaseSkill and GetAbilitiesCount spend and report
 * the consumables bought here.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using BigIntegerLibrary;


public class ShopModule : BaseObject
{
    /// <summary>
    /// Replaced by a new dictionary in Inti. UI panels copy the reference in their OnLoad, so they
    /// must load after Inti to share the current instance.
    /// </summary>
    private Dictionary<int, ShopData> shopdatalist = new Dictionary<int, ShopData>();
    private string shopdatapath="data/shop_list";
    /// <summary>
    /// Prefab for one shop item row, loaded at the end of Inti and instantiated by UIShop.
    /// </summary>
    public GameObject shopitem;
    /// <summary>
    /// Id of the entry selected in the shop UI; set by UIShop.OnClick and reset to 1 on
    /// insufficient balance.
    /// </summary>
    public int id;

    public ShopModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public Dictionary<int, ShopData> Shopdatalist
    {
        get
        {
            return shopdatalist;
        }
        set
        {
            shopdatalist = value;
        }
    }
    protected override void OnLoad()
    {
        base.OnLoad();
        Inti();
        // Listens under the same name MonthCardMes sends with, so the month-card reply reaches
        // OnGetMonthCardTime.
        MessageController.Instance.AddNotification("buy_month_card", OnGetMonthCardTime);
    }
  
    /// <summary>
    /// 读取商店数据
    /// </summary>
    public void Inti()
    {
        // Each element of "shoplist" becomes a ShopData. A missing key leaves that field at its
        // default, so an entry without "id" is stored under 0. Add throws on a repeated id, and
        // without a "shoplist" key the dictionary is not replaced.
        TextAsset info = Resources.Load(shopdatapath) as TextAsset;
        string StrData = info.text;
        JsonData jsondata = JsonMapper.ToObject(StrData);

        if (jsondata.Keys.Contains("shoplist"))
        {
            // A fresh dictionary on every call, so reloading drops entries that are absent from
            // the new data; panels that already copied the old reference keep the old one.
            shopdatalist = new Dictionary<int,ShopData>();
            JsonData datalistjs = jsondata["shoplist"];
            for (int i = 0; i < datalistjs.Count; i++)
            {
                JsonData datajs = datalistjs[i];
                ShopData Shp = new ShopData();
                if (datajs.Keys.Contains("id"))
                {
                    Shp.Id = int.Parse(datajs["id"].ToString());
                }
                if (datajs.Keys.Contains("name"))
                {
                    Shp.Name = datajs["name"].ToString();
                }
                if (datajs.Keys.Contains("spritename"))
                {
                    Shp.Spritename = datajs["spritename"].ToString();
                }
                if (datajs.Keys.Contains("adddiamond"))
                {
                    Shp.Adddiamond = int.Parse(datajs["adddiamond"].ToString());
                }
                if (datajs.Keys.Contains("needdollar"))
                {
                    // Needdollar serves as the real-money price for "diamond" entries and as the
                    // diamond cost for every other type; in the latter role it is truncated to int
                    // when checked or deducted.
                    Shp.Needdollar= float.Parse(datajs["needdollar"].ToString());
                }
                if (datajs.Keys.Contains("givediamond"))
                {
                    Shp.Givediamond= int.Parse(datajs["givediamond"].ToString());
                }
                if (datajs.Keys.Contains("shoptype"))
                {
                    Shp.Shoptype= datajs["shoptype"].ToString();
                }
                if (datajs.Keys.Contains("spritename1"))
                {
                    Shp.Spritename1 = datajs["spritename1"].ToString();
                }
                if (datajs.Keys.Contains("spritename2"))
                {
                    Shp.Spritename2 = datajs["spritename2"].ToString();
                }
                shopdatalist.Add(Shp.Id, Shp);
            }
        }

        shopitem = Resources.Load("ui_prefab/ui_shop_item") as GameObject;

    }
    //购买商品
    public void BuyShop(int id)
    {
        // Unknown ids do nothing. "diamond" entries credit Adddiamond without a balance check;
        // every other type first requires the diamond balance to be at least the truncated
        // Needdollar, e.g. a balance of 50 and a price of 50.0 pass.
        if (shopdatalist.ContainsKey(id))
        {
            int alreadybuydiamond = NetMessageStation.Instance.RoleDataTable.Diamond;
            int needbuydiamond = (int)shopdatalist[id].Needdollar;
            if (shopdatalist[id].Shoptype == "diamond")
            {
                // The analytics charge request is recorded before the credit, and success is
                // reported afterwards with the SDK's current OrderId.
                TalkingDataSDK.OnChargeRequest(
                shopdatalist[id].Name,
                shopdatalist[id].Needdollar,
                "CNY",
                shopdatalist[id].Adddiamond,
                "Shop");
                ModuleManager.Instance.GetModule<HeroModule>().AddDiamond(shopdatalist[id].Adddiamond);
                TalkingDataSDK.OnChargeSuccess(TalkingDataSDK.OrderId);
            }
            else if (alreadybuydiamond >= needbuydiamond)
            {
                switch (shopdatalist[id].Shoptype)
                {
                    case "golb":
                        // Addgolb is the value UIShop computed when it built or last refreshed the
                        // item, so the shop panel must have loaded for it to be set.
                        ModuleManager.Instance.GetModule<HeroModule>().AddHeroGold((BigInteger)shopdatalist[id].Addgolb);
                        Dictionary<string, object> Table = new Dictionary<string, object>();
                        Table.Add("ShopGetGold", SpecialNumber.ToScientificNotation((BigInteger)shopdatalist[id].Addgolb));
                        TalkingDataSDK.OnEvent("增加金币", Table);
                        // The cost is negated before being passed to AddDiamond; e.g. Needdollar
                        // 20.0 becomes AddDiamond(-20).
                        ModuleManager.Instance.GetModule<HeroModule>().AddDiamond((int)(-shopdatalist[id].Needdollar));
                        TalkingDataSDK.OnChargeRequest(
                        shopdatalist[id].Name,
                        shopdatalist[id].Needdollar,
                        "CNY",
                        shopdatalist[id].Adddiamond,
                        "Shop");
                        // Recomputes the gold offers on the shop panel; GetUIObject must return
                        // that panel, or the GetComponent call throws.
                        UIManager.Instance.GetUIObject(EnumUIType.ui_shop_panel).GetComponent<UIShop>().UpdateUi();
                        TalkingDataSDK.OnChargeSuccess(TalkingDataSDK.OrderId);
                        break;
                    case "resetskill":
                        ModuleManager.Instance.GetModule<HeroModule>().AddDiamond((int)(-shopdatalist[id].Needdollar));
                        ModuleManager.Instance.GetModule<HeroModule>().AddResetSkillCount(1);
                        break;
                    case "seckill":
                        ModuleManager.Instance.GetModule<HeroModule>().AddDiamond((int)(-shopdatalist[id].Needdollar));
                        ModuleManager.Instance.GetModule<HeroModule>().AddSecKillCount(1);
                        break;
                    case "overtime":
                        ModuleManager.Instance.GetModule<HeroModule>().AddDiamond((int)(-shopdatalist[id].Needdollar));
                        ModuleManager.Instance.GetModule<HeroModule>().AddFightBossLengthenTimeCount(1);
                        break;
                    case "monthcard":

                        // The server request goes out before the local debit; the expiry time
                        // itself is applied later by OnGetMonthCardTime.
                        MonthCardMes();
                        ModuleManager.Instance.GetModule<HeroModule>().AddDiamond((int)(-shopdatalist[id].Needdollar));
                        UIManager.Instance.GetUIObject(EnumUIType.ui_main).GetComponent<UIMain>().CheckMonthCUpData();
                        break;
                    default:
                        Debug.Log("空的ID");
                        break;
                }
                // Runs after every non-diamond purchase that passed the balance check, including
                // an unknown type, so UIAuxeSkill redraws the consumable counts.
                UIManager.Instance.GetUIObject(EnumUIType.ui_main_auxskill).GetComponent<UIAuxeSkill>().updataui();
            }
            else
            {
                // Insufficient balance: id 1 is selected and the info dialog is reopened through
                // the shop panel.
                this.id = 1;
                UIManager.Instance.GetUIObject(EnumUIType.ui_shop_panel).GetComponent<UIShop>().OpenShopinfo();
            }
        }

    }

    private void MonthCardMes()
    {
        // Wraps the uid and validity value in a ROLE / MONTH_CARD message and sends it under the
        // "buy_month_card" name over tcp.
        JsonData data = makeMonthCardRequestData();
        string monthcardtype = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string monthcardaction = NetDefine.GetRoleAction(EnumRoleAction.MONTH_CARD);
        NetMessageBuilder builder = new NetMessageBuilder(monthcardtype, monthcardaction, data);
        string jsonStr = builder .ToJson();
        Notification notification = new Notification("buy_month_card",this,jsonStr,"tcp");
        notification.Send(true);
    }
    private JsonData makeMonthCardRequestData()
    {
        StringBuilder dataStr = new StringBuilder();
        JsonWriter writer = new JsonWriter(dataStr);
        writer.WriteObjectStart();
        writer.WritePropertyName("uid");
        writer.Write(NetMessageStation.Instance.RoleDataTable.UID);
        writer.WritePropertyName("month_card_valid_time");
        // The fixed value 2592000 is sent with every month-card request; AddMonthCard receives the
        // over time from the server reply, not this value.
        writer.Write(2592000);
        writer.WriteObjectEnd();
        return JsonMapper.ToObject(dataStr.ToString());
    }
    public void ReleaseSkill(int aid)
    {
        // Each branch consumes one count of the matching consumable: 8 calls RefreshSkillCdTime, 9
        // calls SeckillMonstor, and 10 sets the boss timer to 30.
        int num = -1;
        switch (aid)
        {
            case 8:
                ModuleManager.Instance.GetModule<SkillModule>().RefreshSkillCdTime();
                ModuleManager.Instance.GetModule<HeroModule>().AddResetSkillCount(num);
                break;
            case 9:
                ModuleManager.Instance.GetModule<MonsterModule>().SeckillMonstor();
                ModuleManager.Instance.GetModule<HeroModule>().AddSecKillCount(num);
                break;
            case 10:
                // Outside a Boss point the extend-time item is not used and its count is kept; the
                // UI refresh below still runs.
                if (ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Type == PointType.Boss)
                {
                UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar).GetComponent<UIBossLifeBar>().SetBossTime(30.0f);
                ModuleManager.Instance.GetModule<HeroModule>().AddFightBossLengthenTimeCount(num);
                }

                break;
            default:
                break;
        }

        UIManager.Instance.GetUIObject(EnumUIType.ui_main_auxskill).GetComponent<UIAuxeSkill>().updataui();
    }

    public int GetAbilitiesCount(int id)
    {
        // Uses the same id mapping as ReleaseSkill; any other id reports 0.
        int count=0;
        switch (id)
        {
            case 8:
                count = ModuleManager.Instance.GetModule<HeroModule>().ResetSkillCount;
                break;
            case 9:
                count = ModuleManager.Instance.GetModule<HeroModule>().SecKillCount;
                break;
            case 10:
                count = ModuleManager.Instance.GetModule<HeroModule>().FightBossLengthenTimeCount;
                break;
            default:
                break;
        }

        return count;
    }

    public void OnBuyDiamondSucceed(int EphemeraCount)
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        heroModule.AddDiamond(EphemeraCount);
    }

    private void OnGetMonthCardTime(Notification notify)
    {
        float realTime = 0;
        JsonData jd = null;
        // Content may be null or not a JsonData; in either case nothing is applied.
        if (notify.Content != null)
        {
            jd = notify.Content as JsonData;
        }

        if (jd == null)
        {
            return;
        }


        if (jd.Keys.Contains("month_card_over_time"))
        {
            realTime = float.Parse(jd["month_card_over_time"].ToString());
        }

        // A reply without "month_card_over_time" still calls AddMonthCard, passing 0.
        ModuleManager.Instance.GetModule<HeroModule>().AddMonthCard(realTime);
        Debug.Log(realTime);
    }

   
}
