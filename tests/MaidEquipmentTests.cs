/*
 * Drives the maid and equipment features through a GameSession as a player would. Each test writes
 * a roles file for mia with Roles, logs in with Start, clicks panel paths, then compares dumped
 * labels, module values and the stored roles. The static properties fetch modules and the role
 * table from their singletons on each use, so they read the running session and only make sense
 * after Start. AttackWithMaids rebuilds the expected hero attack from the equipment attack and the
 * percents. TapUntilRage pushes the rage gauge, while OnScreen and MaidOnScreen find the
 * fight-screen objects that the rage and follow tests inspect.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Spine.Unity;
using UnityEngine;
using Xunit;
using BigInteger = BigIntegerLibrary.BigInteger;

/// <summary>
/// Maids and equipment: the maid panel, following a maid, her rage attack, buying and upgrading equipment;
/// through Game as the player starts it, from a role with debris, diamonds and gold in the server's roles file
/// </summary>
public class MaidEquipmentTests
{
    /// <summary>
    /// Path prefix of the maid rows: a row is Item plus the maid id, and its buttons follow, as in
    /// Item + "1/1_chip" for maid 1's debris button, "1/1_dia" for diamonds and "1/1" to follow.
    /// </summary>
    const string Item = "MaidSelectScroll View/Grid/";

    /// <summary>
    /// A roles file holding "mia" with the role's fields (JSON members), maids ([{mid, lv}]) and equipment ([{eid, lv}])
    /// </summary>
    static string Roles(string role, string maid = "[]", string equip = "[{\"eid\":1,\"lv\":10}]", int round = 1)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // role is spliced in raw after nick_name, so callers pass JSON members without braces, and
        // an empty string adds nothing; maid and equip are JSON arrays put in as given. Without an
        // equip argument the sword, eid 1, is at level 10.
        return "{\"mia\":{\"create_time\":" + now + ",\"last_update\":" + now + ",\"tables\":{\"role\":{\"round_id\":" + round + ",\"nick_name\":\"mia\""
            + (role.Length > 0 ? "," + role : "") + "},\"skill\":[{\"sid\":2001,\"lv\":1}],\"maid\":" + maid + ",\"equip\":" + equip + "}}}";
    }

    /// <summary>
    /// Logs in as mia and waits for the main screen and the first monsters to come on screen
    /// </summary>
    static void Start(GameSession game)
    {
        Assert.True(game.Login("mia"));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null, 30));
        // Waiting for monsters on screen gives taps and the maid's attacks something to hit before
        // a test acts.
        Assert.True(game.Until(() => OnScreen().Length > 0));
    }

    /// <summary>
    /// The living monsters on screen, where taps and the rage attack reach (round 41: monsters that the hero takes a
    /// while to kill)
    /// </summary>
    static MonsterController[] OnScreen()
    {
        // A monster counts only if it carries a MonsterController, the monster module still holds
        // its ID, and it stands left of the camera's x plus 5.2.
        return GameObject.FindGameObjectsWithTag("Monster").Select(go => go.GetComponent<MonsterController>())
            .Where(mc => mc != null && ModuleManager.Instance.GetModule<MonsterModule>().GetMosnter(mc.ID) != null
                && mc.transform.position.x < Camera.main.transform.position.x + 5.2f).ToArray();
    }

    static MaidModule Maids
    {
        get { return ModuleManager.Instance.GetModule<MaidModule>(); }
    }

    static RoleEquipmentModule Equipment
    {
        get { return ModuleManager.Instance.GetModule<RoleEquipmentModule>(); }
    }

    static HeroModule Hero
    {
        get { return ModuleManager.Instance.GetModule<HeroModule>(); }
    }

    static RoleDataTable Role
    {
        get { return NetMessageStation.Instance.RoleDataTable; }
    }

    /// <summary>
    /// The percent that achievements and miracles add to the hero's attack
    /// </summary>
    static int OtherPercent()
    {
        // Read from the modules each time, so it matches what the running game has reached rather
        // than a fixed value.
        return ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllAchAddition()
            + ModuleManager.Instance.GetModule<MiracleModule>().ComputeAllMiracleAddition();
    }

    /// <summary>
    /// The equipment's attack with the achievements', the miracles' and the given maids' percent
    /// </summary>
    static BigInteger AttackWithMaids(int maidPercent)
    {
        // Multiplies before dividing in whole numbers: an equipment attack of 45 with 10 from
        // maids and 0 from elsewhere gives 45 * 110 / 100 = 49, the remainder dropped.
        return Equipment.MyEquipAtk * (OtherPercent() + maidPercent + 100) / 100;
    }

    /// <summary>
    /// The maid's object on the fight screen (the child of her panel that plays her)
    /// </summary>
    static GameObject MaidOnScreen(EnumUIType type)
    {
        GameObject panel = UIManager.Instance.GetUIObject(type);
        // The maid's panel holds a child named like its type; null comes back while the panel is
        // not open, as before any maid is followed.
        return panel == null ? null : panel.transform.Find(type.ToString()).gameObject;
    }

    /// <summary>
    /// Taps the fight screen, a frame a tap, until the rage gauge holds the value (it also drops by itself now and then)
    /// </summary>
    static void TapUntilRage(GameSession game, int rage)
    {
        // At most 100 taps, so the loop ends even if rage never gets there; the short wait lets
        // each tap register before the next.
        for (int i = 0; i < 100 && PowerGaugeController._instance.RageValue < rage; i++)
        {
            game.Run("tap");
            game.Run("wait 0.03");
        }
    }

    static string Playing(GameObject maid)
    {
        // Name of the animation on track 0 of her Spine skeleton, such as breath when idle and
        // attack during the rage attack.
        return maid.GetComponent<SkeletonAnimation>().state.GetCurrent(0).animation.name;
    }

    [Fact]
    public void MaidPanelShowsEachMaidAndDebrisOrWithTheCheckboxDiamondsLevelHerUp()
    {
        // 25 thunder and 5 earth debris with 50 diamonds: maid 1 at Lv.0 levels with thunder
        // debris and needs 10.
        using (var game = new GameSession(roles: Roles("\"diamond\":50,\"debris_thunder\":25,\"debris_earth\":5")))
        {
            Start(game);
            game.Run("click maidBtn");
            game.Run("wait 0.1");
            string screen = game.Show("maid_skill_panel");
            Assert.Contains("UIMaidEquipment/golden_sprite/Label label=\"25\"", screen);
            Assert.Contains("UIMaidEquipment/soil_sprite/Label label=\"5\"", screen);
            Assert.Contains("UIMaidEquipment/maidAddAttack label=\"增加总攻击力0%\"", screen);
            Assert.Contains(Item + "1/maidNameLableUp label=\"白雪公主\"", screen);
            Assert.Contains(Item + "1/maidLevel label=\"Lv.0\"", screen);
            Assert.Contains(Item + "1/talentDesLable label=\"金币收益+0%\"", screen);
            Assert.Contains(Item + "1/1_chip/elementNeedLabel label=\"10\"", screen);
            // The follow mask stays while maid 1 is still Lv.0.
            Assert.Contains(Item + "1/followBtnMask", screen);
            Assert.Contains("UIMaidEquipment/ChipGrid/maid_chip_item_ui/MaidNameLable label=\"冰雪女王\"", screen);
            Assert.Contains("MaidIconScroll View/Grid/6/maidHead sprite=head_cungu", screen);
            BigInteger attack = Hero.HeroAttack;

            // Debris level-up: 25 - 10 = 15 thunder left, Lv.1, the next level needs 20, the gold
            // talent is +5% and the attack +10% a level.
            game.Run("click " + Item + "1/1_chip");
            screen = game.Show("maid_skill_panel");
            Assert.Equal(15, Role.DebrisThunder);
            Assert.Equal(1, NetMessageStation.Instance.MaidDataTable.GetMaidLv(1));
            Assert.Contains("UIMaidEquipment/golden_sprite/Label label=\"15\"", screen);
            Assert.Contains(Item + "1/maidLevel label=\"Lv.1\"", screen);
            Assert.Contains(Item + "1/talentDesLable label=\"金币收益+5%\"", screen);
            Assert.Contains(Item + "1/maidAtkLabel label=\"10%\"", screen);
            Assert.Contains(Item + "1/1_chip/elementNeedLabel label=\"20\"", screen);
            Assert.Contains("UIMaidEquipment/maidAddAttack label=\"增加总攻击力10%\"", screen);
            Assert.DoesNotContain(Item + "1/followBtnMask", screen);
            // the maid's percent goes into the hero's attack at once
            Assert.Equal(AttackWithMaids(10), Hero.HeroAttack);
            Assert.True(Hero.HeroAttack > attack);
            // The top bar and the panel both show the hero's attack in scientific notation, so the
            // expected labels are built the same way.
            Assert.Contains("ui_main/Panel_Top/atk/Label label=\"" + SpecialNumber.ToScientificNotation(Hero.HeroAttack) + "\"", game.Show("Panel_Top/atk"));
            Assert.Contains("AttackBg/AttackNumLabel label=\"" + SpecialNumber.ToScientificNotation(Hero.HeroAttack) + "\"", game.Show("UIMaidEquipment/AttackBg"));

            // The checkbox switches the buttons to diamonds; the Lv.2 price is 40.
            game.Run("click UIMaidEquipment/checkbox");
            Assert.Contains(Item + "1/1_dia/elementNeedDia label=\"40\"", game.Show("maid_skill_panel"));
            game.Run("click " + Item + "1/1_dia");
            screen = game.Show("maid_skill_panel");
            // 50 - 40 = 10 diamonds left and the thunder debris stays at 15; Lv.2 gives +10% gold
            // and 20% attack.
            Assert.Equal(10, Role.Diamond);
            Assert.Equal(15, Role.DebrisThunder);
            Assert.Contains(Item + "1/maidLevel label=\"Lv.2\"", screen);
            Assert.Contains(Item + "1/talentDesLable label=\"金币收益+10%\"", screen);
            Assert.Contains("ui_main/Panel_Top/diamond/Label label=\"10\"", game.Show("Panel_Top/diamond"));
            Assert.Equal(AttackWithMaids(20), Hero.HeroAttack);
        }
    }

    [Fact]
    public void TooFewDebrisOrDiamondsShowTheMaskAndTheClickChangesNothing()
    {
        // Maid 2 levels with earth debris and at Lv.0 needs 10 of them or 20 diamonds: 9 debris
        // and 19 diamonds are each one short.
        using (var game = new GameSession(roles: Roles("\"diamond\":19,\"debris_earth\":9")))
        {
            Start(game);
            game.Run("click maidBtn");
            Assert.Contains(Item + "2/2_chip/upChipBtnMask", game.Show("maid_skill_panel"));
            game.Run("click " + Item + "2/2_chip");
            game.Run("click UIMaidEquipment/checkbox");
            Assert.Contains(Item + "2/2_dia/upDiaBtnMask", game.Show("maid_skill_panel"));
            game.Run("click " + Item + "2/2_dia");

            Assert.Contains(Item + "2/maidLevel label=\"Lv.0\"", game.Show("maid_skill_panel"));
            Assert.Equal(9, Role.DebrisEarth);
            Assert.Equal(19, Role.Diamond);
            // -1 is what GetMaidLv gives for a maid the role does not hold; the masked clicks
            // added no row.
            Assert.Equal(-1, NetMessageStation.Instance.MaidDataTable.GetMaidLv(2));
        }
    }

    [Fact]
    public void LevelCostIsDebrisOrDiamondsTimesTheNextLevelAndAtTheTopLevelTheButtonsGo()
    {
        using (var game = new GameSession(roles: Roles("", "[{\"mid\":3,\"lv\":4},{\"mid\":5,\"lv\":10}]")))
        {
            Start(game);
            // The cost is 10 debris times the next level, twice that in diamonds: maid 1 at Lv.0
            // needs 10 or 20, maid 3 at Lv.4 needs 10 * 5 = 50 or 100.
            Assert.Equal(10, Maids.GetMaidUpNum(1));
            Assert.Equal(20, Maids.GetMaidUpNeedDiaNum(1));
            Assert.Equal(50, Maids.GetMaidUpNum(3));
            Assert.Equal(100, Maids.GetMaidUpNeedDiaNum(3));
            // the maid without an element is free to unlock
            Assert.Equal(0, Maids.GetMaidUpNum(6));

            game.Run("click maidBtn");
            string screen = game.Show("maid_skill_panel");
            Assert.Contains(Item + "3/3_chip/elementNeedLabel label=\"50\"", screen);
            // Maid 5 at Lv.10 is at the top: the level mask shows and her debris button is gone.
            Assert.Contains(Item + "5/maidLevel label=\"Lv.10\"", screen);
            Assert.Contains(Item + "5/levelMask", screen);
            Assert.DoesNotContain(Item + "5/5_chip", screen);
        }
    }

    [Fact]
    public void TalentsGrowWithTheLevelAndLockedMaidsGiveNone()
    {
        using (var game = new GameSession(roles: Roles("", "[{\"mid\":1,\"lv\":3},{\"mid\":2,\"lv\":2},{\"mid\":3,\"lv\":1},{\"mid\":4,\"lv\":5}]")))
        {
            Start(game);
            // Maid 1 at Lv.3 with +5% gold a level gives 1 + 3 * 0.05 = 1.15; each talent is
            // compared to 3 decimals.
            Assert.Equal(1.15f, Maids.AddMaidBufferGold(), 3);
            Assert.Equal(0.04f, Maids.RevertSkillCD(), 3);
            Assert.Equal(0.2f, Maids.AddMaidChipBuffer(), 3);
            Assert.Equal(0.1f, Maids.ReduceMonsterBlood(), 3);
            // Maid 5 is not held, so her talent is 0.
            Assert.Equal(0f, Maids.GetMaidTalentValue(5));
            // 10 percent of attack per level over all held maids: 3 + 2 + 1 + 5 = 11 levels give
            // 110.
            Assert.Equal(10 * (3 + 2 + 1 + 5), Maids.ComputeAllMaidAddition());
            // Recomputes the equipment total so HeroAttack takes in the maids' 110 before the
            // comparison.
            Equipment.CaculateEquipToaltAtk();
            Assert.Equal(AttackWithMaids(110), Hero.HeroAttack);
        }
    }

    [Fact]
    public void FollowingAMaidPutsHerOnTheFightScreenWhereSheTapsTheMonstersOnceASecond()
    {
        // Round 41's monsters take the hero a while to kill, so some stay on screen for the maid's
        // taps; maids 1 and 2 are held, none followed.
        using (var game = new GameSession(roles: Roles("", "[{\"mid\":1,\"lv\":1},{\"mid\":2,\"lv\":1}]", round: 41)))
        {
            Start(game);
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_spine_maid_baixuegongzhu));
            // With no maid followed there is no maid panel and no rage gauge (jindu) on the main
            // screen.
            Assert.DoesNotContain("ui_main/jindu", game.Show("ui_main"));
            game.Run("click maidBtn");
            // Clicking a row's own node follows that maid.
            game.Run("click " + Item + "1/1");

            Assert.Equal(1, Role.CurrentMaidId);
            string screen = game.Show("maid_skill_panel");
            Assert.Contains(Item + "1/Label label=\"已跟随\"", screen);
            Assert.Contains(Item + "2/Label label=\"跟随\"", screen);
            // The gauge takes the followed maid's element; maid 1 levels with thunder.
            Assert.Contains("ui_main/jindu/elementSprite sprite=element_thunder", game.Show("ui_main/jindu"));
            GameObject maid = MaidOnScreen(EnumUIType.ui_spine_maid_baixuegongzhu);
            Assert.NotNull(maid.GetComponent<Maid>());
            Assert.NotNull(maid.GetComponent<MaidAIController>());
            Assert.NotNull(UIManager.Instance.GetUIObject(EnumUIType.ui_spine_maid_baixuegongzhu).GetComponent<MaidController>());
            game.Run("wait 0.1");
            Assert.Equal("breath", Playing(maid));

            // without a touch, her tap effect comes and hits the monsters
            Assert.True(game.Until(() => game.Show("tx_group").Contains("tx_group/maid1_"), 3));
            Assert.True(game.Until(() => Regex.IsMatch(game.Show("blood"), "tap(atk|crit)_blood_tx label=")));

            // Following maid 2 removes maid 1's panel, puts maid 2's up and swaps the row labels.
            game.Run("click " + Item + "2/2");
            game.Run("wait 0.1");
            Assert.Equal(2, Role.CurrentMaidId);
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_spine_maid_baixuegongzhu));
            Assert.NotNull(MaidOnScreen(EnumUIType.ui_spine_maid_xinderuila));
            Assert.Contains(Item + "1/Label label=\"跟随\"", game.Show("maid_skill_panel"));
        }
    }

    [Fact]
    public void ALockedMaidsFollowButtonIsMaskedAndTheClickChangesNothing()
    {
        using (var game = new GameSession(roles: Roles("", "[{\"mid\":1,\"lv\":1}]")))
        {
            Start(game);
            game.Run("click maidBtn");
            // Maid 4 is not held: her follow button is masked and clicking it leaves 0, no maid
            // followed.
            Assert.Contains(Item + "4/followBtnMask", game.Show(Item + "4"));
            game.Run("click " + Item + "4/4");
            game.Run("wait 0.1");
            Assert.Equal(0, Role.CurrentMaidId);
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_spine_maid_ailisi));
            // Maid 1, who is held, can still be followed, so the panel itself responds.
            game.Run("click " + Item + "1/1");
            Assert.Equal(1, Role.CurrentMaidId);
        }
    }

    [Fact]
    public void TheArrowsMoveTheHighlightOverTheMaidsHeads()
    {
        using (var game = new GameSession(roles: Roles("")))
        {
            Start(game);
            game.Run("click maidBtn");
            // Each arrow click moves the highlight by one head: two to the right go from head 1 to
            // 3, one left goes back to 2. Only the highlighted head has a sprite on its own node,
            // so "Grid/N sprite=" matches that one and no maidHead child.
            game.Run("click rightSelectBtn");
            game.Run("click rightSelectBtn");
            string heads = game.Show("MaidIconScroll View/Grid");
            Assert.Contains("Grid/3 sprite=", heads);
            Assert.DoesNotContain("Grid/1 sprite=", heads);
            Assert.DoesNotContain("Grid/2 sprite=", heads);

            game.Run("click leftSelectBtn");
            heads = game.Show("MaidIconScroll View/Grid");
            Assert.Contains("Grid/2 sprite=", heads);
            Assert.DoesNotContain("Grid/3 sprite=", heads);
        }
    }

    [Fact]
    public void MaidsTheFollowedMaidAndEquipmentComeBackAtTheNextLogin()
    {
        // 10 flame debris unlock maid 3, whose Lv.0 costs 10; she is then followed, and 1000 gold
        // buys one sword level from 1 to 2.
        using (var game = new GameSession(roles: Roles("\"gold\":\"1000\",\"debris_flame\":10", "[]", "[{\"eid\":1,\"lv\":1}]")))
        {
            Start(game);
            game.Run("click maidBtn");
            game.Run("click " + Item + "3/3_chip");
            game.Run("click " + Item + "3/3");
            game.Run("click equipmentBtn");
            game.Run("click 石中之剑/1");
            // The regexes allow any whitespace in the stored JSON; the wait lasts until all three
            // changes reach the server's roles file, so the reboot reads them.
            Assert.True(game.Until(() => Regex.IsMatch(game.StoredRoles, @"""current_maid_id"":\s*3,")
                && Regex.IsMatch(game.StoredRoles, @"""mid"":\s*3,\s*""lv"":\s*1\s*}") && Regex.IsMatch(game.StoredRoles, @"""eid"":\s*1,\s*""lv"":\s*2\s*}")));

            // Reboot and a fresh login read everything back from the stored roles: maid 3's panel,
            // the flame gauge and the sword at Lv.2.
            game.Reboot();
            Start(game);
            Assert.NotNull(MaidOnScreen(EnumUIType.ui_spine_maid_xiaohongmao));
            Assert.Contains("ui_main/jindu/elementSprite sprite=element_flame", game.Show("ui_main/jindu"));
            Assert.Equal(2, Equipment.GetEquipLv(1));
            game.Run("click maidBtn");
            string screen = game.Show("maid_skill_panel");
            Assert.Contains(Item + "3/maidLevel label=\"Lv.1\"", screen);
            Assert.Contains(Item + "3/Label label=\"已跟随\"", screen);
        }
    }

    [Fact]
    public void AFullRageGaugeSendsTheMaidsRageAttackOnEveryMonsterOnScreenAndEmptiesTheGauge()
    {
        // the flame maid (Lv.2, not followed) owned: her talent raises the rage attack by 40%
        using (var game = new GameSession(roles: Roles("\"current_maid_id\":1", "[{\"mid\":1,\"lv\":1},{\"mid\":3,\"lv\":2}]", round: 41)))
        {
            Start(game);
            GameObject maid = MaidOnScreen(EnumUIType.ui_spine_maid_baixuegongzhu);
            // Brings the gauge to 49 of 50; the next tap fills it.
            TapUntilRage(game, 49);
            game.Run("wait 0.03");
            Assert.Contains("rageForground/Label label=\"49/50\"", game.Show("ui_main/jindu"));
            game.Run("tap");
            // The full gauge fires at once: it drops to 0, the maid plays attack and the cut-in
            // opens.
            game.Run("wait 0.07");

            Assert.Contains("rageForground/Label label=\"0/50\"", game.Show("ui_main/jindu"));
            Assert.Equal("attack", Playing(maid));
            Assert.Contains("ui_main/ui_maid_cutin", game.Show("ui_main"));
            // Each monster hit is expected to show seven times the hero attack as a tap damage
            // label.
            BigInteger crit = Hero.HeroAttack * 7;
            // Counted before the hits land; at least 1 hit is expected even if the count is 0
            // here.
            int onScreen = OnScreen().Length;
            game.Run("wait 1.2");

            Assert.Contains("tx_group/maid1_crit", game.Show("tx_group"));
            string hit = "tapatk_blood_tx label=\"" + SpecialNumber.ToScientificNotation(crit) + "\"";
            // The hit labels must number from the monsters counted before up to those on screen
            // now.
            Assert.InRange(game.Show("blood").Split('\n').Count(line => line.EndsWith(hit)), Math.Max(onScreen, 1), OnScreen().Length);
            game.Run("wait 1");
            // A second later she is back to breath.
            Assert.Equal("breath", Playing(maid));
        }
    }

    [Fact]
    public void EachTapAddsOneRageAndRageDropsByThreeEveryTwentySeconds()
    {
        // Maid 2 is followed, so the gauge is shown.
        using (var game = new GameSession(roles: Roles("\"current_maid_id\":2", "[{\"mid\":2,\"lv\":1}]")))
        {
            Start(game);
            int rage = (int)PowerGaugeController._instance.RageValue;
            game.Run("tap");
            game.Run("wait 0.03");
            // One tap adds exactly 1.
            Assert.Equal(rage + 1, (int)PowerGaugeController._instance.RageValue);
            TapUntilRage(game, 10);
            game.Run("wait 0.03");
            Assert.Contains("rageForground/Label label=\"10/50\"", game.Show("ui_main/jindu"));
            // After 20 s the gauge drops by 3: 10 becomes 7.
            game.Run("wait 20");
            Assert.Contains("rageForground/Label label=\"7/50\"", game.Show("ui_main/jindu"));
        }
    }

    [Fact]
    public void EquipmentPanelBuysAndUpgradesWithGoldByOneTwentyFiveOrAHundredLevels()
    {
        // The sword at Lv.1 costs 11 and gives Atk 5; the shield, not yet bought, costs 500 and is
        // marked new; the staff is not listed yet.
        using (var game = new GameSession(roles: Roles("\"gold\":\"100000000\"", "[]", "[{\"eid\":1,\"lv\":1}]")))
        {
            Start(game);
            game.Run("click equipmentBtn");
            string screen = game.Show("ui_role_equipment");
            Assert.Contains("Grid/石中之剑/ItemNameLV label=\"LV1\"", screen);
            Assert.Contains("Grid/石中之剑/ItemNeedGold label=\"11\"", screen);
            Assert.Contains("Grid/石中之剑/ItemAttack_Label label=\"Atk 5\"", screen);
            Assert.Contains("Grid/铁盾/ItemNeedGold label=\"500\"", screen);
            Assert.Contains("Grid/铁盾/new", screen);
            Assert.DoesNotContain("Grid/法杖", screen);

            BigInteger gold = Hero.HeroGold;
            // One sword level: gold less 11, Lv.2 and Atk 10 at 5 a level, and the hero attack
            // follows with no maids.
            game.Run("click 石中之剑/1");
            Assert.Equal(gold - 11, Hero.HeroGold);
            Assert.Equal(2, Equipment.GetEquipLv(1));
            Assert.Contains("Grid/石中之剑/ItemAttack_Label label=\"Atk 10\"", game.Show("ui_role_equipment"));
            Assert.Equal(AttackWithMaids(0), Hero.HeroAttack);
            Assert.Contains("Panel_Top/atk/Label label=\"" + SpecialNumber.ToScientificNotation(Hero.HeroAttack) + "\"", game.Show("Panel_Top/atk"));
            Assert.Contains("Panel_Top/gold/Label label=\"" + SpecialNumber.ToScientificNotation(Hero.HeroGold) + "\"", game.Show("Panel_Top/gold"));

            // beishu steps the multiple: the first click gives X25, the next X100.
            game.Run("click beishu");
            Assert.Contains("beishu/Label label=\"X25\"", game.Show("ui_role_equipment"));
            gold = Hero.HeroGold;
            game.Run("click 石中之剑/1");
            // 25 levels take the sword from 2 to 27: the sum of 10 * 1.1^lv for lv 2 to 26 is just
            // under 1190, cut to 1189.
            Assert.Equal(gold - 1189, Hero.HeroGold);
            Assert.Equal(27, Equipment.GetEquipLv(1));

            // Buying the shield takes it from Lv.0 to 1; after 0.3 s the staff shows in the list.
            game.Run("click 铁盾/2");
            Assert.Equal(1, Equipment.GetEquipLv(2));
            game.Run("wait 0.3");
            Assert.Contains("Grid/法杖", game.Show("ui_role_equipment"));

            game.Run("click beishu");
            Assert.Contains("beishu/Label label=\"X100\"", game.Show("ui_role_equipment"));
            gold = Hero.HeroGold;
            // X100 takes the shield from 1 to 101; only a drop in gold is checked.
            game.Run("click 铁盾/2");
            Assert.Equal(101, Equipment.GetEquipLv(2));
            Assert.True(Hero.HeroGold < gold);
        }
    }

    [Fact]
    public void PricesForX1X25AndX100AreTheSumOfTheNextLevelsPrices()
    {
        using (var game = new GameSession(roles: Roles("\"gold\":\"100000\"", "[]", "[{\"eid\":1,\"lv\":3},{\"eid\":2,\"lv\":1}]")))
        {
            Start(game);
            foreach (int multiple in new[] { 1, 25, 100 })
            {
                // each level costs the base price times 1.1 to the level: the sum of the next levels, cut to a whole number
                System.Numerics.BigInteger sum = 0;
                for (int lv = 3; lv < 3 + multiple; lv++)
                {
                    // Each term is 10 * 1.1^lv brought to the common denominator 10^(3 + multiple
                    // - 1), so the sum stays in integers and is cut once. For multiple 1 that is
                    // 10 * 11^3 / 10^3 = 13310 / 1000 = 13.
                    sum += 10 * System.Numerics.BigInteger.Pow(11, lv) * System.Numerics.BigInteger.Pow(10, 3 + multiple - 1 - lv);
                }
                sum /= System.Numerics.BigInteger.Pow(10, 3 + multiple - 1);
                // System.Numerics.BigInteger and the library's BigInteger are different types, so
                // the two are compared as strings.
                Assert.Equal(sum.ToString(), Equipment.GetEquipmentPrice(1, multiple).ToString());
            }

            game.Run("click equipmentBtn");
            game.Run("click beishu");
            // After one beishu click the sword's price label shows the X25 price.
            Assert.Contains("Grid/石中之剑/ItemNeedGold label=\"" + SpecialNumber.ToScientificNotation(Equipment.GetEquipmentPrice(1, 25)) + "\"",
                game.Show("ui_role_equipment"));
        }
    }

    [Fact]
    public void TooLittleGoldShowsTheMaskAndTheClickBuysNothing()
    {
        // With 0 gold both buy buttons are masked, and the clicks change neither gold nor levels;
        // the shield stays at 0, not bought.
        using (var game = new GameSession(roles: Roles("\"gold\":\"0\"", "[]", "[{\"eid\":1,\"lv\":5}]")))
        {
            Start(game);
            game.Run("click equipmentBtn");
            string screen = game.Show("ui_role_equipment");
            Assert.Contains("Grid/石中之剑/mask", screen);
            Assert.Contains("Grid/铁盾/mask", screen);
            BigInteger gold = Hero.HeroGold;
            game.Run("click 石中之剑/1");
            game.Run("click 铁盾/2");

            Assert.Equal(gold, Hero.HeroGold);
            Assert.Equal(5, Equipment.GetEquipLv(1));
            Assert.Equal(0, Equipment.GetEquipLv(2));
        }
    }

    [Fact]
    public void LevelTenDoublesAPiecesAttackAndLevelTwentyFiveUnlocksItsEffect()
    {
        using (var game = new GameSession(roles: Roles("", "[]", "[{\"eid\":1,\"lv\":9},{\"eid\":2,\"lv\":25}]")))
        {
            Start(game);
            // 5 a level: Lv.9 gives 45, and at Lv.10 the attack doubles, 5 * 10 * 2 = 100.
            Assert.Equal(45, int.Parse(Equipment.GetEquimentAtk(1, 9).ToString()));
            Assert.Equal(100, int.Parse(Equipment.GetEquimentAtk(1, 10).ToString()));
            Assert.Equal(2500, int.Parse(Equipment.GetEquimentAtk(2, 25).ToString()));
            // the shield's effect at 25: the hero's attack +10% of the equipment's attack
            BigInteger sum = Equipment.GetEquimentAtk(1, 9) + Equipment.GetEquimentAtk(2, 25);
            Equipment.CaculateEquipToaltAtk();
            Assert.Equal(sum, Equipment.MyEquipAtk);
            // No maids are held, so the total is the equipment attack plus a tenth of it (sum *
            // 100 / 1000), then raised by the other percents: 45 + 2500 = 2545, plus 254, gives
            // 2799 before them.
            Assert.Equal((sum + sum * 100 / 1000) * (100 + OtherPercent()) / 100, Equipment.EquipTotalAtk);
        }
    }

    [Fact]
    public void InfoPopupShowsAPiecesEffectsWithTheirLevelsUnlockedOnceReached()
    {
        // The sword at Lv.25; clicking its row opens the info popup.
        using (var game = new GameSession(roles: Roles("\"gold\":\"100000\"", "[]", "[{\"eid\":1,\"lv\":25}]")))
        {
            Start(game);
            game.Run("click equipmentBtn");
            game.Run("click Grid/石中之剑");
            string[] rows = game.Show("ui_equipment_inof").Split('\n');
            Assert.Contains(rows, l => l.EndsWith("bg/NameLabel label=\"石中之剑\""));
            Assert.Contains(rows, l => l.EndsWith("bg/quantaoSprite sprite=equip_sword"));
            string[] levels = rows.Where(l => l.Contains("/tiaojianlabel ")).Select(l => l.Substring(l.IndexOf("label="))).ToArray();
            // The effect levels in order; only the text from label= on is compared.
            Assert.Equal(new[] { "label=\"10\"", "label=\"25\"", "label=\"200\"", "label=\"1000\"" }, levels);
            Assert.Contains(rows, l => l.EndsWith("ui_equipmentinof_item/describe label=\"点击伤害+装备攻击力的10%\""));
            // Two unlock marks: at Lv.25 the effects at 10 and 25 are reached.
            Assert.Equal(2, rows.Count(l => l.EndsWith("/jiesuoSprite")));

            game.Run("click bg/colsebtn");
            game.Run("wait 0.3");
            // The popup is gone 0.3 s after its close button.
            Assert.Null(UIManager.Instance.GetUIObject(EnumUIType.ui_equipment_inof));
        }
    }
}
