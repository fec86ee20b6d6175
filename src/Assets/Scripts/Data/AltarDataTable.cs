/*
 * Keeps the player's altar records in a dictionary keyed by altar type, loads them from a LitJson
 * array in Init and writes them back under the same field names with ToJsonData. Getters index the
 * dictionary directly and throw KeyNotFoundException for an absent type, while setters ignore an
 * absent type without error, so callers check IsUnlock or call AddAltar first. Plunder counts live
 * only on the type 1 entry. Energy, experience and the energy cap are BigInteger values and travel
 * through JSON as decimal strings.
 */
using BigIntegerLibrary;
using LitJson;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
/// <summary>
/// Altar Data Table
/// </summary>
public class AltarDataTable
{
  /// <summary>
  /// Keyed by AltarInfo.Type; Init, AddAltar and RestAltar all keep the key and the record's Type
  /// equal.
  /// </summary>
  private Dictionary<int, AltarInfo> dicaltar = new Dictionary<int, AltarInfo>();

  /// <summary>
  /// Hands out the live dictionary, not a copy, so changes made through it change the table. Init
  /// swaps in a new dictionary, so a reference taken before Init still points at the discarded one.
  /// </summary>
  public Dictionary<int, AltarInfo> Dicaltar
  {
    get { return dicaltar; }
  }

  /// <summary>
  /// Creates an altar at level 1 with zero energy and experience, 5 plunder attempts and a 20000
  /// energy cap. If the type already exists, the new record is dropped and the stored one is left
  /// unchanged.
  /// </summary>
  public void AddAltar(int type)
  {
    AltarInfo temp = new AltarInfo();
    temp.Lv = 1;
    temp.Altarattack = 0;
    temp.Energy = BigInteger.Parse("0");
    temp.Experience = BigInteger.Parse("0");
    temp.Minuteoutput = 0;
    temp.Type = type;
    temp.PlunderCount = 5;
    temp.RestPlunderCount = 5;
    temp.MaxEnergyPoint = BigInteger.Parse("20000");
    temp.BuyMaxEnergyPointCount = 0;
    if (!dicaltar.ContainsKey(type))
      dicaltar.Add(type, temp);
  }

  /// <summary>
  /// Restaltar
  /// </summary>
  /// <param name="type"></param>
  public void RestAltar(int type)
  {
    // Writes the same starting values as AddAltar onto the existing record in place. An unknown
    // type is ignored rather than created.
    if (dicaltar.ContainsKey(type))
    {
      dicaltar[type].Lv = 1;
      dicaltar[type].Altarattack = 0;
      dicaltar[type].Energy = BigInteger.Parse("0");
      dicaltar[type].Experience = BigInteger.Parse("0");
      dicaltar[type].Minuteoutput = 0;
      dicaltar[type].Type = type;
      dicaltar[type].PlunderCount = 5;
      dicaltar[type].RestPlunderCount = 5;
      dicaltar[type].MaxEnergyPoint = BigInteger.Parse("20000");
      dicaltar[type].BuyMaxEnergyPointCount = 0;
    }
  }
  /// <summary>
  /// Determines whether the specified type is unlock.
  /// </summary>
  /// <returns>
  ///   <c>true</c> if the specified type is unlock; otherwise, <c>false</c>.
  /// </returns>
  /// <param name='type'>
  /// Type.
  /// </param>
  public bool IsUnlock(int type)
  {
    // An altar counts as unlocked exactly when it has an entry, whether it came from AddAltar or
    // from Init.
    if (dicaltar.ContainsKey(type))
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Gets the altar lv.
  /// </summary>
  /// <returns>
  /// The altar lv.
  /// </returns>
  /// <param name='type'>
  /// Type.
  /// </param>
  public int GetAltarLv(int type)
  {
    // Throws KeyNotFoundException when the type has no entry, as do the other getters that index
    // by type.
    return dicaltar[type].Lv;
  }

  /// <summary>
  /// Sets the altar lv.
  /// </summary>
  /// <param name='type'>
  /// Type.
  /// </param>
  /// <param name='lv'>
  /// Lv.
  /// </param>
  public void SetAltarLv(int type, int lv)
  {
    if (dicaltar.ContainsKey(type))
    {
      dicaltar[type].Lv = lv;
    }
  }

  /// <summary>
  /// Gets the experience.
  /// </summary>
  /// <returns>
  /// The experience.
  /// </returns>
  /// <param name='type'>
  /// Type.
  /// </param>
  public BigInteger GetExperience(int type)
  {
    // A negative experience is clamped to zero and written back, so this getter can change the
    // stored value.
    if (dicaltar[type].Experience < 0)
    {
      dicaltar[type].Experience = 0;
    }
    return dicaltar[type].Experience;
  }

  /// <summary>
  /// Sets the experience.
  /// </summary>
  /// <param name='type'>
  /// Type.
  /// </param>
  /// <param name='exp'>
  /// Exp.
  /// </param>
  public void SetExperience(int type, BigInteger exp)
  {
    if (dicaltar.ContainsKey(type))
    {
      // Adds exp to the stored total instead of replacing it. A negative amount subtracts, and a
      // total that drops below zero is reset by the next GetExperience call.
      dicaltar[type].Experience += exp;
    }
  }

  /// <summary>
  /// Gets the energy point.
  /// </summary>
  /// <returns>
  /// The energy point.
  /// </returns>
  /// <param name='type'>
  /// Type.
  /// </param>
  public BigInteger GetEnergyPoint(int type)
  {
    return dicaltar[type].Energy;
  }

  /// <summary>
  /// Sets the energy point.
  /// </summary>
  /// <param name='type'>
  /// Type.
  /// </param>
  /// <param name='energy'>
  /// Energy.
  /// </param>
  public void SetEnergyPoint(int type, BigInteger energy)
  {
    if (dicaltar.ContainsKey(type))
    {
      BigInteger currentEnergy=dicaltar[type].Energy;
      BigInteger maxEnergy=dicaltar[type].MaxEnergyPoint;
      // Energy is added only while it is below the cap, and then the result is clamped to the cap.
      // Example: 19000 stored, cap 20000, add 5000 gives 24000, which is clamped to 20000. With
      // 20000 already stored, the call adds nothing, not even a negative amount.
      if(currentEnergy<maxEnergy){
        dicaltar[type].Energy += energy;
      }
      if(dicaltar[type].Energy>maxEnergy){
        //能量不能超过最大值
        dicaltar[type].Energy=maxEnergy;
      }
      
    }
  }
  /// <summary>
  /// Gathers the energy point.
  /// </summary>
  /// <param name='type'>
  /// Type.
  /// </param>
  /// <param name='ener'>
  /// Ener.
  /// </param>
  public void GatherEnergyPoint(int type, BigInteger ener)
  {
    if (dicaltar.ContainsKey(type))
    {
      // Overwrites the stored energy with no cap check, unlike SetEnergyPoint.
      dicaltar[type].Energy = ener;
    }
  }

  public int GetPlunderCount()
  {
    // Plunder counts are read and written only on the type 1 altar, and this throws if that altar
    // has not been added.
    return dicaltar[1].PlunderCount;
  }

  public void SetPlunderCount(int plundercount)
  {
    if (dicaltar.ContainsKey(1))
    {
      dicaltar[1].PlunderCount = plundercount;
    }
  }

  public int GetRestPlunderCount()
  {
    return dicaltar[1].RestPlunderCount;
  }

  public void SetRestPlunderCount(int restplundercount)
  {
    // Ignored until the type 1 altar exists.
    if (dicaltar.ContainsKey(1))
    {
      dicaltar[1].RestPlunderCount = restplundercount;
    }
  }

  public int GetAltarAttack(int type)
  {
    return dicaltar[type].Altarattack;
  }
  public void SetAltarAttack(int type, int altarattack)
  {
    if (dicaltar.ContainsKey(type))
    {
      dicaltar[type].Altarattack = altarattack;
    }
  }

  public int GetMinuteOutput(int type)
  {
    return dicaltar[type].Minuteoutput;
  }
  public void SetMinuteOutput(int type, int minuteoutput)
  {
    if (dicaltar.ContainsKey(type))
    {
      dicaltar[type].Minuteoutput = minuteoutput;
    }
  }

  public BigInteger GetMaxEnergyPoint(int type)
  {
    return dicaltar[type].MaxEnergyPoint;
  }
  public void SetMaxEnergyPoint(int type, BigInteger maxenergypoint)
  {
    if (dicaltar.ContainsKey(type))
    {
      dicaltar[type].MaxEnergyPoint = maxenergypoint;
    }
  }

  public int GetBuyMaxEnergyPointCount(int type)
  {
    return dicaltar[type].BuyMaxEnergyPointCount;
  }
  public void SetBuyMaxEnergyPointCount(int type, int buycount)
  {
    if (dicaltar.ContainsKey(type))
    {
      dicaltar[type].BuyMaxEnergyPointCount = buycount;
    }
  }

  public void Init(JsonData jds)
  {
    // An empty or non-array payload leaves the current table untouched. Otherwise the table is
    // rebuilt from scratch.
    if (jds.Count <= 0)
      return;

    if (!jds.IsArray)
      return;

    JsonData jd = null;
    // A fresh dictionary drops every altar that is not present in the JSON.
    dicaltar = new Dictionary<int, AltarInfo>();

    for (int index = 0; index < jds.Count; index++)
    {
      jd = jds[index];

      // Fields missing from an element keep their C# defaults, so an element without a type is
      // stored under key 0.
      AltarInfo temp = new AltarInfo();
      if (jd.Keys.Contains("id"))
      {
        temp.Id = int.Parse(jd["id"].ToString());
      }
      if (jd.Keys.Contains("uid"))
      {
        temp.Uid = jd["uid"].ToString();
      }
      if (jd.Keys.Contains("type"))
      {
        temp.Type = int.Parse(jd["type"].ToString());
      }
      if (jd.Keys.Contains("altar_lv"))
      {
        temp.Lv = int.Parse(jd["altar_lv"].ToString());
      }
      if (jd.Keys.Contains("experience"))
      {
        // The text is turned into bytes with the platform default encoding and read back as UTF-8
        // before parsing.
        temp.Experience = BigInteger.Parse(Encoding.UTF8.GetString(Encoding.Default.GetBytes(jd["experience"].ToString())));
      }
      if (jd.Keys.Contains("energy_point"))
      {
        temp.Energy = BigInteger.Parse(Encoding.UTF8.GetString(Encoding.Default.GetBytes(jd["energy_point"].ToString())));
      }
      if (jd.Keys.Contains("plunder_count"))
      {
        temp.PlunderCount = int.Parse(jd["plunder_count"].ToString());
      }
      if (jd.Keys.Contains("rest_plunder_count"))
      {
        temp.RestPlunderCount = int.Parse(Encoding.UTF8.GetString(Encoding.Default.GetBytes(jd["rest_plunder_count"].ToString())));
      }
      if (jd.Keys.Contains("altar_attack"))
      {
        temp.Altarattack = int.Parse(jd["altar_attack"].ToString());
      }
      if (jd.Keys.Contains("minute_outputs"))
      {
        temp.Minuteoutput = int.Parse(jd["minute_outputs"].ToString());
      }
      if (jd.Keys.Contains("max_energy_point"))
      {
        temp.MaxEnergyPoint = BigInteger.Parse(Encoding.UTF8.GetString(Encoding.Default.GetBytes(jd["max_energy_point"].ToString())));
      }
      if (jd.Keys.Contains("buy_max_energy_point_count"))
      {
        temp.BuyMaxEnergyPointCount = int.Parse(jd["buy_max_energy_point_count"].ToString());
      }

      // Dictionary.Add throws ArgumentException when two elements share a type. The load then
      // stops, with the entries read so far already in the new table.
      dicaltar.Add(temp.Type, temp);

      // Logs the running count once per element.
      Debug.Log(dicaltar.Count);
    }
  }

  public JsonData ToJsonData()
  {
    // Builds the JSON text with a writer and parses it back, so callers get a JsonData tree.
    StringBuilder sb = new StringBuilder();
    JsonWriter writer = new JsonWriter(sb);

    writer.WriteArrayStart();

    foreach (KeyValuePair<int, AltarInfo> kvp in dicaltar)
    {
      writer.WriteObjectStart();
      writer.WritePropertyName("type");
      writer.Write(kvp.Value.Type);
      writer.WritePropertyName("altar_lv");
      writer.Write(kvp.Value.Lv);
      writer.WritePropertyName("experience");
      // BigInteger values are written as strings, which Init parses back with BigInteger.Parse.
      writer.Write(kvp.Value.Experience.ToString());
      writer.WritePropertyName("energy_point");
      writer.Write(kvp.Value.Energy.ToString());
      writer.WritePropertyName("plunder_count");
      writer.Write(kvp.Value.PlunderCount);
      writer.WritePropertyName("rest_plunder_count");
      writer.Write(kvp.Value.RestPlunderCount);
      writer.WritePropertyName("altar_attack");
      writer.Write(kvp.Value.Altarattack);
      writer.WritePropertyName("minute_outputs");
      writer.Write(kvp.Value.Minuteoutput);
      writer.WritePropertyName("max_energy_point");
      writer.Write(kvp.Value.MaxEnergyPoint.ToString());
      writer.WritePropertyName("buy_max_energy_point_count");
      // Written as a string while the other counts are numbers. Init still reads it, because it
      // parses the ToString text of the value.
      writer.Write(kvp.Value.BuyMaxEnergyPointCount.ToString());
      writer.WriteObjectEnd();
    }
    writer.WriteArrayEnd();

    return JsonMapper.ToObject(sb.ToString());
  }

}
