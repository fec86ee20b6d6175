/*
 * Maps equipment ids to levels, where a level of 0 marks an item that is known but not owned. The
 * private indexer setter inserts or overwrites and backs both AddEquip and SetEquipLv, so the two
 * behave the same. Init merges a LitJson array of eid/lv objects into the table, and ToJsonData
 * writes the same shape back.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using LitJson;
using System.Text;

public class EquipDataTable : IEnumerable<KeyValuePair<int, int>>
{
  private Dictionary<int, int> dictEquip = new Dictionary<int, int>();

  /// <summary>
  /// The non-generic path returns the dictionary's own enumerator, while the generic GetEnumerator
  /// yields the same pairs.
  /// </summary>
  System.Collections.IEnumerator IEnumerable.GetEnumerator()
  {
    return dictEquip.GetEnumerator();
  }

  public int this[int key]
  {
    get
    {
      // Missing ids read as -1 here but as 0 through GetEquipLv.
      if (dictEquip == null || !dictEquip.ContainsKey(key))
      {
        return -1;
      }
      return dictEquip[key];
    }
    private set
    {
      if (dictEquip.ContainsKey(key))
      {
        dictEquip[key] = value;
      }
      else
      {
        dictEquip.Add(key, value);
      }
    }
  }

  public List<int> OwnedEquipIds
  {
    get
    {
      List<int> lst = new List<int>();
      foreach (KeyValuePair<int, int> kvp in dictEquip)
      {
        // Only levels above zero count as owned, so ids zeroed by ClearAllOwnedEquip are left out.
        if (kvp.Value > 0)
        {
          lst.Add(kvp.Key);
        }
      }
      return lst;
    }
  }

  public void ClearAllOwnedEquip()
  {
    // Keys are copied to an array first, because assigning through the dictionary while
    // enumerating its Keys collection would throw InvalidOperationException.
    int[] keys = new int[dictEquip.Count];
    dictEquip.Keys.CopyTo(keys, 0);
    for (int i = 0; i < keys.Length; i++)
    {
      dictEquip[keys[i]] = 0;
    }

    // Equipment 1 is put back at level 1 after every other level is zeroed.
    AddEquip(1, 1);
  }

  public void AddEquip(int eid, int lv)
  {
    this[eid] = lv;
  }

  public int GetEquipLv(int eid)
  {
    if (dictEquip.ContainsKey(eid))
      return dictEquip[eid];
    return 0;
  }

  public void SetEquipLv(int eid, int lv)
  {
    this[eid] = lv;
  }

  public void Init(JsonData jd)
  {
    if (!jd.IsArray)
      return;

    JsonData jdcur = null;
    for (int i = 0; i < jd.Count; i++)
    {
      jdcur = jd[i];
      // Elements missing eid or lv are skipped, and an eid already in the table keeps its earlier
      // level.
      if (jdcur.Keys.Contains("eid") && jdcur.Keys.Contains("lv") && !dictEquip.ContainsKey(int.Parse(jdcur["eid"].ToString())))
      {
        dictEquip.Add(int.Parse(jdcur["eid"].ToString()), int.Parse(jdcur["lv"].ToString()));

      }
    }

    // Rebuilds the dictionary by inserting the entries in ascending eid order.
    dictEquip = dictEquip.OrderBy(entry => entry.Key).ToDictionary(pair => pair.Key, pair => pair.Value);
  }

  public JsonData ToJsonData()
  {
    StringBuilder sb = new StringBuilder();
    JsonWriter writer = new JsonWriter(sb);

    writer.WriteArrayStart();

    foreach (KeyValuePair<int, int> kvp in dictEquip)
    {
      writer.WriteObjectStart();
      writer.WritePropertyName("eid");
      writer.Write(kvp.Key);
      writer.WritePropertyName("lv");
      writer.Write(kvp.Value);
      writer.WriteObjectEnd();
    }
    writer.WriteArrayEnd();

    return JsonMapper.ToObject(sb.ToString());
  }

  public IEnumerator<KeyValuePair<int, int>> GetEnumerator()
  {
    if (dictEquip == null)
    {
      yield break;
    }

    foreach (KeyValuePair<int, int> kvp in dictEquip)
    {
      yield return kvp;
    }
  }
}
