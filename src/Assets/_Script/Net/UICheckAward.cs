/// <summary>
/// Awards of the rank game.
/// </summary>
public class UICheckAward : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_check_award_panel;
    }
}
