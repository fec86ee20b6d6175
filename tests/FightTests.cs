/*
 * Checks the fight loop end to end: monster waves and the hero's attacks, tap damage and crits,
 * gold and chest monsters and their drops, the online-time cap on drops, boss challenges won and
 * lost, and the element picker. Each test builds the role "ann" as JSON through Roles, optionally
 * with equipment from Sword or extra top-level fields, and Start logs in and waits for the main
 * screen. Tests then read state two ways: through the module and data-table singletons, and
 * through the text Show prints for a screen path, which Living and Marquee narrow down. Many
 * checks poll with Until because monsters, numbers and panels appear over time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The fight: monster waves and the hero, the tap attack, chest and gold monsters and drops, the online-time
/// limit, boss fights, the element picker; through Game as the player starts it, the role in the roles file
/// </summary>
public class FightTests
{
    static long Now
    {
        // Current Unix time in seconds, read fresh on each use.
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    /// <summary>
    /// A role "ann" at the round with its tap skill at the level, more tables (",\"equip\":[...]") and more of the role
    /// as the server keeps it (",\"online_time\":...")
    /// </summary>
    static string Roles(int round, int tapLv = 1, string tables = "", string more = "")
    {
        // create_time is a day before now; more is spliced in at the role's top level beside
        // last_update, while tables lands inside the tables object after skill. Roles(4) gives ann
        // at round 4 with tap skill 2001 at level 1 and no equipment.
        return "{\"ann\":{\"create_time\":" + (Now - 86400) + ",\"last_update\":" + Now + more + ",\"tables\":{\"role\":{\"nick_name\":\"ann\",\"round_id\":"
            + round + "},\"skill\":[{\"sid\":2001,\"lv\":" + tapLv + "}]" + tables + "}}}";
    }

    /// <summary>The hero's first equipment at the level (its attack: 5 at level 1)</summary>
    static string Sword(int lv)
    {
        // An extra tables fragment with equipment 1 at level lv, meant for the tables argument of
        // Roles.
        return ",\"equip\":[{\"eid\":1,\"lv\":" + lv + "}]";
    }

    /// <summary>Logs in and waits for the main screen</summary>
    static GameSession Start(string roles)
    {
        // The session is returned undisposed; each test holds it in a using block.
        var game = new GameSession(roles: roles);
        Assert.True(game.Login("ann"));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        return game;
    }

    static MonsterModule Monsters
    {
        get { return ModuleManager.Instance.GetModule<MonsterModule>(); }
    }

    static RoleDataTable Role
    {
        // The client's table for the logged-in role, where tests read diamonds, crystals and
        // debris counts.
        get { return NetMessageStation.Instance.RoleDataTable; }
    }

    /// <summary>The living monsters (or the boss) of the fight</summary>
    static MonsterController[] Living(string tag = "Monster")
    {
        // Finds objects by tag ("Monster" or "Boss"), keeps those with a MonsterController and
        // drops any whose ID the monster module no longer lists, so monsters already removed from
        // the module are not counted.
        return GameObject.FindGameObjectsWithTag(tag).Select(go => go.GetComponent<MonsterController>())
            .Where(mc => mc != null && Monsters.GetMosnter(mc.ID) != null).ToArray();
    }

    /// <summary>What the marquee shows</summary>
    static string Marquee(GameSession game)
    {
        // Takes the first text label on the broadcast panel; with no panel or label the result is
        // an empty string.
        Match text = Regex.Match(game.Show("ui_broadcast_panel"), "text label=\"([^\"]*)\"");
        return text.Success ? text.Groups[1].Value : string.Empty;
    }

    [Fact]
    public void MonstersComeInWavesTheHeroKillsThemForGoldAndTheNextRoundLoads()
    {
        // Sword(1) gives the hero attack 5.
        using (var game = Start(Roles(1, tables: Sword(1))))
        {
            // Five monsters are on screen at once, out of the round's ten counted by 0/10.
            Assert.Equal(5, Living().Length);
            // their life bars come with their first frame
            Assert.True(game.Until(() => Regex.Matches(game.Show("blood"), "life_bar value=1\n").Count == 5));
            Assert.Contains("point/monstercount label=\"0/10\"", game.Show("ui_main/Panel_Top"));

            // the hero (attack 5) meets the first monster (blood 3) and cuts it down: its number, 1 gold (3: a gold monster), the next comes
            Assert.True(game.Until(() => game.Show("blood").Contains("heroatk_blood_tx label=\"")));
            Assert.Matches("heroatk_blood_tx label=\"[45]\"", game.Show("blood"));
            Assert.True(game.Until(() => game.Show("ui_main/Panel_Top").Contains("monstercount label=\"1/10\"")));
            Assert.Matches("gold/Label label=\"[13]\"", game.Show("ui_main/Panel_Top"));
            // A killed monster is replaced, so five stay on screen while the round still has
            // monsters to send.
            Assert.True(game.Until(() => Living().Length == 5));

            // all ten dead: the round is over, then the next one comes with its monsters
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_reach_the_point) != null, 30));
            // Passing round 1 records 1 as the last passed round; the reach-the-point screen then
            // gives way to round 2 with a fresh 0/10 count and five new monsters.
            Assert.Equal(1, NetMessageStation.Instance.StatisticsDataTable.PassRoundId);
            Assert.True(game.Until(() => game.Show("ui_main/Panel_Top").Contains("point/Label label=\"2\"")));
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_reach_the_point));
            Assert.Contains("point/monstercount label=\"0/10\"", game.Show("ui_main/Panel_Top"));
            Assert.Equal(5, Living().Length);
            // The log must hold no exception from anything along the way.
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void BloodGrowsNineteenAndGoldTwentyPercentARoundFromTheFirstRound()
    {
        // data/point_list: a round's blood 30 (boss 150) times 1.19 a round, its gold 10 (boss 50) times 1.2, then cut off
        using (var game = Start(Roles(4)))
        {
            RoundModule round = ModuleManager.Instance.GetModule<RoundModule>();
            // Round 4 is three steps past the first: 30×1.19³ ≈ 50.55 gives 51, and 10×1.2³ ≈
            // 17.28 gives 17.
            Assert.Equal("51", round.Current_TotalBlood.ToString());
            Assert.Equal("17", round.CurrentRound_TotalGold.ToString());

            // a tap of 1 takes a fifth of a monster's blood (51 for ten)
            string blood = string.Empty;
            // Taps every 0.1 s until a tap number or a crit shows in the blood layer.
            Assert.True(game.Until(() =>
            {
                game.Run("tap");
                game.Run("wait 0.1");
                blood = game.Show("blood");
                return blood.Contains("tapatk_blood_tx") || blood.Contains("tapcrit");
            }));
            // Each of ten monsters has 51/10 = 5.1 blood, so a tap of 1 leaves 4.1/5.1 ≈ 0.80 of
            // the bar; a crit is let through since it takes more.
            Assert.True(blood.Contains("life_bar value=0.8\n") || blood.Contains("tapcrit"), blood);

            // Challenging the boss switches the round totals to the boss's: 301 blood and 103 gold
            // for this round.
            game.Run("click challenge_btn");
            Assert.Equal("301", round.Current_TotalBlood.ToString());
            Assert.Equal("103", round.CurrentRound_TotalGold.ToString());
        }
    }

    [Fact]
    public void TapHitsTheMonstersOnScreenWithTheCurrentMaidsTapEffect()
    {
        // Round 1 monsters have 30/10 = 3 blood each.
        using (var game = Start(Roles(1)))
        {
            // a tap lands by a monster taken at random among those coming: on one still far off, it does no harm
            int taps = 0;
            string blood = string.Empty;
            // Taps until any tap effect shows, counting the taps so the statistics can be checked
            // against them.
            Assert.True(game.Until(() =>
            {
                game.Run("tap");
                game.Run("wait 0.1");
                taps++;
                blood = game.Show("blood");
                return blood.Contains("tap");
            }));

            // tap attack 1 (or a crit of 10) on the monsters on screen, each of blood 3
            Assert.Matches("tapatk_blood_tx label=\"1\"|tapcrit_blood_tx label=\"10\"", blood);
            // A tap of 1 on blood 3 leaves 2/3, printed as 0.66.
            Assert.True(blood.Contains("life_bar value=0.66\n") || blood.Contains("tapcrit"), blood);
            // no maid follows: maid 0's far effect (the tap lands far from the monster), for its time (0.5 s)
            Assert.Contains("tx_group/maid0_far", game.Show("tx_group"));
            game.Run("wait 0.5");
            Assert.DoesNotContain("maid0_far", game.Show("tx_group"));
            // Every tap sent is counted, and the peak taps per second, at one tap per 0.1 s wait,
            // is expected between 1 and 8.
            Assert.Equal(taps, NetMessageStation.Instance.StatisticsDataTable.TapCount);
            Assert.InRange(NetMessageStation.Instance.StatisticsDataTable.MaxPerSecondTap, 1, 8);
        }
    }

    [Fact]
    public void TapDamageIsTheTapAttackWithinTenPercentAndNowAndThenACritOfTenTimes()
    {
        // tap skill level 100: tap attack 100, crit 10 times that (data/skill_list: CritAtkMul 10, CritProbability 2%)
        using (var game = Start(Roles(31, 100)))
        {
            // Collects every tap number seen, tapping every 0.01 s until at least one crit appears
            // or 60 seconds pass.
            var numbers = new List<Match>();
            Assert.True(game.Until(() =>
            {
                game.Run("tap");
                game.Run("wait 0.01");
                numbers.AddRange(Regex.Matches(game.Show("blood"), "(tapatk|tapcrit)_blood_tx label=\"(\\d+)\"").Cast<Match>());
                return numbers.Any(m => m.Groups[1].Value == "tapcrit");
            }, 60));
            // Plain hits must fall in 90 to 109 and crits in 900 to 1090, ten times the plain
            // range.
            Assert.All(numbers, m => Assert.InRange(int.Parse(m.Groups[2].Value), m.Groups[1].Value == "tapcrit" ? 900 : 90, m.Groups[1].Value == "tapcrit" ? 1090 : 109));
            // Tapping every 0.01 s is expected to reach at least 10 taps in some second.
            Assert.True(NetMessageStation.Instance.StatisticsDataTable.MaxPerSecondTap >= 10);
        }
    }

    [Fact]
    public void GoldMonstersGiveThreeTimesTheGoldChestMonstersDropAndTheDropsFly()
    {
        // Sword(50) kills fast, so many monsters, gold and chest ones among them, pass within the
        // 90 seconds.
        using (var game = Start(Roles(1, tables: Sword(50))))
        {
            bool goldSeen = false;
            var icons = new HashSet<string>();
            Assert.True(game.Until(() =>
            {
                // Names tell the kinds apart, gold_monster for gold and a monster_ prefix for
                // plain ones; the gold ratio is checked once, the first time both kinds are alive
                // together.
                MonsterController gold = Living().FirstOrDefault(mc => mc.name == "gold_monster");
                MonsterController plain = Living().FirstOrDefault(mc => mc.name.StartsWith("monster_"));
                if (gold != null && plain != null && !goldSeen)
                {
                    Assert.Equal(Monsters.MonsterGold(plain.ID) * 3, Monsters.MonsterGold(gold.ID));
                    goldSeen = true;
                }
                // Drop icon sprites are gathered across polls, since drops come and go between
                // them.
                icons.UnionWith(Regex.Matches(game.Show("blood"), "drop_icon sprite=(\\w+)").Cast<Match>().Select(m => m.Groups[1].Value));
                return goldSeen && NetMessageStation.Instance.StatisticsDataTable.KillChestsMCount > 0 && icons.Count > 0;
            }, 90), "gold monster " + goldSeen + ", icons " + string.Join(",", icons));
            // Every icon seen must be one of the known drop sprites.
            Assert.Subset(new HashSet<string> { "mojinduo", "liliangjiejing", "element_golden", "element_soil", "element_fire", "element_wood", "element_ice" }, icons);
            // Within 5 s the marquee is expected to name a kill of a chest monster, a gold monster
            // or a boss.
            Assert.True(game.Until(() => Regex.IsMatch(Marquee(game), "^击杀(宝箱怪|金币怪|Boss)"), 5), Marquee(game));
        }
    }

    [Fact]
    public void ChestDropIsRolledFromTheChestItemsAndSaidOnTheMarquee()
    {
        using (var game = Start(Roles(1)))
        {
            // A living monster is handed straight to ChestMonsterDead, so the chest drop is rolled
            // without waiting for a real chest to appear.
            GameObject chest = Living()[0].gameObject;
            Monsters.ChestMonsterDead(chest);

            Assert.True(game.Until(() => Marquee(game).Length > 0));
            // The message ends in the item name and a single-digit count, which must be 2 to 5.
            Match said = Regex.Match(Marquee(game), "^击杀宝箱怪，掉落(\\D+)(\\d)$");
            Assert.True(said.Success, Marquee(game));
            int n = int.Parse(said.Groups[2].Value);
            Assert.InRange(n, 2, 5);
            // guard debris (1-33; none drops below round 150), crystals (34-66) or one element's debris (67-99)
            string name = said.Groups[1].Value;
            // Guard debris is not on the role table, so its entry is 0; for any other item the sum
            // over all entries must equal the count, showing only the named item rose from 0.
            var owned = new Dictionary<string, int>
            {
                { "守卫碎片", 0 }, { "力量结晶", Role.PowerCrystal }, { "雷电碎片", Role.DebrisThunder }, { "大地碎片", Role.DebrisEarth },
                { "火焰碎片", Role.DebrisFlame }, { "生命碎片", Role.DebrisLife }, { "冰碎片", Role.DebrisIce },
            };
            Assert.Contains(name, owned.Keys);
            Assert.Equal(name == "守卫碎片" ? 0 : n, owned.Values.Sum());
            Assert.Equal(name == "守卫碎片" ? 0 : n, owned[name]);
            // The direct call also counts as one chest kill.
            Assert.Equal(1, NetMessageStation.Instance.StatisticsDataTable.KillChestsMCount);
        }
    }

    [Fact]
    public void FromRound150EveryChestGuardDropGivesAGuardDebris()
    {
        // data/gard_list's drop pool from round 150: one drop, its ranks' weights covering 1-99
        using (var game = Start(Roles(1).Replace("\"round_id\":1", "\"round_id\":1,\"max_round\":150")))
        {
            GameObject chest = Living()[0].gameObject;
            // Guard debris is summed over every guard, so it does not matter which guard each drop
            // goes to.
            Func<int> debris = () => NetMessageStation.Instance.GuardDataTable.DictGuard.Values.Sum(g => g.GuardDebrisCount);
            int before = debris();
            // Fifty rolls, each of which must give exactly one debris.
            for (int i = 0; i < 50; i++)
            {
                ModuleManager.Instance.GetModule<GuardModule>().GuardDebrisDropByChest(chest);
            }

            Assert.Equal(before + 50, debris());
        }
    }

    [Fact]
    public void OnlineTimeLimitLowersTheDropRatioAndSaysSo()
    {
        // 10795 s is 5 seconds short of three hours (10800 s), and online_day is today's day
        // number, Now / 86400, so the time counts as today's.
        using (var game = Start(Roles(2, more: ",\"online_time\":10795,\"online_day\":" + Now / 86400)))
        {
            // Drops start at 100 percent and fall to 50 within 20 seconds, once three hours are
            // reached, with the marquee saying so.
            Assert.Equal(100, Monsters.DropsNumber);
            Assert.True(game.Until(() => Monsters.DropsNumber == 50, 20));
            Assert.True(game.Until(() => Marquee(game) == "您在线时间已达到3小时0分钟，战斗收益降低至50%!", 5), Marquee(game));
        }
    }

    [Fact]
    public void BossBeatenInTimeGivesItsDropTheVictoryAndTheNextRound()
    {
        // Round 9 with Sword(50), so the hero can beat the boss well inside its time.
        using (var game = Start(Roles(9, tables: Sword(50))))
        {
            game.Run("click challenge_btn");
            game.Run("wait 0.1");
            // A start panel counts down from 3 while the boss is already on screen and the fight
            // state is StartBoss.
            Assert.Contains("Time_Label label=\"3\"", game.Show("ui_challage_start"));
            MonsterController boss = Living("Boss").Single();
            Assert.Equal(FightState.StartBoss, GlobalManager.currentFightState);

            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar) != null));
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_challage_start));
            game.Run("wait 0.1");
            string bar = game.Show("ui_main/ui_boss_life_bar");
            // The name on the bar follows the boss's prefab: boss_treant or the other boss.
            Assert.Contains("BossNameLabel label=\"" + (boss.name == "boss_treant" ? "树精" : "狮身人面") + "\"", bar);
            // Indexed by the boss's TypeID, so index 0 is unused and types 1 to 6 map to the six
            // prefixes.
            string[] elements = { null, "普通", "雷电", "大地", "火焰", "生命", "冰霜" };
            Assert.Contains("bossPrefixName label=\"" + elements[boss.TypeID] + "\"", bar);
            Assert.Contains("boossLabel sprite=element_", bar);
            // Right after the fight starts the time bar is full or just under it.
            Assert.Matches("TimeSprite value=(1|0.9\\d)\n", bar);

            // Victory is expected within 30 seconds, after which the bar is gone and one boss kill
            // is counted.
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_challenge_victory) != null, 30));
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar));
            Assert.Equal(1, NetMessageStation.Instance.StatisticsDataTable.BossCount);
            Assert.True(game.Until(() => Marquee(game).Length > 0));
            Match drop = Regex.Match(Marquee(game), "^击杀Boss，掉落(\\D+)\\+(\\d)$");
            Assert.True(drop.Success, Marquee(game));
            // The role starts with none of these, so their sum after the win equals the count on
            // the marquee, whichever item dropped.
            int[] owned = { Role.Diamond, Role.PowerCrystal, Role.DebrisThunder, Role.DebrisEarth, Role.DebrisFlame, Role.DebrisLife, Role.DebrisIce };
            Assert.Equal(int.Parse(drop.Groups[2].Value), owned.Sum());

            // After the victory the round shown becomes 11, the boss is cleared and the fight
            // state returns to None.
            Assert.True(game.Until(() => game.Show("ui_main/Panel_Top").Contains("point/Label label=\"11\"")));
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_challenge_victory));
            Assert.Equal(0, Role.BossId);
            Assert.Equal(FightState.None, GlobalManager.currentFightState);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void BossNotBeatenInThirtySecondsFailsAndTheRoundBeforeComesAgainWithTheSameBoss()
    {
        // With no equipment the hero cannot beat the boss in time.
        using (var game = Start(Roles(9)))
        {
            game.Run("click challenge_btn");
            int type = Living("Boss").Single().TypeID;
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar) != null));
            // At 29 seconds of the 30-second limit the time bar is under a tenth.
            game.Run("wait 29");
            Assert.Matches("TimeSprite value=0.0\\d\n", game.Show("ui_main/ui_boss_life_bar"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_challenge_failure) != null, 5));
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar));
            Assert.Empty(Living("Boss"));

            // Once the failure panel closes, the role is back at round 9 with the challenge button
            // and the endless fight state.
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_challenge_failure) == null));
            string top = game.Show("ui_main/Panel_Top");
            Assert.Contains("point/Label label=\"9\"", top);
            Assert.Contains("Panel_Top/challenge_btn", top);
            Assert.Equal(FightState.EndlessPoint, GlobalManager.currentFightState);

            // Challenging again brings a boss of the same type as the one that won.
            game.Run("click challenge_btn");
            Assert.Equal(type, Living("Boss").Single().TypeID);
        }
    }

    [Fact]
    public void ElementIconOpensThePickerWhoseChoiceItShows()
    {
        using (var game = Start(Roles(1)))
        {
            // The picker offers six element choices; picking dian closes it and the top bar's
            // element icon takes that sprite.
            game.Run("click ui_main/Panel_Top/element");
            string picker = game.Show("ui_choose_element");
            foreach (string element in new[] { "huo", "dian", "bing", "shengming", "guangming", "heian" })
            {
                Assert.Contains("ui_choose_element/" + element, picker);
            }
            game.Run("click ui_choose_element/dian");
            game.Run("wait 0.1");
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_choose_element));
            Assert.Contains("Panel_Top/element sprite=dian", game.Show("ui_main/Panel_Top"));
        }
    }
}
