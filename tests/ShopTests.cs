/*
 * Drives the shop, the month card, the weekly sign-up and the activity panel through a GameSession
 * whose roles file holds only ann. Each test builds ann with the currencies and state it needs.
 * Start logs her in and waits for the main screen, and Buy opens a shop row and clicks its buy
 * button. Assertions read screen dumps through regular expressions, the role table in memory and,
 * through Stored, ann's state as the server saved it. Days are whole Unix days, so the sign-up
 * fields are written relative to Today.
 */
using System;
using System.Text.RegularExpressions;
using BigIntegerLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The shop and month card, the daily sign-up and the activities; through Game as the player starts it, against
/// the server stand-in with the role "ann" in its roles file
/// </summary>
public class ShopTests
{
    static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    static long Today
    {
        // Whole days since the Unix epoch in UTC, the unit the sign-up fields are stored in.
        get { return Now / 86400; }
    }

    /// <summary>
    /// ann at round 1 with the fields of its role table given, more of its state (", \"signup\":{...}") and tables
    /// </summary>
    static string Ann(string roleFields, string state = "", string tables = "")
    {
        // create_time is a day ago. round_id 1 is added only when roleFields sets none, so a test
        // can pass its own. state lands in ann's entry after tables, while tables lands inside the
        // tables object after skill.
        return "{\"ann\":{\"create_time\":" + (Now - 86400) + ",\"last_update\":" + Now + ",\"tables\":{\"role\":{\"nick_name\":\"ann\","
            + (roleFields.Contains("round_id") ? "" : "\"round_id\":1,") + roleFields + "},\"skill\":[{\"sid\":2001,\"lv\":1}]" + tables + "}" + state + "}}";
    }

    /// <summary>
    /// ann's sign-up: days claimed this week, the week begun and the last claim so many days ago
    /// </summary>
    static string SignUp(int days, int weekBegun, int lastClaim)
    {
        // SignUp(1, 1, 1) means one day claimed, a week begun yesterday and the last claim
        // yesterday, which leaves today's claim open.
        return ",\"signup\":{\"signup_day\":" + days + ",\"week_day\":" + (Today - weekBegun) + ",\"last_day\":" + (Today - lastClaim) + "}";
    }

    /// <summary>
    /// Logs ann in from the roles and waits for the main screen
    /// </summary>
    static GameSession Start(string roles)
    {
        var game = new GameSession(roles: roles);
        Assert.True(game.Login("ann"));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        return game;
    }

    static void WaitFor(GameSession game, string path, string line)
    {
        Assert.True(game.Until(() => game.Show(path).Contains(line)), line + " not in\n" + game.Show(path));
    }

    /// <summary>
    /// The value at the path in ann's state as the server stored it (read again while the file is being written)
    /// </summary>
    static JToken Stored(GameSession game, string path)
    {
        JToken value = null;
        // A parse of a half-written file throws, so Until polls again; the first complete parse
        // ends the wait.
        game.Until(() =>
        {
            try
            {
                // SelectToken takes a dotted path such as tables.role.diamond and gives null when
                // nothing is there.
                value = JObject.Parse(game.StoredRoles)["ann"].SelectToken(path);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        });
        return value;
    }

    static string Diamonds(GameSession game)
    {
        // Takes the digits of the first label attribute under the diamond node, or an empty string
        // if no such label is found.
        return Regex.Match(game.Show("ui_main/Panel_Top/diamond"), "label=\"(\\d+)\"").Groups[1].Value;
    }

    /// <summary>
    /// The count that the skill bar shows for the shop item
    /// </summary>
    static string Count(GameSession game, int id)
    {
        // Finds the item's line under the skill bar and allows at most one following line
        // containing hideitem. It then takes the digits of the CountLB label on the next line, or
        // gives an empty string if the item is not on the bar.
        return Regex.Match(game.Show("ui_main_auxskill/Scroll View"), "ui_abilities_item/" + id + " [^\\n]*\\n(?:[^\\n]*hideitem[^\\n]*\\n)?[^\\n]*CountLB label=\"(\\d+)\"").Groups[1].Value;
    }

    /// <summary>
    /// Opens the shop's row and clicks buy
    /// </summary>
    static void Buy(GameSession game, int id)
    {
        game.Run("click ui_shop_item/" + id);
        game.Run("click ui_shop_info/buy/buybtn");
        // The short wait lets the purchase reach the screen before the next step.
        game.Run("wait 0.1");
    }

    [Fact]
    public void ShopButtonListsTheItemsAndARowAsksToConfirm()
    {
        using (var game = Start(Ann("\"diamond\":100")))
        {
            game.Run("click shopBtn");
            string shop = game.Show("ui_shop_panel");
            // The pattern ends at a newline, so a row's child nodes are not counted; the shop
            // lists seven rows.
            Assert.Equal(7, Regex.Matches(shop, "Grid/ui_shop_item\n").Count);
            foreach (string line in new[] { "ui_shop_item/1", "dianameLabel label=\"一袋魔晶\"", "diacountLabel label=\"获得60魔晶\"", "buyLabel label=\"$0.99USD\"",
                "itemsprite sprite=mojinshao", "dianameLabel label=\"一袋金币\"", "buyLabel label=\"花费20魔晶\"", "dianameLabel label=\"月卡\"",
                "diacountLabel label=\"提供自动挂机，高级转生功能\"", "diacountLabel label=\"技能CD的冷却时间为0\"", "buyLabel label=\"花费50魔晶\"",
                "diacountLabel label=\"秒杀Boss\"", "diacountLabel label=\"延长时间\"", "ui_shop_item/10" })
            {
                Assert.Contains(line, shop);
            }

            game.Run("click ui_shop_item/9");
            Assert.Contains("buy/diacountlabel label=\"确定花费30魔晶，购买秒杀技能吗？\"", game.Show("ui_shop_info"));
            Assert.Contains("buy/buybtn", game.Show("ui_shop_info"));
            game.Run("click ui_shop_info/buy/cancelbtn");
            game.Run("wait 0.1");
            // Cancel closes the confirm panel and charges nothing, so the diamonds stay at 100.
            Assert.DoesNotContain("ui_shop_info", game.Show());
            Assert.Equal("100", Diamonds(game));

            game.Run("click ui_shop_panel/Closebtn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_shop_panel", game.Show());
        }
    }

    [Fact]
    public void BuyingTakesTheDiamondsAndGivesTheItemOnTheSkillBarOrTheGold()
    {
        using (var game = Start(Ann("\"diamond\":200,\"gold\":\"1000\"", "", ",\"equip\":[{\"eid\":1,\"lv\":4}]")))
        {
            game.Run("click shopBtn");
            Buy(game, 8);
            Buy(game, 9);
            Buy(game, 10);
            // 200 minus 50, 30 and 30 for items 8, 9 and 10 leaves 90.
            Assert.Equal("90", Diamonds(game));
            Assert.Equal(new[] { "1", "1", "1" }, new[] { Count(game, 8), Count(game, 9), Count(game, 10) });

            // Index 3 of Shopdatalist is the gold pack sold as item 3. Its amount depends on the
            // hero's attack, so it is read rather than fixed.
            BigInteger pack = ModuleManager.Instance.GetModule<ShopModule>().Shopdatalist[3].Addgolb;
            Assert.True(pack > 0);
            Buy(game, 3);
            Assert.Equal("70", Diamonds(game));
            // Gold is shown in scientific notation, so the expected label goes through the same
            // formatter; the pack's 20 diamonds leave 70.
            Assert.Contains("gold/Label label=\"" + SpecialNumber.ToScientificNotation(1000 + pack) + "\"", game.Show("ui_main/Panel_Top"));

            // the diamond pack: given as the code has it (no billing in the code)
            game.Run("click ui_shop_item/1");
            Assert.Contains("buy/diacountlabel label=\"确定购买60魔晶\"", game.Show("ui_shop_info"));
            game.Run("click ui_shop_info/buy/buybtn");
            // Item 1 adds 60 straight away: 70 + 60 = 130.
            Assert.Equal("130", Diamonds(game));
            // The stored count is polled until the server has saved 130.
            Assert.True(game.Until(() => (int?)Stored(game, "tables.role.diamond") == 130));
            // Item 9 bought once is stored as sec_kill_count 1.
            Assert.Equal(1, (int)Stored(game, "tables.role.sec_kill_count"));
        }
    }

    [Fact]
    public void TooFewDiamondsRefuseTheItemAndCancelPutsTheButtonsBack()
    {
        using (var game = Start(Ann("\"diamond\":49")))
        {
            game.Run("click shopBtn");
            game.Run("click ui_shop_item/8");
            string info = game.Show("ui_shop_info");
            Assert.Contains("buy/diacountlabel label=\"您的魔晶不够。\"", info);
            // With too few diamonds, the cancel button is relabelled and the buy button is hidden.
            Assert.Contains("buy/cancelbtn/Label label=\"确定\"", info);
            Assert.DoesNotContain("buybtn", info);

            game.Run("click ui_shop_info/buy/cancelbtn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_shop_info", game.Show());
            Assert.Equal("49", Diamonds(game));
            // Nothing reached the skill bar, so item 8's count stays 0.
            Assert.Equal("0", Count(game, 8));

            // enough for the boss kill at 30
            game.Run("click ui_shop_item/9");
            info = game.Show("ui_shop_info");
            Assert.Contains("buy/buybtn", info);
            Assert.Contains("buy/diacountlabel label=\"确定花费30魔晶，购买秒杀技能吗？\"", info);
        }
    }

    [Fact]
    public void GoldPackIsTwoHoursOfTheRoundsGoldAtTheHerosAttack()
    {
        // the wooden sword (data/equipment_list_part: attack 5) at level 4
        using (var game = Start(Ann("\"round_id\":3,\"diamond\":20", "", ",\"equip\":[{\"eid\":1,\"lv\":4}]")))
        {
            game.Run("click shopBtn");
            RoundModule round = ModuleManager.Instance.GetModule<RoundModule>();
            BigInteger atk = ModuleManager.Instance.GetModule<HeroModule>().HeroAttack;
            Assert.True(atk >= 20);
            // Attack times 7200 seconds (two hours) gives damage. Dividing by the round's total
            // blood gives rounds cleared, and multiplying by the round's gold gives the pack.
            // BigInteger division truncates, and it happens before the gold multiply, so the order
            // of operations matters.
            BigInteger expected = atk * 7200 / round.Current_TotalBlood * round.CurrentRound_TotalGold;
            Assert.Equal(expected, ModuleManager.Instance.GetModule<ShopModule>().Shopdatalist[3].Addgolb);
            Assert.Contains("diacountLabel label=\"获得" + SpecialNumber.ToScientificNotation(expected) + "金币\"", game.Show("ui_shop_panel"));

            game.Run("click ui_shop_item/3");
            Assert.Contains("确定花费20魔晶，购买" + SpecialNumber.ToScientificNotation(expected) + "金币", game.Show("ui_shop_info"));
        }
    }

    [Fact]
    public void MonthCardIsBoughtOnTheServerWhichKeepsItsEndAndTheMainScreenShowsIt()
    {
        using (var game = Start(Ann("\"diamond\":700")))
        {
            Assert.DoesNotContain("monthcard", game.Show("ui_main"));
            game.Run("click shopBtn");
            game.Run("click ui_shop_item/4");
            Assert.Contains("buy/diacountlabel label=\"确定花费300魔晶，购买月卡吗？\"", game.Show("ui_shop_info"));
            game.Run("click ui_shop_info/buy/buybtn");
            // Once the server confirms, the card shows 30 days left; 700 - 300 leaves 400.
            WaitFor(game, "ui_main/Panel_Top", "monthcard/Label label=\"30\"");
            Assert.Equal("400", Diamonds(game));
            // 2592000 seconds is 30 days. The lower bound allows a minute between purchase and
            // check.
            Assert.InRange((long)Stored(game, "month_card_end"), Now + 2592000 - 60, Now + 2592000);

            game.Run("click ui_shop_item/4");
            // Buying while a card still runs gets a different confirm text.
            Assert.Contains("目前您月卡还没用完。确定在花费300魔晶，购买月卡吗？", game.Show("ui_shop_info"));

            // After the reboot, the card's days and end come back from the server rather than the
            // earlier session.
            game.Reboot();
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
            Assert.Contains("monthcard/Label label=\"30\"", game.Show("ui_main/Panel_Top"));
            // MonthCardOverTime holds the seconds left, so it lies within a minute below 30 days.
            Assert.InRange(NetMessageStation.Instance.RoleDataTable.MonthCardOverTime, 2592000 - 60, 2592000);
        }
    }

    [Fact]
    public void MonthCardBoughtAgainRunsOnFromItsEnd()
    {
        long end = Now + 10 * 86400;
        using (var game = Start(Ann("\"diamond\":300", ",\"month_card_end\":" + end)))
        {
            Assert.Contains("monthcard/Label label=\"10\"", game.Show("ui_main/Panel_Top"));
            game.Run("click shopBtn");
            Buy(game, 4);
            WaitFor(game, "ui_main/Panel_Top", "monthcard/Label label=\"40\"");
            // With 10 days left, the new card runs on from the stored end (end + 30 days), and the
            // main screen shows 40.
            Assert.Equal(end + 2592000, (long)Stored(game, "month_card_end"));
        }
    }

    [Fact]
    public void SignUpShowsTheWeekAndGetGivesTodaysRewardOnce()
    {
        using (var game = Start(Ann("\"diamond\":5", SignUp(1, 1, 1))))
        {
            // The tip marks an unclaimed day.
            Assert.Contains("signup_btn/tip", game.Show("ui_main/Grid1"));
            game.Run("click signup_btn");
            string week = game.Show("ui_signup_panel");
            // Day 1, already claimed, carries getsprite. Day 2 is today's and open, and days 3 to
            // 7 use the _wx sprite.
            foreach (string line in new[] { "daygroup/1 sprite=qiandao_beiban2\n", "daygroup/1/getsprite", "daygroup/2 sprite=qiandao_beiban2\n",
                "daygroup/3 sprite=qiandao_beiban2_wx", "daygroup/7 sprite=qiandao_beiban2_wx", "daygroup/1/rewardsprite/rewardlabel label=\"2小时\"",
                "daygroup/2/rewardsprite sprite=mojinshao", "daygroup/2/rewardsprite/rewardlabel label=\"20\"",
                "daygroup/3/rewardsprite/rewardlabel label=\"随机奖励5枚元素碎片\"", "daygroup/7/rewardsprite/rewardlabel label=\"30\"",
                "getbtn/label label=\"领取\"", "tiplabel label=\"累计登陆即可获取相应奖励\"" })
            {
                Assert.Contains(line, week);
            }
            Assert.DoesNotContain("daygroup/2/getsprite", week);
            Assert.DoesNotContain("getbtn/mask", week);

            game.Run("click getbtn");
            string award = game.Show("ui_signupaward_panel");
            Assert.Contains("awardLabel label=\"20\"", award);
            Assert.Contains("bg/Sprite sprite=mojinshao", award);
            Assert.Contains("desride label=\"签到获得奖励\"", award);
            // Day 2's reward of 20 on top of 5 makes 25.
            Assert.Equal("25", Diamonds(game));
            week = game.Show("ui_signup_panel");
            Assert.Contains("daygroup/2/getsprite", week);
            Assert.Contains("getbtn/mask", week);
            Assert.True(game.Until(() => (int?)Stored(game, "signup.signup_day") == 2));
            // last_day becomes today, which is what the next test relies on to bar a second claim
            // the same day.
            Assert.Equal(Today, (long)Stored(game, "signup.last_day"));

            game.Run("click ui_signupaward_panel/surebtn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_signupaward_panel", game.Show());
            Assert.DoesNotContain("signup_btn/tip", game.Show("ui_main/Grid1"));
        }
    }

    [Fact]
    public void ADayClaimedCannotBeClaimedAgainThatDay()
    {
        using (var game = Start(Ann("\"diamond\":5", SignUp(1, 1, 1))))
        {
            game.Run("click signup_btn");
            game.Run("click getbtn");
            game.Run("click ui_signupaward_panel/surebtn");
            // A second click after closing the award opens no award panel and adds nothing.
            game.Run("click getbtn");
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_signupaward_panel));
            Assert.Equal("25", Diamonds(game));
            Assert.True(game.Until(() => (int?)Stored(game, "signup.signup_day") == 2));

            // After a reboot, the claim state comes back from the server, and the day still cannot
            // be claimed.
            game.Reboot();
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
            Assert.DoesNotContain("signup_btn/tip", game.Show("ui_main/Grid1"));
            game.Run("click signup_btn");
            Assert.Contains("daygroup/2/getsprite", game.Show("ui_signup_panel"));
            Assert.Contains("getbtn/mask", game.Show("ui_signup_panel"));
            game.Run("click getbtn");
            game.Run("wait 1");
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_signupaward_panel));
            Assert.Equal(2, (int)Stored(game, "signup.signup_day"));
        }
    }

    [Fact]
    public void AWeekThatHasHadItsDaysStartsAgainAtDayOne()
    {
        // SignUp(7, 7, 1): all seven days claimed, in a week begun seven days ago.
        using (var game = Start(Ann("\"diamond\":0", SignUp(7, 7, 1))))
        {
            game.Run("click signup_btn");
            string week = game.Show("ui_signup_panel");
            Assert.DoesNotContain("getsprite", week);
            Assert.Contains("daygroup/1 sprite=qiandao_beiban2\n", week);
            Assert.Contains("daygroup/2 sprite=qiandao_beiban2_wx", week);

            game.Run("click getbtn");
            // Day 1's reward shows the gold sprite. signup_day returns to 1 and week_day becomes
            // today.
            Assert.Contains("bg/Sprite sprite=jinbishao", game.Show("ui_signupaward_panel"));
            Assert.True(game.Until(() => (int?)Stored(game, "signup.signup_day") == 1));
            Assert.Equal(Today, (long)Stored(game, "signup.week_day"));
        }
    }

    [Fact]
    public void ActivityButtonOpensATabPerActivityEachShowingItsPageAloneAndTheLuckyWheelSpins()
    {
        using (var game = Start(Ann("\"diamond\":0")))
        {
            game.Run("click activity_btn");
            game.Run("wait 0.1");
            string panel = game.Show("ui_activity_panel");
            // One tab button per activity, three in all.
            Assert.Equal(3, Regex.Matches(panel, "btnGrid/ui_activity_btn sprite=huodong_btn").Count);
            foreach (string line in new[] { "ui_activity_btn/btnsprite sprite=huodong_lunpan_zi", "ui_activity_btn/btnsprite sprite=huodong_shuangbei_zi",
                "ui_activity_btn/btnsprite sprite=huodong_fanli_zi", "diban/houdong_fanli" })
            {
                Assert.Contains(line, panel);
            }
            // each tab starts active, the last one started stays (NGUI's toggle group)
            Assert.DoesNotContain("diban/houdong_lunpan", panel);
            Assert.DoesNotContain("diban/houdong_shuangbei", panel);

            // a tab shows its page alone; a click on the shown tab keeps it
            string[] pages = { "", "houdong_lunpan", "houdong_shuangbei", "houdong_fanli/Scroll View/Grid" };
            // Tab 3 is clicked twice in a row, so the second click hits the tab already shown.
            foreach (int tab in new[] { 2, 3, 3, 1 })
            {
                game.Run("click btnGrid/ui_activity_btn[" + tab + "]");
                string diban = game.Show("ui_activity_panel/diban");
                for (int page = 1; page <= 3; page++)
                {
                    Assert.Equal(page == tab, diban.Contains("diban/" + pages[page]));
                }
            }

            UnityEngine.Transform wheel = UIManager.Instance.GetUIObject(EnumUIType.ui_activity_panel).transform.Find("diban/houdong_lunpan(Clone)/lunpan");
            game.Run("click houdong_lunpan/luckbtn");
            game.Run("wait 1");
            // After one second the wheel has turned away from 0.
            Assert.NotEqual(0f, wheel.localEulerAngles.z);
            int before = game.Log.Length;
            // By now the spin has stopped and its prize is logged; only log text written since
            // before is searched.
            game.Run("wait 2.5");
            // one of the wheel's own sectors
            Assert.Matches("\n(一箱|少量|一盒|一袋)\r?\n", game.Log.Substring(before));

            game.Run("click titletexture/closebtn");
            game.Run("wait 0.1");
            Assert.DoesNotContain("ui_activity_panel", game.Show());
        }
    }

    [Fact]
    public void SpinAfterSpinTheLuckyWheelStopsInsideASectorAndNamesItsPrize()
    {
        using (var game = Start(Ann("\"diamond\":0")))
        {
            game.Run("click activity_btn");
            game.Run("wait 0.1");
            game.Run("click btnGrid/ui_activity_btn[1]");
            UnityEngine.Transform wheel = UIManager.Instance.GetUIObject(EnumUIType.ui_activity_panel).transform.Find("diban/houdong_lunpan(Clone)/lunpan");
            for (int spin = 0; spin < 30; spin++)
            {
                // the spins' random turns made repeatable
                UnityEngine.Random.InitState(spin);
                int before = game.Log.Length;
                game.Run("click houdong_lunpan/luckbtn");
                // The wait lets the wheel stop before its angle is read.
                game.Run("wait 3.1");
                // ten sectors of 36 degrees, their edges at 18 + 36k
                float angle = wheel.localEulerAngles.z;
                // An angle of 54 gives 54 % 36 = 18, a distance of 0 from the edge, and fails. Any
                // stop more than half a degree from an edge passes.
                Assert.True(Math.Abs(angle % 36f - 18f) > 0.5f, "spin " + spin + " stopped on an edge: " + angle);
                Assert.Matches("\n(一箱|少量|一盒|一袋)\r?\n", game.Log.Substring(before));
            }
        }
    }
}
