/// <summary>
/// Holds process-wide static state that any code reads and writes without an instance: current
/// phase enums, parsed server info, screen-click and monster-movement flags, and fixed limits for
/// rage, clicks and chat items.
/// </summary>
public class GlobalManager
{
	public static PointType currentPointType;
	public static BossType currentBossType;
	public static FightState currentFightState;
	public static HeroState currentHeroState;
	public static ReincarnState currentReincarnState;
	public static TranscriptState currentTranscriptState;
	public static TranscriptType currentTranscriptType;
	public static bool IsClickScreen=false;
	public static ServerInfoData serverInfoData;
	public static bool CanMonsterMove=true;
	public static float rageMaxValue=50f;
	public static float clickMaxValue=80000;
	public static int chatItemNumMax=20;
}
