/*
 * Passes each notification given to this handler to one shared TcpClientThread, which is created
 * on first access to TcpClient. If that client is not running, a network message box is shown
 * instead of queuing the notification. Both release paths stop the client and clear the static
 * field, so the next access opens a new connection.
 */
using UnityEngine;

public class TcpHandler : BaseHandler
{
    private static TcpClientThread tcpClient = null;

    public static TcpClientThread TcpClient
    {
        get
        {
            if (tcpClient == null)
            {
                tcpClient = new TcpClientThread();
            }
            return tcpClient;
        }
    }

    protected override void OnExecute(Notification notify)
    {
        if (notify == null)
        {
            return;
        }
        sendTcpMessage(notify);

    }

    /// <summary>
    /// 发送tcp请求
    /// </summary>
    private void sendTcpMessage(Notification notify)
    {
            if (!TcpClient.IsRunning)
            {
                //强制断线～
                Game.Instance.OnMsgBox("无法连接网络", null);
            return;
            }

            TcpClient.SendAsync(notify);
    }

    public  static  void ReleaseTcpClient()
    {
        Debug.Log("TcpHandler : Release()");
        TcpClient.Release();
        tcpClient = null;
    }

    public override void Release()
    {
        base.Release();
        Debug.Log("TcpHandler : Release()");
        TcpClient.Release();
        tcpClient = null;

    }

}
