/*
 * Opens the broadcast panel on load and forwards both server "broadcast" notifications and local
 * messages into its queue.
 */
using UnityEngine;
using System.Timers;

/// <summary>
/// 跑马灯
/// </summary>
public class BroadcastModule : BaseObject
{
    private UIBroadcast uiBroadcast;

    public BroadcastModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        MessageController.Instance.AddNotification("broadcast", OnBroadcastMsg);
        UIManager.Instance.OpenUI(EnumUIType.ui_broadcast_panel, typeof(UIBroadcast));
        uiBroadcast = UIManager.Instance.GetUI<UIBroadcast> (EnumUIType.ui_broadcast_panel);
    }

    #region 收到服务器消息时触发
    void OnBroadcastMsg(Notification notify)
    {
        string value = notify.Content.ToString();
        Debug.Log("OnBroadcastMsg: " + notify.Content.ToString());

        // Messages are dropped if the panel could not be fetched after opening.
        if(null != uiBroadcast) {
            uiBroadcast.OnMessage(value);
        }
    }

    /// <summary>
    /// Lets client code queue a message without a server notification.
    /// </summary>
    public void OnLocalMsg(string msg)
    {
        if(null != uiBroadcast) {
            uiBroadcast.OnMessage(msg);
        }
    }
    #endregion
}
