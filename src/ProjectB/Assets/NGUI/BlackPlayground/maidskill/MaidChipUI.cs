/*
 * Fills this object's UIGrid with one chip item per maid in MaidModule.MaidList, showing each
 * maid's head icon and localized name.
 */
using UnityEngine;
using System.Collections.Generic;


public class MaidChipUI : MonoBehaviour
{
    const string maidChipItemPath = "ui_prefab/maid_chip_item_ui";
    const string maidChipItemName = "maid_chip_item_ui.prefab";
    UIGrid grid;

    void Start()
    {
        grid = transform.gameObject.GetComponent<UIGrid>();
        InitMaidChipList();
    }

    // 初始化女仆碎片UI列表
    void InitMaidChipList()
    {
        // A null list builds nothing. The list is read only once, from Start, so later changes to
        // it are not shown.
        List<MaidData> maidList = ModuleManager.Instance.GetModule<MaidModule>().MaidList;
        if (maidList != null)
        {
            for (int i = 0; i < maidList.Count; i++)
            {
                // Each item is instantiated under this object with NGUITools.AddChild, then
                // registered with the grid before its fields are filled.
                GameObject item = Resources.Load(maidChipItemPath) as GameObject;
                GameObject itemMaidChip = NGUITools.AddChild(transform.gameObject, item);
                grid.AddChild(itemMaidChip.transform);
                SetItemInfo(itemMaidChip, maidList[i]);
            }
        }
    }
    
    // 根据女仆对象设置UI界面信息
    void SetItemInfo(GameObject go, MaidData maid)
    {
        // The item prefab must have these named children, or GetComponent on a missing one throws.
        UISprite maidHead = go.transform.Find("MaidHeadIcon").GetComponent<UISprite>();
        UILabel maidName = go.transform.Find("MaidNameLable").GetComponent<UILabel>();
        UILabel chipNum = go.transform.Find("chipNumLabel").GetComponent<UILabel>();
        UISlider chipNumSlider = go.transform.Find("jinduBg").GetComponent<UISlider>();


        maidHead.spriteName = maid.MaidHeadName;
        maidName.text = Singleton<LanguageManager>.Instance.GetValue(maid.MaidName, maidName);
    }
}
