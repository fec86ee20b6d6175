/*
 * Holds three values read from one JSON object. Each key is optional, and a missing key leaves its
 * property at the previous value, which is zero on a new instance.
 */
using LitJson;

public class GuardTranscriptDataTable
{
  public int Power { get; set; }

  public float RemainTime { get; set; }

  public int BuyPowerCount { get; set; }


  public GuardTranscriptDataTable()
  {

  }

  public void Init(JsonData jd)
  {
    if (jd.Keys.Contains("power"))
    {
      Power = int.Parse(jd["power"].ToString());
    }
    if (jd.Keys.Contains("remain_time"))
    {
      RemainTime = float.Parse(jd["remain_time"].ToString());
    }
    if (jd.Keys.Contains("buy_power_count"))
    {
      BuyPowerCount = int.Parse(jd["buy_power_count"].ToString());
    }
  }
}
