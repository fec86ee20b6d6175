/*
 * Notice panel telling the player the lineup list is empty and at least one must be chosen before
 * saving; its confirm button only closes the panel.
 */
using UnityEngine;

public class UIAltarCastList : BaseUI {

    private GameObject closebtn;
    private UILabel deslb;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_altar_cast_list;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        deslb = transform.FindChild("bg/deslabel").GetComponent<UILabel>();
        closebtn = transform.FindChild("bg/sure").gameObject;
        InitData();
    }

    private void InitData()
    {
        deslb.text = "当前阵容列表为空，请至少选择一个再保存";
        UIEventListener.Get(closebtn).onClick = OnClosePanel;
    }

    private void OnClosePanel(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_altar_cast_list);
    }
}
