using BigIntegerLibrary;
using LitJson;
using UnityEngine;

/// <summary>
/// Info of a player picked in the rank list: the "player_info" reply {uid, nick_name, max_round, atk} shown as the
/// name, the title of the highest round, the highest round and the attack; closebtn hides the panel.
/// </summary>
public class PlayerInfo : BaseUI
{
    private UILabel nameLabel;
    private UILabel titleLabel;
    private UILabel maxRoundLabel;
    private UILabel atkLabel;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_playerinfo_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        nameLabel = transform.FindChild("namelb").GetComponent<UILabel>();
        titleLabel = transform.FindChild("titlelb").GetComponent<UILabel>();
        maxRoundLabel = transform.FindChild("maxroundlb").GetComponent<UILabel>();
        atkLabel = transform.FindChild("atklb").GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("closebtn").gameObject).onClick = OnClickClose;
        MessageController.Instance.AddNotification("player_info", OnPlayerInfo);
    }

    private void OnPlayerInfo(Notification notify)
    {
        JsonData jd = notify.Content as JsonData;
        int maxRound = int.Parse(jd["max_round"].ToString());
        nameLabel.text = jd["nick_name"].ToString();
        titleLabel.text = ModuleManager.Instance.GetModule<TitleModule>().GetPlayerTitleName(maxRound);
        maxRoundLabel.text = "最高关卡" + maxRound;
        atkLabel.text = SpecialNumber.ToScientificNotation(BigInteger.Parse(jd["atk"].ToString()));
    }

    private void OnClickClose(GameObject go)
    {
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        gameObject.SetActive(false);
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
    }
}
