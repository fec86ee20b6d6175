/*
 * Shows a notice panel whose text comes from the JSON resource data/notive_list. OnLoad appends
 * the "notive" field to leading spaces, puts the result in the scroll view label and wires the
 * confirm button, which plays a click sound and closes the panel.
 */
using UnityEngine;
using LitJson;

public class UINotice:BaseUI
{
    GameObject surebtn;
    UILabel noticelabel;
    /// <summary>
    /// If the JSON has no "notive" key, this stays all spaces and the label shows blank text.
    /// </summary>
    private string noticetext="         ";
    public override EnumUIType GetUIType()
    {
       return EnumUIType.ui_notice_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        InitData();
        surebtn = transform.FindChild("surebtn").gameObject;
        noticelabel = transform.FindChild("Scroll View").FindChild("Table").FindChild("Label").GetComponent<UILabel>();
        noticelabel.text=noticetext;
        UIEventListener.Get(surebtn).onClick = OnClick;
    }

    private void InitData()
    {
        TextAsset asset = Resources.Load("data/notive_list") as TextAsset;
        string text = asset.text;
        JsonData data = JsonMapper.ToObject(text);
        if (data.Keys.Contains("notive"))
        {
            noticetext+=data["notive"].ToString();
        }
    }

    void OnClick(GameObject go)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        UIManager.Instance.CloseUI(EnumUIType.ui_notice_panel);
    }
}
