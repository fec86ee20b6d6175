using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The message bus: local notifications go to the listeners of their name, requests to the handler of their protocol.
/// </summary>
public class MessageController : Singleton<MessageController>
{
    /// <summary>
    /// 1 when HTTP replies come encrypted (TranslateData.Dispatcher).
    /// </summary>
    public static int encrypt = 0;

    private Dictionary<string, List<ControllerHandler>> dicNotifications = new Dictionary<string, List<ControllerHandler>>();

    private Dictionary<string, BaseHandler> dicHandlers = new Dictionary<string, BaseHandler>();

    /// <summary>
    /// Sets the handler of a protocol (such as "tcp"), replacing the one before.
    /// </summary>
    public void RegisterHandler(string protocol, BaseHandler handler)
    {
        dicHandlers[protocol] = handler;
    }

    /// <summary>
    /// Adds a listener of a notification name.
    /// </summary>
    public void AddNotification(string name, ControllerHandler handler)
    {
        List<ControllerHandler> handlers;
        if (!dicNotifications.TryGetValue(name, out handlers))
        {
            handlers = new List<ControllerHandler>();
            dicNotifications.Add(name, handlers);
        }
        handlers.Add(handler);
    }

    /// <summary>
    /// Removes a listener (delegates of the same method are equal).
    /// </summary>
    public void RemoveNotification(string name, ControllerHandler handler)
    {
        List<ControllerHandler> handlers;
        if (dicNotifications.TryGetValue(name, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    /// <summary>
    /// Removes every listener (Game.RestartGame); the protocol handlers stay.
    /// </summary>
    public void RemoveAllNotifications()
    {
        dicNotifications.Clear();
    }

    /// <summary>
    /// Sends a local notification.
    /// </summary>
    public void SendNotification(string name, object sender, object content)
    {
        SendNotification(new Notification(name, sender, content), false);
    }

    /// <summary>
    /// With isMapping, hands the notification to the handler of notify.Protocol (and not to local listeners);
    /// otherwise calls every listener of notify.Name.
    /// </summary>
    public void SendNotification(Notification notify, bool isMapping)
    {
        if (isMapping)
        {
            BaseHandler handler;
            if (notify.Protocol != null && dicHandlers.TryGetValue(notify.Protocol, out handler))
            {
                handler.Execute(notify);
            }
            else
            {
                Debug.LogError("no handler for protocol " + notify.Protocol + " : " + notify.Name);
            }
            return;
        }

        List<ControllerHandler> handlers;
        if (!dicNotifications.TryGetValue(notify.Name, out handlers))
        {
            return;
        }
        // listeners add and remove listeners while called: go over a copy
        foreach (ControllerHandler handler in handlers.ToArray())
        {
            // the listener of a panel that was closed (its object destroyed) is gone with it
            Object owner = handler.Target as Object;
            if (!ReferenceEquals(owner, null) && owner == null)
            {
                handlers.Remove(handler);
                continue;
            }
            handler(notify);
        }
    }
}
