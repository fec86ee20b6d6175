/*
 * Drives the game end to end through GameSession to check the chat panel, paid chat and horn
 * messages, the marquee, bad-word masking and the guild panels. Roles go to the session as one
 * JSON object built by Role and Roles. LoginAndClick, WaitFor and Say then act on the screen
 * through the session's text commands and read it back as text from Show. Where a test needs a
 * second player, Peer opens its own socket to the local server, registers with init and records
 * every decoded message it receives, so tests can send as that player and check what was relayed.
 * Each test owns its session and peer through using blocks, and the peer takes the session for its
 * waits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using LitJson;
using Xunit;

/// <summary>
/// Chat, horn and marquee, bad-word masking, the guild panels; through Game as the player starts it, with a
/// second role on the same server stand-in where a job needs one (Peer)
/// </summary>
public class ChatTests
{
    /// <summary>
    /// A role at a round (passed the one before) with its diamonds
    /// </summary>
    static string Role(string name, int round, int diamond)
    {
        // Both timestamps are the current time, so the role looks freshly created and updated.
        // pass_round_id is one below round, e.g. round 60 gives 59, and every role gets skill 2001
        // at level 1.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return "\"" + name + "\":{\"create_time\":" + now + ",\"last_update\":" + now + ",\"tables\":{\"role\":{\"round_id\":" + round
            + ",\"nick_name\":\"" + name + "\",\"diamond\":" + diamond + "},\"statistics\":{\"pass_round_id\":" + (round - 1)
            + "},\"skill\":[{\"sid\":2001,\"lv\":1}]}}";
    }

    /// <summary>
    /// Wraps the fragments from Role into one JSON object keyed by name, e.g.
    /// Roles(Role("ann",1,0)) gives {"ann":{...}}.
    /// </summary>
    static string Roles(params string[] roles)
    {
        return "{" + string.Join(",", roles) + "}";
    }

    /// <summary>
    /// Logs in, waits for the main screen and clicks one of its buttons
    /// </summary>
    static void LoginAndClick(GameSession game, string name, string button)
    {
        // Fails the test if login fails or the main UI does not appear within 30 seconds; only
        // then is the button clicked, since it sits on the main screen.
        Assert.True(game.Login(name));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        game.Run("click " + button);
    }

    /// <summary>
    /// Polls the text of the screen under path until it contains line; on timeout the assertion
    /// message carries the whole screen to show what was there instead.
    /// </summary>
    static void WaitFor(GameSession game, string path, string line, double seconds = 10)
    {
        Assert.True(game.Until(() => game.Show(path).Contains(line), seconds), line + " not in\n" + game.Show(path));
    }

    /// <summary>
    /// Types into bg/input_field of whichever panel is open and presses the given button, so one
    /// helper serves free chat, paid chat and the horn.
    /// </summary>
    static void Say(GameSession game, string text, string button)
    {
        game.Run("type bg/input_field " + text);
        game.Run("click " + button);
    }

    /// <summary>
    /// Escapes part so characters such as '/' or '"' in screen lines match literally, then counts
    /// non-overlapping matches.
    /// </summary>
    static int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    /// <summary>
    /// A second role on the server: a bare client speaking the game's wire (a line of Base64 RC4 per message)
    /// </summary>
    sealed class Peer : IDisposable
    {
        /// <summary>
        /// The same key is used to encrypt what the peer sends and to decrypt what it reads.
        /// </summary>
        const string Key = "CRYPT_KEY_PLACEHOLDER";
        /// <summary>
        /// Connects in the field initializer, so a peer cannot be built unless something is
        /// listening on local port 8282.
        /// </summary>
        readonly TcpClient tcp = new TcpClient("127.0.0.1", 8282);
        readonly StreamWriter writer;
        /// <summary>
        /// Filled by the reader thread and read by Got on the test thread; both hold its lock.
        /// </summary>
        readonly List<JsonData> received = new List<JsonData>();

        public Peer(GameSession game, string uid)
        {
            // No byte-order mark and a bare "\n" newline, so each encrypted message goes out as
            // exactly one line; AutoFlush sends each line at once.
            writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
            StreamReader reader = new StreamReader(tcp.GetStream(), new UTF8Encoding(false));
            // The reader runs on a background thread so it never keeps the test process alive, and
            // it keeps only the "message" object of each decrypted line.
            new Thread(() =>
            {
                // Closing the socket in Dispose makes the blocked read throw an IO or disposed
                // exception, which the catch swallows so the thread ends quietly.
                try
                {
                    string line;
                    // ReadLine returns null when the server closes the connection, which also ends
                    // the loop.
                    while ((line = reader.ReadLine()) != null)
                    {
                        lock (received)
                        {
                            received.Add(JsonMapper.ToObject(RC4Crypt.Decrypt(line, Key))["message"]);
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
            // Registers this connection under uid, then waits until exactly one init reply has
            // arrived, so a test starts only once the server has answered the peer.
            Send("init", "{\"channel_uid\":\"" + uid + "\"}");
            Assert.True(game.Until(() => Got("init").Count == 1));
        }

        public void Send(string action, string data)
        {
            // data must already be JSON text; it is wrapped in a role-type envelope with the
            // action and a time of 0, then sent as one encrypted line.
            writer.WriteLine(RC4Crypt.Encrypt("{\"type\":\"role\",\"message\":{\"action\":\"" + action + "\",\"time\":0,\"data\":" + data + "}}", Key));
        }

        /// <summary>The data of what came under the action</summary>
        public List<JsonData> Got(string action)
        {
            // Returns a snapshot taken under the lock, so the list does not grow as more messages
            // arrive; callers poll Got again to see new ones.
            lock (received)
            {
                return received.Where(m => (string)m["action"] == action).Select(m => m["data"]).ToList();
            }
        }

        public void Dispose()
        {
            // Closing the client also ends the reader thread through the exception it swallows.
            tcp.Close();
        }
    }

    [Fact]
    public void ChatButtonOpensThePanelAndLinesShowWithTheSendersTitleAndName()
    {
        // ann at round 60 and bob at round 1200, so the two senders show different title prefixes
        // before their names.
        using (var game = new GameSession(roles: Roles(Role("ann", 60, 0), Role("bob", 1200, 0))))
        using (var bob = new Peer(game, "bob"))
        {
            LoginAndClick(game, "ann", "chat_btn");
            WaitFor(game, "ui_chat_panel", "ui_chat_panel/bg/send_btn");
            // The second word is on the bad-word list, so it should appear as two stars both on
            // ann's screen and in what bob receives.
            Say(game, "hello 笨蛋", "bg/send_btn");

            WaitFor(game, "ui_chat_panel", "ui_chat_item/nameLable label=\"(冒险者)ann:\"");
            Assert.Contains("ui_chat_item/nameLable/chatLable label=\"hello **\"", game.Show("ui_chat_panel"));
            // The input field is cleared after a successful send.
            Assert.Contains("bg/input_field input=\"\"", game.Show("ui_chat_panel"));
            Assert.True(game.Until(() => bob.Got("on_chat").Count == 1));
            Assert.Equal("ann", (string)bob.Got("on_chat")[0]["nick_name"]);
            Assert.Equal("hello **", (string)bob.Got("on_chat")[0]["msg"]);

            // A chat sent by bob reaches ann's panel with bob's title, and bob himself gets the
            // line back under the chat action, checked below.
            bob.Send("chat", "{\"uid\":\"bob\",\"nick_name\":\"bob\",\"msg\":\"hi ann\"}");
            WaitFor(game, "ui_chat_panel", "ui_chat_item/nameLable label=\"(精英勇士)bob:\"");
            Assert.Contains("ui_chat_item/nameLable/chatLable label=\"hi ann\"", game.Show("ui_chat_panel"));
            Assert.True(game.Until(() => bob.Got("chat").Count == 1));
            Assert.Equal("hi ann", (string)bob.Got("chat")[0]["msg"]);
        }
    }

    [Fact]
    public void EmptyMessageSendsNothingAndCostsNothing()
    {
        // 31 diamonds covers both the horn's 30 and the paid chat's 1, so no button is greyed out
        // and only the empty text can stop the sends.
        using (var game = new GameSession(roles: Roles(Role("ann", 1, 31))))
        {
            LoginAndClick(game, "ann", "chat_btn");
            game.Run("click bg/send_btn");
            game.Run("click bg/send_usediamond");
            game.Run("click bg/horn");
            // Gives any send a second to reach the screen, the diamond count or the log before
            // checking that nothing happened.
            game.Run("wait 1");

            Assert.DoesNotContain("ui_chat_item", game.Show("ui_chat_panel"));
            Assert.Contains("diamond/Label label=\"31\"", game.Show("ui_main/Panel_Top"));
            Assert.DoesNotContain("server: chat", game.Log);
        }
    }

    [Fact]
    public void ChatKeepsTheLast20Lines()
    {
        using (var game = new GameSession(roles: Roles(Role("ann", 1, 0))))
        using (var bob = new Peer(game, "bob"))
        {
            LoginAndClick(game, "ann", "chat_btn");
            for (int i = 1; i <= 25; i++)
            {
                bob.Send("chat", "{\"nick_name\":\"bob\",\"msg\":\"line " + i + "\"}");
            }

            WaitFor(game, "ui_chat_panel", "chatLable label=\"line 25\"");
            string screen = game.Show("ui_chat_panel");
            // The leading slash restricts the count to the chat text labels under nameLable, one
            // per chat item.
            Assert.Equal(20, Count(screen, "/chatLable label="));
            Assert.Contains("chatLable label=\"line 6\"", screen);
            Assert.DoesNotContain("chatLable label=\"line 5\"", screen);
        }
    }

    [Fact]
    public void MaskingStarsEachCharacterOfEveryListedWord()
    {
        // Runs without a server, since masking is a local call on the filter singleton.
        using (var game = new GameSession(server: false))
        {
            // Each character of a listed word becomes one '*', so "fuck" turns into four stars; a
            // lone 傻 and the fragment "fu" are left as they are, so here a part of a listed word
            // is not masked.
            Assert.Equal("** said ****, not 傻 or fu: ****", Singleton<BadWordsFilterManager>.Instance.Replace("笨蛋 said fuck, not 傻 or fu: shit", '*'));
        }
    }

    [Fact]
    public void PaidChatTakesOneDiamondAndTheOverlayStopsItAtNone()
    {
        // With exactly one diamond the paid button starts enabled, and one paid line uses it all.
        using (var game = new GameSession(roles: Roles(Role("ann", 1, 1))))
        {
            LoginAndClick(game, "ann", "chat_btn");
            WaitFor(game, "ui_chat_panel", "bg/send_usediamond");
            // send_hui is the overlay drawn over a button whose cost the role cannot pay; its
            // absence means the button is usable.
            Assert.DoesNotContain("send_usediamond/send_hui", game.Show("ui_chat_panel"));
            Say(game, "paid", "bg/send_usediamond");

            WaitFor(game, "ui_chat_panel", "chatLable label=\"paid\"");
            Assert.Contains("diamond/Label label=\"0\"", game.Show("ui_main/Panel_Top"));
            // At 0 diamonds the overlay appears, and the next paid send is stopped: no line shows,
            // no diamond is taken and the log still holds a single server chat entry from ann.
            Assert.Contains("bg/send_usediamond/send_hui", game.Show("ui_chat_panel"));
            Say(game, "again", "bg/send_usediamond");
            game.Run("wait 1");
            Assert.DoesNotContain("chatLable label=\"again\"", game.Show("ui_chat_panel"));
            Assert.Contains("diamond/Label label=\"0\"", game.Show("ui_main/Panel_Top"));
            Assert.Equal(1, Count(game.Log, "server: chat ann"));
        }
    }

    [Fact]
    public void OverlaysShowWhereDiamondsAreBelowTheCost()
    {
        // 29 diamonds is one short of the horn's 30 but enough for the 1-diamond paid chat, so
        // only the horn gets the overlay.
        using (var game = new GameSession(roles: Roles(Role("ann", 1, 29))))
        {
            LoginAndClick(game, "ann", "chat_btn");
            WaitFor(game, "ui_chat_panel", "bg/horn/send_hui");

            Assert.DoesNotContain("send_usediamond/send_hui", game.Show("ui_chat_panel"));
        }
    }

    [Fact]
    public void HornTakes30DiamondsAndEveryRoleGetsItOnTheMarquee()
    {
        // Exactly 30 diamonds pays for one horn message and leaves 0.
        using (var game = new GameSession(roles: Roles(Role("ann", 1, 30))))
        using (var bob = new Peer(game, "bob"))
        {
            LoginAndClick(game, "ann", "chat_btn");
            WaitFor(game, "ui_chat_panel", "bg/horn");
            Assert.DoesNotContain("bg/horn/send_hui", game.Show("ui_chat_panel"));
            // The marquee line is the sender's name, a colon and the text, with the listed word
            // masked both on the marquee and in what bob gets under chat_broadcast.
            Say(game, "big sale at the 傻瓜 shop", "bg/horn");

            WaitFor(game, "ui_broadcast_panel", "ui_broadcast_panel/text label=\"ann:big sale at the ** shop\"");
            Assert.Contains("diamond/Label label=\"0\"", game.Show("ui_main/Panel_Top"));
            Assert.Contains("bg/horn/send_hui", game.Show("ui_chat_panel"));
            Assert.True(game.Until(() => bob.Got("chat_broadcast").Count == 1));
            Assert.Equal("ann", (string)bob.Got("chat_broadcast")[0]["nick_name"]);
            Assert.Equal("big sale at the ** shop", (string)bob.Got("chat_broadcast")[0]["msg"]);
        }
    }

    [Fact]
    public void ServerNoticeAndTheGamesOwnEventsTakeTheMarqueeInTurn()
    {
        // The server is started with a notice, which is expected on the marquee within 45 seconds
        // of login.
        using (var game = new GameSession(serverOptions: "--notice \"今晚维护\""))
        {
            Assert.True(game.Login("ann"));
            WaitFor(game, "ui_broadcast_panel", "text label=\"今晚维护\"", 45);
            // as MonsterModule posts a gold monster's kill
            ModuleManager.Instance.GetModule<BroadcastModule>().OnLocalMsg("击杀金币怪，掉落金币+30");
            // After 2.5 seconds the notice is still shown, so the local message waits behind it
            // rather than replacing it.
            game.Run("wait 2.5");
            Assert.Contains("text label=\"今晚维护\"", game.Show("ui_broadcast_panel"));

            // The local message then gets its turn, and once nothing is left to show the panel
            // goes away, making Show empty within 15 seconds.
            WaitFor(game, "ui_broadcast_panel", "text label=\"击杀金币怪，掉落金币+30\"");
            Assert.True(game.Until(() => game.Show("ui_broadcast_panel") == string.Empty, 15));
        }
    }

    [Fact]
    public void GuildButtonShowsTheCreateJoinPageWhosePanelsOpenAndClose()
    {
        using (var game = new GameSession())
        {
            // The society panel here opens on its create/join page rather than the info page.
            LoginAndClick(game, "ann", "society_btn");
            WaitFor(game, "ui_society_panel", "societycreatp/joinsociety");
            Assert.Contains("societycreatp/creatsociety", game.Show("ui_society_panel"));
            Assert.DoesNotContain("societyinfo", game.Show("ui_society_panel"));

            // Each entry is the button that opens a panel, the panel's name and the path of its
            // close button inside that panel; the close paths differ between panels.
            foreach (string[] panel in new[]
            {
                new[] { "societycreatp/joinsociety", "ui_joinsociety_panel", "closebtn" },
                new[] { "societycreatp/creatsociety", "ui_creatsociety_panel", "bg1/closebtn" },
                new[] { "ui_society_panel/societydeclare", "ui_declare_panel", "closebtn" },
            })
            {
                game.Run("click " + panel[0]);
                Assert.Contains(panel[1] + "/" + panel[2], game.Show(panel[1]));
                game.Run("click " + panel[1] + "/" + panel[2]);
                // A tenth of a second lets the closed panel go before Show is read; an empty
                // string means the panel is no longer on screen.
                game.Run("wait 0.1");
                Assert.Equal(string.Empty, game.Show(panel[1]));
            }
            // The society panel itself is closed last, after each sub-panel has been opened and
            // closed over it.
            game.Run("click ui_society_panel/closebtn");
            game.Run("wait 0.1");
            Assert.Equal(string.Empty, game.Show("ui_society_panel"));
        }
    }
}
