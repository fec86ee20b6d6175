/*
 * Tracks owned miracles with their levels, plus a separate summon list of miracle ids, loaded from
 * and saved to one JSON object with owned and summon_list arrays. UpdateSummonList keeps the
 * summon list free of repeats, and the list is handed out only as a copy. Init adds to whatever is
 * already held and clears neither collection.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.Text;

public class MiracleInfo
{
  public int Mid;
  public int Lv;

  public MiracleInfo()
  {

  }

  public MiracleInfo(int _mid, int _lv)
  {
    this.Mid = _mid;
    this.Lv = _lv;
  }
}

public class MiracleDataTable
{
  private Dictionary<int, MiracleInfo> dicOwnedMiracles = new Dictionary<int, MiracleInfo>();
  private List<int> summonList = new List<int>();

  public List<int> GetSummonList()
  {
    // Returns a copy, so changes made by the caller do not touch the stored list.
    return new List<int>(summonList);
  }

  public void UpdateSummonList(List<int> list)
  {
    // Keeps the first occurrence of each id, in order: [3, 1, 3, 2] becomes [3, 1, 2].
    summonList.Clear();
    foreach (int mid in list)
    {
      if (!summonList.Contains(mid))
        summonList.Add(mid);
    }
  }

  // 拥有的奇迹id
  public int[] GetOwnedMids()
  {
    int[] ownedMids = new int[dicOwnedMiracles.Count];
    dicOwnedMiracles.Keys.CopyTo(ownedMids, 0);
    return ownedMids;
  }

  public void AddOwnedMiracle(int mid)
  {
    if (!dicOwnedMiracles.ContainsKey(mid))
    {
      // New miracles start at level 1, and adding an owned one again leaves its level alone.
      dicOwnedMiracles.Add(mid, new MiracleInfo(mid, 1));
    }
  }

  public void SetMiracleLv(int mid, int lv)
  {
    if (dicOwnedMiracles.ContainsKey(mid))
    {
      dicOwnedMiracles[mid].Lv = lv;
    }
  }

  public int GetMiracleLv(int mid)
  {
    if (dicOwnedMiracles.ContainsKey(mid))
    {
      return dicOwnedMiracles[mid].Lv;
    }
    // A level of 0 means the miracle is not owned.
    return 0;
  }

  public void Init(JsonData jd)
  {
    if (jd.Keys.Contains("owned"))
    {
      JsonData ownedmiracles = jd["owned"];
      for (int i = 0; i < ownedmiracles.Count; i++)
      {
        JsonData mi = ownedmiracles[i];
        MiracleInfo miracleinfo = new MiracleInfo(int.Parse(mi["mid"].ToString()), int.Parse(mi["lv"].ToString()));
        // A repeated mid keeps the level of its first occurrence.
        if (!dicOwnedMiracles.ContainsKey(miracleinfo.Mid))
        {
          dicOwnedMiracles.Add(miracleinfo.Mid, miracleinfo);
        }
      }
    }

    if (jd.Keys.Contains("summon_list"))
    {
      JsonData _summonList = jd["summon_list"];
      for (int i = 0; i < _summonList.Count; i++)
      {
        // Ids are appended to the existing list without the repeat check that UpdateSummonList
        // applies.
        summonList.Add(int.Parse(_summonList[i].ToString()));
      }
    }
  }

  public JsonData ToJsonData()
  {
    StringBuilder sb = new StringBuilder();
    JsonWriter writer = new JsonWriter(sb);

    writer.WriteObjectStart();

    writer.WritePropertyName("owned");
    //已拥有的神迹主动技
    writer.WriteArrayStart();
    foreach (KeyValuePair<int, MiracleInfo> kvp in dicOwnedMiracles)
    {
      writer.WriteObjectStart();
      writer.WritePropertyName("mid");
      writer.Write(kvp.Value.Mid);
      writer.WritePropertyName("lv");
      writer.Write(kvp.Value.Lv);
      writer.WriteObjectEnd();
    }
    writer.WriteArrayEnd();

    writer.WritePropertyName("summon_list");
    writer.WriteArrayStart();
    foreach (int mid in summonList)
    {
      writer.Write(mid);
    }
    writer.WriteArrayEnd();

    writer.WriteObjectEnd();

    return JsonMapper.ToObject(sb.ToString());
  }
}
