/// <summary>
/// Info of a player picked in the rank list.
/// </summary>
public class PlayerInfo : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_playerinfo_panel;
    }
}
