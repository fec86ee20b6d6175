using UnityEngine;

/// <summary>
/// Shown when a round is cleared, until the next round loads (RoundModule closes it).
/// </summary>
public class UIReachThePoint : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_reach_the_point;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        UITexture texMain = transform.FindChild("ReachThePoint").GetComponent<UITexture>();
        string path = Singleton<LanguageManager>.Instance.GetSpriteNameValue("texture_reach_the_point");
        texMain.mainTexture = Resources.Load("challenge/" + path) as Texture;
        MainPanel = gameObject.GetComponent<UIPanel>();
        transform.localPosition = new Vector3(0, 100, 0);
    }
}
