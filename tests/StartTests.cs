/*
 * Boots the game fresh through GameSession and follows the start from the resource copy to the
 * login screen, then login, saving, message boxes, lost connections and quitting. Server traffic
 * is checked in the session's Log, whose lines from the server begin with "server:". Saved data is
 * checked in StoredRoles, and the UI through Show and UIManager. Some tests replace
 * GlobalManager.serverInfoData or the NETWORK environment variable, and they set these before the
 * step that reads them. Reboot restarts the game on the same data folder, which lets tests check
 * what lasts across starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start: resource update, login, progress kept, message boxes, restart, quit; through Game as the
/// player boots it, against the game server stand-in
/// </summary>
public class StartTests
{
    [Fact]
    public void BootCopiesTheChangedResourcesWithProgressThenOpensLogin()
    {
        using (var game = new GameSession())
        {
            // Collects every progress-bar value seen while polling, because the loading screen
            // changes between polls.
            var seen = new HashSet<string>();
            Assert.True(game.Until(() =>
            {
                seen.UnionWith(Regex.Matches(game.Show("ui_loading"), @"progress_bar value=(\S+)").Cast<Match>().Select(m => m.Groups[1].Value));
                return UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null;
            }));

            // At least one value strictly between 0 and 1 shows that the progress was reported in
            // steps.
            Assert.Contains(seen, v => v != "0" && v != "1");
            // The copied file must be byte-for-byte equal to the bundled one.
            Assert.Equal(File.ReadAllText(Path.Combine(Application.dataPath, "StreamingAssets/android/bg_list.txt")),
                File.ReadAllText(Path.Combine(game.DataFolder, "res/bg_list.txt")));
            Assert.True(File.Exists(Path.Combine(game.DataFolder, "res/android")));
            Assert.Contains("ui_login_panel/version label=\"当前版本号：1.2.1.1\"", game.Show("ui_login_panel"));
            Assert.DoesNotContain("ui_loading", game.Show());
        }
    }

    [Fact]
    public void AResourceThatCouldNotBeWrittenIsCopiedAgainAtTheNextStart()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            string res = Path.Combine(game.DataFolder, "res");
            // Removing resource_version and the file makes the next boot copy again. The folder in
            // the file's place then makes that write fail.
            File.Delete(Path.Combine(res, "resource_version"));
            File.Delete(Path.Combine(res, "bg_list.txt"));
            // a folder where the file goes: writing it fails (as on a full disk)
            Directory.CreateDirectory(Path.Combine(res, "bg_list.txt"));
            game.Reboot();
            // A failed write still ends at the login screen.
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));

            Directory.Delete(Path.Combine(res, "bg_list.txt"));
            game.Reboot();
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            // Once the folder is gone, the next boot copies the file, even though the previous
            // boot had already run.
            Assert.Equal(File.ReadAllText(Path.Combine(Application.dataPath, "StreamingAssets/android/bg_list.txt")),
                File.ReadAllText(Path.Combine(res, "bg_list.txt")));
        }
    }

    [Fact]
    public void LoginFillsTheTablesFromTheServerAndLoadsSceneLoad()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Login("ann"));

            // A role the server has never seen starts at round 1, with the login name as its nick
            // name.
            Assert.Equal(1, NetMessageStation.Instance.RoleDataTable.RoundId);
            Assert.Equal("ann", NetMessageStation.Instance.RoleDataTable.NickName);
            Assert.Contains("server: init ann", game.Log);
        }
    }

    [Fact]
    public void LoginWithNoNameDoesNothing()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            game.Run("click btn_login");
            // With no name typed, the login button stays, no loading screen opens and the server
            // gets no init request.
            game.Run("wait 1");

            Assert.Contains("btn_login", game.Show("ui_login_panel"));
            Assert.DoesNotContain("ui_loading", game.Show());
            Assert.DoesNotContain("server: init", game.Log);
        }
    }

    [Fact]
    public void LoginToAClosedServerShowsItsCloseMessage()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            // Replaced after the login panel appears, so the login click reads is_open 0 and shows
            // close_msg instead of connecting.
            GlobalManager.serverInfoData = new ServerInfoData(JsonMapper.ToObject(
                "{\"is_open\":0,\"close_msg\":\"维护中\",\"server_list\":[{\"id\":1,\"name\":\"local\",\"ip\":\"127.0.0.1\",\"port\":8282}]}"));
            game.Run("type name/username ann");
            game.Run("click btn_login");
            game.Run("wait 0.5");

            Assert.Contains("descridelabel label=\"维护中\"", game.Show("ui_caution_panel"));
            Assert.DoesNotContain("server: init", game.Log);
        }
    }

    [Fact]
    public void ProgressIsSavedEveryThreeSecondsAndComesBackAtTheNextLogin()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Login("ann"));
            // Setting the table directly is enough. The periodic save sends it, and the gold is
            // saved as a string.
            NetMessageStation.Instance.RoleDataTable.Gold = 4321;
            Assert.True(game.Until(() => game.StoredRoles.Contains("\"gold\": \"4321\"")));

            game.Reboot();
            Assert.True(game.Login("ann"));
            // After a Reboot and relogin, the server's saved gold fills the table again.
            Assert.Equal(4321, NetMessageStation.Instance.RoleDataTable.Gold);
        }
    }

    [Fact]
    public void MessageBoxesShowOneAtATimeAndTheirButtonsRunTheAction()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            var done = new List<string>();
            Game.Instance.OnMsgBox("first", () => done.Add("ok"));
            // The second box is asked for while the first is open, and the panel shows the first.
            Game.Instance.OnMsgBox("second", () => done.Add("second"));
            Assert.Contains("descridelabel label=\"first\"", game.Show("ui_caution_panel"));
            game.Run("click single_ok_btn");

            // With two actions given, the box is a tip panel with OK and Cancel, and Cancel runs
            // the second action.
            Game.Instance.OnMsgBox("go on?", () => done.Add("yes"), () => done.Add("no"));
            Assert.Contains("bg_sprite/tip label=\"go on?\"", game.Show("ui_tip_panel"));
            game.Run("click cancel_btn");
            game.Run("wait 0.1");

            // "second" is missing because its box's button is never clicked.
            Assert.Equal(new[] { "ok", "no" }, done);
            Assert.DoesNotContain("ui_caution_panel", game.Show());
            Assert.DoesNotContain("ui_tip_panel", game.Show());
        }
    }

    [Fact]
    public void OffTheLocalNetworkTheUpdateFromResourceUrlAsksFirstCancelQuitsOkCopies()
    {
        // Puts the game on a carrier data network instead of WLAN for this test. The finally block
        // clears the variable so that later tests start without it.
        Environment.SetEnvironmentVariable("NETWORK", "ReachableViaCarrierDataNetwork");
        string serverInfo = "{\"is_open\":1,\"is_local_resource\":0,\"resource_url\":\"file://" + Application.streamingAssetsPath
            + "/android\",\"server_list\":[{\"id\":1,\"name\":\"local\",\"ip\":\"127.0.0.1\",\"port\":8282}]}";
        try
        {
            using (var game = new GameSession())
            {
                GlobalManager.serverInfoData = new ServerInfoData(JsonMapper.ToObject(serverInfo));
                Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_tip_panel) != null));
                Assert.Contains("bg_sprite/tip label=\"WLAN未连接，是否继续下载更新?\"", game.Show("ui_tip_panel"));
                game.Run("click cancel_btn");
                // Cancel on the download question asks the engine to quit.
                Assert.True(Engine.QuitRequested);

                game.Reboot();
                // Set again after Reboot, just as before the first boot's question.
                GlobalManager.serverInfoData = new ServerInfoData(JsonMapper.ToObject(serverInfo));
                Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_tip_panel) != null));
                game.Run("click ok_btn");
                Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
                // OK downloads the resources, and the boot goes on to the login screen.
                Assert.True(File.Exists(Path.Combine(game.DataFolder, "res/bg_list.txt")));
                Assert.Contains("ui_login_panel/version label=\"当前版本号：1.2.1.1\"", game.Show("ui_login_panel"));
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("NETWORK", null);
        }
    }

    [Fact]
    public void NoServerShowsCannotConnectAndItsOkRestartsToALoginThatWorks()
    {
        // Starts with no server, so the first connection fails.
        using (var game = new GameSession(server: false))
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            Assert.Contains("descridelabel label=\"无法连接网络\"", game.Show("ui_caution_panel"));

            // The server is started before the OK click, so the restart that follows can connect.
            game.StartServer();
            game.Run("click single_ok_btn");
            game.Run("wait 0.2");
            // OK returns to the Login scene, and a login there works.
            Assert.Equal("Login", SceneManager.GetActiveScene().name);
            Assert.True(game.Login("bob"));
            game.Run("wait 0.2");

            // Exactly one onRoleInfo shows that the failed first connection delivered no role
            // data.
            Assert.Single(Regex.Matches(game.Log, "onRoleInfo"));
            Assert.Equal("bob", NetMessageStation.Instance.RoleDataTable.NickName);
        }
    }

    [Fact]
    public void TheServerClosingTheConnectionEndsItsThreadsAndShowsCannotConnect()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            // Kept before the stop, so its threads can be checked after the game drops it.
            TcpClientThread connection = TcpHandler.TcpClient;
            game.StopServer();

            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_caution_panel) != null));
            Assert.Contains("descridelabel label=\"无法连接网络\"", game.Show("ui_caution_panel"));
            Assert.False(connection.IsRunning);
            // Both threads must end within 5 s of the server closing.
            Assert.True(connection.TcpReceiveThread.Join(5000));
            Assert.True(connection.TcpSendThread.Join(5000));
        }
    }

    [Fact]
    public void ARestartFromTheFightSendsNoUpdateBeforeTheNextLogin()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
            game.StopServer();
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_caution_panel) != null));
            game.StartServer();
            game.Run("click single_ok_btn");

            // For 3 s after the restart, nothing sends an update for the old fight before the next
            // login.
            Assert.False(game.Until(() => game.Log.Contains("server: update -"), 3));
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
            // After the relogin, saving works again, as the new diamond value reaching the server
            // shows.
            NetMessageStation.Instance.RoleDataTable.Diamond = 4321;
            Assert.True(game.Until(() => game.StoredRoles.Contains("\"diamond\": 4321")));
        }
    }

    [Fact]
    public void BackKeyAsksToQuitCancelClosesOkQuits()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_login_panel) != null));
            // The back key opens the quit question. Cancel closes it, and OK asks the engine to
            // quit.
            game.Run("key Escape");
            game.Run("wait 0.1");
            Assert.Contains("bg_sprite/tip label=\"确定要退出游戏?\"", game.Show("ui_tip_panel"));
            game.Run("click cancel_btn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_tip_panel", game.Show());

            game.Run("key Escape");
            game.Run("wait 0.1");
            game.Run("click ok_btn");
            Assert.True(Engine.QuitRequested);
        }
    }

    [Fact]
    public void ATcpRequestNeverReachesALocalListenerOfItsName()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Login("ann"));
            var received = new List<object>();
            // A local listener under the same name as the request.
            MessageController.Instance.AddNotification("offline_reward", n => received.Add(n.Content));
            string request = new NetMessageBuilder("role", "offline_reward", JsonMapper.ToObject("{\"atk\":\"1\",\"monster_total_blood\":\"1\",\"monster_total_price\":\"1\"}")).ToJson();
            // Routed as "tcp", the notification goes to the server and is not handed to local
            // listeners.
            new Notification("offline_reward", this, request, "tcp").Send(true);

            // Nothing arrives at once. What arrives later is the server's reply as JsonData, not
            // the request string.
            Assert.Empty(received);
            Assert.True(game.Until(() => received.Count > 0));
            Assert.All(received, content => Assert.IsType<JsonData>(content));
        }
    }
}
