using System;
using Xunit;

/// <summary>
/// The new-player guide: each chain from its start to its end, the order of the chains, and their flags kept
/// on the device across runs; through Game as the player starts it on a new device (guides: true), the roles in the
/// server's roles file
/// </summary>
public class GuideTests
{
    /// <summary>A role at the round (the one before it passed), with more of its role table (",\"gold\":\"100\"")</summary>
    static string Role(string name, int round, string more = "")
    {
        // Both timestamps are now, and pass_round_id is always one below round_id: Role("ann", 5)
        // gives round_id 5 and pass_round_id 4.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // more goes into the role table right after round_id, so it must start with a comma; the
        // empty default adds nothing.
        return "\"" + name + "\":{\"create_time\":" + now + ",\"last_update\":" + now + ",\"tables\":{\"role\":{\"nick_name\":\"" + name
            + "\",\"round_id\":" + round + more + "},\"statistics\":{\"pass_round_id\":" + (round - 1) + "},\"skill\":[{\"sid\":2001,\"lv\":1}],"
            + "\"miracle\":{\"owned\":[],\"summon_list\":[1,2,3,4]}}}";
    }

    static string Roles(params string[] roles)
    {
        // One JSON object keyed by role name; with no roles it is "{}".
        return "{" + string.Join(",", roles) + "}";
    }

    /// <summary>The guides' flags of this device</summary>
    static UserData Device
    {
        // These flags survive game.Reboot(), so each test clears the ones for chains it is not
        // walking.
        get { return Singleton<UserData>.Instance; }
    }

    static bool Open(EnumUIType panel)
    {
        // True only while the panel's object exists; a closed panel reads false.
        return UIManager.Instance.GetUIObject(panel) != null;
    }

    /// <summary>Logs in and waits for the main screen</summary>
    static void Enter(GameSession game, string name)
    {
        Assert.True(game.Login(name));
        // The main screen gets 30 s, longer than the default wait.
        Assert.True(game.Until(() => Open(EnumUIType.ui_main), 30));
    }

    /// <summary>Waits for the guide's panel, then taps it where it asks (its mask unless named)</summary>
    static void Tap(GameSession game, EnumUIType panel, string part = "mask")
    {
        // Taps wait 0.1 s after the panel appears. The reincarnation test taps without this pause
        // on purpose.
        Assert.True(game.Until(() => Open(panel)), panel + " did not open");
        game.Run("wait 0.1");
        game.Run("click " + panel + "/" + part);
    }

    [Fact]
    public void ANewRoleIsWalkedThroughTheMainScreenThenTheSkillAndTheEquipmentGuides()
    {
        // guides: true starts as on a new device with every guide flag set. The 1000 gold pays for
        // the skill and equipment upgrades the guide asks for.
        using (var game = new GameSession(roles: Roles(Role("ann", 1, ",\"gold\":\"1000\"")), guides: true))
        {
            Enter(game, "ann");
            Assert.True(game.Until(() => Open(EnumUIType.panel_guide_main_ui_1)));
            // the hero walks in, then waits on round 1 (its "loading" animation) while the guide runs
            var hero = HeroController.Instance.GetComponent<Spine.Unity.SkeletonAnimation>();
            // Track 0 can be empty before the hero starts walking, hence the ?.
            Assert.True(game.Until(() => hero.state.GetCurrent(0)?.animation.name == "loading"));
            // While the first guide runs, monsters are held and the hero must not move over the 2
            // s below.
            Assert.False(GlobalManager.CanMonsterMove);
            float x = HeroController.Instance.transform.position.x;
            game.Run("wait 2");
            Assert.Equal(x, HeroController.Instance.transform.position.x);
            Assert.Contains("panel_guide_main_ui_1/heroBtn", game.Show("panel_guide_main_ui_1"));

            // These panels are tapped on a named part, not on their mask.
            Tap(game, EnumUIType.panel_guide_main_ui_1, "ok_btn");
            Tap(game, EnumUIType.panel_guide_main_ui_2, "ok_btn");
            Tap(game, EnumUIType.panel_guide_main_ui_3, "tip_2");
            Assert.False(Open(EnumUIType.panel_guide_main_ui_3));

            // the gold covers the tap skill: the hero panel, its upgrade button, its close button
            Tap(game, EnumUIType.panel_guide_skill);
            Assert.True(Open(EnumUIType.ui_hero_skill));
            Tap(game, EnumUIType.panel_guide_skill_1);
            Tap(game, EnumUIType.panel_guide_skill_2);
            Assert.False(Open(EnumUIType.ui_hero_skill));
            // and equipment 1: the equipment panel, the upgrade, the close button; the first guide is over
            Tap(game, EnumUIType.panel_guide_equip);
            Assert.True(Open(EnumUIType.ui_role_equipment));
            Tap(game, EnumUIType.panel_guide_equip_1);
            Tap(game, EnumUIType.panel_guide_equip_2);
            Assert.False(Open(EnumUIType.ui_role_equipment));
            Assert.False(Open(EnumUIType.panel_guide_equip_2));
            // Ending the equipment guide ends the guide state, frees the monsters and clears the
            // first guide's flag.
            Assert.False(Game.Instance.IsGuideState);
            Assert.True(GlobalManager.CanMonsterMove);
            Assert.False(Device.NeedMainUIGuide);
            // This checks the whole chain, not only its last step.
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void RoundFiveHoldsTheBossUntilItsGuideIsTappedAndRoundSixWalksThroughMaidSix()
    {
        using (var game = new GameSession(roles: Roles(Role("ann", 5), Role("bob", 6)), guides: true))
        {
            // Cleared first, or the boss guide would wait behind the first guide.
            Device.NeedMainUIGuide = false;
            Enter(game, "ann");
            game.Run("click challenge_btn");
            Assert.True(game.Until(() => Open(EnumUIType.panel_guide_boss_point)));
            Assert.Equal(5, ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id);
            // the boss comes, its timer waits for the guide
            Assert.True(game.Until(() => Open(EnumUIType.ui_boss_life_bar)));
            game.Run("wait 5");
            // The trailing newline makes "value=1" match only the whole value, also on the last
            // line of the dump.
            Assert.Contains("TimeSprite value=1\n", game.Show("bossLifeBar") + "\n");
            Tap(game, EnumUIType.panel_guide_boss_point);
            Assert.False(Open(EnumUIType.panel_guide_boss_point));
            game.Run("wait 2");
            // Once the guide is tapped, the boss timer moves off 1.
            Assert.DoesNotContain("TimeSprite value=1\n", game.Show("bossLifeBar") + "\n");
            Assert.False(Device.NeedFightBossGuide);

            // the next run, at round 6: the maid panel, maid 6 unlocked with chips, the crystal box, followed, closed
            game.Reboot();
            // The boss guide's cleared flag stays across the reboot, so bob at round 6 meets the
            // maid guide next.
            Enter(game, "bob");
            Tap(game, EnumUIType.panel_guide_maid);
            Assert.True(Open(EnumUIType.maid_skill_panel));
            // Tap waits for the four-step panel; steps 2 to 4 are clicked at once because it is
            // already open.
            Tap(game, EnumUIType.panel_guide_maid_1, "step1/mask");
            Assert.Contains("Grid/6/maidLevel label=\"Lv.1\"", game.Show("maid_skill_panel"));
            game.Run("click panel_guide_maid_1/step2/mask");
            game.Run("click panel_guide_maid_1/step3/mask");
            // Step 3 makes maid 6 the followed maid.
            Assert.Equal(6, NetMessageStation.Instance.RoleDataTable.CurrentMaidId);
            game.Run("click panel_guide_maid_1/step4/mask");
            Assert.False(Open(EnumUIType.maid_skill_panel));
            Assert.False(Open(EnumUIType.panel_guide_maid_1));
            Assert.False(Game.Instance.IsGuideState);
            Assert.False(Device.NeedMaidGuide);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void SignUpMiracleReincarnationAndCastleGuidesStartAtTheirRoundsAndWalkTheirPanels()
    {
        // Three roles at round 10, 70 and 150 serve the sign-up, miracle with reincarnation, and
        // castle chains; bob also gets 100 power crystals.
        using (var game = new GameSession(roles: Roles(Role("ann", 10), Role("bob", 70, ",\"power_crystal\":100"), Role("cat", 150)), guides: true))
        {
            // The first three chains are marked done so the sign-up guide can start at round 10.
            Device.NeedMainUIGuide = Device.NeedFightBossGuide = Device.NeedMaidGuide = false;
            // round 10 with a day to claim: the sign-up panel, the claim (the server's answer brings the award), its OK
            Enter(game, "ann");
            Tap(game, EnumUIType.panel_guide_signup);
            Assert.True(Open(EnumUIType.ui_signup_panel));
            Tap(game, EnumUIType.panel_guide_signup_1);
            Tap(game, EnumUIType.panel_guide_signup_2);
            Assert.False(Open(EnumUIType.ui_signupaward_panel));
            // The claim leaves nothing to claim today.
            Assert.Equal(0, ModuleManager.Instance.GetModule<SignUpModule>().SignupDataTable.TodayCanSignUp);
            Assert.False(Device.NeedSignUpGuide);

            // round 70: the miracle panel, summoning miracle 1, its upgrade, the crystal box, the close button
            game.Reboot();
            Enter(game, "bob");
            Tap(game, EnumUIType.panel_guide_miracle);
            Assert.True(game.Until(() => Open(EnumUIType.panel_guide_miracle_1)));
            // The summon is clicked on the miracle panel's own button, not on the guide panel.
            game.Run("click ui_miracle_panel/callnewbookbtn");
            Tap(game, EnumUIType.panel_guide_miracle_2);
            Tap(game, EnumUIType.panel_guide_miracle_3);
            Assert.False(Open(EnumUIType.ui_miracle_call_panel));
            Assert.Contains("Grid/1/miracleName label=\"丰收奇迹\"", game.Show("ui_miracle_panel"));
            Tap(game, EnumUIType.panel_guide_miracle_4);
            Tap(game, EnumUIType.panel_guide_miracle_5);
            Tap(game, EnumUIType.panel_guide_miracle_6);
            Assert.False(Open(EnumUIType.panel_guide_miracle_6));
            Assert.False(Open(EnumUIType.ui_miracle_panel));
            Assert.False(Device.NeedMiracleGuide);

            // the next run, at the reincarnation round: the hero panel's reincarnation, then the rank game
            game.Reboot();
            // Same role at round 70: with the miracle chain done, the reincarnation chain starts
            // on this run.
            Enter(game, "bob");
            Tap(game, EnumUIType.panel_guide_reincarn);
            Tap(game, EnumUIType.panel_guide_reincarn_1);
            // The first reincarnation step closes the hero panel; the next opens the rank game.
            Assert.False(Open(EnumUIType.ui_hero_skill));
            Tap(game, EnumUIType.panel_guide_reincarn_2);
            Assert.True(Open(EnumUIType.ui_rankgame_panel));
            Assert.False(Device.NeedReincarnGuide);

            // round 150: the castle, its altar, its guards
            game.Reboot();
            Enter(game, "cat");
            WalkCastle(game);
            Assert.False(Game.Instance.IsGuideState);
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    [Fact]
    public void AReincarnationGuideTappedTheMomentItShowsOpensTheHeroPanel()
    {
        using (var game = new GameSession(roles: Roles(Role("bob", 70)), guides: true))
        {
            // Every chain before reincarnation is done, so its guide is the first to show.
            Device.NeedMainUIGuide = Device.NeedFightBossGuide = Device.NeedMaidGuide = Device.NeedSignUpGuide = false;
            Device.NeedMiracleGuide = false;
            Enter(game, "bob");
            // tapped in the frame that opened it, before the guide has looked for its button
            Assert.True(game.Until(() => Open(EnumUIType.panel_guide_reincarn)));
            // No 0.1 s pause here, unlike Tap.
            game.Run("click panel_guide_reincarn/mask");
            Assert.True(Open(EnumUIType.ui_hero_skill));
            Tap(game, EnumUIType.panel_guide_reincarn_1);
            Assert.False(Open(EnumUIType.ui_hero_skill));
            Assert.DoesNotContain("Exception", game.Log);
        }
    }

    /// <summary>
    /// Expects the castle guide to be the next one due. It ends with the castle flag cleared.
    /// </summary>
    static void WalkCastle(GameSession game)
    {
        Tap(game, EnumUIType.panel_guide_castle);
        Tap(game, EnumUIType.panel_guide_castle_1);
        Assert.True(Open(EnumUIType.ui_fortune_altar_panel));
        Tap(game, EnumUIType.panel_guide_castle_2);
        Tap(game, EnumUIType.panel_guide_castle_3);
        Assert.True(Open(EnumUIType.ui_gard_transcript_panel));
        Tap(game, EnumUIType.panel_guide_castle_4);
        Assert.False(Open(EnumUIType.ui_gard_transcript_panel));
        Assert.False(Open(EnumUIType.panel_guide_castle_4));
        Assert.False(Device.NeedCastleGuide);
    }

    [Fact]
    public void AGuideLeftHalfwayStartsAgainNextRunOneFinishedNeverAndTheLanguageStays()
    {
        using (var game = new GameSession(roles: Roles(Role("cat", 150)), guides: true))
        {
            Device.NeedMainUIGuide = Device.NeedFightBossGuide = Device.NeedMaidGuide = Device.NeedSignUpGuide = false;
            Device.NeedMiracleGuide = Device.NeedReincarnGuide = false;
            Enter(game, "cat");
            Assert.True(game.Until(() => Open(EnumUIType.panel_guide_castle)));
            // The language changes while the castle guide is open and not yet walked.
            Singleton<LanguageManager>.Instance.ChangeLanguage("zh-hant");

            game.Reboot();
            // The castle flag is still set, so the guide starts again, and the language is kept.
            Enter(game, "cat");
            Assert.Equal("zh-hant", Device.CurrentLanguage);
            WalkCastle(game);

            game.Reboot();
            Enter(game, "cat");
            // Three seconds give a finished castle guide time to show if it were going to.
            game.Run("wait 3");
            Assert.False(Open(EnumUIType.panel_guide_castle));
            Assert.False(Game.Instance.IsGuideState);
            Assert.False(Device.NeedCastleGuide);
            Assert.Equal("zh-hant", Device.CurrentLanguage);
        }
    }

    [Fact]
    public void EachLaterGuideWaitsForTheOneBeforeIt()
    {
        // a new device, a role at round 150 with a day to claim: only the first guide shows
        using (var game = new GameSession(roles: Roles(Role("cat", 150)), guides: true))
        {
            Enter(game, "cat");
            // No flags cleared: only the first guide may show, even at round 150.
            Assert.True(game.Until(() => Open(EnumUIType.panel_guide_main_ui_1)));
            game.Run("wait 3");
            Assert.False(Open(EnumUIType.panel_guide_signup));
            Assert.False(Open(EnumUIType.panel_guide_miracle));
            Assert.False(Open(EnumUIType.panel_guide_reincarn));
            Assert.False(Open(EnumUIType.panel_guide_castle));
            Assert.False(Game.Instance.IsGuideState);
        }
    }
}
