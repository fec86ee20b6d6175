/*
 * Drives the game through GameSession scripts against a roles file built by Role and Roles, then
 * checks the fortune altar and plunder panels through the text that Show returns and through
 * AltarModule, read back via the Altar property. Role writes one role as a JSON member and Roles
 * wraps the members in braces, so each test decides which altars, guards and lineups the server
 * holds before login. OpenAltar runs first in every test: it logs in, waits for the main screen
 * and leaves the altar panel open, which the later clicks and Show paths rely on.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Fortune altar and plunder: the altar panel in the castle and its energy, collecting and levelling up,
/// expanding the energy cap, plundering the other roles; through Game as the player starts it, from roles at round 150
/// with guards, lineups and altars in the server's roles file
/// </summary>
public class AltarTests
{
    /// <summary>
    /// A role at round 150 with diamonds, and when given its crystal altar (level, experience, energy, attack,
    /// plunders left) with output 50 and the cap of its level, and its guards in both lineups
    /// </summary>
    static string Role(string name, int diamonds, int lv = 0, int exp = 0, int energy = 0, int attack = 0, int plunders = 1, string guards = "[1,2]")
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // With lv 0 the role gets no altar_info at all, so the altar has to be built on first
        // opening and the role stays off the plunder list. Otherwise the cap is written as the
        // string 10000 + 10000 * lv, for example 40000 at level 3, and the output is fixed at 50.
        string altar = lv == 0 ? "" : ",\"altar_info\":[{\"id\":1,\"uid\":\"" + name + "\",\"type\":1,\"altar_lv\":" + lv + ",\"experience\":\"" + exp
            + "\",\"energy_point\":\"" + energy + "\",\"altar_attack\":" + attack + ",\"minute_outputs\":50,\"max_energy_point\":\"" + (10000 + 10000 * lv)
            + "\",\"buy_max_energy_point_count\":\"0\",\"plunder_count\":" + plunders + ",\"rest_plunder_count\":5}]";
        // The guards text, such as "[1,2]", loses its brackets and is split on commas into one
        // guard_info entry per id at level 1. The unchanged bracketed text then becomes the
        // cast_ids of both lineup types, 0 and 1.
        string guard = ",\"guard\":{\"guard_info\":[" + string.Join(",", guards.Trim('[', ']').Split(',').Select(g => "{\"gid\":" + g + ",\"lv\":1,\"transcript_lv\":1}"))
            + "],\"guard_cast_ids\":[{\"type\":0,\"cast_ids\":" + guards + "},{\"type\":1,\"cast_ids\":" + guards + "}]}";
        // The guard section is added only when lv is not 0, so a role without an altar also has no
        // guards or lineups; pass_round_id stays one below round_id 150.
        return "\"" + name + "\":{\"create_time\":" + now + ",\"last_update\":" + now + ",\"tables\":{\"role\":{\"round_id\":150,\"nick_name\":\"" + name
            + "\",\"diamond\":" + diamonds + "},\"statistics\":{\"pass_round_id\":149},\"skill\":[{\"sid\":2001,\"lv\":1}]" + (lv == 0 ? "" : guard) + altar + "}}";
    }

    static string Roles(params string[] roles)
    {
        // With no arguments this yields {}, a roles file with no roles.
        return "{" + string.Join(",", roles) + "}";
    }

    /// <summary>
    /// Logs in, waits for the main screen, opens the castle and in it the fortune altar
    /// </summary>
    static void OpenAltar(GameSession game, string name)
    {
        // The login must succeed and the main UI must appear within 30 seconds before the castle
        // button can be clicked; the last assert stops the test early if the altar panel did not
        // open.
        Assert.True(game.Login(name));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        game.Run("click castlebtn");
        game.Run("click bg/fortunealtar");
        Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_fortune_altar_panel));
    }

    /// <summary>
    /// Looked up through ModuleManager on each access, so it is the module of the session that is
    /// running.
    /// </summary>
    static AltarModule Altar
    {
        get { return ModuleManager.Instance.GetModule<AltarModule>(); }
    }

    [Fact]
    public void AltarPanelShowsLevelExperienceAttackOutputAndEnergyWhichGrowsByTheOutputEachMinute()
    {
        // bob is at level 3 with 17900 experience, 500 energy, 500 attack and one plunder; the cap
        // is 10000 + 10000 * 3 = 40000 and the output is 50.
        using (var game = new GameSession(roles: Roles(Role("bob", 30, 3, 17900, 500, 500))))
        {
            OpenAltar(game, "bob");
            string screen = game.Show("ui_fortune_altar_panel");
            Assert.Contains("bg1/level label=\"LV.3\"", screen);
            Assert.Contains("bg1/slider/progress label=\"17900/18000\"", screen);
            Assert.Contains("bg1/multiplying label=\"金币获得量+80%\"", screen);
            Assert.Contains("bg3/attacklb label=\"500\"", screen);
            Assert.Contains("bg3/reslabel label=\"50\"", screen);
            Assert.Contains("bg4/energy label=\"500/40000\"", screen);
            // The mask is present because 17900 is below the 18000 a level 3 altar needs.
            Assert.Contains("bg1/upgread/mask", screen);

            // below full experience the mask takes the click on upgread
            game.Run("click bg1/upgread");
            Assert.Contains("bg1/level label=\"LV.3\"", game.Show("ui_fortune_altar_panel"));

            // the guards walk to and fro on the altar
            Transform guard = UIManager.Instance.GetUIObject(EnumUIType.ui_fortune_altar_panel).transform.Find("bg/bg1/spinepos").GetChild(0);
            game.Run("wait 1");
            // Checked after one second and again after three: x stays between 50 and 70, and the
            // negative x scale shows the guard turned round.
            Assert.InRange(guard.localPosition.x, 50f, 70f);
            game.Run("wait 2");
            Assert.InRange(guard.localPosition.x, 50f, 70f);
            Assert.True(guard.localScale.x < 0);

            // 1 + 2 + 58 = 61 seconds have passed since the panel opened, more than one minute, so
            // the energy is 500 + 50 = 550.
            game.Run("wait 58");
            Assert.Contains("bg4/energy label=\"550/40000\"", game.Show("ui_fortune_altar_panel"));
        }
    }

    [Fact]
    public void FirstOpeningBuildsTheAltarAtLevelOneWithTheLineupsOutputAndEnergyStopsAtTheCap()
    {
        // ann has lv 0, so no altar_info is written and opening the panel has to create the altar.
        using (var game = new GameSession(roles: Roles(Role("ann", 30))))
        {
            OpenAltar(game, "ann");
            // The level 1 output comes from the module, not from the roles file, so the label is
            // compared with whatever the module returns.
            int output = Altar.GetMinuteOutput(1);
            Assert.True(output > 0);
            string screen = game.Show("ui_fortune_altar_panel");
            Assert.Contains("bg1/level label=\"LV.1\"", screen);
            Assert.Contains("bg3/reslabel label=\"" + output + "\"", screen);
            // The level 1 cap is 10000 + 10000 * 1 = 20000.
            Assert.Contains("bg4/energy label=\"0/20000\"", screen);

            // below level 3 the lock takes the click on plunderBtn and shows the hint
            game.Run("click bg/plunderBtn");
            Assert.Contains("bg1/hintLabel", game.Show("ui_fortune_altar_panel"));
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_panel));

            // 19990 plus one minute of a positive output would pass 20000, yet the label stops at
            // the cap.
            Altar.SetEnergyPoint(1, 19990);
            game.Run("wait 61");
            Assert.Contains("bg4/energy label=\"20000/20000\"", game.Show("ui_fortune_altar_panel"));
        }
    }

    [Fact]
    public void CollectTurnsEnergyIntoExperienceAndUpgradeAtFullExperienceRaisesLevelAndCap()
    {
        using (var game = new GameSession(roles: Roles(Role("bob", 30, 3, 17900, 500, 500))))
        {
            OpenAltar(game, "bob");
            // Collecting moves the 500 energy into experience: 17900 + 500 = 18400. That is above
            // the 18000 needed, so the mask goes and the energy reads 0.
            game.Run("click bg2/getres");
            string screen = game.Show("ui_fortune_altar_panel");
            Assert.Contains("bg1/slider/progress label=\"18400/18000\"", screen);
            Assert.Contains("bg4/energy label=\"0/40000\"", screen);
            Assert.DoesNotContain("bg1/upgread/mask", screen);

            // The level up keeps the surplus: 18400 - 18000 = 400 of the 36000 needed at level 4.
            // The cap becomes 10000 + 10000 * 4 = 50000 and the mask returns.
            game.Run("click bg1/upgread");
            screen = game.Show("ui_fortune_altar_panel");
            Assert.Contains("bg1/level label=\"LV.4\"", screen);
            Assert.Contains("bg1/slider/progress label=\"400/36000\"", screen);
            Assert.Contains("bg4/energy label=\"0/50000\"", screen);
            Assert.Contains("bg1/multiplying label=\"金币获得量+95%\"", screen);
            Assert.Contains("bg1/upgread/mask", screen);
        }
    }

    [Fact]
    public void ExpandingTheCapTakesTenDiamondsAndRaisesTheCapBy20000AndTooFewOpenTheShop()
    {
        // bob has 15 diamonds and 39990 energy, 10 short of the level 3 cap of 40000.
        using (var game = new GameSession(roles: Roles(Role("bob", 15, 3, 0, 39990, 500))))
        {
            OpenAltar(game, "bob");
            game.Run("click bg2/addenergy");
            // 60000 is the old cap of 40000 plus 20000.
            Assert.Contains("bg/desLabel label=\"花费10魔晶，能量上限将扩充到60000\"", game.Show("ui_altar_addenergy_panel"));
            game.Run("click bg/buyenergybtn");
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_altar_addenergy_panel));
            // 15 - 10 = 5 diamonds are left.
            Assert.Equal(5, NetMessageStation.Instance.RoleDataTable.Diamond);
            Assert.Contains("bg4/energy label=\"39990/60000\"", game.Show("ui_fortune_altar_panel"));
            // the energy now grows past the old cap up to the new one shown
            Altar.SetEnergyPoint(1, 30000);
            Assert.Equal("60000", Altar.GetEnergyPoint(1).ToString());

            // A second purchase needs 10 diamonds but only 5 remain, so the shop info panel opens
            // and the diamonds and the cap stay as they were.
            game.Run("click bg2/addenergy");
            game.Run("click bg/buyenergybtn");
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info));
            Assert.Equal(5, NetMessageStation.Instance.RoleDataTable.Diamond);
            Assert.Contains("bg4/energy label=\"60000/60000\"", game.Show("ui_fortune_altar_panel"));
        }
    }

    [Fact]
    public void PlunderListsTheOtherAltarsAndAWinOverAWeakerAltarTakesHalfItsEnergyAsExperience()
    {
        // bob (level 3, attack 500) plunders. carl (level 2, attack 100, energy 4000) is weaker
        // and dan (level 5, attack 900, energy 9000) is stronger. eve has lv 0 and therefore no
        // altar, which keeps her off the list.
        string roles = Roles(Role("bob", 0, 3, 0, 0, 500), Role("carl", 0, 2, 0, 4000, 100, 1, "[3]"), Role("dan", 0, 5, 0, 9000, 900, 1, "[4]"), Role("eve", 0));
        using (var game = new GameSession(roles: roles))
        {
            OpenAltar(game, "bob");
            Assert.DoesNotContain("plunderBtn/lock", game.Show("ui_fortune_altar_panel"));
            game.Run("click bg/plunderBtn");
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_panel) != null));
            string screen = game.Show("ui_altar_plunder_panel");
            Assert.Contains("/name label=\"carl\"", screen);
            Assert.Contains("/fightValue label=\"100\"", screen);
            Assert.Contains("/resValue label=\"4000\"", screen);
            Assert.Contains("/name label=\"dan\"", screen);
            Assert.DoesNotContain("\"bob\"", screen);
            Assert.DoesNotContain("\"eve\"", screen);

            // The first enemy item is carl, as the result panel's name confirms.
            game.Run("click Grid2/ui_altar_enemy_item/1");
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_result) != null));
            screen = game.Show("ui_altar_plunder_result");
            Assert.Contains("bg_sprite/difftip label=\"您战胜了\"", screen);
            Assert.Contains("bg_sprite/enemyName label=\"carl\"", screen);
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_panel));
            screen = game.Show("ui_fortune_altar_panel");
            // Half of carl's 4000 energy gives 2000 experience out of the 18000 needed at level 3,
            // and bob's only plunder is spent.
            Assert.Contains("bg1/slider/progress label=\"2000/18000\"", screen);
            Assert.Contains("plunderBtn/countLabel label=\"剩余挑战次数：0\"", screen);

            // used up: the mask covers the button and offers to buy more
            Assert.Contains("plunderBtn/mask", screen);
            game.Run("click plunderBtn/mask");
            Assert.NotNull(UIManager.Instance.GetUI<UIGuardShopInfo>(EnumUIType.ui_tip_panel));
        }
    }

    [Fact]
    public void ThePlunderLineupButtonTappedAgainListsEachGuardOnceAndItsTapsStillWork()
    {
        // bob has guards 1, 2 and 13 in both lineups; carl gives the plunder list an entry.
        using (var game = new GameSession(roles: Roles(Role("bob", 0, 3, 0, 0, 500, 1, "[1,2,13]"), Role("carl", 0, 2, 0, 4000, 100, 1, "[3]"))))
        {
            OpenAltar(game, "bob");
            game.Run("click bg/plunderBtn");
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_panel) != null));
            // The second tap on changeBtn must not add the rows a second time, which the loop
            // below checks.
            game.Run("click bg/bg1/changeBtn");
            game.Run("click bg/bg1/changeBtn");
            game.Run("wait 0.1");
            string screen = game.Show("ui_adjust_panel");
            foreach (int id in new[] { 1, 2, 13 })
            {
                // Under Multiline the pattern must be followed by a space or the line's end, so
                // Grid2/1 does not also match Grid2/13. Each id must appear exactly once in each
                // grid.
                Assert.Single(Regex.Matches(screen, "Grid2/" + id + "( |$)", RegexOptions.Multiline));
                Assert.Single(Regex.Matches(screen, "Grid1/" + id + "( |$)", RegexOptions.Multiline));
            }

            // a guard taken out of the lineup by its row in the list of owned guards
            game.Run("click Grid2/13");
            Assert.DoesNotContain("Grid1/13", game.Show("ui_adjust_panel"));
            Assert.DoesNotContain("Grid2/13/statemask", game.Show("ui_adjust_panel"));
            // Lineup 0, the one edited from the plunder panel, now holds only 1 and 2, and the log
            // must show no exception from these taps.
            Assert.Equal(new[] { 1, 2 }, NetMessageStation.Instance.GuardDataTable.GetGuardCastIds(0));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void BuyingPlundersTakesFiftyDiamondsForFiveAndTooFewOpenTheShop()
    {
        // bob has 99 diamonds and 0 plunders, so the mask over plunderBtn shows at once.
        using (var game = new GameSession(roles: Roles(Role("bob", 99, 3, 0, 0, 500, 0))))
        {
            OpenAltar(game, "bob");
            game.Run("click plunderBtn/mask");
            Assert.Contains("bg_sprite/tip label=\"是否花费50魔晶购买5挑战次数\"", game.Show("ui_tip_panel"));
            game.Run("click bg_sprite/ok_btn");
            // 99 - 50 = 49 diamonds, and the 5 bought plunders are added to 0.
            Assert.Equal(49, NetMessageStation.Instance.RoleDataTable.Diamond);
            Assert.Contains("plunderBtn/countLabel label=\"剩余挑战次数：5\"", game.Show("ui_fortune_altar_panel"));

            // The count is set on the module directly, so RefreshData has to redraw the panel
            // before the mask is back to take the next click.
            Altar.SetPlunderCount(0);
            UIManager.Instance.GetUI<UIFortuneAlatr>(EnumUIType.ui_fortune_altar_panel).RefreshData();
            game.Run("click plunderBtn/mask");
            game.Run("click bg_sprite/ok_btn");
            // 49 is below the price of 50, so the shop opens and both the diamonds and the count
            // stay as they were.
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_shop_info));
            Assert.Equal(49, NetMessageStation.Instance.RoleDataTable.Diamond);
            Assert.Equal(0, Altar.GetPlunderCount());
        }
    }

    [Fact]
    public void PlunderOfAStrongerAltarIsLostAndAddsNothing()
    {
        // bob has 2 plunders; dan, at level 5 with 900 attack, is stronger than bob's 500.
        using (var game = new GameSession(roles: Roles(Role("bob", 0, 3, 0, 0, 500, 2), Role("dan", 0, 5, 0, 9000, 900, 1, "[4]"))))
        {
            OpenAltar(game, "bob");
            game.Run("click bg/plunderBtn");
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_panel) != null));
            game.Run("click Grid2/ui_altar_enemy_item/1");
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_result) != null));
            Assert.Contains("bg_sprite/difftip label=\"您没有战胜\"", game.Show("ui_altar_plunder_result"));
            string screen = game.Show("ui_fortune_altar_panel");
            // The loss adds no experience, but it still spends one of the two plunders.
            Assert.Contains("bg1/slider/progress label=\"0/18000\"", screen);
            Assert.Contains("plunderBtn/countLabel label=\"剩余挑战次数：1\"", screen);
        }
    }
}
