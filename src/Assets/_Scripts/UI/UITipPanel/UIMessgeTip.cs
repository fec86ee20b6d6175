/*
 * Reusable confirm dialog under the ui_tip_panel type. OnLoad wires both buttons and sets a
 * default prompt. OnLoadData takes an optional message, OK action and cancel action by position.
 * Either button closes the dialog before running its action.
 */
using UnityEngine;
using System;

public class UIMessgeTip :BaseUI
{
    private GameObject okBtn;
    private GameObject cancelBtn;
    private UILabel labelTip;

    private Action _okAction;
    private Action _cancelAction;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_tip_panel;
    }

    public UIMessgeTip()
    {

    }
    
    protected override void OnLoad()
    {
        base.OnLoad();

        okBtn = transform.FindChild("bg_sprite/ok_btn").gameObject;
        cancelBtn = transform.FindChild("bg_sprite/cancel_btn").gameObject;
        labelTip = transform.FindChild("bg_sprite/tip").GetComponent<UILabel>();

        // Default prompt only; OnLoadData replaces it when a message is passed.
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

                OnOkBtnClick();

                break;

            case "cancel_btn":

                OnCancelBtnClick();

                break;
            default:
                break;
        }
    }

    protected override void OnLoadData(params System.Object[] uiParams)
    {
        base.OnLoadData(uiParams);

        if (uiParams.Length > 0)
        {
            labelTip.text = uiParams[0].ToString();
        }

        if (uiParams.Length > 1)
        {
            // The "as" cast turns an argument that is not an Action into null; with no action,
            // that button just closes the dialog.
            _okAction = uiParams[1] as Action;
        }

        if (uiParams.Length > 2)
        {
            _cancelAction = uiParams[2] as Action;
        }
    }

    private void OnOkBtnClick()
    {
        // Closing first means the callback runs with CurrentOpenedPanel already None and the tip
        // panel already closed.
        CloseUI();
        
        if (_okAction != null)
        {
            _okAction();
        }

    }
    private void OnCancelBtnClick()
    {
        CloseUI();

        if (_cancelAction != null)
        {
            _cancelAction();
        }
    }

    private void CloseUI()
    {
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        UIManager.Instance.CloseUI(EnumUIType.ui_tip_panel);
    }
}
