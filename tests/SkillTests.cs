/*
 * Drives the running game through GameSession command scripts such as "click" and "wait", then
 * reads the rendered UI tree through Show to check the tap skill's gold-priced levels, the aux
 * skills and their info page, the skill bar's active and cool-down cycle, the props and
 * reincarnation. Each test seeds one role, "ann", through Start, which builds the roles JSON the
 * server keeps, logs in and waits for the main screen. Assertions compare label text taken out by
 * Label, and the saved JSON in StoredRoles, which is polled with Until because saves reach it
 * later. Levels, prices and states that the UI does not show are read straight from SkillModule
 * through the Skills property.
 */
using System;
using System.Text.RegularExpressions;
using BigIntegerLibrary;
using Xunit;

/// <summary>
/// Skills and reincarnation: the tap skill's levels, the aux skills and their info page, the skill bar with its
/// cool-downs and props, the reincarnation; through Game as the player starts it, the role in the roles file
/// </summary>
public class SkillTests
{
    /// <summary>
    /// The grid of skill rows in the hero skill window. Show on it prints one node per line, so
    /// rows can be matched with multiline regexes.
    /// </summary>
    const string Panel = "ui_hero_skill/Panel/UIGrid";

    /// <summary>
    /// Unix time in seconds. Start dates the role's creation one day back (86400 s) from it, and
    /// the reincarnation test divides it by 86400 to get today's day number.
    /// </summary>
    static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    /// <summary>
    /// Logs in "ann" with the role's fields, its skills ({sid, lv}, ...), more tables and more of the role as the server
    /// keeps it, and waits for the main screen
    /// </summary>
    static GameSession Start(string role, string skills = "{\"sid\":2001,\"lv\":1}", string tables = "", string more = "")
    {
        // Joins the JSON by plain concatenation, so role must hold at least one member, because it
        // follows "nick_name" and a comma. more and tables must each begin with a comma, as Sword
        // does. For example, Start("\"round_id\":12") gives
        // {"ann":{"create_time":…,"last_update":…,"tables":{"role":{"nick_name":"ann","round_id":12},"skill":[{"sid":2001,"lv":1}]}}}.
        var game = new GameSession(roles: "{\"ann\":{\"create_time\":" + (Now - 86400) + ",\"last_update\":" + Now + more
            + ",\"tables\":{\"role\":{\"nick_name\":\"ann\"," + role + "},\"skill\":[" + skills + "]" + tables + "}}}");
        Assert.True(game.Login("ann"));
        // The second argument of Until is the limit it polls for; the main screen can take the
        // longest to load after login.
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        // Gives the main screen half a second of game time before any test clicks on it.
        game.Run("wait 0.5");
        return game;
    }

    /// <summary>The hero's first equipment at level 5, for an attack</summary>
    const string Sword = ",\"equip\":[{\"eid\":1,\"lv\":5}]";

    static string Label(GameSession game, string path)
    {
        // Show prints nodes as `<path> label="…"`. The escaped path has to come directly before "
        // label=", so a tail of a node's path is enough. The first such node wins.
        Match m = Regex.Match(game.Show(path), Regex.Escape(path) + " label=\"([^\"]*)\"");
        // Returns null when no node matches, so an Assert.Equal against a string fails instead of
        // throwing.
        return m.Success ? m.Groups[1].Value : null;
    }

    static SkillModule Skills
    {
        // Asks ModuleManager again on each access, so no module is held across a Reboot.
        get { return ModuleManager.Instance.GetModule<SkillModule>(); }
    }

    [Fact]
    public void TheTapSkillBuysLevelsAtX1X25AndX100WithGoldAndIsRefusedWhenShort()
    {
        // Round 12 with 2000 gold and the seeded tap skill 2001 at level 1.
        using (var game = Start("\"round_id\":12,\"gold\":\"2000\""))
        {
            game.Run("click heroBtn");
            // One level from level 1 costs 11, which is the per-level formula used in the next
            // test, floor(10 × 1.1¹).
            Assert.Equal("11", Label(game, "skill_item_initiative_ui/SkillNeedGold"));
            game.Run("click 2001");
            Assert.Equal("Lv 2", Label(game, "skill_item_initiative_ui/SkillLvLabel"));
            // 2000 − 11 = 1989. The tap attack on the next line equals the new level, 2.
            Assert.Equal("1989", Label(game, "ui_main/Panel_Top/gold/Label"));
            Assert.Equal("2", Label(game, "ui_main/Panel_Top/tapatk/Label"));

            // Multiple steps the purchase multiplier from X1 to X25 here, and to X100 on the next
            // click.
            game.Run("click Multiple");
            Assert.Equal("X25", Label(game, "Multiple/Label"));
            // The sum of the single-level prices for levels 2 to 26. Buying it leaves 1989 − 1189
            // = 800.
            Assert.Equal("1189", Label(game, "skill_item_initiative_ui/SkillNeedGold"));
            game.Run("click 2001");
            Assert.Equal("Lv 27", Label(game, "skill_item_initiative_ui/SkillLvLabel"));
            Assert.Equal("800", Label(game, "ui_main/Panel_Top/gold/Label"));
            Assert.Equal("27", Label(game, "ui_main/Panel_Top/tapatk/Label"));
            // The magic attack label follows the tap skill level as well.
            Assert.Equal("27", Label(game, "MagicAttack/MagicAttackLabel"));

            game.Run("click Multiple");
            // At X100 the price is shown in scientific notation. With 800 gold the row is covered
            // by its Mask.
            Assert.Equal("1.80e7", Label(game, "skill_item_initiative_ui/SkillNeedGold"));
            Assert.Contains("skill_item_initiative_ui/Mask", game.Show(Panel));
            // A purchase the gold cannot cover is refused: the level and the gold stay as they
            // were.
            game.Run("click 2001");
            Assert.Equal("Lv 27", Label(game, "skill_item_initiative_ui/SkillLvLabel"));
            Assert.Equal("800", Label(game, "ui_main/Panel_Top/gold/Label"));
            Assert.Contains("skill_item_des_ui/SkillLvLabel label=\"解锁关卡数:70\"", game.Show(Panel));
            // Saved JSON is written with a space after each colon, unlike the seed JSON, so the
            // searches include that space.
            Assert.True(game.Until(() => game.StoredRoles.Contains("\"lv\": 27")));
        }
    }

    [Fact]
    public void ThePriceOfSeveralLevelsIsTheSumOfTheirSingleLevelPrices()
    {
        // Tap skill at level 40, so each price below covers the levels that start at 40.
        using (var game = Start("\"round_id\":12", "{\"sid\":2001,\"lv\":40}"))
        {
            foreach (int levels in new[] { 1, 25, 100 })
            {
                BigInteger sum = 0;
                for (int lv = 40; lv < 40 + levels; lv++)
                {
                    // one level: 10 (BasicCoin) * 1.1^lv, truncated
                    sum += BigInteger.ShiftRight(10 * BigInteger.Pow(11, lv), lv);
                }
                BigInteger price = Skills.GetISkillLUPrice(levels);
                // The module's price may exceed the exact sum by at most `levels`. For example, 25
                // levels may come out 0 to 25 above the summed single prices.
                Assert.True(sum <= price && price - sum < levels + 1, price + " for " + levels + " levels, their sum " + sum);
                // The price just computed is also what IniSkillPrice reports.
                Assert.Equal(price, Skills.IniSkillPrice);
            }
        }
    }

    [Fact]
    public void AuxSkillsUnlockWithTheTapSkillTheirLevelsAreBoughtAndTheInfoPageListsThem()
    {
        using (var game = Start("\"round_id\":12,\"gold\":\"50000\""))
        {
            game.Run("click heroBtn");
            // Aux rows stay locked until the tap skill reaches level 10. Clicking a locked row
            // buys nothing, so 4001 stays at level 0.
            Assert.Contains("skill_item_des_ui/Lock/unlock_lv label=\"主动技能10级\\n解锁\"", game.Show(Panel));
            game.Run("click skill_item_des_ui/4001");
            Assert.Equal(0, Skills.GetSkill(4001).Lv);

            game.Run("click Multiple");
            // At X25 from level 1, levels 2 to 26 cost 1081, which is 1189 − 119 + 11 measured
            // against the first test's range, so 50000 − 1081 = 48919.
            game.Run("click 2001");
            game.Run("click Multiple");
            // Two more clicks bring the multiplier round to X1 again, as the single-level prices
            // that follow bear out.
            game.Run("click Multiple");
            Assert.Equal("48919", Label(game, "ui_main/Panel_Top/gold/Label"));
            string rows = game.Show(Panel);
            // With the tap skill at level 26, five rows are still locked. On the skill bar, 4001
            // keeps its lock until it has a level.
            Assert.Equal(5, Regex.Matches(rows, "skill_item_des_ui/Lock$", RegexOptions.Multiline).Count);
            Assert.Contains("ui_main_auxskill/4001/Lock", game.Show("ui_main_auxskill"));

            game.Run("click skill_item_des_ui/4001");
            // The first level of 4001 costs 100 (48919 − 48819) and unlocks it on the bar. The
            // second costs 16000 (48819 − 32819).
            Assert.Equal("48819", Label(game, "ui_main/Panel_Top/gold/Label"));
            Assert.DoesNotContain("ui_main_auxskill/4001/Lock", game.Show("ui_main_auxskill"));
            game.Run("click skill_item_des_ui/4001");
            Assert.Equal("32819", Label(game, "ui_main/Panel_Top/gold/Label"));
            rows = game.Show(Panel);
            // The full paths show the row's description, its level (Lv 2) and its next price
            // (2.56e6) as consecutive lines of the same row.
            Assert.Contains("skill_item_des_ui/SkillDesLabel label=\"对所有怪物造成11倍点击伤害\"\n" + "UI Root/Camera/ui_main/" + Panel
                + "/skill_item_des_ui/SkillLvLabel label=\"Lv 2\"\n" + "UI Root/Camera/ui_main/" + Panel + "/skill_item_des_ui/GoldLabel label=\"2.56e6\"", rows);
            Assert.Contains("skill_item_des_ui/SkillDesLabel label=\"英雄攻击力提升100%\"", rows);

            // The "/.." step clicks the row that holds the 4002 button, not the button, which
            // opens the info page for 4002.
            game.Run("click skill_item_des_ui/4002/..");
            string info = game.Show("ui_auxskill_info");
            Assert.Contains("ui_auxskill_info/bg/SkillIcon sprite=skill_4002", info);
            // The info page lists six level entries, with their durations and cool-downs. Four of
            // them are masked, one of those with unlock level 50.
            Assert.Equal(6, Regex.Matches(info, "auxskill_description_item/SkillNameLabel").Count);
            Assert.Contains("auxskill_description_item/SkillLvLabel label=\"Lv 2\"", info);
            Assert.Contains("auxskill_description_item/VlaidTimeLabel label=\"持续：30秒\"", info);
            Assert.Contains("auxskill_description_item/CdTimeLabel label=\"冷却：600秒\"", info);
            Assert.Equal(4, Regex.Matches(info, "auxskill_description_item/Mask/UnlockLv").Count);
            Assert.Contains("Mask/UnlockLv label=\"50级解锁\"", info);
            // The close button's name is spelt "colsebtn" in the UI.
            game.Run("click colsebtn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_auxskill_info", game.Show());
            // The regex allows any whitespace between sid and lv, because the saved JSON may break
            // lines there.
            Assert.True(game.Until(() => Regex.IsMatch(game.StoredRoles, "\"sid\": 4001,\\s*\"lv\": 2")));
        }
    }

    [Fact]
    public void ASkillOnTheBarWorksItsTimeThenCoolsDownAndTheResetPropEndsTheCoolDown()
    {
        // Tap level 60 plus aux 4003 at level 1, one reset prop, and the Sword so that the attack
        // is not zero.
        using (var game = Start("\"round_id\":12,\"reset_skill_count\":1", "{\"sid\":2001,\"lv\":60},{\"sid\":4003,\"lv\":1}", Sword))
        {
            string atk = Label(game, "ui_main/Panel_Top/atk/Label");
            // The reset prop shows its grey sprite while no skill is cooling down.
            Assert.Contains("ui_abilities_item/hideitem sprite=chongzhi_hui", game.Show("ui_main_auxskill"));
            game.Run("click ui_main_auxskill/4003");
            // Using 4003 doubles the attack. For example, 50 becomes 100.
            Assert.Equal(int.Parse(atk) * 2 + "", Label(game, "ui_main/Panel_Top/atk/Label"));
            game.Run("wait 2");
            Assert.Equal("释放", Label(game, "4003/timing/state"));
            // Two seconds into the skill's time, the remaining whole seconds read 27 or 28,
            // depending on rounding and frame timing.
            Assert.Matches("^2[78]$", Label(game, "4003/timing/time"));
            // A second click while the skill is in use changes nothing: the state stays
            // Skill_Using.
            game.Run("click ui_main_auxskill/4003");
            Assert.Equal(SkillState.Skill_Using, Skills.GetSkill(4003).AuxSkillState);

            game.Run("wait 28.5");
            Assert.Equal("冷却", Label(game, "4003/timing/state"));
            // After 30.5 s in all, the skill is cooling down. The time shows minutes and seconds,
            // and the attack is back to its old value.
            Assert.Matches("^9:2\\d$", Label(game, "4003/timing/time"));
            Assert.Equal(atk, Label(game, "ui_main/Panel_Top/atk/Label"));
            // The server logs use_skill, and the saved role gets an entry keyed "4003" for the
            // cool-down.
            Assert.True(game.Until(() => game.Log.Contains("server: use_skill ann") && game.StoredRoles.Contains("\"4003\": ")));
            Assert.DoesNotContain("ui_abilities_item/hideitem sprite=chongzhi_hui", game.Show("ui_main_auxskill"));

            // Item 8 is the reset prop. Using it ends the cool-down at once, spends the only count
            // and saves skill_cd as null.
            game.Run("click ui_abilities_item/8");
            Assert.DoesNotContain("4003/timing", game.Show("ui_main_auxskill"));
            Assert.Equal("0", Label(game, "ui_abilities_item/CountLB"));
            Assert.Equal(SkillState.Skill_Unuse, Skills.GetSkill(4003).AuxSkillState);
            Assert.True(game.Until(() => game.Log.Contains("server: reset_skill_cd ann") && game.StoredRoles.Contains("\"skill_cd\": null")));
            game.Run("click ui_main_auxskill/4003");
            // Right after the reset, the skill can be used again.
            Assert.Equal("释放", Label(game, "4003/timing/state"));
        }
    }

    [Fact]
    public void TheGoldSkillAtLevelTwoGivesTwoPointOneTimesTheGold()
    {
        // round 14: 10 gold a monster (30 a gold monster); the gold skill 2 (data/skill_list) and 0.1 a level after the first
        using (var game = Start("\"round_id\":14", "{\"sid\":2001,\"lv\":100},{\"sid\":4005,\"lv\":2}", Sword))
        {
            // Gold starts at 0, so the first gold that arrives comes from one kill under the gold
            // skill.
            Assert.Equal("0", Label(game, "ui_main/Panel_Top/gold/Label"));
            game.Run("click ui_main_auxskill/4005");
            Assert.True(game.Until(() => Label(game, "ui_main/Panel_Top/gold/Label") != "0", 20));
            // 10 × 2.1 = 21 for an ordinary monster, and 30 × 2.1 = 63 for a gold monster.
            Assert.Contains(Label(game, "ui_main/Panel_Top/gold/Label"), new[] { "21", "63" });
        }
    }

    [Fact]
    public void MerlinStrikesTheMonstersDuringItsTimeThenCoolsDown()
    {
        using (var game = Start("\"round_id\":12", "{\"sid\":2001,\"lv\":60},{\"sid\":4002,\"lv\":1}", Sword))
        {
            game.Run("click ui_main_auxskill/4002");
            // During Merlin's time, damage labels of the tap-attack kind show up in the monsters'
            // blood pool without any tap.
            Assert.True(game.Until(() => game.Show("BloodPool").Contains("tapatk_blood_tx label=")));
            game.Run("wait 30");
            Assert.Equal("冷却", Label(game, "4002/timing/state"));
        }
    }

    [Fact]
    public void WhileAnUpgradeIsTooDearItsButtonIsMaskedAndTheRowStillOpensTheInfoPage()
    {
        // 10 gold is too little for 4002's next level. The gold is read after the window opens and
        // compared after the click.
        using (var game = Start("\"round_id\":12,\"gold\":\"10\"", "{\"sid\":2001,\"lv\":60},{\"sid\":4002,\"lv\":1}"))
        {
            game.Run("click heroBtn");
            string gold = Label(game, "ui_main/Panel_Top/gold/Label");
            game.Run("click skill_item_des_ui/4002");
            Assert.Equal(new[] { "1", gold }, new[] { Skills.GetSkill(4002).Lv.ToString(), Label(game, "ui_main/Panel_Top/gold/Label") });
            // The masked button blocks buying, but the row's parent still opens the info page.
            game.Run("click skill_item_des_ui/4002/..");
            Assert.Contains("ui_auxskill_info/bg/SkillIcon sprite=skill_4002", game.Show("ui_auxskill_info"));
        }
    }

    [Fact]
    public void TheTimePropLengthensTheBossFightAtABossOnly()
    {
        using (var game = Start("\"round_id\":14,\"fight_boss_lengthen_time_count\":1"))
        {
            // Outside a boss fight the time prop is grey, even with a count of 1.
            Assert.Contains("hideitem sprite=yanchang_hui", game.Show("ui_main_auxskill"));
            game.Run("click challenge_btn");
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar) != null, 20));
            Assert.DoesNotContain("hideitem sprite=yanchang_hui", game.Show("ui_main_auxskill"));
            // Item 10 is the time prop. The log records the fight's lengthened total, and the prop
            // greys out once it is spent.
            game.Run("click ui_abilities_item/10");
            Assert.Contains("alltime60.999", game.Log);
            Assert.Contains("hideitem sprite=yanchang_hui", game.Show("ui_main_auxskill"));
        }
    }

    [Fact]
    public void TheKillPropKillsTheMonstersOnScreen()
    {
        using (var game = Start("\"round_id\":14,\"sec_kill_count\":1"))
        {
            // The kill prop is usable at once. The wait lets monsters reach the screen before it
            // is used.
            Assert.DoesNotContain("hideitem sprite=miaosha_hui", game.Show("ui_main_auxskill"));
            game.Run("wait 3");
            game.Run("click ui_abilities_item/9");
            // The monsters it kills pay gold, which moves the gold label off 0.
            Assert.True(game.Until(() => Label(game, "ui_main/Panel_Top/gold/Label") != "0"));
            Assert.Contains("hideitem sprite=miaosha_hui", game.Show("ui_main_auxskill"));
        }
    }

    [Fact]
    public void ACoolDownGoesOnAfterTheNextLoginForWhatIsLeftOfIt()
    {
        using (var game = Start("\"round_id\":12", "{\"sid\":2001,\"lv\":60},{\"sid\":4001,\"lv\":1}"))
        {
            game.Run("click ui_main_auxskill/4001");
            // The cool-down is saved under key "4001" before the Reboot, which restarts the game
            // on the same stored roles.
            Assert.True(game.Until(() => game.StoredRoles.Contains("\"4001\": ")));
            game.Reboot();
            Assert.True(game.Login("ann"));
            // After a relogin, the tests wait on the aux bar, not the main screen, because the bar
            // is what is read.
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main_auxskill) != null, 30));
            game.Run("wait 0.1");

            Assert.Equal("冷却", Label(game, "4001/timing/state"));
            // Only the rest of the cool-down remains, shown below one minute. Another 60 s ends
            // it, and the skill goes back to Skill_Unuse.
            Assert.Matches("^0:[0-5]\\d$", Label(game, "4001/timing/time"));
            game.Run("wait 60");
            Assert.DoesNotContain("4001/timing", game.Show("ui_main_auxskill"));
            Assert.Equal(SkillState.Skill_Unuse, Skills.GetSkill(4001).AuxSkillState);
        }
    }

    [Fact]
    public void ReincarnationAsksWithItsCrystalsThenStartsAgainFromTheFirstRound()
    {
        // Round 80 with 5 crystals. With no reincarn_day seeded, three reincarnations are left
        // today.
        using (var game = Start("\"round_id\":80,\"gold\":\"50000\",\"power_crystal\":5", "{\"sid\":2001,\"lv\":60},{\"sid\":4001,\"lv\":1}", Sword))
        {
            game.Run("click heroBtn");
            Assert.Contains("skill_item_des_ui/SkillLvLabel label=\"剩余转生次数:3\"", game.Show(Panel));
            game.Run("click skill_item_des_ui/UpgradeBtn");
            // The offer of 38 crystals equals GetReincarnCrystal(79), the round the point label
            // shows (79).
            Assert.Equal("本次转生共产生      x38", Label(game, "ui_tip_panel/bg_sprite/label_power_crystal"));
            Assert.Contains("ui_reincarn_reward_panel", game.Show());
            // Cancel closes both panels and leaves the round as it was.
            game.Run("click cancel_btn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_tip_panel", game.Show());
            Assert.DoesNotContain("ui_reincarn_reward_panel", game.Show());
            Assert.Equal("79", Label(game, "ui_main/Panel_Top/point/Label"));

            game.Run("click skill_item_des_ui/UpgradeBtn");
            game.Run("click ok_btn");
            string top = game.Show("ui_main/Panel_Top");
            Assert.Contains("point/Label label=\"1\"", top);
            // 5 + 38 = 43 crystals. Gold and tap attack start over at 0 and 1.
            Assert.Contains("crystal/Label label=\"43\"", top);
            Assert.Contains("gold/Label label=\"0\"", top);
            Assert.Contains("tapatk/Label label=\"1\"", top);
            game.Run("wait 0.1");
            string screen = game.Show();
            Assert.DoesNotContain("ui_tip_panel", screen);
            Assert.DoesNotContain("ui_hero_skill", screen);
            // All six aux skills are locked again on the bar, including 4001, which had level 1.
            Assert.Equal(6, Regex.Matches(game.Show("ui_main_auxskill"), "/Lock").Count);
            // The saved role is back at round 1, with reincarn at 1 and today's count down from 3
            // to 2.
            Assert.True(game.Until(() => game.Log.Contains("server: reincarn ann")
                && Regex.IsMatch(game.StoredRoles, "\"round_id\": 1,(.|\n)*\"reincarn\": 1,\\s*\"day_reincarn_count\": 2,")));

            game.Run("click heroBtn");
            Assert.Contains("skill_item_initiative_ui/SkillLvLabel label=\"Lv 1\"", game.Show(Panel));
            Assert.Contains("skill_item_des_ui/SkillLvLabel label=\"解锁关卡数:70\"", game.Show(Panel));
        }
    }

    [Fact]
    public void ReincarnationStaysLockedWithNoneLeftToday()
    {
        // A reincarn_day equal to today's day number and a count of 0 means none are left today.
        using (var game = Start("\"round_id\":80,\"day_reincarn_count\":0", more: ",\"reincarn_day\":" + Now / 86400))
        {
            game.Run("click heroBtn");
            string rows = game.Show(Panel);
            Assert.Contains("skill_item_des_ui/SkillLvLabel label=\"剩余转生次数:0\"", rows);
            Assert.Contains("skill_item_des_ui/Lock/unlock_lv label=\"转生\"", rows);
            // The locked button opens no tip, and the round stays at 79.
            game.Run("click skill_item_des_ui/UpgradeBtn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_tip_panel", game.Show());
            Assert.Equal("79", Label(game, "ui_main/Panel_Top/point/Label"));
        }
    }

    /// <summary>
    /// Round 70 gives nothing. From there the count grows faster than one per round: 71 gives 18,
    /// 79 gives 38 and 100 gives 152.
    /// </summary>
    [Theory]
    [InlineData(70, 0)]
    [InlineData(71, 18)]
    [InlineData(79, 38)]
    [InlineData(100, 152)]
    public void AReincarnationGivesTheCrystalsOfTheBossesBeatenFromRound70On(int round, int crystals)
    {
        Assert.Equal(crystals, new ReincarnModule().GetReincarnCrystal(round));
    }
}
