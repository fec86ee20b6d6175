/*
 * Holds one guard's counters as public fields, while cast id lists are kept separately per type in
 * GuardCastIds.
 */
using System.Collections.Generic;

public class GuardInfo
{
  #region 血灵
  public int Gid;
  public int Lv;
  public int GuardDebrisCount;
  public int TranscriptLv;
  public int DuplicateSurplusNumber;
  public int BuyChallengeCount;

  public GuardInfo()
  {

  }

  /// <summary>
  /// Starting state for a newly added guard: level 1, transcript level 1 and a
  /// DuplicateSurplusNumber of 3.
  /// </summary>
  public GuardInfo(int gid)
  {
    this.Gid = gid;
    this.Lv = 1;
    this.GuardDebrisCount = 0;
    this.TranscriptLv = 1;
    this.DuplicateSurplusNumber = 3;
    this.BuyChallengeCount = 0;
  }

  #endregion
}

public class GuardCastIds
{
  public int Type { get; set; }
  public List<int> CastIds = new List<int>();

  public GuardCastIds()
  {

  }
}
