/// <summary>
/// Sends the notifications of one protocol (MessageController hands on those sent with isMapping).
/// </summary>
public abstract class BaseHandler
{
    /// <summary>
    /// Sends a notification.
    /// </summary>
    public void Execute(Notification notify)
    {
        OnExecute(notify);
    }

    protected abstract void OnExecute(Notification notify);

    /// <summary>
    /// Frees what the handler holds.
    /// </summary>
    public virtual void Release()
    {
    }
}
