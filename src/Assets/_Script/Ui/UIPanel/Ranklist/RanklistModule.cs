using UnityEngine;

/// <summary>
/// The rank list and the rank game: their row prefabs, and the uid of the player whose info is asked.
/// </summary>
public class RanklistModule : BaseObject
{
    public GameObject Ranklistitem { get; set; }

    public GameObject rankgameitem { get; set; }

    public string Uid { get; set; }
}
