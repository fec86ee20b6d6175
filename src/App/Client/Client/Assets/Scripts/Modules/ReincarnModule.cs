using System;
using System.Text;
using LitJson;

/// <summary>
/// Reincarnation: its data and rewards, and the reincarnation itself.
/// </summary>
public class ReincarnModule : BaseObject
{
    public ReincarnModule()
    {
        AutoRegisterToModuleManager = true;
        // reincarnation opens at the round from which it gives crystals (as UIReincarnTip counts them)
        RecainData = new RecainData { UnlockRound = 70 };
    }

    /// <summary>
    /// What a reincarnation gives.
    /// </summary>
    public HookRewardData ReincarnHRD { get; set; }

    public RecainData RecainData { get; set; }

    /// <summary>
    /// Round from which reincarnation opens.
    /// </summary>
    public int GetReincarnRound()
    {
        return RecainData.UnlockRound;
    }

    /// <summary>
    /// Reincarnation when the rank game starts: the round back to its start as in Reincarn, but it gives no crystals (the
    /// rank game gives its awards by the rank) and is none of the day's reincarnations; the server learns of it from
    /// start_game_rank.
    /// </summary>
    public void RankGameOnReincarnStart()
    {
        StartAgain(0);
    }

    /// <summary>
    /// Power crystals that a reincarnation at the round gives before the miracles' bonus, as UIReincarnTip counts them:
    /// p = the bosses beaten from round 70 on, ceil((70p + 5p(p+1)/2) * 0.24).
    /// </summary>
    public int GetReincarnCrystal(int round)
    {
        int p = round > 70 ? (round - 70) / 5 + 1 : 0;
        double val = (70 * p + 5 * p * (p + 1) / 2) * 0.24f;
        return (int)Math.Ceiling(val);
    }

    /// <summary>
    /// Reincarnates (the OK of the reincarnation tip): the round's crystals are given, one reincarnation more and one fewer
    /// left today, the game starts again (StartAgain) and the server is told.
    /// </summary>
    public void Reincarn()
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();

        heroModule.ReincarnCount++;
        NetMessageStation.Instance.RoleDataTable.DayReincarnCount--;
        StartAgain(GetReincarnCrystal(ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id));

        NetMessageBuilder builder = new NetMessageBuilder(NetDefine.GetRequestType(EnumNetRequstType.ROLE),
            NetDefine.GetRoleAction(EnumRoleAction.REINCARN), makeReincarnData());
        Notification notify = new Notification("reincarn", this, builder.ToJson(), "tcp");
        notify.Send(true);
    }

    /// <summary>
    /// The game starts again with the crystals given: the gold is gone; the modules reset on OnReincarn (monsters, hero and
    /// its crystals, equipment, the round back to its start), the skills reset (closing their panels: the skill bar opens
    /// anew) and the round starts again.
    /// </summary>
    private void StartAgain(int crystals)
    {
        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        RoundModule roundModule = ModuleManager.Instance.GetModule<RoundModule>();

        GlobalManager.currentReincarnState = ReincarnState.Normal;
        heroModule.ObtainPowerCrystalCountByReincarn = crystals;
        heroModule.HeroGold = 0;

        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.OnReincarn.ToString(), this, null);
        ModuleManager.Instance.GetModule<SkillModule>().OnReincarn();
        UIManager.Instance.OpenUI(EnumUIType.ui_main_auxskill, typeof(UIAuxeSkill));
        roundModule.LoadRoundAfterReincarn();
        UIManager.Instance.CloseUI(EnumUIType.ui_reincarn_reward_panel);
    }

    private JsonData makeReincarnData()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("uid");
        writer.Write(NetMessageStation.Instance.RoleDataTable.UID);
        writer.WriteObjectEnd();
        return JsonMapper.ToObject(sb.ToString());
    }
}
