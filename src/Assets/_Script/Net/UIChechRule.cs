/// <summary>
/// Rules of the rank game.
/// </summary>
public class UIChechRule : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_game_rank_panel;
    }
}
