using UnityEngine;

/// <summary>
/// Rules of the rank game (their text is the prefab's); closebtn hides the panel.
/// </summary>
public class UIChechRule : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_game_rank_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        UIEventListener.Get(transform.FindChild("closebtn").gameObject).onClick = OnClickClose;
    }

    private void OnClickClose(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
