/*
 * Guild creation panel: on load it logs a message and wires its close button to close this panel
 * type through UIManager.
 */
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;

public class UICreatSociety : BaseUI
{
    GameObject closebtn;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_creatsociety_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        Debug.Log("创建公会");
        // bg1/closebtn must exist; if the child is missing, .gameObject throws.
        closebtn = this.transform.FindChild("bg1").FindChild("closebtn").gameObject;
        RegisteredEvents();
    }


    private void RegisteredEvents()
    {
        UIEventListener.Get(closebtn).onClick = this.ClosethisPanel;
    }

    private void ClosethisPanel(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_creatsociety_panel);
    }

}
