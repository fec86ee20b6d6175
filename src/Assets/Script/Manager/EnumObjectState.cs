/// <summary>
/// Life state of a UI panel (BaseUI.State), reported by BaseUI.StateChanged.
/// </summary>
public enum EnumObjectState
{
    None,
    Loading,
    Ready,
    Closing
}
