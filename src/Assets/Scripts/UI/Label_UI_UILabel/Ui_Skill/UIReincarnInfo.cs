/// <summary>
/// What a reincarnation gives, opened from the hero skill panel.
/// </summary>
public class UIReincarnInfo : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_reincarn_reward_panel;
    }
}
