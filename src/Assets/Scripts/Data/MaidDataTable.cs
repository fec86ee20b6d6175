/*
 * Maps maid ids to levels, using the same indexer, enumeration and JSON pattern as the equipment
 * table, keyed by mid. Every stored id counts as owned whatever its level, and unknown ids read as
 * -1 through both the indexer and GetMaidLv. Init merges into the existing entries without
 * re-sorting them.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using LitJson;
using System.Text;

public class MaidDataTable : IEnumerable<KeyValuePair<int, int>>
{
  private Dictionary<int, int> dictMaid = new Dictionary<int, int>();

  System.Collections.IEnumerator IEnumerable.GetEnumerator()
  {
    return dictMaid.GetEnumerator();
  }

  public int this[int key]
  {
    get
    {
      if (dictMaid == null || !dictMaid.ContainsKey(key))
      {
        return -1;
      }
      return dictMaid[key];
    }
    private set
    {
      if (dictMaid.ContainsKey(key))
      {
        dictMaid[key] = value;
      }
      else
      {
        dictMaid.Add(key, value);
      }
    }
  }

  public List<int> OwnedMaidIds
  {
    get
    {
      List<int> lst = new List<int>();
      foreach (KeyValuePair<int, int> kvp in dictMaid)
      {
        // No level filter is applied: any id ever added is listed, even at level 0 or below.
        lst.Add(kvp.Key);
      }
      return lst;
    }
  }

  public void AddMaid(int mid, int lv)
  {
    this[mid] = lv;
  }

  public int GetMaidLv(int mid)
  {
    if (dictMaid.ContainsKey(mid))
      return dictMaid[mid];
    return -1;
  }

  public void SetMaidLv(int mid, int lv)
  {
    this[mid] = lv;
  }

  public void Init(JsonData jd)
  {
    if (!jd.IsArray)
      return;

    JsonData jdcur = null;
    for (int i = 0; i < jd.Count; i++)
    {
      jdcur = jd[i];
      // Elements missing mid or lv are skipped, and a repeated mid keeps its first level.
      if (jdcur.Keys.Contains("mid") && jdcur.Keys.Contains("lv") && !dictMaid.ContainsKey(int.Parse(jdcur["mid"].ToString())))
      {
        dictMaid.Add(int.Parse(jdcur["mid"].ToString()), int.Parse(jdcur["lv"].ToString()));
      }
    }
  }

  public JsonData ToJsonData()
  {

    StringBuilder sb = new StringBuilder();
    JsonWriter writer = new JsonWriter(sb);

    writer.WriteArrayStart();

    foreach (KeyValuePair<int, int> kvp in dictMaid)
    {
      writer.WriteObjectStart();
      writer.WritePropertyName("mid");
      writer.Write(kvp.Key);
      writer.WritePropertyName("lv");
      writer.Write(kvp.Value);
      writer.WriteObjectEnd();
    }

    writer.WriteArrayEnd();

    return JsonMapper.ToObject(sb.ToString());
  }

  /// <summary>
  /// Yields pairs lazily from the dictionary, so changing the table while a foreach over it is
  /// running throws on the next step.
  /// </summary>
  public IEnumerator<KeyValuePair<int, int>> GetEnumerator()
  {
    if (dictMaid == null)
    {
      yield break;
    }

    foreach (KeyValuePair<int, int> kvp in dictMaid)
    {
      yield return kvp;
    }
  }
}
