/// <summary>
/// A row of the rank reply: the role's own rank (My*) or a row of the list.
/// </summary>
public class RankData
{
    public string Myuid { get; set; }
    public string Mynickname { get; set; }
    public int Myrank { get; set; }
    public int Mymax_round { get; set; }

    public string Uid { get; set; }
    public string Nickname { get; set; }
    public int Rank { get; set; }
    public int Max_round { get; set; }
}
