/*
 * Hands incoming server data from network threads to the main update loop. DispatchMessage, called
 * on the TCP receive thread, and Dispatcher wrap the data into Notifications and enqueue them
 * while holding a lock on qData. OnUpdate runs once the singleton has registered itself with Game,
 * and on each frame it takes at most one notification and sends it through MessageController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using LitJson;
using UnityEngine;
using System.Text;

public class TranslateData : IUpdate
{
    private Queue<Notification> qData = new Queue<Notification>();

    #region init
    public TranslateData()
    {
    }
    #endregion

    #region singleton
    private static TranslateData instance = null;

    public static TranslateData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TranslateData();
                Game.Instance.RegisterUpdateObject(instance);
            }
            return instance;
        }
    }


    public static void Release()
    {
        // Only the reference is cleared. Notifications still queued stay with the old instance,
        // and the next access builds and registers a new one.
        instance = null;
    }
    #endregion

    #region updateMethod

    public EnumUpdateOrder Order
    {
        get { return EnumUpdateOrder.First; }
    }
    
    public void OnUpdate(float ElapsedSeconds)
    {
        // Reading TcpHandler.TcpClient here creates the TCP connection if none exists. While the
        // socket reports not connected, the message box is requested on every frame.
        if(false == TcpHandler.TcpClient.ClientSocket.Connected)
        {
            Game.Instance.OnMsgBox("无法连接网络", null);
        }

        Notification notify = null;
        lock (qData)
        {
            // At most one notification is delivered per frame, so a burst of ten messages takes
            // ten frames, about 0.17 seconds at 60 fps.
            if (qData.Count > 0)
            {
                notify = qData.Dequeue();
            }
        }
        if (notify != null)
        {
            sendTcpResultNotify(notify);
        }
    }

    #region tcp
    private void sendTcpResultNotify(Notification notify)
    {
        MessageController.Instance.SendNotification(notify, false);
    }
    private void filtrate(Notification notify)
    {
        // A missing code or a code of 0 is forwarded normally, and any other value goes to Game's
        // server-exception handler. The cast unboxes the int that DispatchMessage stores.
        if (notify["code"] == null || (int)notify["code"] == 0)
        {
            MessageController.Instance.SendNotification(notify, false);
        }
        else
        {
            Game.Instance.OnServerHandleRequsetException(notify);
        }

    }

    #endregion
    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
    }
    #endregion

    public void Dispatcher(string msgName, byte[] data, object context, object context_openui, WebException e)
    {
        //组装Notification对象，加入到 队列末尾，按照先进先出来分发消息
        Notification notify = new Notification(msgName, this, null);
        notify[NotificationNames.NOTIFICATION_HTTP_CONTEXTPARAMETER] = context;
        notify[NotificationNames.NOTIFICATION_CONNECT_UI] = context_openui;
        notify[NotificationNames.NOTIFICATION_HTTP_ERROR] = e;
        if (data == null)
        {
            notify.Content = null;
        }
        else
        {
            string receivedString = string.Empty;
            // Content becomes the UTF-8 text only when MessageController.encrypt is not 1.
            // Otherwise it keeps receivedString's initial value.
            if (MessageController.encrypt != 1)
            {
                receivedString = System.Text.Encoding.UTF8.GetString(data);
            }
            notify.Content = receivedString;
        }

        lock (qData)
        {
            qData.Enqueue(notify);
        }
    }

    //处理服务器发送过来的消息
    public void DispatchMessage(string Msg)
    {
        JsonData jd = null;
        try
        {
            //反序列化  
            jd = JsonMapper.ToObject(Msg);
        }
        catch (System.Exception ejson)
        {
            Debug.LogError("json parse error : " + ejson.Message);
        }
        if (jd == null)
        {
            return;
        }
        string type = string.Empty;
        string action = string.Empty;
        // code stays -1 when the key is absent or cannot be parsed, and then no code parameter is
        // set.
        int code = -1;
        JsonData data = null;

        if (jd.Keys.Contains("type"))
        {
            type = jd["type"].ToString();
        }
        if(jd.Keys.Contains("message"))
        {
            JsonData message = jd["message"];
            try
            {
                if(message.Keys.Contains("code"))
                {
                    code = int.Parse(message["code"].ToString());
                }
            }
            catch (System.Exception ess)
            {
                Debug.LogError("int parse error : " + ess.Message);
            }
            if (message.Keys.Contains("action"))
            {
                action = message["action"].ToString();
            }

            if (message.Keys.Contains("data"))
            {
                data = message["data"];
            }
        }

        // Example: {"message":{"code":0,"action":"A","data":{...}}} gives a notification named A,
        // with the data object as Content and a code parameter of 0. Only a code of 0 or more is
        // stored, so a missing code leaves that parameter reading null.
        Notification notify = new Notification(action, this, null);
        notify.Content = data;
        if (code >= 0)
        {
            notify["code"] = code;
        }

        lock (qData)
        {
            qData.Enqueue(notify);
        }
    }
}
