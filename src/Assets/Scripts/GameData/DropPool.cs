/*
 * Holds drop-table data with no logic: a DropPool carries its ID, unlock level, maximum count and
 * probability plus a list of DropData entries, each a rank with a minimum and maximum weight.
 */
using System.Collections.Generic;

public class DropData
{
    public int Rank { set; get; }
    public int WeightMin { set; get; }
    public int WeightMax { set; get; }

    public DropData()
    {
    }
}

/// <summary>
/// 掉落
/// </summary>
public class DropPool
{
    public int ID { set; get; }
    public int UnlockLv { set; get; }
    public int MaxNum { set; get; }
    public int Probability { set; get; }


    private List<DropData> dropList = new List<DropData>();
    public List<DropData> DropList
    {
        get { return dropList; }
        set { dropList = value; }
    }

    public DropPool()
    {
    }
}
