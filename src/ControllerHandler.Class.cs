/// <summary>
/// A listener of the message bus (MessageController.AddNotification).
/// </summary>
public delegate void ControllerHandler(Notification notify);
