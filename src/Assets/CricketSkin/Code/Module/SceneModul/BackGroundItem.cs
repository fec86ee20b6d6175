using System.Collections.Generic;

/// <summary>
/// One background: the names of its assets, its monsters and its bosses.
/// </summary>
public class BackGroundItem
{
    public BackGroundItem()
    {
        BgNames = new List<string>();
        MonsterNames = new List<string>();
        BossNames = new List<string>();
    }

    /// <summary>
    /// The background, then its three rooms.
    /// </summary>
    public List<string> BgNames { get; set; }

    public List<string> MonsterNames { get; set; }

    public List<string> BossNames { get; set; }
}
