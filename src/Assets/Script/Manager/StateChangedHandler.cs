/// <summary>
/// Callback of a panel's state change (BaseUI.StateChanged).
/// </summary>
public delegate void StateChangedHandler(object sender, EnumObjectState newState, EnumObjectState oldState);
