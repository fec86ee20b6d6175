/*
 * Runs the mail feature end to end through a GameSession: each test logs in a role, waits for the
 * main screen and the received mailbox, then clicks with Run commands and checks the text dump
 * that Show returns for a UI path. Panel contents are matched as substrings of that dump in the
 * form path plus label or sprite, so the expected lines depend on grid children being named by
 * mail id. Role counters are read live through Me, taken into locals before a click and compared
 * after it. Effects outside the client are checked in StoredRoles or after Reboot, and each test
 * builds and disposes its own session.
 */
using System;
using Xunit;

/// <summary>
/// Mail: the mailbox from the server stand-in, notices, reading, claiming an award, handling all; through
/// Game as the player starts it. A new role's mailbox: notice 1, award mail 2 (5000 gold, 100 diamonds, 20 crystals,
/// 3 thunder debris), plain mail 3.
/// </summary>
public class MailTests
{
    /// <summary>
    /// Grid paths of the two lists; a child of each grid is named by its mail id, so Mails + "/3"
    /// is mail 3 and Notices + "/1" is notice 1.
    /// </summary>
    const string Notices = "noticescrollview/Grid";
    const string Mails = "mailscrollview/Grid";

    /// <summary>
    /// Logs in, waits for the main screen and the mailbox, and opens the mail panel
    /// </summary>
    static void OpenMail(GameSession game, string name)
    {
        // Both the main screen and a non-empty DicMailDatas are awaited, for up to 30, so the mail
        // button is only clicked once the mailbox has been received.
        Assert.True(game.Login(name));
        Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null
            && ModuleManager.Instance.GetModule<MailModule>().DicMailDatas.Count > 0, 30));
        game.Run("click mail_btn");
    }

    static void WaitFor(GameSession game, string path, string line)
    {
        // Polls the dump of path until it holds line; on timeout the message carries the last
        // dump, which shows what the panel held instead.
        Assert.True(game.Until(() => game.Show(path).Contains(line)), line + " not in\n" + game.Show(path));
    }

    static RoleDataTable Me
    {
        // Read on each access, so a value copied into a local before a click is the baseline that
        // the later reads are compared against.
        get { return NetMessageStation.Instance.RoleDataTable; }
    }

    [Fact]
    public void MailButtonListsTheMailboxNoticesApartWithTheDotWhileUnhandled()
    {
        using (var game = new GameSession())
        {
            OpenMail(game, "ann");

            // The tip dot on the mail button is shown while any mail is still unhandled.
            Assert.Contains("mail_btn/tip", game.Show("ui_main"));
            string panel = game.Show("ui_mail_panel");
            Assert.Contains(Notices + "/1 label=\"[u][09607f]Welcome[/u]\"", panel);
            Assert.Contains(Mails + "/2/titlelabel label=\"A gift to start with\"", panel);
            Assert.Contains(Mails + "/3/titlelabel label=\"Server news\"", panel);
            // Notice 1 goes only to the notice list and never gets a row in the mail grid.
            Assert.DoesNotContain(Mails + "/1", panel);
            // No row has its handled mask yet, because every mail in a new mailbox starts
            // unhandled.
            Assert.DoesNotContain("/mask", panel);
        }
    }

    [Fact]
    public void ReadingAPlainMailShowsItAndMarksItHandledOnTheServer()
    {
        using (var game = new GameSession())
        {
            OpenMail(game, "ann");
            // Mail 3 has no award, so opening it is all it takes to handle it.
            game.Run("click " + Mails + "/3");

            string info = game.Show("ui_mail_info_panel");
            Assert.Contains("bg/bg1/title label=\"Server news\"", info);
            Assert.Contains("mailinfo label=\"The server is up. Have fun!\"", info);
            Assert.DoesNotContain("getawardbtn", info);
            // Only the read mail gets its mask; mail 2 stays unhandled, which keeps the tip dot on
            // the main screen.
            WaitFor(game, "ui_mail_panel", Mails + "/3/mask");
            Assert.DoesNotContain(Mails + "/2/mask", game.Show("ui_mail_panel"));
            Assert.Contains("mail_btn/tip", game.Show("ui_main"));
            Assert.True(game.Until(() => game.StoredRoles.Contains("\"mail_dispose_state\": 2")));
        }
    }

    [Fact]
    public void ClaimingAnAwardAddsItOnceAndTheMainScreenShowsIt()
    {
        using (var game = new GameSession())
        {
            OpenMail(game, "ann");
            // Baselines are taken after login, so a role that already had currency still gets
            // exact deltas.
            int diamond = Me.Diamond, crystal = Me.PowerCrystal, thunder = Me.DebrisThunder;
            var gold = Me.Gold;
            game.Run("click " + Mails + "/2");
            string info = game.Show("ui_mail_info_panel");
            Assert.Contains("awardcount label=\"100\"", info);
            Assert.Contains("awardicon sprite=liliangjiejing", info);
            // The claim button has no mask before the first claim.
            Assert.DoesNotContain("getawardbtn/mask", info);

            game.Run("click getawardbtn");
            // The mask on the claim button marks the award as claimed; the second click then tests
            // that a claimed award is not added again.
            WaitFor(game, "ui_mail_info_panel", "getawardbtn/mask");
            game.Run("click getawardbtn");
            // The wait gives any reward from the second click time to land before the counts are
            // checked.
            game.Run("wait 1");

            Assert.Equal(diamond + 100, Me.Diamond);
            Assert.Equal(crystal + 20, Me.PowerCrystal);
            Assert.Equal(thunder + 3, Me.DebrisThunder);
            // Gold is only checked as a lower bound, while diamonds, crystals and thunder debris
            // must rise by exactly 100, 20 and 3.
            Assert.True(Me.Gold >= gold + 5000);
            string main = game.Show("ui_main");
            Assert.Contains("Panel_Top/diamond/Label label=\"" + (diamond + 100) + "\"", main);
            Assert.Contains("Panel_Top/crystal/Label label=\"" + (crystal + 20) + "\"", main);
            // The gold label is formatted by SpecialNumber.ToScientificNotation from the role's
            // current gold.
            Assert.Contains("Panel_Top/gold/Label label=\"" + SpecialNumber.ToScientificNotation(Me.Gold) + "\"", main);
        }
    }

    [Fact]
    public void HandleAllHandlesEveryMailAndAddsTheUnclaimedAwardsOnce()
    {
        using (var game = new GameSession())
        {
            OpenMail(game, "ann");
            int diamond = Me.Diamond;
            game.Run("click disposebtn");
            // The first click handles every mail; the button's mask shows it is done, and the
            // second click must change nothing.
            WaitFor(game, "ui_mail_panel", "disposebtn/mask");
            game.Run("click disposebtn");
            game.Run("wait 1");

            string panel = game.Show("ui_mail_panel");
            Assert.Contains(Mails + "/2/mask", panel);
            Assert.Contains(Mails + "/3/mask", panel);
            // Only mail 2 has an award, so handling all adds its 100 diamonds once and clears the
            // tip dot.
            Assert.Equal(diamond + 100, Me.Diamond);
            Assert.DoesNotContain("mail_btn/tip", game.Show("ui_main"));
        }
    }

    [Fact]
    public void AnAwardClaimedAloneIsNotAddedAgainByHandleAll()
    {
        using (var game = new GameSession())
        {
            OpenMail(game, "ann");
            int diamond = Me.Diamond;
            game.Run("click " + Mails + "/2");
            game.Run("click getawardbtn");
            WaitFor(game, "ui_mail_info_panel", "getawardbtn/mask");
            game.Run("click ui_mail_info_panel/bg/closebtn");
            game.Run("click disposebtn");
            // The wait is for mail 3's mask, because mail 2 was already handled by its own claim;
            // diamonds still rise by 100 only.
            WaitFor(game, "ui_mail_panel", Mails + "/3/mask");

            Assert.Equal(diamond + 100, Me.Diamond);
        }
    }

    [Fact]
    public void EveryAwardTypeIsAddedAsTheClientSays()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Builds one award for each type t from 1 to 9, with count t * 10 sent as a string, e.g.
        // type 4 gets "40".
        string awards = string.Join(",", Array.ConvertAll(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 },
            t => "{\"id\":" + t + ",\"mail_award_type\":" + t + ",\"mail_award_count\":\"" + t * 10 + "\"}"));
        // A stored role whose only mail is mail 7, holding all nine awards, so one claim exercises
        // every award type.
        string roles = "{\"ann\":{\"create_time\":" + now + ",\"last_update\":" + now
            + ",\"tables\":{\"role\":{\"round_id\":1,\"nick_name\":\"ann\"},\"skill\":[{\"sid\":2001,\"lv\":1}]},\"mail\":[{\"mail_id\":7,"
            + "\"mail_type\":2,\"mail_title\":\"All\",\"mail_info\":\"\",\"mail_dispose_state\":1,\"mail_award_state\":1,\"mail_award\":[" + awards + "]}]}}";
        using (var game = new GameSession(roles: roles))
        {
            OpenMail(game, "ann");
            // Order of the counters matches award types 2 to 9; type 1 is gold, checked apart.
            Func<int[]> counts = () => new[] { Me.Diamond, Me.PowerCrystal, Me.Omnipotent_Debris, Me.DebrisThunder, Me.DebrisEarth,
                Me.DebrisFlame, Me.DebrisLife, Me.DebrisIce };
            int[] before = counts();
            var gold = Me.Gold;
            game.Run("click " + Mails + "/7");
            game.Run("click getawardbtn");
            WaitFor(game, "ui_mail_info_panel", "getawardbtn/mask");

            Assert.True(Me.Gold >= gold + 10);
            // Traced deltas: type 2 adds 20 to Diamond, 3 adds 30 to PowerCrystal, 4 adds 40 to
            // Omnipotent_Debris, 5 adds 50 to DebrisThunder, through 9 adding 90 to DebrisIce.
            Assert.Equal(new[] { 20, 30, 40, 50, 60, 70, 80, 90 }, Array.ConvertAll(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, i => counts()[i] - before[i]));
        }
    }

    [Fact]
    public void ANoticeShowsItsTextAndGoesBackToTheList()
    {
        using (var game = new GameSession())
        {
            OpenMail(game, "ann");
            game.Run("click " + Notices + "/1");

            string panel = game.Show("ui_mail_panel");
            // While a notice's text shows, its entry is taken out of the notice list.
            Assert.Contains("noticeinfolb label=\"Tap the monsters, gather gold and climb the rounds.\"", panel);
            Assert.DoesNotContain(Notices + "/1", panel);
            game.Run("click noticeback");
            // Back in the list, the notice's label is drawn with another colour than before it was
            // read.
            Assert.Contains(Notices + "/1 label=\"[u][0044ff]Welcome[/u]\"", game.Show("ui_mail_panel"));
            Assert.DoesNotContain("noticeinfolb", game.Show("ui_mail_panel"));
        }
    }

    [Fact]
    public void ASecondMailboxFromTheServerRebuildsTheListsWithTheSameNotice()
    {
        using (var game = new GameSession())
        {
            Assert.True(game.Login("ann"));
            Assert.True(game.Until(() => UIManager.Instance.GetUIObject(EnumUIType.ui_main) != null
                && ModuleManager.Instance.GetModule<MailModule>().DicMailDatas.Count > 0, 30));
            // the server sends the mailbox again, the notice with a new mail, as the connection hands a message on
            TranslateData.Instance.DispatchMessage("{\"type\":\"role\",\"message\":{\"action\":\"get_mail\",\"code\":0,\"data\":{\"mail\":["
                + "{\"mail_id\":1,\"mail_type\":3,\"mail_title\":\"Welcome\",\"mail_info\":\"Tap.\",\"mail_dispose_state\":1,\"mail_award_state\":1,\"mail_award\":[]},"
                + "{\"mail_id\":4,\"mail_type\":1,\"mail_title\":\"More news\",\"mail_info\":\"\",\"mail_dispose_state\":1,\"mail_award_state\":1,\"mail_award\":[]}]}}}");
            // The wait lets the dispatched mailbox be applied before the panel is opened.
            game.Run("wait 0.5");
            game.Run("click mail_btn");

            string panel = game.Show("ui_mail_panel");
            // The lists are rebuilt from the second mailbox alone: mail 4 appears, mail 2 is gone,
            // and notice 1 keeps its label.
            Assert.Contains(Notices + "/1 label=\"[u][09607f]Welcome[/u]\"", panel);
            Assert.Contains(Mails + "/4/titlelabel label=\"More news\"", panel);
            Assert.DoesNotContain(Mails + "/2", panel);
        }
    }

    [Fact]
    public void TheMailboxIsKeptAcrossLoginsAndThePanelShowsAgainAfterItsCloseButton()
    {
        using (var game = new GameSession())
        {
            OpenMail(game, "ann");
            game.Run("click " + Mails + "/3");
            WaitFor(game, "ui_mail_panel", Mails + "/3/mask");
            game.Run("click ui_mail_panel/bg/closebtn");
            // With no path, Show dumps the whole screen, so this checks that the close button
            // removed the panel.
            Assert.DoesNotContain("ui_mail_panel", game.Show());
            game.Run("click mail_btn");
            // Reopening rebuilds the panel with mail 3 still masked, because the handled state
            // outlives the panel.
            Assert.Contains(Mails + "/3/mask", game.Show("ui_mail_panel"));

            // Reboot brings up a fresh client against the same server state, so the masks below
            // come from the stored mailbox.
            game.Reboot();
            OpenMail(game, "ann");
            string panel = game.Show("ui_mail_panel");
            Assert.Contains(Mails + "/3/mask", panel);
            Assert.DoesNotContain(Mails + "/2/mask", panel);
        }
    }
}
