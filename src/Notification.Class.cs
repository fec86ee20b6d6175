/*
 * Carries a name, a sender, a content object, an optional protocol string and a string-keyed
 * parameter bag that is created on first write. Send passes the notification to MessageController.
 * Enumerating a notification walks its parameters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Notification : IEnumerable<KeyValuePair<string, object>>
{
    private Dictionary<string, object> dicData;

    public Notification(string name, object sender, object content)
    {
        this.Name = name;
        this.Sender = sender;
        this.Content = content;
    }
    public Notification(string name, object sender, object content, string protocol)
    {
        this.Name = name;
        this.Sender = sender;
        this.Content = content;
        this.Protocol = protocol;
    }
    public Notification(string name, object sender, object content, params object[] dicParams)
    {
        this.Name = name;
        this.Sender = sender;
        this.Content = content;
        // Only arguments that are Dictionary<string, object> are merged, and other arguments are
        // skipped. A later dictionary overwrites keys from an earlier one, and Protocol stays
        // null.
        if (dicParams != null)
        {
            foreach (object param in dicParams)
            {
                Dictionary<string, object> dic = param as Dictionary<string, object>;
                if (dic == null)
                {
                    continue;
                }
                foreach (KeyValuePair<string, object> kvp in dic)
                {
                    this[kvp.Key] = kvp.Value;
                }
            }
        }
    }
    public Notification(Notification notify)
    {
        this.Name = notify.Name;
        this.Sender = notify.Sender;
        this.Content = notify.Content;
        this.Protocol = notify.Protocol;
        // The entries go into a new bag, but their values are the same object references as in the
        // source notification.
        foreach (KeyValuePair<string, object> kvp in notify)
        {
            this[kvp.Key] = kvp.Value;
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #region propertys
    public object Content { get; set; }

    public object Sender { get; private set; }
    public string Name { get; private set; }
    public string Protocol { get; private set; }
    #endregion

    #region send and params
    public void Send(bool isMapping)
    {
        MessageController.Instance.SendNotification(this, isMapping);
    }

    public void Send()
    {
        Send(false);
    }

    public void Send(bool isMapping, bool isRepeat, System.EventHandler cancelHandler)
    {
        // After logging, it sends with isMapping alone. isRepeat and cancelHandler do not change
        // what happens.
        Debug.Log("发送外部消息");
        Send(isMapping);
    }

    public object this[string key]
    {
        get
        {
            // A missing key and a key stored with a null value both read as null.
            if (dicData == null || dicData.ContainsKey(key) == false)
            {
                return null;
            }
            return dicData[key];
        }
        set
        {

            // The bag is created on the first write, so a notification without parameters
            // allocates none.
            if (dicData == null)
            {
                dicData = new Dictionary<string, object>();
            }
            if (dicData.ContainsKey(key))
            {
                dicData[key] = value;
            }
            else
            {
                dicData.Add(key, value);
            }
        }
    }

    public void RemoveParam(string key)
    {
        if (dicData != null && dicData.ContainsKey(key))
        {
            dicData.Remove(key);
        }
    }

    public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
    {
        // Only parameters are yielded, not Name or Content. With no bag, enumeration yields
        // nothing.
        if (dicData == null)
        {
            yield break;
        }
        foreach (KeyValuePair<string, object> kvp in dicData)
        {
            yield return kvp;
        }
    }
    #endregion
}
