/*
 * Drives the idle-hunting flow end to end: each test writes a roles file with Roles, opens a
 * GameSession on it and logs in. It then clicks through the tip, hooking, buy and reward panels
 * and checks their dumped text, the stored roles and module state. Open must come first, since it
 * logs in and waits for the main screen before any click can land. Start builds on Open with the
 * diamond start and waits for the hooking panel. Time checks use real seconds from Now, with
 * ranges that leave slack.
 */
using System;
using System.Linq;
using BigIntegerLibrary;
using Xunit;

/// <summary>
/// Idle hunting: the hook tip, start, the hooking panel, stop / finish now / auto, the rewards and the
/// resume after login; through Game as the player starts it, the role's diamonds, month card and hook in the roles file
/// </summary>
public class HookTests
{
    /// <summary>
    /// Real Unix seconds, so create times and hook start times in the roles file line up with the
    /// game's clock during the run.
    /// </summary>
    static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    /// <summary>
    /// A role at round 2 that can hook to round arrive (the tip's time: 10 s a round from round 2), with diamonds,
    /// maybe a month card and a hook that runs
    /// </summary>
    static string Roles(int diamond, int arrive = 14, long monthCardEnd = 0, string hook = null)
    {
        // The remaining time is (arrive - 2) * 10 seconds: the default arrive of 14 gives 120 s,
        // shown as 00:02:00, and arrive 3 gives 10 s. A hook string is spliced in raw as a JSON
        // object and left out when null; monthCardEnd 0 means no card runs.
        return "{\"ann\":{\"create_time\":" + Now + ",\"last_update\":" + Now + ",\"month_card_end\":" + monthCardEnd
            + (hook == null ? "" : ",\"hook\":" + hook) + ",\"tables\":{\"role\":{\"round_id\":2,\"nick_name\":\"ann\",\"diamond\":" + diamond
            + ",\"gold\":\"100\",\"hook_arrive_id\":" + arrive + ",\"hook_remain_time\":" + (arrive - 2) * 10 + ",\"start_hook_id\":1},"
            + "\"statistics\":{\"pass_round_id\":1},\"skill\":[{\"sid\":2001,\"lv\":1}]}}}";
    }

    /// <summary>
    /// Fetched from the module manager on each use, so it reads whatever hook module the running
    /// session holds.
    /// </summary>
    static HookModule Hook
    {
        get { return ModuleManager.Instance.GetModule<HookModule>(); }
    }

    static void Open(GameSession game, string button = "hook_btn")
    {
        // Login must succeed and the main screen must exist, polled for up to 30 s, before a
        // button is clicked; a null button leaves every panel closed.
        Assert.True(game.Login("ann"));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        if (button != null)
        {
            game.Run("click " + button);
        }
    }

    static void WaitFor(GameSession game, string path, string line, double seconds = 10)
    {
        // Polls the panel's dumped text until it holds the line; on timeout the message carries
        // the whole dump.
        Assert.True(game.Until(() => game.Show(path).Contains(line), seconds), line + " not in\n" + game.Show(path));
    }

    /// <summary>Opens the tip, starts with diamonds, waits for the hooking panel</summary>
    static void Start(GameSession game)
    {
        Open(game);
        game.Run("click btn_diamond");
        // Only the prefix of the round label is matched, so this works for any arrival round.
        WaitFor(game, "ui_hooking_panel", "roundid label=\"2/");
    }

    [Fact]
    public void HookButtonShowsTheTipWithRoundTimeAndTheDiamondOrMoonButton()
    {
        using (var game = new GameSession(roles: Roles(200)))
        {
            Open(game);
            string tip = game.Show("ui_hooktip_panel");
            // The tip shows the arrival round 14 and its 120 s; without a month card only the
            // diamond button is there.
            Assert.Contains("whitebg_sprite/roundid_label label=\"14\"", tip);
            Assert.Contains("whitebg_sprite/time_label label=\"00:02:00\"", tip);
            Assert.Contains("btn_diamond/label2 label=\"26\"", tip);
            Assert.Contains("des_diamond_label label=\"购买月卡可免费挂机\"", tip);
            Assert.DoesNotContain("btn_moon", tip);
            game.Run("click ui_hooktip_panel/closeBtn");
            game.Run("wait 0.1");
            // A closed panel dumps as an empty string.
            Assert.Equal(string.Empty, game.Show("ui_hooktip_panel"));
        }
        // A card ending a day from now with no diamonds: the moon button starts the hook and the
        // diamond count stays at 0.
        using (var game = new GameSession(roles: Roles(0, monthCardEnd: Now + 86400)))
        {
            Open(game);
            string tip = game.Show("ui_hooktip_panel");
            Assert.Contains("btn_moon/label label=\"开始挂机\"", tip);
            Assert.Contains("des_moon_label label=\"管他什么卡反正免费\"", tip);
            Assert.DoesNotContain("btn_diamond", tip);
            // with the month card the hook is free
            game.Run("click btn_moon");
            WaitFor(game, "ui_hooking_panel", "roundid label=\"2/14\"");
            Assert.Contains("diamond/Label label=\"0\"", game.Show("Panel_Top/diamond"));
        }
    }

    [Fact]
    public void StartTakesTheDiamondsAndTheHookingPanelCountsDownWhileTheRoundsGoOn()
    {
        using (var game = new GameSession(roles: Roles(200)))
        {
            Start(game);
            Assert.Equal(string.Empty, game.Show("ui_hooktip_panel"));
            // 200 diamonds less the 26 of the tip's price leave 174.
            Assert.Contains("diamond/Label label=\"174\"", game.Show("Panel_Top/diamond"));
            Assert.Contains("bg/sprite/time label=\"00:02:00\"", game.Show("ui_hooking_panel"));
            // Starting stores a hook object in the server's roles file.
            Assert.Contains("\"hook\": {", game.StoredRoles);
            Assert.Equal((int)EnumClientGameState.Hook, Hook.CurrentGameState);
            // 10 s a round (120 s for 12 rounds)
            game.Run("wait 11");
            string panel = game.Show("ui_hooking_panel");
            // After 11 s the time may read 01:48 to 01:50, depending on where the tick falls; one
            // round has passed, so round 3.
            Assert.Matches("bg/sprite/time label=\"00:01:(4[89]|50)\"", panel);
            Assert.Contains("bg/sprite/roundid label=\"3/14\"", panel);
            Assert.Equal(3, ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id);
        }
    }

    [Fact]
    public void TooFewDiamondsForTheHookOpenTheShop()
    {
        // 10 diamonds are below the 26 needed: the click closes the tip, opens the shop and sends
        // no start_hook, checked a second later.
        using (var game = new GameSession(roles: Roles(10)))
        {
            Open(game);
            game.Run("click btn_diamond");
            game.Run("wait 0.1");
            Assert.Equal(string.Empty, game.Show("ui_hooktip_panel"));
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_shop_panel));
            game.Run("wait 1");
            Assert.DoesNotContain("server: start_hook", game.Log);
        }
    }

    [Fact]
    public void StopByHandEndsTheHookAtTheRoundReached()
    {
        using (var game = new GameSession(roles: Roles(200)))
        {
            Start(game);
            game.Run("click cancelbtn");
            // Cancel only asks; the stop happens on the sure button.
            Assert.Contains("deslabel label=\"您确定要就此中断挂机？\"", game.Show("ui_hookbuy_panel"));
            // the buy panel has no class of its own: it opens with none added
            Assert.DoesNotContain("AddComponent asking for invalid type", game.Log);
            game.Run("click ui_hookbuy_panel/surebtn");
            // Stopped before any round passed, so the reward is for round 2, the hook leaves the
            // stored roles and the state goes back to Main.
            WaitFor(game, "ui_hookreward_panel", "roundLabel/roundId label=\"2\"");
            Assert.Equal(string.Empty, game.Show("ui_hooking_panel"));
            Assert.Equal((int)EnumClientGameState.Main, Hook.CurrentGameState);
            Assert.DoesNotContain("\"hook\": {", game.StoredRoles);
        }
    }

    [Fact]
    public void FinishNowTakesTheDiamondsAndGivesTheRewardsOfTheArrivalRound()
    {
        using (var game = new GameSession(roles: Roles(200)))
        {
            Start(game);
            // Gold is read before finishing so the top bar can be checked as old gold plus the
            // reward.
            BigInteger gold = ModuleManager.Instance.GetModule<HeroModule>().HeroGold;
            game.Run("click completebtn");
            // Finishing now costs 60 diamonds: 174 - 60 leaves the 114 shown on the top bar.
            Assert.Contains("deslabel label=\"是否花费60魔晶立即完成挂机\"", game.Show("ui_hookbuy_panel"));
            game.Run("click ui_hookbuy_panel/surebtn");
            WaitFor(game, "ui_hookreward_panel", "roundLabel/roundId label=\"14\"");
            string reward = game.Show("ui_hookreward_panel");
            HookRewardData data = Hook.HookReward;
            Assert.Contains("jiejingLabel/jiejing label=\"5\"", reward);
            // Labels are built from HookReward with the same scientific formatting the panels use,
            // so the reward values need not be known here.
            Assert.Contains("sprite_ice/ice label=\"" + data.Element_Ice + "\"", reward);
            Assert.Contains("goldLabel/gold label=\"" + SpecialNumber.ToScientificNotation(data.HookGold) + "\"", reward);
            string top = game.Show("Panel_Top");
            Assert.Contains("diamond/Label label=\"114\"", top);
            Assert.Contains("crystal/Label label=\"5\"", top);
            Assert.Contains("gold/Label label=\"" + SpecialNumber.ToScientificNotation(gold + data.HookGold) + "\"", top);
            game.Run("click sureBtn");
            game.Run("wait 0.1");
            Assert.Equal(string.Empty, game.Show("ui_hookreward_panel"));
            // play goes on from the round reached (a boss round's one before)
            Assert.Contains("point/Label label=\"14\"", game.Show("Panel_Top/point"));
        }
    }

    [Fact]
    public void WhenTheTimeRunsOutThePanelCompletesTheHookOnceAndRewardsOnce()
    {
        // Arrival round 3 leaves 10 s, so waiting 12 s runs the time out and the panel completes
        // the hook by itself.
        using (var game = new GameSession(roles: Roles(200, arrive: 3)))
        {
            Start(game);
            BigInteger gold = ModuleManager.Instance.GetModule<HeroModule>().HeroGold;
            game.Run("wait 12");
            WaitFor(game, "ui_hookreward_panel", "roundLabel/roundId label=\"3\"");
            Assert.Equal(gold + Hook.HookReward.HookGold, ModuleManager.Instance.GetModule<HeroModule>().HeroGold);
            // a late complete_hook of the same run is not answered again: no second reward
            gold = ModuleManager.Instance.GetModule<HeroModule>().HeroGold;
            // A second HookComplete after the run has ended: the server answers that no hook runs
            // and the gold stays the same.
            Hook.HookComplete();
            Assert.True(game.Until(() => game.Log.Contains("server: no hook runs")));
            Assert.Equal(gold, ModuleManager.Instance.GetModule<HeroModule>().HeroGold);
        }
    }

    [Fact]
    public void LoginWhileAHookRunsReopensTheHookingPanelWithTheTimeLeft()
    {
        // Started 30 s ago on a 120 s run at 10 s a round from round 2: 2 + 30 / 10 = round 5,
        // with about 90 s left.
        string hook = "{\"start\":2,\"arrive\":14,\"time\":120,\"start_time\":" + (Now - 30) + "}";
        using (var game = new GameSession(roles: Roles(200, hook: hook)))
        {
            Assert.True(game.Login("ann"));
            WaitFor(game, "ui_hooking_panel", "roundid label=\"5/14\"", 30);
            string time = game.Show("ui_hooking_panel").Split('\n').First(l => l.Contains("bg/sprite/time "));
            // 01:00 to 01:39 leaves room for the time the login takes.
            Assert.Matches("00:01:[0-3]\\d", time);
        }
    }

    [Fact]
    public void LoginAfterTheHookTimeCompletesItWithItsRewards()
    {
        // Started 300 s ago, past its 120 s, so the login completes it and shows the rewards
        // instead of the hooking panel.
        string hook = "{\"start\":2,\"arrive\":14,\"time\":120,\"start_time\":" + (Now - 300) + "}";
        using (var game = new GameSession(roles: Roles(200, hook: hook)))
        {
            Assert.True(game.Login("ann"));
            WaitFor(game, "ui_hookreward_panel", "roundLabel/roundId label=\"14\"", 30);
            Assert.Equal(string.Empty, game.Show("ui_hooking_panel"));
            Assert.Equal(5, ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal);
        }
    }

    [Fact]
    public void RewardsAreTheGoldBetweenTheRoundsAndForEachTenRoundsCrystalsAndDebris()
    {
        using (var game = new GameSession(roles: Roles(200)))
        {
            Start(game);
            game.Run("click completebtn");
            game.Run("click ui_hookbuy_panel/surebtn");
            // Finishing at once gives the full rewards from round 2 to 14.
            WaitFor(game, "ui_hookreward_panel", "roundId label=\"14\"");
            HookRewardData data = Hook.HookReward;
            BigInteger basic = ModuleManager.Instance.GetModule<RoundModule>().Round_BasicGold;
            // basic * (6 * ShiftRight(12^(end-1), end-1) - 6) less the same of the start round (the library's shift is
            // decimal: 12^13 / 10^13 = 10, 12 / 10 = 1), from round 2 to 14
            Assert.Equal(basic * 6 * (10 - 1), data.HookGold);
            Assert.Equal(5, data.StrengthCrystalCount);
            // 2 a ten rounds, by 0.9 to 1.1, a fifth, at least 1
            foreach (int debris in new[] { data.Element_Ice, data.Element_Fire, data.Element_Earth, data.Element_Life, data.Element_Thunder })
            {
                Assert.Equal(1, debris);
            }
        }
    }

    [Fact]
    public void AfterANormalReincarnationTheHookReachesNineTenthsOfThePassedRoundsAvoidingABoss()
    {
        using (var game = new GameSession(roles: Roles(200)))
        {
            // No button is clicked: the test calls the module directly.
            Open(game, null);
            GlobalManager.currentReincarnState = ReincarnState.Normal;
            NetMessageStation.Instance.StatisticsDataTable.PassRoundId = 50;
            // OnReincarn is private, so it is called by reflection with a null argument once the
            // state and the passed round are set.
            typeof(HookModule).GetMethod("OnReincarn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Hook, new object[] { null });
            // Nine tenths of 50 is 45, yet the arrival is 44, one round before, which the test's
            // name ties to a boss; 430 s is 10 s for each of 43 rounds.
            Assert.Equal(44, Hook.HookArriveId);
            Assert.Equal(430, Hook.HookRemainTime);
            NetMessageStation.Instance.StatisticsDataTable.PassRoundId = 40;
            typeof(HookModule).GetMethod("OnReincarn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(Hook, new object[] { null });
            // Nine tenths of 40 is 36, kept as it is.
            Assert.Equal(36, Hook.HookArriveId);
        }
    }
}
