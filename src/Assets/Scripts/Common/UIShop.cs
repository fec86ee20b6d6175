/*
 * Builds the shop list panel from the shared ShopModule dictionary, creating one item under the
 * grid per entry and filling its labels by shop type. For "golb" entries the panel itself computes
 * Addgolb and writes it into the ShopData object, so the amount ShopModule.BuyShop later grants is
 * the one this panel last computed. UpdateUi recomputes those amounts after each gold purchase.
 * Clicking an item stores its id in ShopModule.id and then opens the UIShopInfo confirmation
 * panel, which reads that id when it loads.
 */
using System.Collections.Generic;
using BigIntegerLibrary;
using UnityEngine;

public class UIShop:BaseUI
{
   
    /// <summary>
    /// Same dictionary instance as ShopModule.Shopdatalist, assigned in OnLoad, so changes made to
    /// its entries here are seen by the module.
    /// </summary>
    private Dictionary<int, ShopData> shopdatalist;
    private GameObject Closebtn;
    private GameObject grid;
    /// <summary>
    /// Init adds one entry per shop id; a second Init on the same instance would throw on the
    /// duplicate key.
    /// </summary>
    private Dictionary<int, GameObject> shopitems = new Dictionary<int,GameObject>();
    private ShopModule shopmodule;
    private UISprite spriteTitle;
    public int id;

    public override EnumUIType GetUIType()//返回ui类型
    {
        return EnumUIType.ui_shop_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // Keeps the title sprite in step with language switches; the handler only touches the
        // title, while item labels keep the text RefreshData set.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), OnLanguageChanged);
        shopmodule = ModuleManager.Instance.GetModule<ShopModule>();
        // Must be read before Init, which iterates it.
        shopdatalist = shopmodule.Shopdatalist;

        Closebtn = transform.FindChild("Closebtn").gameObject;
        spriteTitle = transform.FindChild("shop/biaoti/title").GetComponent<UISprite>();
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_shop");
        grid = transform.FindChild("Scroll View").transform.FindChild("Grid").gameObject;
        Init();
    }
    private void Init()
    {
        foreach (KeyValuePair<int, ShopData> item in shopdatalist)
        {
            int id = item.Key;
            // Each entry gets its own copy of the prefab that ShopModule.Inti loaded; setting the
            // parent keeps world scale, so local scale is reset to 1 afterwards.
            GameObject go = GameObject.Instantiate(shopmodule.shopitem) as GameObject;
            go.transform.parent = grid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            shopitems.Add(id, go);
            if (shopdatalist[id].Shoptype == "golb")
            {
                BigInteger atk = ModuleManager.Instance.GetModule<HeroModule>().HeroAttack;
                int hbo = 7200;
                BigInteger tb = ModuleManager.Instance.GetModule<RoundModule>().Current_TotalBlood;
                BigInteger tg = ModuleManager.Instance.GetModule<RoundModule>().CurrentRound_TotalGold;
                // Gold offer is attack × 7200 ÷ stage total blood × stage total gold, dividing
                // before the final multiply; e.g. atk 10, tb 1000, tg 50 gives 72000 ÷ 1000 = 72,
                // then × 50 = 3600. The assignment goes through the indexer into the shared
                // ShopData object, which BuyShop later grants.
                shopdatalist[id].Addgolb = atk * hbo / tb * tg;
            }
          
            // Must follow the Add above, because RefreshData reads shopitems[id] rather than its
            // item argument.
            RefreshData(go, id);
        }
        UIEventListener.Get(Closebtn).onClick = OnClickClose_;
    }

    private void OnLanguageChanged(Notification notify)
    {
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_shop");
    }

    public void UpdateUi()
    {
       
        // Only "golb" entries are recomputed and redrawn, using the same formula as Init; other
        // items keep their text. ShopModule.BuyShop calls this after a gold purchase.
        foreach (KeyValuePair<int, ShopData> item in shopdatalist)
        {
            int id = item.Key;
            if (shopdatalist[id].Shoptype == "golb")
            {
                BigInteger atk = ModuleManager.Instance.GetModule<HeroModule>().HeroAttack;
                int hbo = 7200;
                BigInteger tb = ModuleManager.Instance.GetModule<RoundModule>().Current_TotalBlood;
                BigInteger tg = ModuleManager.Instance.GetModule<RoundModule>().CurrentRound_TotalGold;
                shopdatalist[id].Addgolb = atk * hbo / tb * tg;
                RefreshData(shopitems[id], id);
              
            }
           
        }
     
    }
   
    private void RefreshData(GameObject item,int id)
    {
        // Child names are fixed by the ui_shop_item prefab; a name that is not found makes
        // FindChild return null and the GetComponent call throw.
        UILabel buy = item.transform.FindChild("buyLabel").GetComponent<UILabel>();
        UILabel dianme = item.transform.FindChild("dianameLabel").GetComponent<UILabel>();
        UILabel diacount = item.transform.FindChild("diacountLabel").GetComponent<UILabel>();
        UISprite itemsprite = item.transform.FindChild("itemsprite").GetComponent<UISprite>();
        // The clickable first child is renamed to the entry's Id so OnClick can recover it by
        // parsing the name; e.g. an entry with Id 5 names the child "5", and a click then sets
        // ShopModule.id to 5.
        shopitems[id].transform.GetChild(0).name = shopdatalist[id].Id.ToString();
        UIEventListener.Get(shopitems[id].transform.GetChild(0).gameObject).onClick = OnClick;

        // The text depends on Shoptype; an unknown type leaves the count and price labels
        // unchanged, while the name and sprite below are still set.
        switch (shopdatalist[id].Shoptype)
        {
            case "diamond":
                // Only "diamond" shows a dollar price; the other types show Needdollar as a cost
                // in the diamond balance that ShopModule checks.
                diacount.text = Singleton<LanguageManager>.Instance.GetValue("获得{0}魔晶", diacount, shopdatalist[id].Adddiamond);
                buy.text = "$" + shopdatalist[id].Needdollar + "USD";
                break;
            case "golb":
                diacount.text = Singleton<LanguageManager>.Instance.GetValue("获得{0}金币", diacount,SpecialNumber.ToScientificNotation(shopdatalist[id].Addgolb));
                buy.text = "花费" + shopdatalist[id].Needdollar + "魔晶";
                break;
            case "resetskill":
                diacount.text = Singleton<LanguageManager>.Instance.GetValue("技能CD的冷却时间为{0}", diacount, SpecialNumber.ToScientificNotation(shopdatalist[id].Adddiamond));
                buy.text = "花费" + shopdatalist[id].Needdollar + "魔晶";
                break;
            case "seckill":
                diacount.text = Singleton<LanguageManager>.Instance.GetValue("秒杀Boss", diacount);
                buy.text = "花费" + shopdatalist[id].Needdollar + "魔晶";
                break;
            case "overtime":
                diacount.text = Singleton<LanguageManager>.Instance.GetValue("延长时间", diacount);
                buy.text = "花费" + shopdatalist[id].Needdollar + "魔晶";
                break;
            case "monthcard":
                diacount.text = Singleton<LanguageManager>.Instance.GetValue("提供自动挂机，高级转生功能", diacount);
                buy.text = "花费" + shopdatalist[id].Needdollar + "魔晶";
                break;
            default:
                break;
        }
        dianme.text = Singleton<LanguageManager>.Instance.GetValue(shopdatalist[id].Name, dianme);
        itemsprite.spriteName = shopdatalist[id].Spritename;
    }

    public void RegisteredEvents()
    {
        // Rebinds the close button and item clicks; the loop indexes shopitems by 0 to Count-1, so
        // it relies on the keys being exactly those values.
        UIEventListener.Get(Closebtn).onClick = OnClickClose_;
        for (int i = 0; i < shopitems.Count; i++)
        {
            UIEventListener.Get(shopitems[i].transform.GetChild(0).gameObject).onClick = OnClick;
        }

    }

    public void OnClickClose_(GameObject Closebtn)
    {        
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        // The clicked object is discarded and replaced by the main panel's shop button, so closing
        // is handed to UIMain.OnClick as if that button had been pressed.
        Closebtn = GameObject.Find("Panel_Bottom").gameObject.transform.FindChild("btnGroup/shopBtn").gameObject;
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(Closebtn);
    }

    private void OnClick(GameObject go)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        // go.name holds the Id written by RefreshData. It must be stored before OpenShopinfo,
        // because UIShopInfo builds its text from ShopModule.id when it loads.
        shopmodule.id = int.Parse(go.name);
        //打开购买商品的面板
        OpenShopinfo();
    }

    public void OpenShopinfo()
    {
        // If the info panel object does not exist, it is opened, reparented next to this panel and
        // slid from (0, -1890, 0) to the origin; if it does exist, only the tween runs, with the
        // last flag true.
        GameObject ui1 = UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info);
        if (ui1 == null)
        {
            
            UIManager.Instance.OpenUI(EnumUIType.ui_shop_info, typeof(UIShopInfo), new object[] { });
            UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info).gameObject.transform.parent = gameObject.transform.parent;
            UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), false);
        }
        else
        {
            UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), true);
        }
    }
}
