/*
 * Confirmation panel for buying a larger energy cap for altar type 1 with 10 diamonds. It shows
 * the cap one purchase would reach. On confirm it applies the purchase, or opens the shop when
 * diamonds are short. Both buttons end by closing the panel.
 */
using BigIntegerLibrary;
using UnityEngine;

public class UIAltarAddEnergy : BaseUI
{
    private UILabel deslabel;
    private GameObject buyenergy;
    private GameObject cancelenergy;
    private AltarModule altarmodule;
    private int type = 1;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_altar_addenergy_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        altarmodule = ModuleManager.Instance.GetModule<AltarModule>();
        deslabel = transform.FindChild("bg/desLabel").GetComponent<UILabel>();
        buyenergy = transform.FindChild("bg/buyenergybtn").gameObject;
        cancelenergy = transform.FindChild("bg/cancelenergybtn").gameObject;
        UIEventListener.Get(buyenergy).onClick = OnBuyEnergy;
        UIEventListener.Get(cancelenergy).onClick = OnCancelEnergy;
        InitData();
    }

    private void InitData()
    {
        // Shows the current cap plus 20000, the amount one more purchase adds in
        // AltarModule.GetMaxEnergy.
        deslabel.text = "花费10魔晶，能量上限将扩充到" + (altarmodule.GetMaxEnergy(type) + BigInteger.Parse("20000"));
    }

    private void OnCancelEnergy(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_altar_addenergy_panel);
    }

    private void OnBuyEnergy(GameObject go)
    {
        int needcount = 10;
        int havecount = NetMessageStation.Instance.RoleDataTable.Diamond;
        // The purchase count is raised before SetMaxEnergyPoint, so GetMaxEnergy already includes
        // this purchase; the diamonds are deducted last, after the altar panel refresh.
        if (havecount >= needcount)
        {
            altarmodule.SetBuyMaxEnergyPointCount(type, altarmodule.GetBuyMaxEnergyPointCount(type)+1);
            altarmodule.SetMaxEnergyPoint(type, altarmodule.GetMaxEnergy(type));
            UIManager.Instance.GetUI<UIFortuneAlatr>(EnumUIType.ui_fortune_altar_panel).RefreshData();
            ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroDiamond(needcount);
        }
        else
        {
            // ShopModule.id is set to 1 before the shop opens or slides in.
            ModuleManager.Instance.GetModule<ShopModule>().id = 1;
            GameObject mOpenedSubPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info);
            if(mOpenedSubPanel == null)
            {
                UIManager.Instance.OpenUI(EnumUIType.ui_shop_info, typeof(UIShopInfo));
                UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info).gameObject.transform.parent = this.gameObject.transform.parent;
                // A newly opened shop is parented beside this panel and tweened from y -1890 to 0;
                // an already open shop gets the same tween with the last flag true.
                UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), false);

            }
            else
            {
                UIManager.Instance.SetUITweenPos(EnumUIType.ui_shop_info, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), true);
            }
         
        }
        // Runs on both branches, so this panel closes whether the purchase went through or the
        // shop was shown.
        OnCancelEnergy(null);
    }
}
