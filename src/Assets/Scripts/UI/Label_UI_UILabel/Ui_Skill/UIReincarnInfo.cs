using System;

/// <summary>
/// What a reincarnation gives, opened from the hero skill panel: it asks with the reincarnation tip (the crystals that
/// it gives), whose OK reincarnates; it closes with the tip.
/// </summary>
public class UIReincarnInfo : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_reincarn_reward_panel;
    }

    protected override void OnLoad()
    {
        UIManager.Instance.OpenUI(EnumUIType.ui_tip_panel, typeof(UIReincarnTip),
            "开启转生，清除关卡数据，重新开始闯关，将英雄的战斗积累转化为力量结晶，奇迹和公主将会保留。",
            new Action(ModuleManager.Instance.GetModule<ReincarnModule>().Reincarn));
    }

    protected override void OnUpdate(float deltaTime)
    {
        if (UIManager.Instance.GetUIObject(EnumUIType.ui_tip_panel) == null)
        {
            Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
            UIManager.Instance.CloseUI(EnumUIType.ui_reincarn_reward_panel);
        }
    }
}
