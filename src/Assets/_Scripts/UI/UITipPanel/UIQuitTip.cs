/*
 * Exit confirmation under the ui_tip_panel type: OK quits the application, while Cancel clears the
 * opened-panel marker and closes the dialog.
 */
using UnityEngine;

public class UIQuitTip :BaseUI 
{
    private GameObject okBtn;
    private GameObject cancelBtn;
    private UILabel labelTip;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_tip_panel;
    }

    public UIQuitTip()
    {

    }

    protected override void OnLoad()
    {
        base.OnLoad();

        okBtn = transform.FindChild("bg_sprite/ok_btn").gameObject;
        cancelBtn = transform.FindChild("bg_sprite/cancel_btn").gameObject;
        labelTip = transform.FindChild("bg_sprite/tip").GetComponent<UILabel>();

        // This prompt is fixed here and is not passed through the language manager.
        labelTip.text = "确定要退出游戏?";

        AddBtnListener();
    }

    public void AddBtnListener()
    {
        UIEventListener.Get(okBtn).onClick = OnClick;
        UIEventListener.Get(cancelBtn).onClick = OnClick;
    }

    private void OnClick(GameObject go)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);

        switch (go.name)
        {
            case "ok_btn":

                Debug.Log("quit");
                // Application.Quit has no effect in the Unity editor, so there the OK path only
                // logs.
                Application.Quit();
                break;

            case "cancel_btn":
                Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
                UIManager.Instance.CloseUI(EnumUIType.ui_tip_panel);
                break;
            default:
                break;
        }
    }
}
