/*
 * Declaration panel whose only behaviour is closing itself through UIManager when its closebtn
 * child is clicked; that child must exist, or reading .gameObject on the null lookup throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDeclare : BaseUI
{
    private GameObject closebtn;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_declare_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        closebtn = transform.FindChild("closebtn").gameObject;

        UIEventListener.Get(closebtn).onClick = ClosethisPanel;
    }

    private void ClosethisPanel(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_declare_panel);
    }

}
