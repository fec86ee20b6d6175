/// <summary>
/// Reincarnation: its data and rewards.
/// </summary>
public class ReincarnModule : BaseObject
{
    public ReincarnModule()
    {
        AutoRegisterToModuleManager = true;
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
        return 0;
    }

    /// <summary>
    /// Reincarnation when the rank game starts.
    /// </summary>
    public void RankGameOnReincarnStart()
    {
    }
}
