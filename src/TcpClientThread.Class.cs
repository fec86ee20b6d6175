/*
 * Opens one TCP connection to the server address from GlobalManager.serverInfoData and runs two
 * foreground threads over it. The send thread takes Notifications from sendQueue, RC4-encrypts
 * each Content string and writes it with a trailing newline. The receive thread reads into a
 * buffer, splits the text on newlines, decrypts each complete line and passes it to
 * TranslateData.DispatchMessage. The isRunning flag is shared by both threads. Release clears it,
 * aborts whichever thread is not the caller and closes the socket, and an error on either side
 * calls Release.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// 当使用tcp协议发送请求时，会开启这个类：
/// 线程tcp发送 and 线程tcp接收
/// </summary>
public class TcpClientThread
{
    //------------------------------------------------
    private MyBlockingQueue<Notification> sendQueue;//发送通知队列

    private Thread sendThread;                      //发送线程

    private Thread receiveThread;                   //接收线程

    private Socket clientSocket;                    //套接字

    /// <summary>
    /// Send encrypts and the receive loop decrypts with this one key.
    /// </summary>
    private readonly string CRYPT_KEY = "CRYPT_KEY_PLACEHOLDER";//加密key

    private readonly string TCP_SEND_THREAD = "tcp_send_thread";    //发送线程名

    private readonly string TCP_RECEIVE_THREAD = "tcp_receive_thread";  //接收线程名 

    /// <summary>
    /// Both threads and Release share this flag, and clearing it ends both loops at their next
    /// check.
    /// </summary>
    bool isRunning = true;

    private string serverIp = "203.0.113.10";
    
    private int serverPort = 8282;          //服务器IP和端口号
    //------------------------------------------------
    /// <summary>
    /// 建立客户端线程，开始运行线程tcp发送 and 线程tcp接收 and it’s so.
    /// </summary>
    public TcpClientThread()
    {
        // With no server info, the object is returned without a socket, a queue or threads, and
        // isRunning keeps its initial true.
        if (GlobalManager.serverInfoData == null)
        {
            return;
        }
        IpInfo ipInfo = GlobalManager.serverInfoData.Server;
        if(ipInfo == null)
        {
            Game.Instance.OnMsgBox("无法连接网络", null);
            return;
        }
        serverIp = ipInfo.ip;
        serverPort = ipInfo.port;
        //1.初始化Tcp Client参数
        isRunning = true;
        IPAddress ip = IPAddress.Parse(serverIp);
        clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        //连接到服务器
        try
        {
            clientSocket.Connect(new IPEndPoint(ip, serverPort));
            Debug.Log("clientSocket.Connected is " + clientSocket.Connected);
        }
        catch (System.Exception)
        {
            // A failed connect clears isRunning, so both threads started below leave their loops
            // at once. The message box's callback restarts the game.
            isRunning = false;
            clientSocket.Close();
            Game.Instance.OnMsgBox("无法连接网络", errorCallback);
        }

        //2.初始化客户端Tcp线程日数据块
        sendQueue = new MyBlockingQueue<Notification>();

        //3.创建线程并运行
        //线程接收
        receiveThread = new Thread(new ThreadStart(receiveNotification));
        // Foreground threads keep the process alive while they run, so they have to end through
        // isRunning or Release.
        receiveThread.IsBackground = false;
        receiveThread.Name = TCP_RECEIVE_THREAD;
        receiveThread.Start();
        //线程发送
        sendThread = new Thread(new ThreadStart(sendNotification));
        sendThread.IsBackground = false;
        sendThread.Name = TCP_SEND_THREAD;
        sendThread.Start();

    }
    //读操作 --------------------------------------------
    public Socket ClientSocket
    {
        get { return clientSocket; }
    }
    public Thread TcpReceiveThread
    {
        get { return receiveThread; }
    }
    public Thread TcpSendThread
    {
        get { return sendThread; }
    }
    public bool IsRunning
    {
        get
        {
            return isRunning;
        }

    }
    private void errorCallback()
    {
        Debug.Log("net error");
        Game.Instance.RestartGame();
    }
    //--------------------------------------------------
    /// <summary>
    /// 接收Notification信息，并且发起广播 
    /// </summary>
    private void receiveNotification()
    {
        while (isRunning)
        {
            string receiveString = string.Empty;
            byte[] buffer = new byte[4 * 1024 * 1024];
            int receivedLength = 0;
            Queue<string> receiveContentQueue = new Queue<string>();
            while(isRunning)
            {
                try
                {
                    //将接收到的信息存入到内存缓冲区，并返回其字节数组的长度      
                    receivedLength = clientSocket.Receive(buffer);
                    if (receivedLength > 0)
                    {
                        //将机器接受到的字节数组转换为人可以读懂的字符串    
                        receiveString += Encoding.UTF8.GetString(buffer, 0, receivedLength);
                        // Example: a read of a\nb\n splits into a, b and an empty piece that is
                        // skipped, then a and b are queued and dispatched. A read of a\nb\nc keeps
                        // c as the start of the next message, queues a and b, and goes on reading.
                        // Queued lines are dispatched only after a read ends exactly on \n.
                        if (receiveString.Contains("\n"))
                        {
                            string[] strArr = receiveString.Split('\n');
                            if(receiveString[receiveString.Length - 1] == '\n')
                            {
                                receiveString = string.Empty;
                                for(int i=0;i<strArr.Length;i++)
                                {
                                    if(!string.IsNullOrEmpty(strArr[i]))
                                    receiveContentQueue.Enqueue(strArr[i]);
                                }
                            }
                            else
                            {
                                receiveString = string.Empty;
                                receiveString = strArr[strArr.Length - 1];
                                for (int i = 0; i < strArr.Length - 1; i++)
                                {
                                    if(!string.IsNullOrEmpty(strArr[i]))
                                    receiveContentQueue.Enqueue(strArr[i]);
                                }
                                continue;
                            }
                            
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        //服务器关闭了连接
                        this.Release();
                        // A Receive result of 0 means the peer closed the connection. Release has
                        // already aborted the send thread and closed the socket.
                        return;
                    }
                    break;

                }
                catch(System.Exception es)
                {
                    this.Release();
                    return;
                }
            }


            //异步线程回调
            string message = string.Empty;

            // Decryption and dispatch run on this receive thread. DispatchMessage only enqueues
            // under a lock and leaves delivery to TranslateData's update on the main loop.
            while (receiveContentQueue.Count > 0)
            {
                message = receiveContentQueue.Dequeue();
                message = RC4Crypt.Decrypt(message, CRYPT_KEY);
                TranslateData.Instance.DispatchMessage(message);
                     
            }

       }
    }

    public void SendAsync(Notification notify)
    {
        // Any thread can call this, and the send thread picks the item up and writes it.
        sendQueue.Submit(notify);
    }

    /// <summary>
    /// 发送消息，开启发送线程
    /// </summary>
    private void sendNotification()
    {
        while (isRunning)
        {
            Notification notify = sendQueue.GetItem();
            // A null item is skipped, and the loop checks isRunning again.
            if (notify != null)
            {
                Send(notify);
            }
            notify = null;
        }

    }
    /// <summary>
    /// 构造tcp发送封包
    /// </summary>
    private void Send(Notification notify)
    {

        string data = notify.Content.ToString();
        data = RC4Crypt.Encrypt(data, CRYPT_KEY);
        // The trailing \n is the delimiter the receive loop splits on, so it is added after
        // encryption.
        data += '\n';
        try
        {
            clientSocket.Send(Encoding.UTF8.GetBytes(data));
        }
        catch (System.Exception es)
        {
            Debug.Log("网络错误：Send");
            this.Release();
        }
    }
    /// <summary>
    /// 关闭线程
    /// </summary>
    public void Release()
    {
        try
        {
            isRunning = false;
            //出错的线程自己调用时不abort自己（它随后自行退出），只abort另一个线程
            if (receiveThread != null && receiveThread != Thread.CurrentThread)
            {
                //如果线程发送 阻塞的化 abort线程，避免线程长期挂起          
                receiveThread.Abort();
            }
            if (sendThread != null && sendThread != Thread.CurrentThread)
            {

                sendThread.Abort();
            }
            // Any exception from Abort, Shutdown or Close is only logged, so Release can run more
            // than once, for example from both threads after the same failure.
            clientSocket.Shutdown(SocketShutdown.Both);
            clientSocket.Close();
        }
        catch (System.Exception es)
        {
            Debug.Log("e is " + es.Message);
        }

    }
}
