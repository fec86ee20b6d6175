/// <summary>
/// Kind of the current boss (GlobalManager.currentBossType).
/// </summary>
public enum BossType
{
}
