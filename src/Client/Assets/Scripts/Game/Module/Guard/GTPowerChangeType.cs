/// <summary>
/// Kind of a guard-transcript power change, the "change_type" of change_transcript_power
/// (1 a challenge's cost, 2 bought power, 3 a query).
/// </summary>
public enum GTPowerChangeType
{
}
