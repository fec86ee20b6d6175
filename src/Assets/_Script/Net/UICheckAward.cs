using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Awards of the rank game: the award list of the rank game panel's last reply, one "name xcount" a line in awardlb;
/// receivebtn claims them (UIRankGame.GetRankGameAward) and hides the panel, closebtn hides it.
/// </summary>
public class UICheckAward : BaseUI
{
    /// <summary>
    /// Names of the award types, as UIRankGame grants them.
    /// </summary>
    private static readonly Dictionary<string, string> awardNames = new Dictionary<string, string>
    {
        { "golb", "金币" },
        { "diamond", "魔晶" },
        { "debris_thunder", "雷电碎片" },
        { "debris_earth", "大地碎片" },
        { "debris_flame", "火焰碎片" },
        { "debris_life", "生命碎片" },
        { "debris_ice", "冰雪碎片" },
        { "power_crystal", "力量结晶" },
        { "reset_skill", "技能重置" },
        { "sec_kill", "秒杀" },
        { "add_fight_boss_time", "增加挑战boss时间" },
    };

    private UILabel awardLabel;
    private UIRankGame rankGame;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_check_award_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        rankGame = UIManager.Instance.GetUI<UIRankGame>(EnumUIType.ui_rankgame_panel);
        awardLabel = transform.FindChild("awardlb").GetComponent<UILabel>();
        UIEventListener.Get(transform.FindChild("receivebtn").gameObject).onClick = OnClickReceive;
        UIEventListener.Get(transform.FindChild("closebtn").gameObject).onClick = OnClickClose;
        ShowAwards();
    }

    /// <summary>
    /// Shown again (the rank game panel re-activates it): the awards of its last reply.
    /// </summary>
    void OnEnable()
    {
        if (awardLabel != null)
        {
            ShowAwards();
        }
    }

    private void ShowAwards()
    {
        StringBuilder text = new StringBuilder();
        foreach (AwardData award in rankGame.Rankgamedatas[0].Award)
        {
            string name;
            if (award.Type != null && awardNames.TryGetValue(award.Type, out name))
            {
                text.Append(text.Length > 0 ? "\n" : string.Empty).Append(name).Append(" x").Append(award.Count);
            }
        }
        awardLabel.text = text.ToString();
    }

    private void OnClickReceive(GameObject go)
    {
        rankGame.GetRankGameAward(go);
        OnClickClose(go);
    }

    private void OnClickClose(GameObject go)
    {
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        gameObject.SetActive(false);
    }
}
