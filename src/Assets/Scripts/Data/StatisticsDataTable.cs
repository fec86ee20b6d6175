/*
 * Keeps the role's running statistics. Gameplay code changes them through the Set methods, Init
 * lays the server's saved values over them, and ToJsonData writes them all back under the same
 * keys. Only keys that are present and non-null in a reply replace a value.
 */
using System.Text;
using LitJson;
using BigIntegerLibrary;

/// <summary>
/// Statistics: read from "statistics" of the init reply, sent back as "statistics" of update every 3 s.
/// </summary>
public class StatisticsDataTable
{
    /// <summary>
    /// Sets TotalGold to zero at the start; the int counters already start at 0.
    /// </summary>
    public StatisticsDataTable()
    {
        TotalGold = 0;
    }

    /// <summary>
    /// Highest round passed.
    /// </summary>
    public int PassRoundId { get; set; }
    public int KillMonsterCount { get; set; }
    public int BossCount { get; set; }
    /// <summary>
    /// Chest monsters killed.
    /// </summary>
    public int KillChestsMCount { get; set; }
    /// <summary>
    /// Gold earned in all.
    /// </summary>
    public BigInteger TotalGold { get; set; }
    /// <summary>
    /// Equipment levels bought.
    /// </summary>
    public int UpgradeEquipCount { get; set; }
    public int TapCount { get; set; }
    public int MaxPerSecondTap { get; set; }

    /// <summary>
    /// Keeps the highest value seen: with PassRoundId 7, SetPassRoundId(5) leaves 7 and
    /// SetPassRoundId(9) makes it 9, so an older round never lowers it.
    /// </summary>
    public void SetPassRoundId(int roundId)
    {
        if (roundId > PassRoundId)
        {
            PassRoundId = roundId;
        }
    }

    /// <summary>
    /// Each call adds one; only Init replaces the count.
    /// </summary>
    public void SetKillMonsterCount()
    {
        KillMonsterCount++;
    }

    public void SetKillBossCount()
    {
        BossCount++;
    }

    public void SetKillChestsMCount()
    {
        KillChestsMCount++;
    }

    /// <summary>
    /// Adds to the total rather than replacing it: a total of 100 and gold of 50 give 150.
    /// </summary>
    public void SetTotalGold(BigInteger gold)
    {
        TotalGold += gold;
    }

    /// <summary>
    /// Adds count as given, so several levels bought at once are all counted.
    /// </summary>
    public void SetUpgradeEquipCount(int count)
    {
        UpgradeEquipCount += count;
    }

    /// <summary>
    /// Null or a non-object leaves every statistic as it is. An int that int.Parse rejects throws
    /// partway, after the earlier keys are set.
    /// </summary>
    public void Init(JsonData jd)
    {
        if (jd == null || !jd.IsObject)
        {
            return;
        }
        PassRoundId = readInt(jd, "pass_round_id", PassRoundId);
        KillMonsterCount = readInt(jd, "kill_monster_count", KillMonsterCount);
        BossCount = readInt(jd, "boss_count", BossCount);
        KillChestsMCount = readInt(jd, "kill_chests_m_count", KillChestsMCount);
        if (jd.Keys.Contains("total_gold") && jd["total_gold"] != null)
        {
            TotalGold = BigInteger.Parse(jd["total_gold"].ToString());
        }
        UpgradeEquipCount = readInt(jd, "upgrade_equip_count", UpgradeEquipCount);
        TapCount = readInt(jd, "tap_count", TapCount);
        MaxPerSecondTap = readInt(jd, "max_per_second_tap", MaxPerSecondTap);
    }

    public JsonData ToJsonData()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();
        writer.WritePropertyName("pass_round_id");
        writer.Write(PassRoundId);
        writer.WritePropertyName("kill_monster_count");
        writer.Write(KillMonsterCount);
        writer.WritePropertyName("boss_count");
        writer.Write(BossCount);
        writer.WritePropertyName("kill_chests_m_count");
        writer.Write(KillChestsMCount);
        writer.WritePropertyName("total_gold");
        // Written as a string so values past the range of long keep every digit; Init parses it
        // back with BigInteger.Parse.
        writer.Write(TotalGold.ToString());
        writer.WritePropertyName("upgrade_equip_count");
        writer.Write(UpgradeEquipCount);
        writer.WritePropertyName("tap_count");
        writer.Write(TapCount);
        writer.WritePropertyName("max_per_second_tap");
        writer.Write(MaxPerSecondTap);
        writer.WriteObjectEnd();

        return JsonMapper.ToObject(sb.ToString());
    }

    private static int readInt(JsonData jd, string key, int value)
    {
        if (jd.Keys.Contains(key) && jd[key] != null)
        {
            return int.Parse(jd[key].ToString());
        }
        return value;
    }
}
