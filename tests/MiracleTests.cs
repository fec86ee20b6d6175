/*
 * Covers miracles through a GameSession: a roles file built by Roles holds "mia" with given
 * crystals, diamonds, reincarnations, owned miracles and a summon list, and each test logs in and
 * opens the miracle panel. The expected prices and bonuses are worked from those numbers. An
 * upgrade costs the stone price times level squared in crystals, or half of that rounded up in
 * diamonds. The attack bonus is ten percent per crystal, plus five more per reincarnation.
 * Candidates reads the summon list back from the ids in the item names, which ties the panel to
 * MiracleDataTable and to what summoning adds.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Miracles: the panel, upgrades with crystals or diamonds, the handbook, the summon list and its re-roll,
/// summoning; through Game as the player starts it, from a role with crystals and diamonds in the server's roles file
/// </summary>
public class MiracleTests
{
    /// <summary>
    /// A roles file holding "mia" with crystals, diamonds, reincarnations and miracles ([{mid, lv}]) and a summon list
    /// </summary>
    static string Roles(int crystals, int diamonds, string owned, string summon = "[3,4,5,6]", int reincarn = 0)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Owned miracles are written as a JSON array of {mid, lv} and the summon list as a JSON
        // array of ids, each inserted as given.
        return "{\"mia\":{\"create_time\":" + now + ",\"last_update\":" + now + ",\"tables\":{\"role\":{\"round_id\":1,\"nick_name\":\"mia\",\"power_crystal\":"
            + crystals + ",\"diamond\":" + diamonds + ",\"reincarn\":" + reincarn + "},\"skill\":[{\"sid\":2001,\"lv\":1}],\"miracle\":{\"owned\":"
            + owned + ",\"summon_list\":" + summon + "}}}}";
    }

    /// <summary>
    /// Miracle 2 sits at level 5, its top level, and miracle 1 at level 1, so one role shows both a
    /// miracle that can be upgraded and one that cannot.
    /// </summary>
    const string OwnsTwo = "[{\"mid\":2,\"lv\":5},{\"mid\":1,\"lv\":1}]";

    /// <summary>
    /// Logs in as mia, waits for the main screen and opens the miracle panel
    /// </summary>
    static void OpenMiracles(GameSession game)
    {
        Assert.True(game.Login("mia"));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        game.Run("click miracleBtn");
        // The panel must exist right after the click, with no wait in between.
        Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_panel));
    }

    static MiracleModule Module
    {
        get { return ModuleManager.Instance.GetModule<MiracleModule>(); }
    }

    static RoleDataTable Role
    {
        get { return NetMessageStation.Instance.RoleDataTable; }
    }

    /// <summary>
    /// The candidates of the summon list as the panel shows them: the ids their buttons are named after
    /// </summary>
    static int[] Candidates(GameSession game)
    {
        // Each candidate's item has a child named by its miracle id holding a Label; the trailing
        // space in the pattern limits matches to that Label's own dump line, e.g. ".../5/Label
        // label=..." gives 5.
        return Regex.Matches(game.Show("ui_miracle_callnew_panel/bg/Grid"), @"ui_callnewmiracale_item/(\d+)/Label ").Cast<Match>()
            .Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void MiracleButtonOpensThePanelWithEachOwnedMiracleTheCrystalsAndTheAttackBonus()
    {
        using (var game = new GameSession(roles: Roles(40, 30, OwnsTwo)))
        {
            OpenMiracles(game);
            string screen = game.Show("ui_miracle_panel");

            Assert.Contains("ui_miracle_panel/crystal/Label label=\"40\"", screen);
            // 40 crystals at ten percent each, with no reincarnation, give 400%.
            Assert.Contains("ui_miracle_panel/miracleAllAtkLabel label=\"增加总攻击力400%\"", screen);
            Assert.Contains("Grid/1/miracleName label=\"丰收奇迹\"", screen);
            Assert.Contains("Grid/1/miracleLevel label=\"Lv.1/10\"", screen);
            Assert.Contains("Grid/1/miracleDescribe label=\"金币怪掉落150%的金币\"", screen);
            // The level 1 upgrade costs 3 crystals, the stone price 3 times 1 squared.
            Assert.Contains("Grid/1/1/upneedMcNum label=\"3\"", screen);
            // a miracle at its top level comes last, its buttons give way to the full mark
            Assert.True(screen.IndexOf("Grid/1/") < screen.IndexOf("Grid/2/"));
            Assert.Contains("Grid/2/miracleLevel label=\"Lv.5/5\"", screen);
            Assert.Contains("Grid/2/miracleLvfullmask", screen);
            // A miracle at its top level has no upgrade button.
            Assert.DoesNotContain("Grid/2/2", screen);
        }
    }

    [Fact]
    public void UpgradeTakesCrystalsOrWithTheCheckboxDiamondsAndRaisesTheLevelAndItsBonus()
    {
        using (var game = new GameSession(roles: Roles(40, 30, OwnsTwo)))
        {
            OpenMiracles(game);
            Assert.Equal(150f, Module.MiracleAddToFengShou());
            // Upgrading miracle 1 from level 1 takes 3 crystals: 40 becomes 37, the bonus drops to
            // 370%, and the next price is 3 * 2 * 2 = 12.
            game.Run("click Grid/1/1");

            string screen = game.Show("ui_miracle_panel");
            Assert.Equal(37, Role.PowerCrystal);
            Assert.Contains("ui_miracle_panel/crystal/Label label=\"37\"", screen);
            Assert.Contains("Grid/1/miracleLevel label=\"Lv.2/10\"", screen);
            Assert.Contains("Grid/1/miracleDescribe label=\"金币怪掉落160%的金币\"", screen);
            Assert.Contains("Grid/1/1/upneedMcNum label=\"12\"", screen);
            Assert.Contains("miracleAllAtkLabel label=\"增加总攻击力370%\"", screen);
            // Each level adds 10 to the harvest bonus: 150 at level 1, 160 at 2, 170 at 3.
            Assert.Equal(160f, Module.MiracleAddToFengShou());

            game.Run("click checkbox");
            // With the checkbox on, the diamond price for level 2 is 12 / 2 = 6.
            Assert.Contains("Grid/1/upmiraceUseDiaBtn/upneedMcNum label=\"6\"", game.Show("ui_miracle_panel"));
            game.Run("click Grid/1/upmiraceUseDiaBtn");

            screen = game.Show("ui_miracle_panel");
            // The diamond upgrade takes 6 diamonds (30 to 24) and leaves the crystals at 37; the
            // price for level 3 is 27 / 2 = 13.5, rounded up to 14.
            Assert.Equal(24, Role.Diamond);
            Assert.Equal(37, Role.PowerCrystal);
            Assert.Contains("Grid/1/miracleLevel label=\"Lv.3/10\"", screen);
            Assert.Contains("Grid/1/upmiraceUseDiaBtn/upneedMcNum label=\"14\"", screen);
            Assert.Equal(170f, Module.MiracleAddToFengShou());
            // The new level is also written into MiracleDataTable, not only shown.
            Assert.Equal(3, NetMessageStation.Instance.MiracleDataTable.GetMiracleLv(1));
        }
    }

    [Fact]
    public void TooFewCrystalsOrDiamondsShowTheMaskAndTheClickChangesNothing()
    {
        using (var game = new GameSession(roles: Roles(2, 1, OwnsTwo)))
        {
            OpenMiracles(game);
            // 2 crystals are below the 3 needed, so the crystal button carries its mask.
            Assert.Contains("Grid/1/1/useCrystalMask", game.Show("ui_miracle_panel"));
            game.Run("click Grid/1/1");
            game.Run("click checkbox");
            Assert.Contains("Grid/1/upmiraceUseDiaBtn/useDiaMask", game.Show("ui_miracle_panel"));
            game.Run("click Grid/1/upmiraceUseDiaBtn");

            // Clicks on masked buttons leave the level, the crystals and the diamonds unchanged.
            Assert.Contains("Grid/1/miracleLevel label=\"Lv.1/10\"", game.Show("ui_miracle_panel"));
            Assert.Equal(2, Role.PowerCrystal);
            Assert.Equal(1, Role.Diamond);
        }
    }

    [Fact]
    public void UpgradeCostIsStoneTimesLevelSquaredAndInDiamondsHalfOfItRoundedUp()
    {
        // No crystals or diamonds are given, because the prices do not depend on the balance.
        using (var game = new GameSession(roles: Roles(0, 0, OwnsTwo)))
        {
            OpenMiracles(game);
            MiracleData harvest = Module.GetMiracle(1);
            foreach (int[] lvCrystalsDiamonds in new[] { new[] { 1, 3, 2 }, new[] { 2, 12, 6 }, new[] { 3, 27, 14 } })
            {
                // Sets the level of the MiracleData that GetMiracle returns directly, so both
                // price methods read the new level, e.g. level 3 gives 3 * 9 = 27 crystals and 14
                // diamonds.
                harvest.MiracleCurrentLv = lvCrystalsDiamonds[0];
                Assert.Equal(lvCrystalsDiamonds[1], Module.GetMiracleUpNum(1));
                Assert.Equal(lvCrystalsDiamonds[2], Module.GetMiracleUpNeedDiamondNum(1));
            }
        }
    }

    [Fact]
    public void AttackBonusIsBasePlusPerReincarnationTimesTheCrystalsShownAsTimesOverAThousand()
    {
        using (var game = new GameSession(roles: Roles(100, 0, OwnsTwo, reincarn: 2)))
        {
            OpenMiracles(game);

            // (10 + 5 * 2) * 100 = 2000, which is above a thousand, so it is shown as a multiple,
            // 2000 / 100 = 20.
            Assert.Equal((10 + 5 * 2) * 100, Module.ComputeAllMiracleAddition());
            Assert.Contains("miracleAllAtkLabel label=\"增加总攻击力20倍\"", game.Show("ui_miracle_panel"));
        }
    }

    [Fact]
    public void HandbookListsEveryMiracleAndMarksTheOwnedOnes()
    {
        using (var game = new GameSession(roles: Roles(0, 0, OwnsTwo)))
        {
            OpenMiracles(game);
            game.Run("click handbookbtn");
            string screen = game.Show("ui_miracle_book_panel");

            // The handbook lists eight miracles, one row each, keyed by id.
            Assert.Equal(8, Regex.Matches(screen, @"Grid/\d+/miraclebookName ").Count);
            Assert.Contains("Grid/3/miraclebookName label=\"雄起奇迹\"", screen);
            Assert.Contains("Grid/3/miraclebookDes label=\"盛宴的效果增加10%\"", screen);
            Assert.Contains("Grid/3/miraclebookIcon sprite=miracle_3", screen);
            Assert.Contains("Grid/1/summonedSp", screen);
            Assert.Contains("Grid/2/summonedSp", screen);
            // The owned mark is only on ids 1 and 2, the miracles the role holds.
            Assert.DoesNotContain("Grid/3/summonedSp", screen);

            game.Run("click ui_miracle_book_panel/bg/close_btn");
            game.Run("wait 0.5");
            // The close button removes the handbook panel after the half-second wait.
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_book_panel));
        }
    }

    [Fact]
    public void SummonListShowsFourCandidatesAndReRollingPicksUnownedOnesForThePrice()
    {
        using (var game = new GameSession(roles: Roles(40, 30, OwnsTwo)))
        {
            OpenMiracles(game);
            game.Run("click callnewbookbtn");
            string screen = game.Show("ui_miracle_callnew_panel");
            // Before any re-roll the list is the stored summon_list, in its stored order.
            Assert.Equal(new[] { 3, 4, 5, 6 }, Candidates(game));
            Assert.Contains("ui_callnewmiracale_item/miracleName label=\"雄起奇迹\"", screen);
            // A re-roll costs 9 crystals or 14 diamonds.
            Assert.Contains("bg/useStoneBtn/useStoneNum label=\"-9\"", screen);
            Assert.Contains("bg/useCrystalBtn/usecrystalNum label=\"-14\"", screen);

            game.Run("click bg/useStoneBtn");
            // 40 - 9 = 31 crystals after one re-roll.
            Assert.Equal(31, Role.PowerCrystal);
            int[] rolled = Candidates(game);
            Assert.Equal(4, rolled.Distinct().Count());
            // The new list holds four distinct ids within 1 to 8, none of them the owned 1 or 2.
            Assert.DoesNotContain(rolled, id => id < 1 || id > 8 || id == 1 || id == 2);
            // The rolled list is written into MiracleDataTable in the order the panel shows it.
            Assert.Equal(rolled, NetMessageStation.Instance.MiracleDataTable.GetSummonList());

            game.Run("click bg/useCrystalBtn");
            // A diamond re-roll takes 14: 30 becomes 16, and four candidates are still shown.
            Assert.Equal(16, Role.Diamond);
            Assert.Equal(4, Candidates(game).Length);
        }
    }

    [Fact]
    public void AfterALanguageChangeEachCandidateStillShowsAndSummonsItsOwnMiracle()
    {
        using (var game = new GameSession(roles: Roles(40, 30, OwnsTwo)))
        {
            OpenMiracles(game);
            game.Run("click callnewbookbtn");
            // The language changes while the summon list is open, so every item must be relabelled
            // in place.
            Singleton<LanguageManager>.Instance.ChangeLanguage("zh-hant");

            Assert.Equal(new[] { 3, 4, 5, 6 }, Candidates(game));
            string[] names = Regex.Matches(game.Show("ui_miracle_callnew_panel/bg/Grid"), "ui_callnewmiracale_item/miracleName label=\"([^\"]*)\"")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            // Each item's name must equal MiracleDataDic's name for the id its button carries, so
            // names and ids stay paired after relabelling.
            Assert.Equal(new[] { 3, 4, 5, 6 }.Select(id => Module.MiracleDataDic[id].MiracleName), names);
            game.Run("click ui_callnewmiracale_item/5");
            // Clicking item 5 opens the summon panel for miracle 5 itself.
            Assert.Contains("bg/Container/miracleName label=\"自爆奇迹\"", game.Show("ui_miracle_call_panel"));
        }
    }

    [Fact]
    public void WithFourOrFewerMiraclesLeftTheReRollGivesWayToTheHint()
    {
        // Owning 1 to 4 leaves exactly four unowned miracles, 5 to 8, which is the whole list.
        string owned = "[" + string.Join(",", Enumerable.Range(1, 4).Select(id => "{\"mid\":" + id + ",\"lv\":1}")) + "]";
        using (var game = new GameSession(roles: Roles(40, 30, owned, "[5,6,7,8]")))
        {
            OpenMiracles(game);
            game.Run("click callnewbookbtn");
            string screen = game.Show("ui_miracle_callnew_panel");

            Assert.Equal(new[] { 5, 6, 7, 8 }, Candidates(game));
            Assert.Contains("bg/hintMask", screen);
            Assert.DoesNotContain("bg/useStoneBtn", screen);
            Assert.DoesNotContain("bg/useCrystalBtn", screen);
            // The hint mask takes the place of both re-roll buttons, while the hintisAll element
            // stays absent.
            Assert.DoesNotContain("bg/hintisAll", screen);
        }
    }

    [Fact]
    public void SummonShowsTheDetailsAndAddsTheMiracleForTheShownPriceInCrystalsOrDiamonds()
    {
        using (var game = new GameSession(roles: Roles(40, 30, OwnsTwo)))
        {
            OpenMiracles(game);
            game.Run("click callnewbookbtn");
            game.Run("click ui_callnewmiracale_item/3");
            string screen = game.Show("ui_miracle_call_panel");
            Assert.Contains("bg/Container/miracleName label=\"雄起奇迹\"", screen);
            Assert.Contains("bg/Container/miracleLvLimit label=\"等级上限：   Lv.10\"", screen);
            Assert.Contains("bg/Container/miracleDes label=\"盛宴的效果增加10%\"", screen);
            Assert.Contains("bg/originBg/Label label=\"召唤后盛宴的效果增加10%\"", screen);
            // The summon for miracle 3 costs 14 crystals or 24 diamonds, each shown as a negative
            // amount.
            Assert.Contains("bg/3/useStoneNum label=\"-14\"", screen);
            Assert.Contains("bg/3_dia/useCrystalNum label=\"-24\"", screen);

            game.Run("click bg/3");
            game.Run("wait 0.1");
            screen = game.Show("ui_miracle_panel");
            Assert.Equal(26, Role.PowerCrystal);
            // A summon closes both the summon panel and the summon list.
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_call_panel));
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_callnew_panel));
            Assert.Contains("Grid/3/miracleName label=\"雄起奇迹\"", screen);
            Assert.Contains("Grid/3/miracleLevel label=\"Lv.1/10\"", screen);
            // 40 - 14 = 26 crystals, which gives a 260% bonus; miracle 3 is added at level 1 and
            // stored among the owned ids.
            Assert.Contains("miracleAllAtkLabel label=\"增加总攻击力260%\"", screen);
            Assert.Contains(3, NetMessageStation.Instance.MiracleDataTable.GetOwnedMids());
            // Miracle 3 at level 1 adds 0.1 for aux skill 4006, compared to three decimals.
            Assert.Equal(0.1f, Module.GetAuxSkillAddBudfferValue(4006), 3);

            game.Run("click callnewbookbtn");
            int next = Candidates(game)[0];
            // The refreshed list offers none of the three owned miracles.
            Assert.DoesNotContain(next, new[] { 1, 2, 3 });
            game.Run("click ui_callnewmiracale_item/" + next);
            Assert.Contains("bg/" + next + "_dia/useCrystalNum label=\"-29\"", game.Show("ui_miracle_call_panel"));
            game.Run("click bg/" + next + "_dia");
            game.Run("wait 0.1");
            // The next summon is priced at 29 diamonds: 30 - 29 = 1.
            Assert.Equal(1, Role.Diamond);
            Assert.Contains("Grid/" + next + "/miracleLevel label=\"Lv.1/10\"", game.Show("ui_miracle_panel"));
        }
    }

    [Fact]
    public void TooFewCrystalsMaskTheReRollAndTheSummonAndTheirClicksChangeNothing()
    {
        using (var game = new GameSession(roles: Roles(8, 0, OwnsTwo)))
        {
            OpenMiracles(game);
            game.Run("click callnewbookbtn");
            // 8 crystals are below the 9 a re-roll needs, so the button carries its mask.
            Assert.Contains("bg/useStoneBtn/useStoneBg", game.Show("ui_miracle_callnew_panel"));
            game.Run("click bg/useStoneBtn");
            game.Run("click ui_callnewmiracale_item/3");
            // 8 crystals are also below the 14 a summon needs, so that button is masked too.
            Assert.Contains("bg/3/useStoneBg", game.Show("ui_miracle_call_panel"));
            game.Run("click bg/3");

            Assert.Equal(8, Role.PowerCrystal);
            // The masked clicks leave the crystals, the stored summon list and the owned ids
            // unchanged.
            Assert.Equal(new[] { 3, 4, 5, 6 }, NetMessageStation.Instance.MiracleDataTable.GetSummonList());
            Assert.DoesNotContain(3, NetMessageStation.Instance.MiracleDataTable.GetOwnedMids());
        }
    }

    [Fact]
    public void AReRollLeavingTooFewCrystalsMasksTheNextOne()
    {
        using (var game = new GameSession(roles: Roles(12, 0, OwnsTwo)))
        {
            OpenMiracles(game);
            game.Run("click callnewbookbtn");
            game.Run("click bg/useStoneBtn");

            // 12 - 9 = 3 crystals remain, which is below 9, so the next re-roll is masked.
            Assert.Equal(3, Role.PowerCrystal);
            Assert.Contains("bg/useStoneBtn/useStoneBg", game.Show("ui_miracle_callnew_panel"));
        }
    }

    [Fact]
    public void AfterThePanelWasClosedAndOpenedAgainASummonAddsTheMiracleOnce()
    {
        using (var game = new GameSession(roles: Roles(40, 30, OwnsTwo)))
        {
            OpenMiracles(game);
            game.Run("click ui_miracle_panel/close_btn");
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_panel));
            game.Run("wait 0.1");
            game.Run("click miracleBtn");
            game.Run("click callnewbookbtn");
            game.Run("click ui_callnewmiracale_item/4");
            game.Run("click bg/4");

            // Even after the panel was closed and reopened, one summon takes 14 crystals once (40
            // - 14 = 26) and adds a single row for miracle 4.
            Assert.Equal(26, Role.PowerCrystal);
            Assert.Single(Regex.Matches(game.Show("ui_miracle_panel"), @"Grid/4/miracleName "));
        }
    }

    [Fact]
    public void MiraclesReachTheServerByUpdateAndComeBackAtTheNextLogin()
    {
        using (var game = new GameSession(roles: Roles(40, 30, OwnsTwo)))
        {
            OpenMiracles(game);
            game.Run("click Grid/1/1");
            game.Run("click callnewbookbtn");
            game.Run("click ui_callnewmiracale_item/5");
            game.Run("click bg/5");
            Assert.True(game.Until(() => Regex.IsMatch(game.StoredRoles, @"""mid"": 5,\s*""lv"": 1")));

            game.Reboot();
            OpenMiracles(game);
            string screen = game.Show("ui_miracle_panel");
            Assert.Contains("Grid/1/miracleLevel label=\"Lv.2/10\"", screen);
            Assert.Contains("Grid/5/miracleName label=\"自爆奇迹\"", screen);
            // After the reboot, 40 - 3 for the upgrade - 14 for the summon leaves 23 crystals.
            Assert.Contains("ui_miracle_panel/crystal/Label label=\"23\"", screen);
        }
    }
}
