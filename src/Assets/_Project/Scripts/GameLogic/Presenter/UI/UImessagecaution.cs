/*
 * A confirmation dialog. OnLoadData sets its text, an optional callback and whether a single OK
 * button replaces the OK/Close pair. Either OK button closes the dialog, then runs the callback
 * or, when none was given, restarts the game.
 */
using System;
using UnityEngine;

public class UImessagecaution : BaseUI
{
    private UILabel my_label;
    GameObject Closebtn;
    GameObject OKbtn;
    GameObject singleOkBtn;
    Action action;
    bool isSingleOkBtn;

    public string showtext = string.Empty;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_caution_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        my_label = transform.FindChild("descridesprite").FindChild("descridelabel").GetComponent<UILabel>();
        OKbtn = transform.FindChild("descridesprite").transform.FindChild("OKbtn").gameObject;
        singleOkBtn = transform.FindChild("descridesprite").transform.FindChild("single_ok_btn").gameObject;
        Closebtn = transform.FindChild("descridesprite").transform.FindChild("Closebtn").gameObject;
        my_label.text = showtext;
        AddBtnListener();
    }

    /// <summary>
    /// 首次显示界面时调用
    /// </summary>
    public void AddBtnListener()
    {
        // GetComponent requires both buttons to already carry a UIEventListener; Closebtn is not
        // wired here.
        OKbtn.GetComponent<UIEventListener>().onClick = OnClick;
        singleOkBtn.GetComponent<UIEventListener>().onClick = OnClick;
    }

    protected override void OnLoadData(params object[] uiParams)
    {
        base.OnLoadData(uiParams);
        // Parameters are positional: text, then Action, then bool. Omitted ones keep their
        // previous values, so an earlier single-button mode or callback carries over.
        if (uiParams.Length > 0)
        {
            my_label.text = uiParams[0].ToString();
        }
        if (uiParams.Length > 1)
        {
            action = uiParams[1] as Action;
        }
        if (uiParams.Length > 2)
        {
            // This unboxing cast throws if the third parameter is not a bool.
            isSingleOkBtn = (bool)uiParams[2];
        }
        if (isSingleOkBtn == true)
        {
            OKbtn.SetActive(false);
            Closebtn.SetActive(false);
            singleOkBtn.SetActive(true);
        }
        else
        {
            OKbtn.SetActive(true);
            Closebtn.SetActive(true);
            singleOkBtn.SetActive(false);
        }
    }

    private void OnClick(GameObject go)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        UIManager.Instance.CloseUI(EnumUIType.ui_caution_panel);
        // The panel is closed before the callback runs. A null action, whether never given or not
        // an Action, falls through to RestartGame.
        if (action != null)
        {
            action();
        }
        else
        {
            Game.Instance.RestartGame();
        }
    }

    public void Caution(Notification notify)
    {
        if (notify != null)
        {
            // The notification's string form is used as the lookup key for LanguageManager, and
            // the resulting text goes on the label.
            my_label.text= Singleton<LanguageManager>.Instance.GetValue(notify.ToString(),my_label);//根据MessageType.xml配置界面递归显示
        }
    }
}
