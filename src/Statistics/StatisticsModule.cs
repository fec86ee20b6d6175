/*
 * Loads a fixed table of statistic entries (id, name, sprite name) from a JSON resource when the
 * module loads. On request it builds a second table of current display values, keyed by the same
 * ids 1 to 15. Those values come from the role and statistics data tables held by
 * NetMessageStation, from the skill module, and from a sum of additions from the achievement,
 * miracle and maid modules. UI code reads both dictionaries by id, so the ids in the JSON must
 * match the keys IntiData writes.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using BigIntegerLibrary;

/// <summary>
/// Holds one entry of the statistics list; InitLocalData fills only Id, Name and SpriteName.
/// </summary>
public class StatisticsData
{
    private int id;
    private string name;
    private string spritename;
    private BigInteger myvalue;
    private int myValue;
    public int Id
    {
        get
        {
            return this.id;
        }
        set
        {
            id = value;
        }
    }
    public string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            name = value;
        }
    }
    public string SpriteName
    {
        get
        {
            return this.spritename;
        }
        set
        {
            spritename = value;
        }
    }
    public BigInteger BMyValue
    {
        get
        {
            return this.myvalue;
        }
        set
        {
            myvalue = value;
        }
    }
    public int IMyValue
    {
        get
        {
            return this.myValue;
        }
        set
        {
            myValue = value;
        }
    }

}

/// <summary>
/// 统计模块
/// </summary>
public class StatisticsModule : BaseObject
{
    public GameObject StatisticsItem;
    private string path = "data/statistics_list";

    /// <summary>
    /// Display values as strings keyed by statistic id, rebuilt from scratch by each IntiData call.
    /// </summary>
    private Dictionary<int, string> dicStatisticsData = new Dictionary<int, string>();

    /// <summary>
    /// Static entry info keyed by id, filled once by InitLocalData.
    /// </summary>
    public Dictionary<int, StatisticsData> DicStatisticsInfo = new Dictionary<int, StatisticsData>();

    public Dictionary<int, string> DicStatisticsData
    {
        get { return dicStatisticsData; }
        set { dicStatisticsData = value; }
    }

    //攻击倍数
    private int atkmultiple;

    public StatisticsModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        InitLocalData();
    }

    public void InitLocalData()
    {
        // The resource must exist and be a TextAsset; otherwise text is null and reading text.text
        // throws.
        Object o = Resources.Load(path);
        TextAsset text = o as TextAsset;
        string str = text.text;
        JsonData jd = JsonMapper.ToObject(str);
        // With no "statistics" key no entries are loaded, but the item prefab below is still
        // loaded.
        if (jd.Keys.Contains("statistics"))
        {
            JsonData statisticsList = jd["statistics"];
            int count = statisticsList.Count;

            for (int i = 0; i < count; i++)
            {
                JsonData statisticsJD = statisticsList[i];
                StatisticsData statisticsSD = new StatisticsData();
                // A missing "id" leaves Id at 0; Add throws ArgumentException when two entries
                // share an id, including two entries without ids.
                if (statisticsJD.Keys.Contains("id"))
                {
                    statisticsSD.Id = int.Parse(statisticsJD["id"].ToString());
                }
                if (statisticsJD.Keys.Contains("name"))
                {
                    statisticsSD.Name = statisticsJD["name"].ToString();
                }
                if (statisticsJD.Keys.Contains("spritename"))
                {
                    statisticsSD.SpriteName = statisticsJD["spritename"].ToString();
                }
                DicStatisticsInfo.Add(statisticsSD.Id, statisticsSD);
            }
        }

        StatisticsItem = Resources.Load("ui_prefab/ui_statistics_item") as GameObject;
    }

    public void IntiData()
    {
        // The attack multiple is the sum of the three module additions, kept as an int and shown
        // under key 15.
        atkmultiple =(ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllAchAddition())
            + (ModuleManager.Instance.GetModule<MiracleModule>().ComputeAllMiracleAddition()) +
            (ModuleManager.Instance.GetModule<MaidModule>().ComputeAllMaidAddition());

        HeroModule heromodule = ModuleManager.Instance.GetModule<HeroModule>();
        SkillModule skillmodule = ModuleManager.Instance.GetModule<SkillModule>();
        StatisticsDataTable sdt = NetMessageStation.Instance.StatisticsDataTable;
        RoleDataTable rdt = NetMessageStation.Instance.RoleDataTable;
        // Clearing first matters: Add throws on an existing key, so a second IntiData call without
        // the clear would fail on key 1.
        DicStatisticsData.Clear();
        DicStatisticsData.Add(1, rdt.NickName);
        DicStatisticsData.Add(2, rdt.ID.ToString());
        DicStatisticsData.Add(3, rdt.Atk.ToString());
        DicStatisticsData.Add(4, skillmodule.TapAtk.ToString());
        DicStatisticsData.Add(5, sdt.KillMonsterCount.ToString());
        DicStatisticsData.Add(6, sdt.BossCount.ToString());
        DicStatisticsData.Add(7, sdt.KillChestsMCount.ToString());
        DicStatisticsData.Add(8, sdt.TotalGold.ToString());
        DicStatisticsData.Add(9, sdt.UpgradeEquipCount.ToString());
        // Adds one to PassRoundId, so 0 is shown as 1.
        DicStatisticsData.Add(10, (sdt.PassRoundId + 1).ToString());
        // Scales the rate by 100 and truncates: 0.257 becomes 25.7, then 25.
        DicStatisticsData.Add(11, ((int)(skillmodule.IniSkillCritP*100)).ToString());
        DicStatisticsData.Add(12, rdt.Reincarn.ToString());
        DicStatisticsData.Add(13, rdt.PowerCrystal.ToString());
        DicStatisticsData.Add(14, rdt.Gold.ToString());
        DicStatisticsData.Add(15, atkmultiple.ToString());
    }

}
