/*
 * Shows the confirmation dialog for the shop entry whose id ShopModule.id holds at load time,
 * choosing the message from the entry's Shoptype and the player's diamond balance. When the
 * balance is short, it hides the buy button and recentres the cancel button as an OK button;
 * CancelEvent restores that layout before closing. The buy button closes the dialog and hands the
 * same id to ShopModule.BuyShop.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIShopInfo:BaseUI
{
    public Dictionary<int,ShopData> shopdatalist=new Dictionary<int, ShopData>();
    private ShopModule shopmodule;
    private GameObject BuyOkbtn;
    private GameObject Buycancelbtn;
    private GameObject buypanel;
    private UILabel diacountlabel;
    private UILabel Buycancellabel;
    public override EnumUIType GetUIType()//返回ui类型
    {
        return EnumUIType.ui_shop_info;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        shopmodule = ModuleManager.Instance.GetModule<ShopModule>();
        shopdatalist = shopmodule.Shopdatalist;
        buypanel = transform.FindChild("buy").gameObject;
        BuyOkbtn = buypanel.transform.FindChild("buybtn").gameObject;
        Buycancelbtn = buypanel.transform.FindChild("cancelbtn").gameObject;
        Buycancellabel = Buycancelbtn.transform.FindChild("Label").GetComponent<UILabel>();
        diacountlabel = buypanel.transform.FindChild("diacountlabel").GetComponent<UILabel>();
    
        // ShopDataDispose reads ShopModule.id, so the caller must set it before the panel opens;
        // UIShop.OnClick does.
        ShopDataDispose(shopmodule.id);
        RegisteredEvents();
    }

    private void ShopTest(int id,string str)
    {
        // Passes Needdollar as the single format argument; used by each type whose message needs
        // no second value.
        diacountlabel.text = Singleton<LanguageManager>.Instance.GetValue(str, diacountlabel, shopdatalist[id].Needdollar);
    }
    private void ShopDataDispose(int id)
    {
      
        string str=string.Empty;

      

        // An id that is not in the dictionary leaves the label untouched.
        if (shopdatalist.ContainsKey(id))
        {
            int alreadybuydiamond = NetMessageStation.Instance.RoleDataTable.Diamond;
            // The float price is truncated to int for the comparison; e.g. Needdollar 49.9 against
            // a balance of 49 passes, since (int)49.9 is 49.
            int needbuydiamond = (int)shopdatalist[id].Needdollar;
            // Real-money "diamond" entries skip the balance check and only show the amount the
            // player receives.
            if (shopdatalist[id].Shoptype == "diamond")
            {
                diacountlabel.text = Singleton<LanguageManager>.Instance.GetValue("确定购买{0}魔晶", diacountlabel, shopdatalist[id].Adddiamond);
            }
            else if (alreadybuydiamond >= needbuydiamond)
            {
                switch (shopdatalist[id].Shoptype)
                {
                    case "golb":
                        str = "确定花费{0}魔晶，购买{1}金币";
                        diacountlabel.text = Singleton<LanguageManager>.Instance.GetValue(str, diacountlabel, shopdatalist[id].Needdollar, SpecialNumber.ToScientificNotation(shopdatalist[id].Addgolb));
                        break;
                    case "resetskill":
                        str = "确定花费{0}魔晶，购买重置技能？";
                        ShopTest(id, str);
                        break;
                    case "seckill":
                        str = "确定花费{0}魔晶，购买秒杀技能吗？";
                        ShopTest(id, str);
                        break;
                    case "overtime":
                        str = "确定花费{0}魔晶，购买延长Boss挑战时间吗？";
                        ShopTest(id, str);
                        break;
                    case "monthcard":
                            // Any positive remaining month-card time switches to the variant
                            // message; the purchase is still offered.
                            float time = NetMessageStation.Instance.RoleDataTable.MonthCardOverTime;
                            if(time>0)
                            {
                                str="目前您月卡还没用完。确定在花费{0}魔晶，购买月卡吗？";
                            }
                            else
                            {
                                str = "确定花费{0}魔晶，购买月卡吗？";
                            }
                            ShopTest(id, str);
                            break;
                    default:
                        Debug.Log("空的ID");
                        break;
                }
            }
            else
            {
                
                // Insufficient balance: the selected id is reset to 1, the buy button is hidden,
                // and the cancel button is moved to x 0 and relabelled. CancelEvent undoes these
                // changes.
                shopmodule.id = 1;
                diacountlabel.text ="您的魔晶不够。";
                BuyOkbtn.SetActive(false);
                Buycancelbtn.transform.localPosition = new Vector3(0, -127, 0);
                Buycancellabel.text = "确定";
            }
        }
    }

    private void RegisteredEvents()
    {
        UIEventListener.Get(BuyOkbtn).onClick=BuyEvent;
        UIEventListener.Get(Buycancelbtn).onClick = CancelEvent;
    }

    private void CancelEvent(GameObject go)
    {
        // Restores the position, label and buy button that ShopDataDispose changes on insufficient
        // balance, bringing back the two-button layout.
        Buycancelbtn.transform.localPosition = new Vector3(167, -127, 0);
        Buycancellabel.text = "取消";
        BuyOkbtn.SetActive(true);
        CloseUiShopInfoPanel();
    }

    private void BuyEvent(GameObject go)
    {
        AudioManager.Instance.PlayAudioEffect("s17_gem", AudioEffectType.Common, false);
        // The dialog closes before the purchase runs; BuyShop receives ShopModule.id, which is the
        // id this dialog was built for unless it was reset to 1 above.
        CloseUiShopInfoPanel();
        shopmodule.BuyShop(shopmodule.id);
    }

    private void CloseUiShopInfoPanel()
    {
        GameObject ui = UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info);
        if (ui!=null)
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_shop_info);
        }
    }
}
