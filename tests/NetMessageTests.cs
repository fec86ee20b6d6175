/*
 * Checks three things: the outgoing envelope built by NetMessageBuilder, the parsing of the server
 * list into ServerInfoData, and how TranslateData hands replies to listeners registered with
 * MessageController. The first two tests need no running game. The last two start a GameSession
 * and wait for the login panel before registering a listener. They then feed replies either
 * straight through Dispatcher, or through DispatchMessage on a second thread while the test thread
 * pumps OnUpdate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Threading;
using LitJson;
using Xunit;

/// <summary>
/// The wire envelope and the server list, through the game's own classes on the LitJson stand-in; the replies' queue
/// (TranslateData) in a game against the server stand-in
/// </summary>
public class NetMessageTests
{
    [Fact]
    public void EnvelopeHoldsTypeActionTimeAndData()
    {
        JsonData data = JsonMapper.ToObject("{\"channel_uid\":\"ann\",\"items\":[1,2]}");
        // The builder's text is parsed back, so the assertions compare field values rather than
        // key order or spacing.
        JsonData sent = JsonMapper.ToObject(new NetMessageBuilder("tcp", "init", data).ToJson());

        Assert.Equal("tcp", (string)sent["type"]);
        Assert.Equal("init", (string)sent["message"]["action"]);
        // Only a lower bound is checked: the stamp must be a real Unix-seconds clock value, not
        // zero or a small constant.
        Assert.True((int)sent["message"]["time"] > 1500000000);
        Assert.Equal("ann", (string)sent["message"]["data"]["channel_uid"]);
        Assert.Equal(2, sent["message"]["data"]["items"].Count);
    }

    [Fact]
    public void ServerListIsParsedAndOneServerChosen()
    {
        ServerInfoData info = new ServerInfoData(JsonMapper.ToObject(
            "{\"version\":\"1.0.2\",\"is_open\":1,\"is_local_resource\":\"0\",\"close_msg\":\"closed\"," +
            "\"server_list\":[{\"id\":1,\"name\":\"one\",\"ip\":\"127.0.0.1\",\"port\":\"9100\"}]}"));

        Assert.Equal("1.0.2", info.Version);
        Assert.True(info.IsOpen);
        Assert.False(info.IsLocalResource);
        Assert.Equal("closed", info.CloseMsg);
        Assert.Single(info.ServerList);
        // The port arrives as the string "9100" and comes out as the number 9100. With a single
        // entry in server_list, Server is that entry.
        Assert.Equal(9100, info.Server.port);
        Assert.Equal("127.0.0.1", info.Server.ip);
    }

    [Fact]
    public void AnHttpReplyReachesItsListenerWithItsBody()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            var received = new List<object>();
            MessageController.Instance.AddNotification("notice", n => received.Add(n.Content));
            // The body goes in as UTF-8 bytes. The assertion below expects the listener to get
            // back the same string, non-ASCII text included.
            TranslateData.Instance.Dispatcher("notice", Encoding.UTF8.GetBytes("{\"text\":\"维护\"}"), null, null, null);

            // Until keeps the game updating while it polls, so delivery may happen on a later
            // update rather than inside Dispatcher.
            Assert.True(game.Until(() => received.Count > 0));
            Assert.Equal("{\"text\":\"维护\"}", received[0]);
        }
    }

    [Fact]
    public void RepliesQueuedByTheReceiveThreadWhileTheGameDispatchesAreEachDeliveredOnce()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            const int sent = 100000;
            var received = new List<object>();
            Exception failure = null;
            MessageController.Instance.AddNotification("get_mail", n => received.Add(n.Content));
            // The replies come from their own thread, as a socket reader's would, so
            // DispatchMessage and OnUpdate run against the queue at the same time.
            Thread receiving = new Thread(() =>
            {
                try
                {
                    for (int i = 0; i < sent; i++)
                    {
                        TranslateData.Instance.DispatchMessage("{\"type\":\"role\",\"message\":{\"action\":\"get_mail\",\"code\":0,\"data\":" + i + "}}");
                    }
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            receiving.Start();
            Stopwatch clock = Stopwatch.StartNew();
            // OnUpdate is pumped until the producer has finished and every reply has arrived. The
            // 30-second cap makes a lost reply fail the count check instead of hanging the test.
            while ((receiving.IsAlive || received.Count < sent) && clock.Elapsed.TotalSeconds < 30)
            {
                TranslateData.Instance.OnUpdate(0);
            }
            receiving.Join();

            // An exception on the producer thread does not fail the test by itself, so it is
            // captured there and checked here.
            Assert.Null(failure);
            Assert.Equal(sent, received.Count);
            for (int i = 0; i < sent; i++)
            {
                // Each reply's data was its own index. Equal values at every position show that no
                // reply was lost, doubled or reordered.
                Assert.Equal(i, (int)(JsonData)received[i]);
            }
        }
    }
}
