/// <summary>
/// Shown when a round is reached.
/// </summary>
public class UIReachThePoint : BaseUI
{
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_reach_the_point;
    }
}
