using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Loading and the main screen: modules, fight scene, HUD, rounds, offline reward, backgrounds, notice;
/// through Game from the login on, against the game server stand-in
/// </summary>
public class MainScreenTests
{
    [Fact]
    public void LoadingShowsItsProgressThenOpensTheFightSceneWithEveryModule()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Login("ann"));
            var seen = new HashSet<string>();
            Assert.True(game.Until(() =>
            {
                // Loading labels change while it runs, so each poll adds every label text seen in
                // the loading dump to seen, and the checks below look at the union of them.
                seen.UnionWith(Regex.Matches(game.Show("ui_loading"), "label=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
                return UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null;
            }, 30));
            game.Run("wait 0.1");

            Assert.Contains("正在加载本地资源...(不消耗流量)", seen);
            Assert.Contains("初始化游戏中...(不消耗流量)", seen);
            // Some label must show a progress percentage starting with a non-zero digit, e.g.
            // "37%"; "0%" alone would not pass.
            Assert.Contains(seen, s => Regex.IsMatch(s, @"^[1-9]\d*%$"));
            Assert.Equal("Fight", SceneManager.GetActiveScene().name);
            Assert.IsType<FightScene>(Game.Instance.CurrentScene);
            // Every module that CreateModules builds must be registered under its full type name.
            Assert.All(LoadScene.CreateModules(), m => Assert.NotNull(ModuleManager.Instance.GetModule(m.GetType().ToString())));
            string screen = game.Show();
            Assert.Contains("ui_main_auxskill", screen);
            Assert.DoesNotContain("ui_login_panel", screen);
            Assert.DoesNotContain("ui_loading", screen);
            Assert.NotNull(GameObject.FindGameObjectWithTag("PlayerRole").GetComponent<Generator>());
            // A role with no round shown starts at round 1.
            Assert.Contains("ui_main/Panel_Top/point/Label label=\"1\"", screen);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void MainScreenShowsTheRoleFollowsItsMessagesAndItsButtonsOpenTheirPanels()
    {
        using (var game = Start("bob", "\"gold\":\"1234\",\"diamond\":50,\"power_crystal\":7,\"month_card_over_time\":259200"))
        {
            string top = game.Show("ui_main/Panel_Top");
            Assert.Contains("gold/Label label=\"1234\"", top);
            Assert.Contains("tapatk/Label label=\"1\"", top);
            Assert.Contains("diamond/Label label=\"50\"", top);
            Assert.Contains("crystal/Label label=\"7\"", top);
            // month_card_over_time of 259200 seconds is three days of 86400, shown as 3.
            Assert.Contains("monthcard/Label label=\"3\"", top);

            ModuleManager.Instance.GetModule<HeroModule>().AddHeroGold(2345678);
            ModuleManager.Instance.GetModule<HeroModule>().AddDiamond(5);
            top = game.Show("ui_main/Panel_Top");
            // 1234 + 2345678 = 2346912 is shown as 2.34e6, so the figure is cut at two decimals
            // rather than rounded, which would give 2.35e6.
            Assert.Contains("gold/Label label=\"2.34e6\"", top);
            Assert.Contains("diamond/Label label=\"55\"", top);

            game.Run("click heroBtn");
            Assert.Contains("ui_main/ui_hero_skill", game.Show("ui_main"));
            game.Run("click equipmentBtn");
            game.Run("wait 0.1");
            // Opening the equipment panel closes the hero skill panel, and a second click on the
            // same button closes the equipment panel.
            Assert.DoesNotContain("ui_hero_skill", game.Show());
            Assert.Contains("ui_main/ui_role_equipment", game.Show("ui_main"));
            game.Run("click equipmentBtn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_role_equipment", game.Show());
        }
    }

    [Fact]
    public void OfflineRewardIsShownByItsButtonAndSureAddsItToTheGold()
    {
        using (var game = Start("bob", "\"gold\":\"1000\",\"atk\":\"30\""))
        {
            Assert.True(game.Until(() => ModuleManager.Instance.GetModule<RoundModule>().OfflineReward > 0));
            // The notice panel opens at login and is closed first.
            game.Run("click ui_notice_panel/surebtn");
            game.Run("wait 0.1");
            game.Run("click offlineaward_btn");
            Match award = Regex.Match(game.Show("ui_offlineaward_panel"), "awardLabel label=\"获得离线奖励：(\\d+)\"");
            Assert.True(award.Success);
            int reward = int.Parse(award.Groups[1].Value);
            // 30 attack over 3600 seconds at round 1 (blood 30, price 10) gives 30 * 3600 / 30 *
            // 10 = 36000; each second between writing the file and logging in adds 10, so 36100
            // leaves ten seconds of slack.
            Assert.InRange(reward, 36000, 36100);

            game.Run("click ui_offlineaward_panel/surebtn");
            game.Run("wait 0.1");
            // Confirming adds exactly the shown reward to the 1000 gold the role had, and closes
            // the panel.
            Assert.Contains("gold/Label label=\"" + (1000 + reward) + "\"", game.Show("ui_main/Panel_Top"));
            Assert.DoesNotContain("offlineaward", game.Show());
        }
    }

    [Fact]
    public void RoundsShowOnTheMainScreenOverTheBackgroundOfTheirRound()
    {
        using (var game = Start("bob", "\"round_id\":4"))
        {
            string point = game.Show("ui_main/Panel_Top");
            Assert.Contains("point/Label label=\"4\"", point);
            Assert.DoesNotContain("point/boss", point);
            int bgId = ModuleManager.Instance.GetModule<BackGroundModule>().GetCurrentBgId();
            Assert.Contains("point/bgFirst sprite=bg_" + bgId, point);
            GameObject background = GameObject.FindGameObjectWithTag("BackGroundCamera");
            Assert.NotNull(background.GetComponent<BgController>());
            // The background object and its room follow the current background id: id 1 gives the
            // forest, any other id the desert.
            Assert.StartsWith(bgId == 1 ? "bg_forest" : "bg_desert", background.name);
            Assert.Contains(bgId == 1 ? "forest_room1" : "desert_room1", game.Show());

            Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Monster"));
            game.Run("click challenge_btn");
            game.Run("wait 0.1");
            // Challenging clears the monsters and moves the round from 4 to 5, a boss round marked
            // by point/boss and spawning boss_ objects.
            Assert.Empty(GameObject.FindGameObjectsWithTag("Monster"));
            point = game.Show("ui_main/Panel_Top");
            Assert.Contains("point/Label label=\"5\"", point);
            Assert.Contains("point/boss", point);
            Assert.Contains(GameObject.FindGameObjectsWithTag("Boss"), boss => boss.name.StartsWith("boss_"));
        }
    }

    [Fact]
    public void NoticeBoardShowsTheNoticeOverTheMainScreenAndSureClosesIt()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_notice_panel) != null, 30));

            // The notice panel is awaited on its own, since it opens at login alongside the main
            // screen.
            Assert.Contains("Table/Label label=\"         欢迎来到游戏！", game.Show("ui_notice_panel"));
            // loaded once, the panel's prefab is handed from the pool
            UnityEngine.Object loaded = null;
            Singleton<PoolManager>.Instance.AyncLoadObj("ui_notice_panel.prefab", obj => loaded = obj);
            // The callback has run before AyncLoadObj returns, because the prefab was already
            // loaded; GetObj then hands back that same object.
            Assert.NotNull(loaded);
            Assert.Same(Singleton<PoolManager>.Instance.GetObj("ui_notice_panel.prefab"), loaded);
            game.Run("click ui_notice_panel/surebtn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_notice_panel", game.Show());
        }
    }

    [Fact]
    public void LoadingAgainAfterARestartStartsFromAnEmptyPool()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
            game.Run("wait 1");
            Game.Instance.RestartGame();
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));

            // Wrapping the dump in newlines makes only a line that is exactly monster_slime match,
            // so a leftover object of that name from before the restart fails the check.
            Assert.DoesNotContain("\nmonster_slime\n", "\n" + game.Show() + "\n");
            Assert.DoesNotContain("Exception", game.Log);
            // After the restart, the current scene is the Fight scene instance that MySceneManager
            // holds.
            Assert.Same(Game.Instance.CurrentScene, MySceneManager.Instance.GetScene((int)SceneTypes.SceneEnum.Fight));
        }
    }

    [Fact]
    public void ModulesLoadAfterTheRoleInTheOrderTheirOnLoadNeeds()
    {
        List<string> order = LoadScene.CreateModules().Select(m => m.GetType().Name).ToList();
        foreach (string summed in new[] { "SkillModule", "HeroModule", "AchieveModule", "MiracleModule", "MaidModule" })
        {
            // RoleEquipmentModule must come before each module named here in CreateModules, and
            // the message names which one broke the order.
            Assert.True(order.IndexOf("RoleEquipmentModule") < order.IndexOf(summed), summed);
        }
        Assert.True(order.IndexOf("MailModule") > order.IndexOf("HeroModule"));
        Assert.True(order.IndexOf("MailModule") > order.IndexOf("MaidModule"));
        // CreateModules yields 27 distinct module types.
        Assert.Equal(27, order.Distinct().Count());

        using (var game = Start("bob", "\"gold\":\"1\""))
        {
            // Reads the private field heromodule by reflection: after login MailModule must hold a
            // HeroModule, which depends on HeroModule loading first.
            Assert.NotNull(typeof(MailModule).GetField("heromodule", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(ModuleManager.Instance.GetModule<MailModule>()));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void OfflineRewardIsAttackTimesSecondsAwayOverBloodTimesPrice()
    {
        using (var game = Start("bob", "\"atk\":\"7\"", 3600))
        {
            Assert.True(game.Until(() => ModuleManager.Instance.GetModule<RoundModule>().OfflineReward > 0));
            // round 1: blood 30, price 10 (data/point_list): 7 * seconds / 30 * 10, the role's attack as it logged in
            Assert.InRange(long.Parse(ModuleManager.Instance.GetModule<RoundModule>().OfflineReward.ToString()), 8400, 8420);
        }
    }

    [Fact]
    public void EveryFifthRoundIsABossAndASavedBossRoundResumesTheRoundBefore()
    {
        using (var game = Start("bob", "\"round_id\":10"))
        {
            // A role saved on boss round 10 resumes at round 9, in the endless state.
            Assert.Contains("point/Label label=\"9\"", game.Show("ui_main/Panel_Top"));
            Assert.Equal(FightState.EndlessPoint, GlobalManager.currentFightState);

            game.Run("click challenge_btn");
            Assert.Equal(PointType.Boss, ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Type);
            // While a boss round runs, the challenge button is hidden.
            Assert.DoesNotContain("challenge_btn", game.Show("ui_main"));

            ModuleManager.Instance.GetModule<RoundModule>().LoadNextRound();
            string point = game.Show("ui_main/Panel_Top/point");
            Assert.Contains("point/Label label=\"11\"", point);
            Assert.DoesNotContain("point/boss", point);
            // After boss round 10 the next round is 11, a monster round, following the rule that
            // every fifth round is a boss.
            Assert.Equal(PointType.Monster, ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Type);
        }
    }

    [Fact]
    public void RoundAndAttackUpdatesWhileTheMainScreenIsClosedStillKeepTheRoundAndTheAttack()
    {
        using (var game = Start("bob", "\"round_id\":4"))
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_main);
            game.Run("wait 0.1");
            // With ui_main closed, the updates below have no main screen to draw on.
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_main));

            ModuleManager.Instance.GetModule<RoundModule>().LoadNextRound();
            ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(null);

            MainUIModule mainUI = ModuleManager.Instance.GetModule<MainUIModule>();
            // MainUIModule still tracks the round and the attack, so a reopened main screen shows
            // round 5 (4 + 1) and the current HeroAttack.
            Assert.Equal(5, mainUI.CurrentPointId);
            Assert.Equal(ModuleManager.Instance.GetModule<HeroModule>().HeroAttack, mainUI.Atk);
        }
    }

    /// <summary>
    /// A role kept by the server stand-in (its role table's fields, away for the seconds given) logged in, with the
    /// main screen up
    /// </summary>
    static GameSession Start(string uid, string roleFields, long secondsAway = 3600)
    {
        var game = new GameSession(server: false);
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // create_time is set a day back and last_update secondsAway back, which sets the offline
        // time; round_id 1 is added unless roleFields brings its own.
        File.WriteAllText(game.RolesFile, "{\"" + uid + "\":{\"create_time\":" + (now - 86400) + ",\"last_update\":" + (now - secondsAway)
            + ",\"tables\":{\"role\":{\"nick_name\":\"" + uid + "\"," + (roleFields.Contains("round_id") ? "" : "\"round_id\":1,") + roleFields + "},\"skill\":[{\"sid\":2001,\"lv\":1}]}}}");
        game.StartServer();
        Assert.True(game.Login(uid));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        return game;
    }
}
