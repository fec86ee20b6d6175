/// <summary>
/// Callback of a message box button.
/// </summary>
public delegate void OnTouchButtonHandler(ButtonScript obj, object args, object param1, object param2);
