using System.Collections.Generic;

/// <summary>
/// The rank game reply (get_game_rank, start_game_rank).
/// </summary>
public class RankGameData
{
    public RankGameData()
    {
        My_rank = new GroupRankData();
        Rank_list = new List<GroupRankData>();
        Award = new List<AwardData>();
    }

    /// <summary>
    /// Round group of the game.
    /// </summary>
    public int Round_group { get; set; }

    /// <summary>
    /// 0 can start, 1 playing, 2 over (the award can be taken).
    /// </summary>
    public int Game_rank_state { get; set; }

    public GroupRankData My_rank { get; set; }

    public List<GroupRankData> Rank_list { get; set; }

    public List<AwardData> Award { get; set; }
}
