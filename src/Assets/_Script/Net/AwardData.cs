/// <summary>
/// An award of the game rank: its kind and count.
/// </summary>
public class AwardData
{
    public string Type { get; set; }

    public int Count { get; set; }
}
