/*
 * Holds one altar's state as private fields behind plain get/set properties with no validation.
 * AltarDataTable supplies every default and clamp, such as the energy cap check and the
 * negative-experience reset.
 */
using BigIntegerLibrary;
public class AltarInfo
{
  #region 血坛
  /// <summary>
  /// Id and Uid are filled only from JSON by AltarDataTable.Init; AddAltar leaves them unset.
  /// </summary>
  private int id;
  private string uid;
  private int type;
  private int lv;
  /// <summary>
  /// Experience, Energy and MaxEnergyPoint use the BigIntegerLibrary type and are saved to JSON as
  /// decimal strings.
  /// </summary>
  private BigInteger experience;
  private BigInteger energy;
  /// <summary>
  /// PlunderCount and RestPlunderCount are reached through AltarDataTable only on the type 1 altar.
  /// Other altars keep whatever AddAltar or Init gave them.
  /// </summary>
  private int plunderCount;
  private int restPlunderCount;
  private int altarattack;
  private int minuteoutput;
  private BigInteger maxenergypoint;
  private int buyMaxEnergyPointCount;

  public int Id
  {
    get
    {
      return id;
    }
    set
    {
      id = value;
    }
  }

  public string Uid
  {
    get
    {
      return uid;
    }
    set
    {
      uid = value;
    }
  }

  public int Type
  {
    get
    {
      return type;
    }
    set
    {
      type = value;
    }
  }

  public int Lv
  {
    get
    {
      return lv;
    }
    set
    {
      lv = value;
    }
  }

  public BigInteger Experience
  {
    get
    {
      return experience;
    }
    set
    {
      experience = value;
    }
  }

  public BigInteger Energy
  {
    get
    {
      return energy;
    }
    set
    {
      energy = value;
    }
  }

  public int PlunderCount
  {
    get
    {
      return plunderCount;
    }
    set
    {
      plunderCount = value;
    }
  }
  public int RestPlunderCount
  {
    get
    {
      return restPlunderCount;
    }
    set
    {
      restPlunderCount = value;
    }
  }
  public int Altarattack
  {
    get
    {
      return altarattack;
    }
    set
    {
      altarattack = value;
    }
  }

  public int Minuteoutput
  {
    get
    {
      return minuteoutput;
    }
    set
    {
      minuteoutput = value;
    }
  }

  public BigInteger MaxEnergyPoint
  {
    get
    {
      return maxenergypoint;
    }
    set
    {
      maxenergypoint = value;
    }
  }

  public int BuyMaxEnergyPointCount
  {
    get
    {
      return buyMaxEnergyPointCount;
    }
    set
    {
      buyMaxEnergyPointCount = value;
    }
  }
  #endregion
}
