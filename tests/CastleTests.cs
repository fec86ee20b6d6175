/*
 * Drives the castle and the guard dungeon through GameSession scripts against one role, ann, built
 * by Roles. After each step it checks the Show output and reads GuardModule, GuardDataTable and
 * other tables. Each test starts with OpenCastle, with OpenDungeon (which also waits for the
 * server's stamina reply) or with OpenLineup, because the later clicks and Show paths assume that
 * panel is open. Row and FilledStars pick lines out of the Show text, ChallengeAndTap plays a
 * fight by tapping until the reward panel appears, and WaitFor and Until poll for results that
 * arrive after the server answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The castle and its guards: unlocking, the guard dungeon (list, challenge, sweep, stamina, reset), guard info
/// and upgrade, lineups; through Game as the player starts it, from a role in the server's roles file
/// </summary>
public class CastleTests
{
    /// <summary>Guards 1, 2 and 13 owned (2 without a challenge left, 13 at level 2), guard 3 with debris only</summary>
    const string Guards = "[{\"gid\":1,\"lv\":1,\"guard_debris_count\":5,\"transcript_lv\":1,\"duplicate_surplus_number\":3},"
        + "{\"gid\":2,\"lv\":1,\"guard_debris_count\":0,\"transcript_lv\":1,\"duplicate_surplus_number\":0,\"buy_challenge_count\":2},"
        + "{\"gid\":13,\"lv\":2,\"guard_debris_count\":0,\"transcript_lv\":1,\"duplicate_surplus_number\":3},"
        + "{\"gid\":3,\"lv\":0,\"guard_debris_count\":12,\"transcript_lv\":1,\"duplicate_surplus_number\":3}]";

    /// <summary>
    /// A roles file holding "ann" at the round (the one before it passed), with the tap skill at level 100, diamonds,
    /// omnipotent debris, guards (guard_info; both lineups 1, 2, 13) and the stamina: power, refilling for that many seconds
    /// </summary>
    static string Roles(int round = 150, string guards = Guards, int power = 80, int refilling = 0, int diamond = 500, int omnipotent = 30, int bought = 0)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // With guards null no guard section is written, so the first opening of the castle has to
        // grant guards. Otherwise both lineups are fixed at 1, 2 and 13, whatever guard_info
        // holds.
        string guard = guards == null ? "" : ",\"guard\":{\"guard_info\":" + guards
            + ",\"guard_cast_ids\":[{\"type\":0,\"cast_ids\":[1,2,13]},{\"type\":1,\"cast_ids\":[1,2,13]}]}";
        // power_time lies refilling seconds in the past, so that much refill time has already run:
        // refilling 100 leaves the countdown at 4 minutes and some seconds. pass_round_id is one
        // below round, and bought becomes buy_power_count.
        return "{\"ann\":{\"create_time\":" + now + ",\"last_update\":" + now + ",\"transcript_power\":{\"power\":" + power
            + ",\"buy_power_count\":" + bought + ",\"power_time\":" + (now - refilling) + "},\"tables\":{\"role\":{\"nick_name\":\"ann\",\"round_id\":"
            + round + ",\"diamond\":" + diamond + ",\"omnipotent_debris\":" + omnipotent + "},\"statistics\":{\"pass_round_id\":" + (round - 1)
            + "},\"skill\":[{\"sid\":2001,\"lv\":100}]" + guard + "}}}";
    }

    /// <summary>
    /// Looked up on each access, so it is the module of the running session.
    /// </summary>
    static GuardModule Guard
    {
        get { return ModuleManager.Instance.GetModule<GuardModule>(); }
    }

    static GuardDataTable Table
    {
        get { return NetMessageStation.Instance.GuardDataTable; }
    }

    /// <summary>Logs in as ann, waits for the main screen and opens the castle</summary>
    static void OpenCastle(GameSession game)
    {
        // The main screen must appear within 30 seconds of the login, and the castle panel must
        // exist right after the click.
        Assert.True(game.Login("ann"));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        game.Run("click castlebtn");
        Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_castle_panel));
    }

    /// <summary>Opens the castle and its guard dungeon, until the stamina that the server gives shows</summary>
    static void OpenDungeon(GameSession game, string power)
    {
        OpenCastle(game);
        game.Run("click ui_castle_panel/bg/guard");
        // the server's answer to the panel's query (change_type 3)
        Assert.True(game.Until(() => (int)Guard.CurrentPowerChangeType == 3));
        // The stamina label must then read the given text, such as "80/80", before the test goes
        // on.
        WaitFor(game, "powerlabel/valueLabel", "label=\"" + power + "\"");
    }

    static void WaitFor(GameSession game, string path, string line)
    {
        // Polls the Show output of the path until it holds the line; if it never does, the failure
        // message carries both the line and the whole current output.
        Assert.True(game.Until(() => game.Show(path).Contains(line)), line + " not in\n" + game.Show(path));
    }

    /// <summary>The show lines of the guard's row in the dungeon list</summary>
    static string Row(GameSession game, int id)
    {
        // The list output is cut at every row header, so each chunk holds one row's lines. The
        // last chunk naming the guard's infoBtn is that guard's row.
        return game.Show("ui_gard_transcript_panel").Split(new[] { "Grid/ui_gard_item\n" }, StringSplitOptions.None).Last(r => r.Contains("/" + id + "_infoBtn"));
    }

    /// <summary>Challenges the guard and taps until the reward panel shows (false if it does not)</summary>
    static bool ChallengeAndTap(GameSession game, int id)
    {
        // Starts the fight, then taps and waits 0.2 seconds up to 100 times, about 20 seconds of
        // game time, and stops early once the reward panel exists.
        game.Run("click " + id + "_challengeBtn");
        for (int i = 0; i < 100 && UIManager.Instance.GetUIObject(EnumUIType.ui_guard_reward_panel) == null; i++)
        {
            game.Run("tap");
            game.Run("wait 0.2");
        }
        return UIManager.Instance.GetUIObject(EnumUIType.ui_guard_reward_panel) != null;
    }

    [Fact]
    public void BelowItsRoundTheCastleShowsItselfLockedAndGrantsNoGuard()
    {
        // the SDK stand-in is a debug build (its login takes the typed name): the castle opens at round 10, not 150
        using (var game = new GameSession(roles: Roles(round: 9, guards: null)))
        {
            OpenCastle(game);

            // weikaiqi marks the locked castle, and since no guards were granted the owned list is
            // empty.
            Assert.Contains("ui_castle_panel/bg/weikaiqi", game.Show("ui_castle_panel"));
            Assert.Empty(Table.OwnedGuardIds);
        }
    }

    [Fact]
    public void TheFirstOpeningOfTheUnlockedCastleGrantsGuards1And2And13AndSetsBothLineups()
    {
        // ann owns no guards before the castle opens at round 150.
        using (var game = new GameSession(roles: Roles(guards: null)))
        {
            OpenCastle(game);

            string screen = game.Show("ui_castle_panel");
            Assert.DoesNotContain("weikaiqi", screen);
            Assert.Contains("ui_castle_panel/bg/guard", screen);
            Assert.Contains("ui_castle_panel/bg/fortunealtar", screen);
            Assert.Equal(new[] { 1, 2, 13 }, Table.OwnedGuardIds);
            Assert.Equal(new[] { 1, 2, 13 }, Table.GetGuardCastIds(0));
            Assert.Equal(new[] { 1, 2, 13 }, Table.GetGuardCastIds(1));
            // two lineups, not one list under two names
            Assert.NotSame(Table.GetGuardCastIds(0), Table.GetGuardCastIds(1));
            // The grant must also reach the server's stored roles, which Until polls for guard
            // 13's entry.
            Assert.True(game.Until(() => game.StoredRoles.Contains("\"gid\": 13")));
        }
    }

    [Fact]
    public void GuardButtonListsEveryGuardOwnedFirstWithTheStaminaAndItsCountdown()
    {
        // 15 stamina, with 100 seconds of refill already elapsed; the countdown to the next point
        // starts with 4.
        using (var game = new GameSession(roles: Roles(power: 15, refilling: 100)))
        {
            OpenDungeon(game, "15/80");

            string screen = game.Show("ui_gard_transcript_panel");
            Assert.Contains("ui_gard_transcript_panel/powerlabel label=\"体力\"", screen);
            Assert.Matches("timeLabel label=\"4:\\d+\"", screen);
            // Every line ending in _infoBtn is one list row. Its last path segment is
            // "id_infoBtn", so the id is the part before the underscore.
            List<string> rows = screen.Split('\n').Where(l => l.EndsWith("_infoBtn")).Select(l => l.Substring(l.LastIndexOf('/') + 1)).ToList();
            // The owned guards 1, 2 and 13 come first, then the unowned 3 and 4, and all 20 guards
            // are listed.
            Assert.Equal(new[] { "1", "2", "13", "3", "4" }, rows.Take(5).Select(r => r.Split('_')[0]));
            Assert.Equal(20, rows.Count);
            string first = Row(game, 1);
            Assert.Contains("bg_2/bg/nameLabel label=\"石像卫士\"", first);
            Assert.Contains("bg_2/bg/LevelLabel label=\"C\"", first);
            Assert.Contains("difficultylabel label=\"简单1\"", first);
            // A challenge costs 10 stamina, and the 3 of 3 comes from guard 1's
            // duplicate_surplus_number of 3.
            Assert.Contains("powerlabel label=\"(体力-10)\"", first);
            Assert.Contains("remainCountLabel label=\"剩余3/3次\"", first);
            Assert.Contains("desLabel01 label=\"挑战简单1胜利可获得2守卫碎片\"", first);
            Assert.DoesNotContain("mask", first);
            // At difficulty 1 the row has no sweep button; it appears at difficulty 2 once a
            // challenge is won.
            Assert.DoesNotContain("sweepBtn", first);
            // not owned: masked, no challenge
            string third = Row(game, 3);
            // Guard 3 is at lv 0 with debris only, so its row is masked and has no challenge
            // button.
            Assert.Contains("ui_gard_item/mask", third);
            Assert.DoesNotContain("challengeBtn", third);
        }
    }

    [Fact]
    public void StaminaRefillsWithTimeAndAtTheCountdownsEndThePanelAsksAgain()
    {
        // three points refilled, the fourth 25 s away (on the server's clock)
        using (var game = new GameSession(roles: Roles(power: 15, refilling: 3 * 360 + 335)))
        {
            // 3 * 360 + 335 = 1415 seconds have elapsed: 15 + 3 = 18 points, with 360 - 335 = 25
            // seconds left, so the countdown starts with 0.
            OpenDungeon(game, "18/80");
            Assert.Matches("timeLabel label=\"0:\\d+\"", game.Show("ui_gard_transcript_panel/timeLabel"));

            // Within 40 seconds the fourth point arrives and the panel asks the server again, and
            // the countdown restarts close to six minutes.
            Assert.True(game.Until(() => game.Show("powerlabel/valueLabel").Contains("label=\"19/80\""), 40));
            Assert.Matches("timeLabel label=\"(5:5\\d|6:0)\"", game.Show("ui_gard_transcript_panel/timeLabel"));
        }
    }

    [Fact]
    public void WinningAChallengeGivesDebrisRaisesTheDifficultyAndSpendsStaminaAndACount()
    {
        using (var game = new GameSession(roles: Roles()))
        {
            OpenDungeon(game, "80/80");
            Assert.True(ChallengeAndTap(game, 1));

            string screen = game.Show("ui_guard_reward_panel");
            Assert.Contains("taitou/sprite_title sprite=sprite_title_guard_win", screen);
            Assert.Contains("bg_sprite/difftip label=\"简单1通关\"", screen);
            Assert.Contains("bg_sprite/rewardLabel label=\"获得石像卫士碎片*2\"", screen);
            // Guard 1 had 5 debris and the win adds 2, giving 7; the difficulty goes from 1 to 2
            // and the challenges left from 3 to 2.
            Assert.Equal(7, Guard.GetGuardDebrisCount(1));
            Assert.Equal(2, Guard.GetGuardTranscriptLv(1));
            Assert.Equal(2, Guard.GetGuardDuplicateSurplusNumber(1));
            // The stamina falls from 80 to 80 - 10 = 70 only after the server answers, so Until
            // polls for it.
            Assert.True(game.Until(() => Guard.GuardTranscriptPower == 70));
            game.Run("click ok_btn");
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_guard_reward_panel));
            // Closing the reward panel also ends the transcript state.
            Assert.Equal(TranscriptState.None, GlobalManager.currentTranscriptState);

            // Reopening the dungeon redraws guard 1's row at the next difficulty, with a sweep
            // button now that a lower level has been won.
            game.Run("click castlebtn");
            game.Run("click ui_castle_panel/bg/guard");
            WaitFor(game, "powerlabel/valueLabel", "label=\"70/80\"");
            string row = Row(game, 1);
            Assert.Contains("difficultylabel label=\"普通2\"", row);
            Assert.Contains("remainCountLabel label=\"剩余2/3次\"", row);
            Assert.Contains("1_sweepBtn", row);
        }
    }

    [Fact]
    public void LosingAChallengeWhenTheTimeRunsOutTakesNothing()
    {
        using (var game = new GameSession(roles: Roles()))
        {
            OpenDungeon(game, "80/80");
            // Guard 13 is started but never tapped, so the timer, which gets up to 60 seconds
            // here, decides a loss; the dungeon panel closes for the fight.
            game.Run("click 13_challengeBtn");
            Assert.Equal(TranscriptState.GardTranscript, GlobalManager.currentTranscriptState);
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_gard_transcript_panel));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_guard_reward_panel) != null, 60));

            string screen = game.Show("ui_guard_reward_panel");
            Assert.Contains("sprite_title sprite=sprite_title_guard_lose", screen);
            Assert.Contains("bg_sprite/difftip label=\"简单1失败\"", screen);
            Assert.DoesNotContain("rewardLabel", screen);
            Assert.Equal(0, Guard.GetGuardDebrisCount(13));
            Assert.Equal(1, Guard.GetGuardTranscriptLv(13));
            Assert.Equal(3, Guard.GetGuardDuplicateSurplusNumber(13));
            // Debris, difficulty, the 3 challenges left and the 80 stamina are all unchanged.
            Assert.Equal(80, Guard.GuardTranscriptPower);
            // the query at the opening only: no stamina spent
            Assert.Single(game.Log.Split('\n'), l => l.Contains("server: change_transcript_power ann"));
        }
    }

    [Fact]
    public void TheKillPropKillsTheGuardAtOnceEvenOnALowRoll()
    {
        // maid 1 (thunder) follows
        string roles = Roles().Replace("\"diamond\":500", "\"diamond\":500,\"sec_kill_count\":1,\"current_maid_id\":1")
            .Replace("\"skill\":[{\"sid\":2001,\"lv\":100}]", "\"skill\":[{\"sid\":2001,\"lv\":100}],\"maid\":[{\"mid\":1,\"lv\":1}]");
        // The replacements give ann one kill prop (sec_kill_count 1) and maid 1, next to her
        // diamonds and skills.
        using (var game = new GameSession(roles: roles))
        {
            OpenDungeon(game, "80/80");
            game.Run("click 13_challengeBtn");
            // the guard comes to the hero
            Assert.True(game.Until(() => GlobalManager.currentFightState == FightState.FightingBoss && GlobalManager.currentHeroState == HeroState.Atk, 20));
            // the prop's damage rolls 90-110% of the blood: seeded so that the rolls come out below 98%
            UnityEngine.Random.InitState(26506);
            // The fight state is checked right after the click with no wait, so the kill has to
            // take effect within the click itself.
            game.Run("click ui_abilities_item/9");

            Assert.Equal(FightState.BeatBossWin, GlobalManager.currentFightState);
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_guard_reward_panel) != null, 5));
            Assert.Contains("sprite_title sprite=sprite_title_guard_win", game.Show("ui_guard_reward_panel"));
        }
    }

    [Fact]
    public void WithoutStaminaOrAChallengeLeftTheButtonsAreMaskedAndDoNothing()
    {
        // 5 stamina is below the 10 a challenge costs.
        using (var game = new GameSession(roles: Roles(power: 5, refilling: 10)))
        {
            OpenDungeon(game, "5/80");
            string row = Row(game, 1);
            Assert.Contains("1_challengeBtn/mask", row);
            Assert.Contains("remainCountLabel/1", row);
            game.Run("click 1_challengeBtn");
            Assert.Equal(TranscriptState.None, GlobalManager.currentTranscriptState);
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_gard_transcript_panel));

            // a challenge costs 10 stamina and takes a challenge left
            NetMessageStation.Instance.GTDataTable.Power = 10;
            Assert.True(Guard.CheckIsCanChallenge(1));
            Assert.False(Guard.CheckIsCanChallenge(2));
            NetMessageStation.Instance.GTDataTable.Power = 9;
            Assert.False(Guard.CheckIsCanChallenge(1));
            Guard.ChallengeGardTranscript(1);
            Assert.Equal(TranscriptState.None, GlobalManager.currentTranscriptState);
        }
    }

    [Fact]
    public void SweepGivesTheDebrisOfTheLevelBelowForStaminaAndACount()
    {
        // Guard 1 is placed at difficulty 3, so a sweep gives the reward of difficulty 2, 4
        // debris.
        string guards = Guards.Replace("\"guard_debris_count\":5,\"transcript_lv\":1", "\"guard_debris_count\":5,\"transcript_lv\":3");
        using (var game = new GameSession(roles: Roles(guards: guards)))
        {
            OpenDungeon(game, "80/80");
            Assert.Contains("desLabel02 label=\"扫荡上一难度可获得4碎片，一定几率双倍\"", Row(game, 1));
            game.Run("click 1_sweepBtn");

            string screen = game.Show("ui_guard_reward_panel");
            Assert.Contains("sprite_title sprite=sprite_title_guard_sweep", screen);
            Assert.Contains("bg_sprite/rewardLabel label=\"获得石像卫士碎片*4\"", screen);
            // 5 + 4 = 9 debris and the difficulty stays at 3, while one challenge and 10 stamina
            // are spent.
            Assert.Equal(9, Guard.GetGuardDebrisCount(1));
            Assert.Equal(3, Guard.GetGuardTranscriptLv(1));
            Assert.Contains("remainCountLabel label=\"剩余2/3次\"", Row(game, 1));
            WaitFor(game, "powerlabel/valueLabel", "label=\"70/80\"");
            game.Run("click ok_btn");
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_guard_reward_panel));
        }
    }

    [Fact]
    public void BuyingStaminaTakesDiamondsAndTheServerAddsItsMost()
    {
        using (var game = new GameSession(roles: Roles(power: 15, refilling: 10, diamond: 100)))
        {
            OpenDungeon(game, "15/80");
            game.Run("click powerlabel/addBtn");
            // With 100 diamonds and no purchase yet, the offer is 80 stamina for 20 diamonds.
            Assert.Contains("bg_sprite/tip label=\"是否花费20魔晶购买80体力\"", game.Show("ui_tip_panel"));
            game.Run("click ui_tip_panel/bg_sprite/ok_btn");

            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_tip_panel));
            // 100 - 20 = 80 diamonds. The stamina becomes 15 + 80 = 95, above the 80 shown as the
            // cap, and then the countdown label is gone.
            Assert.Equal(80, NetMessageStation.Instance.RoleDataTable.Diamond);
            WaitFor(game, "powerlabel/valueLabel", "label=\"95/80\"");
            Assert.DoesNotContain("timeLabel", game.Show("ui_gard_transcript_panel"));
            Assert.Equal(1, Guard.GTBuyPowerCount);
        }
    }

    [Fact]
    public void TheStaminaPriceRisesEveryTwoPurchasesAndTheResetPriceDoubles()
    {
        // bought 2 makes the next stamina purchase cost 40, twice the first price of 20.
        using (var game = new GameSession(roles: Roles(bought: 2)))
        {
            OpenDungeon(game, "80/80");
            Assert.Equal(40, Guard.GetAddPowerDiamond());
            // guard 2 was reset twice before (buy_challenge_count, read at the login)
            Assert.Equal(40, Guard.GetResetChallengeCountDiamond(2));
            // Guard 1 has no buy_challenge_count and pays 20, guard 2 at 2 pays 40, and guard 1
            // set to 4 pays 80.
            Assert.Equal(20, Guard.GetResetChallengeCountDiamond(1));
            Guard.SetGuardBuyChallengeCount(1, 4);
            Assert.Equal(80, Guard.GetResetChallengeCountDiamond(1));
        }
    }

    [Fact]
    public void ResettingTheChallengeCountTakesDiamondsAndGivesTheCountBack()
    {
        using (var game = new GameSession(roles: Roles(diamond: 100)))
        {
            OpenDungeon(game, "80/80");
            // The click path carries guard 2's id, the guard with no challenges left, and in the
            // tip panel bg_sprite/2 confirms.
            game.Run("click remainCountLabel/2");
            Assert.Contains("bg_sprite/tip label=\"是否花费40魔晶重置挑战次数\"", game.Show("ui_tip_panel"));
            game.Run("click ui_tip_panel/bg_sprite/2");

            // 100 - 40 = 60 diamonds; the row is back to 3 of 3 and buy_challenge_count goes from
            // 2 to 3.
            Assert.Equal(60, NetMessageStation.Instance.RoleDataTable.Diamond);
            string row = Row(game, 2);
            Assert.Contains("remainCountLabel label=\"剩余3/3次\"", row);
            Assert.DoesNotContain("mask", row);
            Assert.Equal(3, Guard.GetGuardBuyChallengeCount(2));
        }
    }

    [Fact]
    public void WithTooFewDiamondsBuyingOrResettingOpensTheShopsInfoPanelAndChangesNothing()
    {
        // 5 diamonds are below both the stamina price of 20 and guard 2's reset price of 40.
        using (var game = new GameSession(roles: Roles(power: 15, refilling: 10, diamond: 5)))
        {
            OpenDungeon(game, "15/80");
            game.Run("click powerlabel/addBtn");
            game.Run("click ui_tip_panel/bg_sprite/ok_btn");
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info));
            Assert.Equal(1, ModuleManager.Instance.GetModule<ShopModule>().id);
            // The shop panel is closed so that the reset attempt can be seen to open it again.
            UIManager.Instance.CloseUI(EnumUIType.ui_shop_info);
            game.Run("click remainCountLabel/2");
            game.Run("click ui_tip_panel/bg_sprite/2");
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info));

            // After one second nothing has changed: 5 diamonds, guard 2 still at 0 challenges, no
            // stamina purchase counted and 15 stamina.
            game.Run("wait 1");
            Assert.Equal(5, NetMessageStation.Instance.RoleDataTable.Diamond);
            Assert.Equal(0, Guard.GetGuardDuplicateSurplusNumber(2));
            Assert.Equal(0, Guard.GTBuyPowerCount);
            Assert.Contains("label=\"15/80\"", game.Show("powerlabel/valueLabel"));
        }
    }

    [Fact]
    public void GuardInfoShowsTheGuardAndUpgradingTakesItsDebrisThenOmnipotentDebris()
    {
        using (var game = new GameSession(roles: Roles()))
        {
            OpenCastle(game);
            game.Run("click ui_castle_panel/bg/guardinfo");
            string screen = game.Show("ui_guard_info_panel");
            Assert.Contains("bg/name/Label label=\"石像卫士\"", screen);
            Assert.Contains("bg/bg2/quality label=\"C\"", screen);
            Assert.Contains("bg/bg3/life label=\"110\"", screen);
            Assert.Contains("bg/bg3/power label=\"130\"", screen);
            Assert.Contains("bg/bg4/enernum label=\"11\"", screen);
            Assert.Contains("bg/bg2/spinepos/gard_boss_1", screen);
            // Guard 1 has 5 of the 10 debris its level 1 needs, and the omnipotent slider shows 0
            // of 30 while the checkbox is off. So the button is masked and the click below leaves
            // the level at 1.
            Assert.Contains("debris_count/Label label=\"5 /10\"", screen);
            Assert.Contains("upgread/Label label=\"升级\"", screen);
            Assert.Contains("magnaslider/number label=\"0/30\"", screen);
            Assert.Contains("upgread/mask", screen);
            Assert.DoesNotContain("notget", screen);
            game.Run("click bg5/debris_count/upgread");
            Assert.Equal(1, Guard.GetGuardLv(1));

            // Ticking the checkbox draws 5 of the 30 omnipotent debris to make up the 10.
            game.Run("click bg5/checkbox");
            screen = game.Show("ui_guard_info_panel");
            Assert.Contains("checkbox toggle=True", screen);
            Assert.Contains("magnaslider/number label=\"5/30\"", screen);
            Assert.DoesNotContain("upgread/mask", screen);
            game.Run("click bg5/debris_count/upgread");

            // The level goes from 1 to 2, own debris from 5 to 0 and omnipotent debris from 30 to
            // 25. Level 2 needs 150, and the panel then counts 25.
            Assert.Equal(2, Guard.GetGuardLv(1));
            Assert.Equal(0, Guard.GetGuardDebrisCount(1));
            Assert.Equal(25, NetMessageStation.Instance.RoleDataTable.Omnipotent_Debris);
            screen = game.Show("ui_guard_info_panel");
            Assert.Contains("bg/bg3/life label=\"127\"", screen);
            Assert.Contains("debris_count/Label label=\"25 /150\"", screen);
            Assert.Contains("starlevel/Grid/ui_star_item/star", screen);
        }
    }

    [Fact]
    public void SynthesizingAGuardTakesItsFragmentsAndOpensItsDungeon()
    {
        using (var game = new GameSession(roles: Roles()))
        {
            OpenDungeon(game, "80/80");
            // Guard 3 has only 12 debris at lv 0, so its panel shows notget and the button
            // synthesizes instead of upgrading.
            game.Run("click 3_infoBtn");
            string screen = game.Show("ui_guard_info_panel");
            Assert.Contains("bg/name/Label label=\"铁盾卫士\"", screen);
            Assert.Contains("ui_guard_info_panel/bg/notget", screen);
            Assert.Contains("upgread/Label label=\"合成\"", screen);
            Assert.DoesNotContain("adddebris", screen);
            game.Run("click bg5/debris_count/upgread");

            // The level 0 cost is 10, so 12 - 10 = 2 debris remain; guard 3 becomes owned and gets
            // a challenge button in the dungeon list.
            Assert.Equal(1, Guard.GetGuardLv(3));
            Assert.Equal(2, Guard.GetGuardDebrisCount(3));
            Assert.Contains(3, Table.OwnedGuardIds);
            Assert.DoesNotContain("notget", game.Show("ui_guard_info_panel"));
            Assert.Contains("3_challengeBtn", game.Show("ui_gard_transcript_panel"));
        }
    }

    [Fact]
    public void TheArrowsBrowseGuards1To20()
    {
        using (var game = new GameSession(roles: Roles()))
        {
            OpenCastle(game);
            game.Run("click ui_castle_panel/bg/guardinfo");
            // At guard 1 there is no left arrow.
            Assert.DoesNotContain("bg/left", game.Show("ui_guard_info_panel"));
            game.Run("click ui_guard_info_panel/bg/rigth");
            string screen = game.Show("ui_guard_info_panel");
            Assert.Contains("bg/name/Label label=\"木甲卫士\"", screen);
            Assert.Contains("bg/left", screen);
            Assert.Contains("spinepos/gard_boss_2", screen);
            Assert.DoesNotContain("spinepos/gard_boss_1\n", screen);
            // Twenty clicks are more than the 18 steps from guard 2 to guard 20, which is where
            // browsing stops, with the right arrow hidden.
            for (int i = 0; i < 20; i++)
            {
                game.Run("click ui_guard_info_panel/bg/rigth");
            }
            screen = game.Show("ui_guard_info_panel");
            Assert.Contains("bg/name/Label label=\"恶魔领主\"", screen);
            Assert.Contains("bg/bg2/quality label=\"S\"", screen);
            Assert.DoesNotContain("bg/rigth", screen);

            // the panel kept, guard 1 again: its right arrow is back
            game.Run("click ui_guard_info_panel/closebtn");
            game.Run("click ui_castle_panel/bg/guardinfo");
            screen = game.Show("ui_guard_info_panel");
            Assert.Contains("bg/name/Label label=\"石像卫士\"", screen);
            Assert.Contains("bg/rigth", screen);
        }
    }

    [Fact]
    public void UpgradeDebrisCostGoesByTheLevel()
    {
        using (var game = new GameSession(roles: Roles()))
        {
            OpenCastle(game);
            // Each entry maps a level to the cost of guard 1's next upgrade. The costs do not only
            // rise: 150 at level 2 but 75 at level 3, and 2375 at 15 but 400 at 16.
            var costs = new Dictionary<int, int> { { 0, 10 }, { 1, 10 }, { 2, 150 }, { 3, 75 }, { 5, 425 }, { 9, 1225 }, { 15, 2375 }, { 16, 400 }, { 20, 4500 } };
            foreach (KeyValuePair<int, int> lvCost in costs)
            {
                Assert.Equal(lvCost.Value, Guard.GetReduceDebris(1, lvCost.Key));
            }
            // Guard 13 at level 1 costs 20, not guard 1's 10, so the cost depends on the guard as
            // well as the level.
            Assert.Equal(20, Guard.GetReduceDebris(13, 1));
        }
    }

    /// <summary>The filled stars in the show lines of a guard's panel</summary>
    static int FilledStars(string screen)
    {
        // Only lines whose path ends exactly in the star item's star node are counted.
        return screen.Split('\n').Count(line => line.EndsWith("starlevel/Grid/ui_star_item/star"));
    }

    [Fact]
    public void AGuardsFilledStarsDoNotFallAsItsLevelRisesOnItsInfoAndItsCard()
    {
        // guards 1 to 5 and 13 (in both lineups) at levels 12 to 29, where four stars show
        int[] ids = { 1, 2, 3, 4, 5, 13 };
        int[] levels = { 12, 14, 15, 20, 25, 29 };
        // Each guard gets only its gid and the level at the same index, for example guard 13 at
        // 29.
        string guards = "[" + string.Join(",", ids.Select((id, i) => "{\"gid\":" + id + ",\"lv\":" + levels[i] + "}")) + "]";
        using (var game = new GameSession(roles: Roles(guards: guards)))
        {
            OpenCastle(game);
            game.Run("click ui_castle_panel/bg/guardinfo");
            // The info panel is read for guards 1 to 5 by the right arrow; afterwards each card is
            // opened by a 0.6 second press on the guard's row in the altar lineup, guard 13
            // included.
            var info = new List<int> { FilledStars(game.Show("ui_guard_info_panel")) };
            for (int i = 1; i < 5; i++)
            {
                game.Run("click ui_guard_info_panel/bg/rigth");
                info.Add(FilledStars(game.Show("ui_guard_info_panel")));
            }
            game.Run("click ui_guard_info_panel/closebtn");
            game.Run("click ui_castle_panel/bg/fortunealtar");
            game.Run("click bg2/setguardcast");
            var card = new List<int>();
            foreach (int id in ids)
            {
                game.Run("press Grid2/" + id + " 0.6");
                card.Add(FilledStars(game.Show("ui_guard_info_cast_panel")));
            }

            // levels 12 and 14: two and four of the four stars
            Assert.Equal(new[] { 2, 4 }, info.Take(2));
            // A list equal to its sorted self means the star counts never fall from one guard to
            // the next as the levels rise. The cards of the five shared guards must match the info
            // panel.
            Assert.Equal(info.OrderBy(n => n), info);
            Assert.Equal(info, card.Take(5));
            Assert.Equal(card.OrderBy(n => n), card);
        }
    }

    /// <summary>Opens the altar's lineup panel</summary>
    static void OpenLineup(GameSession game)
    {
        OpenCastle(game);
        game.Run("click ui_castle_panel/bg/fortunealtar");
        game.Run("click bg2/setguardcast");
        Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_adjust_panel));
    }

    [Fact]
    public void TappingOwnedGuardsAddsOrRemovesThemUpToFiveAndTheStatsFollow()
    {
        // The constant has a single ], so guards 4, 5 and 6 are appended at level 1 right before
        // it; the lineups stay 1, 2 and 13.
        string guards = Guards.Replace("]", "," + string.Join(",", new[] { 4, 5, 6 }.Select(g => "{\"gid\":" + g + ",\"lv\":1}")) + "]");
        using (var game = new GameSession(roles: Roles(guards: guards)))
        {
            OpenLineup(game);
            string screen = game.Show("ui_adjust_panel");
            // These are the stats of lineup 1, 2, 13. statemask marks a guard already in the
            // lineup, and guard 3, not owned, has no row.
            Assert.Contains("bg/des/life label=\"生命:577\"", screen);
            Assert.Contains("bg/des/power label=\"战力:726\"", screen);
            Assert.Contains("Grid1/13/lv label=\"2\"", screen);
            Assert.Contains("Grid2/13/statemask", screen);
            Assert.DoesNotContain("Grid2/4/statemask", screen);
            Assert.DoesNotContain("Grid2/3", screen);

            // Removing guard 13 gives 726 - 273 = 453, the power its card shows in the next test.
            game.Run("click Grid2/13");
            screen = game.Show("ui_adjust_panel");
            Assert.DoesNotContain("Grid1/13", screen);
            Assert.DoesNotContain("Grid2/13/statemask", screen);
            Assert.Contains("bg/des/power label=\"战力:273\"", screen);

            // Guards 4, 5 and 6 bring the lineup to five members, so 13 after them is refused and
            // the lineup is 1, 2, 4, 5, 6.
            foreach (int id in new[] { 4, 5, 6, 13 })
            {
                game.Run("click Grid2/" + id);
            }
            screen = game.Show("ui_adjust_panel");
            Assert.Equal(new[] { 1, 2, 4, 5, 6 }, Table.GetGuardCastIds(1));
            Assert.DoesNotContain("Grid1/13", screen);
            Assert.Contains("bg/des/power label=\"战力:819\"", screen);

            // a tap on the selected row takes the guard out too
            game.Run("click Grid1/6");
            // 819 - 624 = 195 is guard 6's share.
            Assert.Contains("bg/des/power label=\"战力:624\"", game.Show("ui_adjust_panel"));
            // Confirming saves only lineup 1; lineup 0 keeps 1, 2, 13, and the altar's attack
            // shows the saved 624.
            game.Run("click ui_adjust_panel/bg/surebtn");

            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_adjust_panel));
            Assert.Equal(new[] { 1, 2, 4, 5 }, Table.GetGuardCastIds(1));
            Assert.Equal(new[] { 1, 2, 13 }, Table.GetGuardCastIds(0));
            Assert.Contains("bg2/bg3/attacklb label=\"624\"", game.Show("ui_fortune_altar_panel"));
        }
    }

    [Fact]
    public void ALongPressOnAGuardOpensItsCardAndAnEmptyLineupIsNotSaved()
    {
        using (var game = new GameSession(roles: Roles()))
        {
            OpenLineup(game);
            // The 0.6 second press opens the card and leaves guard 13 in the lineup.
            game.Run("press Grid2/13 0.6");
            string card = game.Show("ui_guard_info_cast_panel");
            Assert.Contains("bg/name/Label label=\"暗影刺客\"", card);
            Assert.Contains("bg/bg2/quality label=\"B\"", card);
            Assert.Contains("bg/bg3/power label=\"453\"", card);
            Assert.Contains("spinepos/gard_boss_13", card);
            Assert.Contains(13, Table.GetGuardCastIds(1));
            game.Run("click ui_guard_info_cast_panel/closebtn");
            Assert.DoesNotContain("ui_guard_info_cast_panel", game.Show());

            game.Run("press Grid1/2 0.6");
            Assert.Contains("bg/name/Label label=\"木甲卫士\"", game.Show("ui_guard_info_cast_panel"));
            // Tapping all three in Grid1 empties the lineup, so confirming keeps the adjust panel
            // open and shows the altar cast list instead of saving.
            foreach (int id in new[] { 1, 2, 13 })
            {
                game.Run("click Grid1/" + id);
            }
            game.Run("click ui_adjust_panel/bg/surebtn");
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_altar_cast_list));
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_adjust_panel));
        }
    }
}
