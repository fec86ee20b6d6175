/// <summary>
/// Result of an altar plunder, the "result" of get_altar_plunder_result; any other value is a loss.
/// </summary>
public enum AltarPlunderResult
{
    Win = 1
}
