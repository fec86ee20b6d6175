/*
 * Drives the rank screens through a GameSession started with a roles file of five players at
 * different rounds, two of whom hold a rank game that began an hour earlier. Helpers build each
 * role's JSON, log a player in and click a main-screen button, and wait until a panel's dump
 * contains a given line. Assertions then read the dump text from game.Show, the server log in
 * game.Log and the stored roles file. NewRole adds a sixth role by sending one encrypted message
 * over a raw socket, outside the game's own network code. The title test runs without a server and
 * checks TitleModule alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Xunit;

/// <summary>
/// The rank list, another player's info, the rank game and titles; through Game as the player starts it,
/// with several roles in the server's roles file
/// </summary>
public class RankTests
{
    /// <summary>
    /// A role at a round (passed the one before), with an attack, and maybe a rank game {state, start_time, round_group, max_round}
    /// </summary>
    static string Role(string name, int round, string atk, string game = null)
    {
        // Both time stamps are the current Unix second. For Role("ann", 150, "1234") the role
        // table gets round_id 150 and atk "1234" as a string, statistics gets pass_round_id 149,
        // and skills hold sid 2001 at level 1. rank_game is appended only when game is given.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return "\"" + name + "\":{\"create_time\":" + now + ",\"last_update\":" + now + ",\"tables\":{\"role\":{\"round_id\":" + round
            + ",\"nick_name\":\"" + name + "\",\"atk\":\"" + atk + "\"},\"statistics\":{\"pass_round_id\":" + (round - 1)
            + "},\"skill\":[{\"sid\":2001,\"lv\":1}]}" + (game == null ? "" : ",\"rank_game\":" + game) + "}";
    }

    /// <summary>
    /// A rank game of group 500 that started an hour ago: over once the server looks at it
    /// </summary>
    static string OldGame(int maxRound)
    {
        // state is 1, the group is fixed at 500 and start_time is now minus 3600 seconds; only
        // max_round differs between callers.
        return "{\"state\":1,\"start_time\":" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3600) + ",\"round_group\":500,\"max_round\":" + maxRound + "}";
    }

    /// <summary>
    /// By highest round the order is dan 1200, bob 320, ann 150, eve 130, cid 80, which is the row
    /// order the rank list test expects. Only ann and bob carry a rank game. dan's attack is a
    /// string too large for an int.
    /// </summary>
    static readonly string Roles = "{" + string.Join(",", Role("ann", 150, "1234", OldGame(180)), Role("bob", 320, "98765432", OldGame(240)),
        Role("cid", 80, "500"), Role("dan", 1200, "5000000000"), Role("eve", 130, "800")) + "}";

    /// <summary>
    /// Logs in, waits for the main screen and clicks one of its buttons
    /// </summary>
    static void LoginAndClick(GameSession game, string name, string button)
    {
        Assert.True(game.Login(name));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        // Run takes a scripted command, and click finds the button by its object name.
        game.Run("click " + button);
    }

    static void WaitFor(GameSession game, string path, string line)
    {
        // On failure the message carries the whole panel dump, showing what was on screen instead.
        Assert.True(game.Until(() => game.Show(path).Contains(line)), line + " not in\n" + game.Show(path));
    }

    /// <summary>
    /// A new player's first login on the server (its init under a new uid, by a bare client): a new role at round 1
    /// </summary>
    static void NewRole(GameSession game, string uid)
    {
        // Connects straight to the local server on port 8282, bypassing the game's own client.
        using (var tcp = new TcpClient("127.0.0.1", 8282))
        {
            // Lines end in a bare newline, are UTF-8 without a byte-order mark, and are flushed on
            // each write so the server gets the message at once.
            var writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
            // The JSON envelope is encrypted with RC4Crypt under the given key string and sent as
            // one line.
            writer.WriteLine(RC4Crypt.Encrypt("{\"type\":\"role\",\"message\":{\"action\":\"init\",\"time\":0,\"data\":{\"channel_uid\":\"" + uid + "\"}}}",
                "CRYPT_KEY_PLACEHOLDER"));
            // The connection stays open until the server logs the init for this uid, so the role
            // exists before the test goes on.
            Assert.True(game.Until(() => game.Log.Contains("server: init " + uid)));
        }
    }

    static RoleDataTable Me
    {
        // Read anew on each access, so after a reboot or a new login it gives the current role's
        // table.
        get { return NetMessageStation.Instance.RoleDataTable; }
    }

    [Fact]
    public void RankButtonListsTheRolesByHighestRoundWithTitles()
    {
        using (var game = new GameSession(roles: Roles))
        {
            LoginAndClick(game, "ann", "rank_btn");
            WaitFor(game, "ui_rank_panel", "Grid/cid/playnamelabel");
            string screen = game.Show("ui_rank_panel");

            // ann is third by highest round, behind dan at 1200 and bob at 320.
            Assert.Contains("ui_rank_panel/myranklabel label=\"我的排行：3\"", screen);
            Assert.Contains("Grid/dan/titlesprite/ranklabel label=\"1\"", screen);
            Assert.Contains("Grid/dan/playnamelabel label=\"dan\"", screen);
            Assert.Contains("Grid/dan/checkpointLabel label=\"最高关卡1200\"", screen);
            // dan at 1200 and cid at 80 show the titles that TitleModule gives for those rounds.
            Assert.Contains("Grid/dan/title label=\"(精英勇士)\"", screen);
            Assert.Contains("Grid/cid/titlesprite/ranklabel label=\"5\"", screen);
            Assert.Contains("Grid/cid/title label=\"(冒险者)\"", screen);
            string[] order = { "Grid/dan/", "Grid/bob/", "Grid/ann/", "Grid/eve/", "Grid/cid/" };
            // Sorting the expected row prefixes by their position in the dump must leave them
            // unchanged, so rows run from highest round to lowest.
            Assert.Equal(order, order.OrderBy(row => screen.IndexOf(row)));
            // closed, then shown again: the list is asked anew
            game.Run("click ui_rank_panel/closeBtn");
            Assert.Equal(string.Empty, game.Show("ui_rank_panel"));
            game.Run("click rank_btn");
            // The log must hold a second rank request from ann, so reopening asks the server again
            // rather than reusing the first list.
            Assert.True(game.Until(() => game.Log.Split('\n').Count(line => line.Contains("server: rank ann")) == 2));
        }
    }

    [Fact]
    public void ShownAgainTheRankListHasARowForEachRoleOfTheNewList()
    {
        using (var game = new GameSession(roles: Roles))
        {
            LoginAndClick(game, "ann", "rank_btn");
            WaitFor(game, "ui_rank_panel", "Grid/cid/playnamelabel");
            game.Run("click ui_rank_panel/closeBtn");
            // fay is created at round 1 while the panel is closed, so in the next list she ranks
            // sixth, below cid.
            NewRole(game, "fay");

            game.Run("click rank_btn");
            WaitFor(game, "ui_rank_panel", "Grid/fay/playnamelabel label=\"fay\"");
            string screen = game.Show("ui_rank_panel");
            Assert.Contains("Grid/fay/titlesprite/ranklabel label=\"6\"", screen);
            Assert.Contains("Grid/cid/titlesprite/ranklabel label=\"5\"", screen);
            // Exactly six children under the grid: rows from the five-row list are neither left
            // over nor doubled.
            Assert.Equal(6, UIManager.Instance.GetUIObject(EnumUIType.ui_rank_panel).transform.Find("Scroll View/Grid").childCount);
        }
    }

    [Fact]
    public void ClickingARowShowsThatPlayersInfoAndCloseHidesIt()
    {
        using (var game = new GameSession(roles: Roles))
        {
            LoginAndClick(game, "ann", "rank_btn");
            WaitFor(game, "ui_rank_panel", "Grid/bob/playnamelabel");
            // Clicking bob's row asks for his info. The log line below shows the request goes out
            // under ann, the logged-in role.
            game.Run("click Grid/bob");
            WaitFor(game, "ui_playerinfo_panel", "namelb label=\"bob\"");
            string screen = game.Show("ui_playerinfo_panel");

            Assert.Contains("ui_playerinfo_panel/titlelb label=\"资深冒险者\"", screen);
            Assert.Contains("ui_playerinfo_panel/maxroundlb label=\"最高关卡320\"", screen);
            // bob's attack string 98765432 is shown with three significant digits as 9.87e7.
            Assert.Contains("ui_playerinfo_panel/atklb label=\"9.87e7\"", screen);
            Assert.Contains("server: player_info ann", game.Log);
            game.Run("click ui_playerinfo_panel/closebtn");
            Assert.Equal(string.Empty, game.Show("ui_playerinfo_panel"));
        }
    }

    [Fact]
    public void RankGameShowsTheGroupStartsAGameAndOpensAndClosesTheRules()
    {
        using (var game = new GameSession(roles: Roles))
        {
            LoginAndClick(game, "eve", "RankGameBtn");
            // eve at round 130 has no rank game yet. The list shows bob's row before she starts,
            // while her own rank reads 0.
            WaitFor(game, "ui_rankgame_panel", "Grid/rankgameitem/namelb label=\"bob\"");
            string screen = game.Show("ui_rankgame_panel");

            Assert.Contains("ui_rankgame_panel/checkpointlb label=\"初出茅庐\"", screen);
            Assert.Contains("ui_rankgame_panel/myranklb label=\"我的排名：0\"", screen);
            Assert.Contains("ui_rankgame_panel/startgame", screen);
            Assert.DoesNotContain("ui_rankgame_panel/mask", screen);
            // weikaiqizheban is the cover the cid test shows below round 100; eve at 130 must not
            // get it.
            Assert.DoesNotContain("weikaiqizheban", screen);

            game.Run("click startgame");
            // Once the game is running the mask appears and the start button is gone.
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/mask");
            screen = game.Show("ui_rankgame_panel");
            Assert.Contains("ui_rankgame_panel/myranklb label=\"我的排名：3\"", screen);
            Assert.Contains("namelb label=\"eve\"", screen);
            Assert.DoesNotContain("ui_rankgame_panel/startgame", screen);

            game.Run("click checkrule");
            Assert.Contains("ui_game_rank_panel/closebtn", game.Show("ui_game_rank_panel"));
            game.Run("click ui_game_rank_panel/closebtn");
            Assert.Equal(string.Empty, game.Show("ui_game_rank_panel"));
        }
    }

    [Fact]
    public void ClaimingAFinishedGameShowsItsAwardsAndAddsThemOnce()
    {
        using (var game = new GameSession(roles: Roles))
        {
            LoginAndClick(game, "ann", "RankGameBtn");
            // ann's group-500 game is over. bob's max_round of 240 is above her 180, so she ranks
            // second and the claim button shows.
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/myranklb label=\"我的排名：2\"");
            Assert.Contains("ui_rankgame_panel/receiveawardbtn", game.Show("ui_rankgame_panel"));
            int diamonds = Me.Diamond, crystals = Me.PowerCrystal;

            game.Run("click receiveawardbtn");
            // Closing the award panel without receivebtn claims nothing. The second click reopens
            // it, and the totals are checked only after receivebtn.
            game.Run("click ui_check_award_panel/closebtn");
            Assert.Equal(string.Empty, game.Show("ui_check_award_panel"));
            game.Run("click receiveawardbtn");
            // For this placing the award is 30 diamonds and 6 power crystals.
            Assert.Contains("ui_check_award_panel/awardlb label=\"魔晶 x30\\n力量结晶 x6\"", game.Show("ui_check_award_panel"));
            game.Run("click ui_check_award_panel/receivebtn");
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/startgame");

            Assert.Equal(new[] { diamonds + 30, crystals + 6 }, new[] { Me.Diamond, Me.PowerCrystal });
            Assert.Contains("diamond/Label label=\"" + Me.Diamond + "\"", game.Show("ui_main/Panel_Top"));
            Assert.Equal(string.Empty, game.Show("ui_check_award_panel"));
            Assert.DoesNotContain("ui_rankgame_panel/receiveawardbtn", game.Show("ui_rankgame_panel"));
            // a second claim (the game claimed already) adds nothing
            UIManager.Instance.GetUI<UIRankGame>(EnumUIType.ui_rankgame_panel).GetRankGameAward(null);
            game.Run("wait 1");
            Assert.Equal(new[] { diamonds + 30, crystals + 6 }, new[] { Me.Diamond, Me.PowerCrystal });
        }
    }

    [Fact]
    public void AfterAShorterListTheRankGameShowsEachRowOfALongerOne()
    {
        // gus's game starts now, so it is still running: group 1000, max_round 750.
        string running = "{\"state\":1,\"start_time\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ",\"round_group\":1000,\"max_round\":750}";
        string roles = "{" + string.Join(",", Role("ann", 150, "1234", OldGame(180)), Role("bob", 320, "98765432", OldGame(240)),
            Role("fay", 700, "100", OldGame(300)), Role("gus", 800, "100", running)) + "}";
        using (var game = new GameSession(roles: roles))
        {
            // fay's game of group 500 is over: three rows; claimed, her group is that of round 700, where gus plays alone
            LoginAndClick(game, "fay", "RankGameBtn");
            // In the finished group-500 game fay's 300 beats bob's 240 and ann's 180, so she ranks
            // first.
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/myranklb label=\"我的排名：1\"");
            Assert.Contains("namelb label=\"ann\"", game.Show("ui_rankgame_panel"));
            game.Run("click receiveawardbtn");
            game.Run("click ui_check_award_panel/receivebtn");
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/startgame");
            string screen = game.Show("ui_rankgame_panel");
            Assert.Contains("namelb label=\"gus\"", screen);
            // After the claim, the list has gus's one row. bob's row from the earlier three-row
            // list must not remain.
            Assert.DoesNotContain("namelb label=\"bob\"", screen);

            // her new game joins gus's: two rows
            game.Run("click startgame");
            // fay's new game joins gus's group, and she ranks second behind him.
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/myranklb label=\"我的排名：2\"");
            screen = game.Show("ui_rankgame_panel");
            Assert.Contains("namelb label=\"gus\"", screen);
            Assert.Contains("namelb label=\"fay\"", screen);
        }
    }

    [Fact]
    public void BelowRound100TheRankGameIsCoveredAndDoesNotStart()
    {
        using (var game = new GameSession(roles: Roles))
        {
            LoginAndClick(game, "cid", "RankGameBtn");
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/myranklb label=\"我的排名：0\"");
            // The round is read before the click, to show that a refused start does not
            // reincarnate.
            int round = ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id;
            game.Run("click startgame");
            game.Run("wait 1");
            // cid is at round 80, below 100, so the client sends no start request at all.
            Assert.DoesNotContain("server: start_game_rank cid", game.Log);
            Assert.Equal(round, ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id);

            string screen = game.Show("ui_rankgame_panel");
            Assert.Contains("ui_rankgame_panel/weikaiqizheban", screen);
            Assert.DoesNotContain("Grid", screen);
            Assert.Contains("ui_rankgame_panel/startgame", screen);
            // The stored file is indented, hence ": null" with a space. dan follows cid in it, so
            // the slice from "cid" up to "dan" is cid's entry alone.
            string cid = game.StoredRoles.Substring(game.StoredRoles.IndexOf("\"cid\""));
            Assert.Contains("\"rank_game\": null", cid.Substring(0, cid.IndexOf("\"dan\"")));
        }
    }

    [Fact]
    public void StartingAGameReincarnatesAndTheHighestRoundTheUpdatesBringIsItsScore()
    {
        using (var game = new GameSession(roles: Roles))
        {
            LoginAndClick(game, "eve", "RankGameBtn");
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/myranklb label=\"我的排名：0\"");
            game.Run("click startgame");
            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/myranklb label=\"我的排名：3\"");
            // Starting puts the round back to 1 without a separate reincarn request. Power
            // crystals read 0 and the day's reincarnation count reads 3 afterwards.
            Assert.Contains("point/Label label=\"1\"", game.Show("ui_main/Panel_Top/point"));
            Assert.Equal(new[] { 0, 3 }, new[] { Me.PowerCrystal, Me.DayReincarnCount });
            Assert.DoesNotContain("server: reincarn eve", game.Log);
            // Setting RoundId on the role table is enough for the server to store 260, checked in
            // the file before the rank game is fetched again.
            Me.RoundId = 260;
            Assert.True(game.Until(() => game.StoredRoles.Contains("\"round_id\": 260")));
            ModuleManager.Instance.GetModule<RanklistModule>().GetGameRank();

            WaitFor(game, "ui_rankgame_panel", "ui_rankgame_panel/myranklb label=\"我的排名：1\"");
            // The score is the highest round reported, 260, which puts eve first, above bob's 240.
            Assert.Contains("maxroundlb label=\"260\"", game.Show("ui_rankgame_panel"));
        }
    }

    [Fact]
    public void TitlesGoByTheHighestRound()
    {
        // server: false starts no server; TitleModule needs only its loaded table.
        using (var game = new GameSession(server: false))
        {
            TitleModule titles = new TitleModule();
            titles.Load();
            var byRound = new Dictionary<int, string>
            {
                { 0, "" }, { 1, "见习冒险者" }, { 49, "见习冒险者" }, { 50, "冒险者" }, { 499, "资深冒险者" }, { 500, "勇士" },
                { 2199, "英雄" }, { 2200, "传奇英雄" }, { 6999, "皇帝" }, { 7000, "神" },
            };

            // Each key is mapped through GetPlayerTitleName in one pass. 49/50, 2199/2200 and
            // 6999/7000 sit on either side of a title step, and round 0 gives an empty name.
            Assert.Equal(byRound.Values, byRound.Keys.Select(titles.GetPlayerTitleName));
        }
    }
}
