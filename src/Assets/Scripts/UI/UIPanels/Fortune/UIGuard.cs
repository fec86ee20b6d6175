/*
 * Guard panel whose only behaviour is binding its close button on load; clicking it asks UIManager
 * to close this panel type.
 */
using UnityEngine;

public class UIGuard : BaseUI
{
    #region 获取游戏对象
    private GameObject closebtn;
    #endregion

    #region 实现接口
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_guard_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        closebtn = transform.FindChild("closebtn").gameObject;
        AddBtnListener();
    }
    #endregion

    #region 监听按钮
    private void AddBtnListener()
    {
        UIEventListener.Get(closebtn).onClick = OnClosePanel;
    }
    #endregion
    private void OnClosePanel(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_guard_panel);
    }
}
