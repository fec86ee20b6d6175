using System.Collections.Generic;

/// <summary>
/// The table of backgrounds, and the spine files of the monsters.
/// </summary>
public class BackGroundData
{
    /// <summary>
    /// Ids of the backgrounds.
    /// </summary>
    public List<int> BgIds { get; set; }

    /// <summary>
    /// Spine files of each monster, by its object's name.
    /// </summary>
    public Dictionary<string, SpineNameInfo> DicMonsterSpineInfos { get; set; }

    /// <summary>
    /// Reads the tables.
    /// </summary>
    public void InitLocalData()
    {
    }

    /// <summary>
    /// The background of that id, or null.
    /// </summary>
    public BackGroundItem GetBgItem(int bgId)
    {
        return null;
    }
}
