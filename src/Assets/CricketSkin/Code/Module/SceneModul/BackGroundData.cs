using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The table of backgrounds, and the spine files of the monsters: bg_list.txt and monster_spine_list.txt, as the
/// pool loaded them.
/// </summary>
public class BackGroundData
{
    private Dictionary<int, BackGroundItem> dicBgItems = new Dictionary<int, BackGroundItem>();

    public BackGroundData()
    {
        BgIds = new List<int>();
        DicMonsterSpineInfos = new Dictionary<string, SpineNameInfo>();
    }

    /// <summary>
    /// Ids of the backgrounds.
    /// </summary>
    public List<int> BgIds { get; set; }

    /// <summary>
    /// Spine files of each monster, by its object's name.
    /// </summary>
    public Dictionary<string, SpineNameInfo> DicMonsterSpineInfos { get; set; }

    /// <summary>
    /// Reads the tables: [{"id", "bg_name", "monster_name", "boss_name"}] and {name: {"atlas_file", "json_file"}}.
    /// </summary>
    public void InitLocalData()
    {
        JsonData bgList = readTable("bg_list.txt");
        for (int i = 0; i < bgList.Count; i++)
        {
            JsonData jd = bgList[i];
            if (!jd.Keys.Contains("bg_name"))
            {
                // no background: an entry that only puts monsters in the pool (the guards' bosses)
                continue;
            }
            BackGroundItem item = new BackGroundItem();
            readNames(jd, "bg_name", item.BgNames);
            readNames(jd, "monster_name", item.MonsterNames);
            readNames(jd, "boss_name", item.BossNames);
            int id = int.Parse(jd["id"].ToString());
            BgIds.Add(id);
            dicBgItems[id] = item;
        }

        JsonData spineList = readTable("monster_spine_list.txt");
        foreach (string name in spineList.Keys)
        {
            JsonData jd = spineList[name];
            SpineNameInfo info = new SpineNameInfo();
            if (jd.Keys.Contains("atlas_file"))
            {
                for (int i = 0; i < jd["atlas_file"].Count; i++)
                {
                    JsonData atlas = jd["atlas_file"][i];
                    List<string> materials = new List<string>();
                    readNames(atlas, "materials", materials);
                    info.Add(atlas["name"].ToString(), materials.ToArray());
                }
            }
            if (jd.Keys.Contains("json_file"))
            {
                info.JsonFileName = jd["json_file"].ToString();
            }
            DicMonsterSpineInfos[name] = info;
        }
    }

    /// <summary>
    /// The background of that id, or null.
    /// </summary>
    public BackGroundItem GetBgItem(int bgId)
    {
        BackGroundItem item;
        if (dicBgItems.TryGetValue(bgId, out item))
        {
            return item;
        }
        return null;
    }

    private static JsonData readTable(string name)
    {
        TextAsset asset = Singleton<PoolManager>.Instance.GetObj(name) as TextAsset;
        return JsonMapper.ToObject(asset.text);
    }

    private static void readNames(JsonData jd, string key, List<string> names)
    {
        if (jd.Keys.Contains(key))
        {
            for (int i = 0; i < jd[key].Count; i++)
            {
                names.Add(jd[key][i].ToString());
            }
        }
    }
}
