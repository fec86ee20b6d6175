/*
 * Stores guard records keyed by gid and lists of cast ids keyed by type. Both are loaded from one
 * JSON object with guard_info and guard_cast_ids arrays and written back in that shape by
 * ToJsonData. Getters return a default for unknown gids (0, or 1 for transcript level), and most
 * setters ignore unknown gids. SetGuardDebrisCount instead creates a level 0 record, and AddGuard
 * creates a level 1 record or raises the level of an existing one. Transcript levels are capped by
 * MaxTranscriptLv, read from GuardModule through ModuleManager on each call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
public class GuardDataTable
{

  /// <summary>
  /// Init does not reset this dictionary; it resets only dictGuard.
  /// </summary>
  private Dictionary<int, GuardCastIds> dicGuardIds = new Dictionary<int, GuardCastIds>();
  private Dictionary<int, GuardInfo> dictGuard = new Dictionary<int, GuardInfo>();

  public Dictionary<int, GuardInfo> DictGuard
  {
    get { return dictGuard; }
  }

  public List<int> OwnedGuardIds
  {
    get
    {
      List<int> ownedGuards = new List<int>();
      foreach (KeyValuePair<int, GuardInfo> kvp in dictGuard)
      {
        // Records made by SetGuardDebrisCount start at level 0 and do not count as owned until
        // AddGuard raises them.
        if (kvp.Value != null && kvp.Value.Lv >= 1)
        {
          ownedGuards.Add(kvp.Key);
        }
      }
      return ownedGuards;
    }
  }

  public void AddGuard(int gid)
  {
    // Example: a guard holding only debris sits at level 0; the first AddGuard makes it level 1,
    // and the next makes it level 2.
    if (dictGuard.ContainsKey(gid))
    {
      dictGuard[gid].Lv++;
    }
    else
    {
      GuardInfo guard = new GuardInfo(gid);
      dictGuard.Add(gid, guard);
    }
  }

  public void SetGuardLv(int gid, int lv)
  {
    if (dictGuard.ContainsKey(gid))
    {
      dictGuard[gid].Lv = lv;
    }
  }

  public int GetGuardLv(int gid)
  {
    if (dictGuard.ContainsKey(gid))
    {
      return dictGuard[gid].Lv;
    }
    return 0;
  }

  public int GetGuardDebrisCount(int gid)
  {
    if (dictGuard.ContainsKey(gid))
    {
      return dictGuard[gid].GuardDebrisCount;
    }
    return 0;
  }


  public void SetGuardDebrisCount(int gid, int gdc)
  {
    if (dictGuard.ContainsKey(gid))
    {
      dictGuard[gid].GuardDebrisCount = gdc;
    }
    else
    {
      GuardInfo guard = new GuardInfo(gid);
      guard.Lv = 0;
      guard.GuardDebrisCount = gdc;
      dictGuard.Add(gid, guard);
    }
  }

  public int GetGuardTranscriptLv(int gid)
  {
    if (dictGuard.ContainsKey(gid))
    {
      // Clamps the returned value to the cap without storing it.
      if (dictGuard[gid].TranscriptLv > ModuleManager.Instance.GetModule<GuardModule>().GTData.MaxTranscriptLv)
      {
        return ModuleManager.Instance.GetModule<GuardModule>().GTData.MaxTranscriptLv;
      }
      else
      {
        return dictGuard[gid].TranscriptLv;
      }
    }
    // Unknown gids read as transcript level 1, the same starting value that GuardInfo(gid) uses.
    return 1;
  }

  public void SetGuardTranscriptLv(int gid, int gtl)
  {
    if (dictGuard.ContainsKey(gid))
    {
      dictGuard[gid].TranscriptLv = gtl;
      // The stored value is clamped to the cap in force when this runs.
      if (dictGuard[gid].TranscriptLv > ModuleManager.Instance.GetModule<GuardModule>().GTData.MaxTranscriptLv)
      {
        dictGuard[gid].TranscriptLv = ModuleManager.Instance.GetModule<GuardModule>().GTData.MaxTranscriptLv;
      }
    }
  }

  public int GetGuardDuplicateSurplusNumber(int gid)
  {
    if (dictGuard.ContainsKey(gid))
    {
      return dictGuard[gid].DuplicateSurplusNumber;
    }
    return 0;
  }

  public void SetGuardDuplicateSurplusNumber(int gid, int gdsn)
  {
    if (dictGuard.ContainsKey(gid))
    {
      dictGuard[gid].DuplicateSurplusNumber = gdsn;
    }
  }

  public int GetGuardBuyChallengeCount(int gid)
  {
    if (dictGuard.ContainsKey(gid))
    {
      return dictGuard[gid].BuyChallengeCount;
    }
    return 0;
  }

  public void SetGuardBuyChallengeCount(int gid, int gdsn)
  {
    if (dictGuard.ContainsKey(gid))
    {
      dictGuard[gid].BuyChallengeCount = gdsn;
    }
  }

  public void SetGuardCastIds(int type, List<int> lists)
  {
    if (dicGuardIds.ContainsKey(type))
    {
      // Stores the caller's list itself, so later changes to that list change the table.
      dicGuardIds[type].CastIds = lists;
    }
    else
    {
      GuardCastIds css = new GuardCastIds();
      css.Type = type;
      css.CastIds = lists;
      dicGuardIds.Add(type, css);
    }
  }

  public List<int> GetGuardCastIds(int type)
  {
    if (dicGuardIds.ContainsKey(type))
    {
      // Returns the stored list, so changes made by the caller change the table. The empty list
      // returned for an unknown type is new and is not stored.
      return dicGuardIds[type].CastIds;
    }
    return new List<int>();
  }

  //Json
  public void Init(JsonData jds)
  {
    if (jds == null)
      return;

    // Guard records are replaced wholesale, and records missing from the JSON are dropped.
    dictGuard = new Dictionary<int, GuardInfo>();

    JsonData jd = null;

    if (jds.Keys.Contains("guard_info"))
    {
      JsonData gis = jds["guard_info"];

      for (int i = 0; i < gis.Count; i++)
      {
        jd = gis[i];
        // The parameterless constructor leaves every field at 0, so absent keys give level 0 and
        // gid 0.
        GuardInfo guard = new GuardInfo();
        if (jd.Keys.Contains("gid"))
        {
          guard.Gid = int.Parse(jd["gid"].ToString());
        }
        if (jd.Keys.Contains("lv"))
        {
          guard.Lv = int.Parse(jd["lv"].ToString());
        }
        if (jd.Keys.Contains("guard_debris_count"))
        {
          guard.GuardDebrisCount = int.Parse(jd["guard_debris_count"].ToString());
        }
        if (jd.Keys.Contains("transcript_lv"))
        {
          guard.TranscriptLv = int.Parse(jd["transcript_lv"].ToString());
          // A transcript level of 0 from the JSON becomes 1, but a missing key leaves it at 0.
          if (guard.TranscriptLv == 0)
          {
            guard.TranscriptLv = 1;
          }
        }
        if (jd.Keys.Contains("duplicate_surplus_number"))
        {
          guard.DuplicateSurplusNumber = int.Parse(jd["duplicate_surplus_number"].ToString());
        }
        if (jd.Keys.Contains("buy_challenge_count"))
        {
          guard.BuyChallengeCount = int.Parse(jd["buy_challenge_count"].ToString());
        }

        // A repeated gid makes Add throw ArgumentException.
        dictGuard.Add(guard.Gid, guard);
      }
    }

    if (jds.Keys.Contains("guard_cast_ids"))
    {
      JsonData cis = jds["guard_cast_ids"];
      for (int j = 0; j < cis.Count; j++)
      {
        JsonData cid = cis[j];
        GuardCastIds castIds = new GuardCastIds();
        if (cid.Keys.Contains("type"))
        {
          castIds.Type = int.Parse(cid["type"].ToString());
        }
        if (cid.Keys.Contains("cast_ids"))
        {
          JsonData cidi = cid["cast_ids"];
          // A null cast_ids skips the whole element, so that type is not added.
          if (cidi == null)
          {
            continue;
          }
          for (int k = 0; k < cidi.Count; k++)
          {
            castIds.CastIds.Add(int.Parse(cidi[k].ToString()));
          }
        }
        // Add throws if the type is already present, including a type left over from an earlier
        // Init.
        dicGuardIds.Add(castIds.Type, castIds);
      }
    }

  }

  public JsonData ToJsonData()
  {

    StringBuilder sb = new StringBuilder();
    JsonWriter writer = new JsonWriter(sb);

    writer.WriteObjectStart();

    #region 血灵
    writer.WritePropertyName("guard_info");
    writer.WriteArrayStart();
    foreach (KeyValuePair<int, GuardInfo> kvp in dictGuard)
    {
      writer.WriteObjectStart();
      writer.WritePropertyName("gid");
      writer.Write(kvp.Value.Gid);
      writer.WritePropertyName("lv");
      writer.Write(kvp.Value.Lv);
      writer.WritePropertyName("guard_debris_count");
      writer.Write(kvp.Value.GuardDebrisCount);
      writer.WritePropertyName("transcript_lv");
      writer.Write(kvp.Value.TranscriptLv);
      writer.WritePropertyName("duplicate_surplus_number");
      writer.Write(kvp.Value.DuplicateSurplusNumber);
      writer.WritePropertyName("buy_challenge_count");
      writer.Write(kvp.Value.BuyChallengeCount);
      writer.WriteObjectEnd();
    }

    writer.WriteArrayEnd();
    writer.WritePropertyName("guard_cast_ids");
    writer.WriteArrayStart();
    foreach (KeyValuePair<int, GuardCastIds> kvp in dicGuardIds)
    {
      writer.WriteObjectStart();
      writer.WritePropertyName("type");
      writer.Write(kvp.Value.Type);
      writer.WritePropertyName("cast_ids");
      writer.WriteArrayStart();
      for (int i = 0; i < kvp.Value.CastIds.Count; i++)
      {
        writer.Write(kvp.Value.CastIds[i]);
      }

      writer.WriteArrayEnd();
      writer.WriteObjectEnd();
    }
    writer.WriteArrayEnd();
    #endregion

    writer.WriteObjectEnd();

    return JsonMapper.ToObject(sb.ToString());
  }
}
