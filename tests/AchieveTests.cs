/*
 * Tests the achievement and statistics panels by starting the game through a GameSession, clicking
 * buttons and reading the labels that Show prints. Each test logs in as ann with a role built by
 * Start from JSON fragments, so the counters, claimed tiers and currencies are set in the server's
 * roles file before login. Label pulls one label from the screen dump, and Row joins four of an
 * achievement row's labels, so one assertion checks a whole row. Claims are checked on screen, in
 * the stored roles and again after a reboot and a new login.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Achievements and statistics: the panels that achieve_btn and statistics_btn open, claiming a tier, the
/// counters; through Game as the player starts it, with a role of given counters in the server's roles file
/// </summary>
public class AchieveTests
{
    /// <summary>
    /// Taps 150, taps a second 6, 15 equipment levels bought, round 12 reached (11 passed), 120 kills, 2 bosses, 1 chest,
    /// 25000 gold earned in all, reincarnated once
    /// </summary>
    const string Counters = "\"pass_round_id\":11,\"kill_monster_count\":120,\"boss_count\":2,\"kill_chests_m_count\":1,"
        + "\"total_gold\":\"25000\",\"upgrade_equip_count\":15,\"tap_count\":150,\"max_per_second_tap\":6";

    /// <summary>
    /// Logs in as ann with those tables (role fields, statistics, more tables) and waits for the main screen
    /// </summary>
    static GameSession Start(string role, string statistics, string tables = "")
    {
        // Both timestamps are the same current second.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The role fragment is spliced inside the role object, and the tables argument is appended
        // right after the statistics object, so a non-empty tables string must begin with a comma;
        // the empty default adds no tables.
        var game = new GameSession(roles: "{\"ann\":{\"create_time\":" + now + ",\"last_update\":" + now + ",\"tables\":{\"role\":{\"id\":7,"
            + "\"nick_name\":\"ann\"," + role + "},\"skill\":[{\"sid\":2001,\"lv\":1}],\"statistics\":{" + statistics + "}" + tables + "}}}");
        Assert.True(game.Login("ann"));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        return game;
    }

    static string Label(GameSession game, string path)
    {
        // The pattern is multiline and allows any prefix before the path, so a short path such as
        // "Grid/6/achComplete" matches the line of its full path under the panel; Regex.Escape
        // keeps the slashes and spaces of the path literal.
        Match label = Regex.Match(game.Show(path), "^.*" + Regex.Escape(path) + " label=\"([^\"]*)\"", RegexOptions.Multiline);
        Assert.True(label.Success, path + " not in\n" + game.Show());
        return label.Groups[1].Value;
    }

    /// <summary>An achievement's row: tiers claimed, reward, goal, progress</summary>
    static string Row(GameSession game, int id)
    {
        // The order is tiers claimed, reward, goal, progress: Grid/3 gives "0/3 | 攻击力+5% | 点击100次
        // | 150/100".
        return string.Join(" | ", new[] { "achComplete", "achieveReward", "achieveDes", "progresLabel" }.Select(part => Label(game, "Grid/" + id + "/" + part)));
    }

    [Fact]
    public void AchieveButtonShowsEachAchievementsProgressFromTheCountersWithTheTotalsAndTheBonus()
    {
        // Achievement 9 has one tier claimed and 11 has all three; the rest have none.
        using (var game = Start("\"round_id\":12,\"reincarn\":1", Counters, ",\"achieve\":[{\"aid\":9,\"cn\":1},{\"aid\":11,\"cn\":3}]"))
        {
            Assert.Contains("achieve_btn/tip", game.Show("ui_main/Grid1"));
            game.Run("click achieve_btn");

            // Four is the sum of the tiers claimed in the achieve table (1 for aid 9 plus 3 for
            // aid 11), and 20 % is four times 5 %.
            Assert.Equal("达成数 4 / 33 总成就", Label(game, "ui_achieve_panel/achieveNum"));
            Assert.Equal("总攻击力 + 20 %", Label(game, "ui_achieve_panel/addatkLable"));
            Assert.Equal("攻击力", Label(game, "Grid/1/achieveName"));
            Assert.Equal("0/3 | 攻击力+5% | 攻击力达到100 | 0/100", Row(game, 1));
            Assert.Equal("0/3 | 攻击力+5% | 点击100次 | 150/100", Row(game, 3));
            Assert.Equal("0/3 | 攻击力+5% | 累计获得1000金币 | 25000/1000", Row(game, 4));
            Assert.Equal("0/3 | 攻击力+5% | 击败1个Boss | 2/1", Row(game, 5));
            Assert.Equal("0/3 | 获得1魔晶 | 重生1次 | 1/1", Row(game, 6));
            Assert.Equal("0/3 | 攻击力+5% | 每秒点击5次 | 6/5", Row(game, 7));
            Assert.Equal("0/3 | 攻击力+5% | 升级装备10次 | 15/10", Row(game, 8));
            Assert.Equal("1/3 | 攻击力+5% | 通过第50关 | 11/50", Row(game, 9));
            Assert.Equal("0/3 | 攻击力+5% | 通过第200关 | 11/200", Row(game, 10));
            // Kills can rise above the stored 120 while the fight runs, so this row takes any
            // count from 120 to 199.
            Assert.Matches(@"^0/3 \| 攻击力\+5% \| 击杀10个怪物 \| 1[2-9]\d/10$", Row(game, 2));
            string grid = game.Show("ui_achieve_panel/Scroll View/Grid");
            Assert.Contains("Grid/3/finishBg/finish_btn", grid);
            // Progress 150/100 shows as a full bar of 1, while row 9 below shows 11/50 as 0.22.
            Assert.Contains("Grid/3/achieveProgress_bar value=1", grid);
            Assert.DoesNotContain("Grid/1/finishBg/finish_btn", grid);
            Assert.DoesNotContain("Grid/9/finishBg/finish_btn", grid);
            Assert.Contains("Grid/9/achieveProgress_bar value=0.22", grid);
            // all three tiers of the chests claimed
            Assert.Contains("Grid/11/allfinish", grid);
            Assert.DoesNotContain("Grid/11/finishBg", grid);
            // Removing the one expected allfinish line must leave no other.
            Assert.DoesNotContain("allfinish", grid.Replace("Grid/11/allfinish", ""));

            game.Run("click ui_achieve_panel/close_btn");
            // The panel is checked only after a short wait, so that it has gone from the dump by
            // then.
            game.Run("wait 0.1");
            Assert.Equal(string.Empty, game.Show("ui_achieve_panel"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void FinishButtonClaimsTheTierOnceGivesItsRewardAndTheProgressComesBackAtLogin()
    {
        using (var game = Start("\"round_id\":12,\"reincarn\":1,\"diamond\":10", Counters, ",\"equip\":[{\"eid\":1,\"lv\":20}]"))
        {
            game.Run("click achieve_btn");
            game.Run("click Grid/6/finishBg/finish_btn");

            // The reincarnation tier's reward of 1 diamond takes the stored 10 to 11.
            Assert.Equal("11", Label(game, "Panel_Top/diamond/Label"));
            // After the claim the row moves on to the next tier: goal 5 reincarnations, reward 5.
            Assert.Equal("1/3 | 获得5魔晶 | 重生5次 | 1/5", Row(game, 6));
            Assert.Equal("达成数 1 / 33 总成就", Label(game, "ui_achieve_panel/achieveNum"));
            // the reincarnation gives no attack bonus; the next tier is not reached: no second claim
            Assert.Equal("总攻击力 + 0 %", Label(game, "ui_achieve_panel/addatkLable"));
            // A second click with only 1 of 5 reincarnations changes neither the diamonds nor the
            // stored tier count.
            game.Run("click Grid/6/finishBg/finish_btn");
            Assert.Equal("11", Label(game, "Panel_Top/diamond/Label"));
            Assert.Equal(1, NetMessageStation.Instance.AchieveDataTable.GetAchieveVal(6));

            long atk = long.Parse(Label(game, "Panel_Top/atk/Label"));
            game.Run("click Grid/8/finishBg/finish_btn");
            Assert.Equal("1/3 | 攻击力+5% | 升级装备100次 | 15/100", Row(game, 8));
            Assert.Equal("总攻击力 + 5 %", Label(game, "ui_achieve_panel/addatkLable"));
            Assert.True(long.Parse(Label(game, "Panel_Top/atk/Label")) > atk);

            // The reboot waits until the server's stored roles hold the claim of aid 8, since the
            // next login reads the role back from there.
            Assert.True(game.Until(() => Regex.IsMatch(game.StoredRoles, "\"aid\": 8,\\s*\"cn\": 1")));
            game.Reboot();
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
            game.Run("click achieve_btn");
            Assert.Equal("1/3 | 获得5魔晶 | 重生5次 | 1/5", Row(game, 6));
            Assert.Equal("1/3 | 攻击力+5% | 升级装备100次 | 15/100", Row(game, 8));
            Assert.Equal("11", Label(game, "Panel_Top/diamond/Label"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void TheLastTierGivesTheDiamondsItShowsAndLeavesTheAchievementFinished()
    {
        // With 20 reincarnations and two tiers claimed, the third tier is reached at once.
        using (var game = Start("\"reincarn\":20,\"diamond\":10,\"round_id\":1", "", ",\"achieve\":[{\"aid\":6,\"cn\":2}]"))
        {
            // nothing else to claim: the hint is there for the reincarnations only
            Assert.Contains("achieve_btn/tip", game.Show("ui_main/Grid1"));
            game.Run("click achieve_btn");
            Assert.Equal("2/3 | 获得20魔晶 | 重生20次 | 20/20", Row(game, 6));

            game.Run("click Grid/6/finishBg/finish_btn");

            // The last tier adds its 20 diamonds to the stored 10.
            Assert.Equal("30", Label(game, "Panel_Top/diamond/Label"));
            Assert.Equal("3/3", Label(game, "Grid/6/achComplete"));
            string row = game.Show("Grid/6");
            Assert.Contains("Grid/6/allfinish", row);
            Assert.DoesNotContain("finishBg", row);
            Assert.DoesNotContain("achieve_btn/tip", game.Show("ui_main/Grid1"));
        }
    }

    [Fact]
    public void StatisticsButtonShowsTheRoleAndItsCountersRefreshedAsTheFightCountsThem()
    {
        // The stored round passed is set to 0 here.
        using (var game = Start("\"round_id\":1,\"reincarn\":1,\"gold\":\"5000\",\"power_crystal\":3",
            Counters.Replace("\"pass_round_id\":11", "\"pass_round_id\":0")))
        {
            game.Run("click statistics_btn");
            Func<string[]> values = () => Regex.Matches(game.Show("ui_statistics_panel/Scroll View/Grid"), "ui_statistics_item label=\"([^\"]*)\"")
                .Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            string screen = game.Show("ui_statistics_panel");
            string[] names = Regex.Matches(screen, "ui_statistics_item/Label label=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

            Assert.Equal(new[] { "昵称", "角色ID", "攻击力", "点击攻击", "击杀怪物", "击败Boss", "击杀宝箱怪", "累计金币", "装备升级次数", "最高关卡",
                "暴击率", "重生次数", "力量结晶", "金币", "攻击加成" }, names);
            Assert.Contains("ui_statistics_item/Sprite sprite=statistics_15", screen);
            string[] before = values();
            // The first ten values follow the order of names: nick name, role id, then counters;
            // 最高关卡 shows the round_id of 1.
            Assert.Equal(new[] { "ann", "7", "0", "1", "120", "2", "1", "25000", "15", "1" }, before.Take(10));
            Assert.Matches(@"^\d+%$", before[10]);
            Assert.Equal(new[] { "1", "3", "5000" }, before.Skip(11).Take(3));
            Assert.Matches(@"^\d+%$", before[14]);

            // taps kill the monsters: kills, gold earned and gold go up on the open panel
            Assert.True(game.Until(() => { game.Run("tap"); return values()[4] != "120"; }, 30));
            Assert.True(game.Until(() => values()[7] != "25000", 10));
            string[] after = values();
            Assert.True(int.Parse(after[4]) > 120);
            // The rise in total gold earned must equal the rise in gold held, as the test spends
            // none meanwhile.
            Assert.Equal(long.Parse(after[7]) - 25000, long.Parse(after[13]) - 5000);
            // and reach the server in update
            Assert.True(game.Until(() => Regex.IsMatch(game.StoredRoles, "\"kill_monster_count\": 1(2[1-9]|[3-9]\\d)")));

            game.Run("click ui_statistics_panel/closebtn");
            game.Run("wait 0.1");
            Assert.Equal(string.Empty, game.Show("ui_statistics_panel"));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }
}
