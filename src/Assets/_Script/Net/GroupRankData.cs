/// <summary>
/// A row of the game rank.
/// </summary>
public class GroupRankData
{
    public string Uid { get; set; }

    public string Nick_name { get; set; }

    public int Rank { get; set; }

    public int Max_round { get; set; }
}
