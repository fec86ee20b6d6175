/*
 * Join-society panel that, on load, logs a message, looks up its closebtn child and wires a click
 * handler that asks UIManager to close this panel type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngineInternal;
using BigIntegerLibrary;


public class UIJoinSociety : BaseUI
{
    private GameObject closebtn;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_joinsociety_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        Debug.Log("加入公会");
        closebtn = transform.FindChild("closebtn").gameObject;
        RegisteredEvents();
    }

    private void RegisteredEvents()
    {
        UIEventListener.Get(closebtn).onClick = ClosethisPanel;
    }

    private void ClosethisPanel(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_joinsociety_panel);
    }

}
