/// <summary>
/// Kind of round: monsters, or a boss (every 5th round).
/// </summary>
public enum PointType
{
    Monster,
    Boss,
}
