/*
 * Holds the role's saved values and moves them between the server's JSON and typed properties.
 * Init copies each known key present in a reply onto its property, and ToJsonData writes every
 * property back under the same key. A missing or null key leaves its property as it was, so Init
 * can lay a partial object over earlier values. Ints go through int.Parse and the three big
 * numbers through BigInteger.Parse; the big numbers are written as JSON strings so their digits
 * are kept even beyond the range of int or long.
 */
using System.Text;
using LitJson;
using BigIntegerLibrary;

/// <summary>
/// The role: read from "role" of the init reply, sent back as "role" of update every 3 s.
/// </summary>
public class RoleDataTable
{
    /// <summary>
    /// Gives UID, NickName and the three big numbers explicit starting values, empty and zero,
    /// before any Init; every other property keeps its default of 0.
    /// </summary>
    public RoleDataTable()
    {
        UID = string.Empty;
        NickName = string.Empty;
        Gold = 0;
        Atk = 0;
        MaxAtk = 0;
    }

    public int ID { get; set; }
    public string UID { get; set; }
    public string NickName { get; set; }

    /// <summary>
    /// Current round.
    /// </summary>
    public int RoundId { get; set; }
    /// <summary>
    /// Highest round reached.
    /// </summary>
    public int MaxRound { get; set; }

    public BigInteger Gold { get; set; }
    public BigInteger Atk { get; set; }
    public BigInteger MaxAtk { get; set; }
    public int Diamond { get; set; }
    public int PowerCrystal { get; set; }

    /// <summary>
    /// Debris of thunder, earth, flame, life and ice, and omnipotent debris.
    /// </summary>
    public int DebrisThunder { get; set; }
    public int DebrisEarth { get; set; }
    public int DebrisFlame { get; set; }
    public int DebrisLife { get; set; }
    public int DebrisIce { get; set; }
    public int Omnipotent_Debris { get; set; }

    /// <summary>
    /// Reincarnations done, and left today.
    /// </summary>
    public int Reincarn { get; set; }
    public int DayReincarnCount { get; set; }

    /// <summary>
    /// Items: reset skill CD, instant kill, longer boss fight.
    /// </summary>
    public int ResetSkillCount { get; set; }
    public int SecKillCount { get; set; }
    public int FightBossLengthenTimeCount { get; set; }

    public float MonthCardOverTime { get; set; }
    public int CurrentMaidId { get; set; }
    public int FreeChatTimes { get; set; }

    /// <summary>
    /// The boss last lost to.
    /// </summary>
    public int BossId { get; set; }
    public int BossTypeId { get; set; }

    /// <summary>
    /// Game state (HookModule.CurrentGameState) and the offline hook.
    /// </summary>
    public int GameState { get; set; }
    public int StartHookId { get; set; }
    public int HookRemainTime { get; set; }
    public int HookConsumeTime { get; set; }
    public int HookArriveID { get; set; }
    public int CurrentHookId { get; set; }

    /// <summary>
    /// Does nothing for null or a non-object such as an array, so every property keeps its value.
    /// Each key is read on its own: a reply {"diamond":5} sets Diamond to 5 and leaves the rest
    /// untouched. A value int.Parse cannot read, such as "1.5" or a number beyond int range,
    /// throws, and properties assigned above that line keep their new values.
    /// </summary>
    public void Init(JsonData jd)
    {
        if (jd == null || !jd.IsObject)
        {
            return;
        }
        ID = readInt(jd, "id", ID);
        UID = readString(jd, "uid", UID);
        NickName = readString(jd, "nick_name", NickName);
        RoundId = readInt(jd, "round_id", RoundId);
        MaxRound = readInt(jd, "max_round", MaxRound);
        Gold = readBigInteger(jd, "gold", Gold);
        Atk = readBigInteger(jd, "atk", Atk);
        MaxAtk = readBigInteger(jd, "max_atk", MaxAtk);
        Diamond = readInt(jd, "diamond", Diamond);
        PowerCrystal = readInt(jd, "power_crystal", PowerCrystal);
        DebrisThunder = readInt(jd, "debris_thunder", DebrisThunder);
        DebrisEarth = readInt(jd, "debris_earth", DebrisEarth);
        DebrisFlame = readInt(jd, "debris_flame", DebrisFlame);
        DebrisLife = readInt(jd, "debris_life", DebrisLife);
        DebrisIce = readInt(jd, "debris_ice", DebrisIce);
        Omnipotent_Debris = readInt(jd, "omnipotent_debris", Omnipotent_Debris);
        Reincarn = readInt(jd, "reincarn", Reincarn);
        DayReincarnCount = readInt(jd, "day_reincarn_count", DayReincarnCount);
        ResetSkillCount = readInt(jd, "reset_skill_count", ResetSkillCount);
        SecKillCount = readInt(jd, "sec_kill_count", SecKillCount);
        FightBossLengthenTimeCount = readInt(jd, "fight_boss_lengthen_time_count", FightBossLengthenTimeCount);
        // The only float property, read here with float.Parse under the same rule as the helpers:
        // a missing or null key keeps the earlier value.
        if (jd.Keys.Contains("month_card_over_time") && jd["month_card_over_time"] != null)
        {
            MonthCardOverTime = float.Parse(jd["month_card_over_time"].ToString());
        }
        CurrentMaidId = readInt(jd, "current_maid_id", CurrentMaidId);
        FreeChatTimes = readInt(jd, "free_chat_times", FreeChatTimes);
        BossId = readInt(jd, "boss_id", BossId);
        BossTypeId = readInt(jd, "boss_type_id", BossTypeId);
        GameState = readInt(jd, "game_state", GameState);
        StartHookId = readInt(jd, "start_hook_id", StartHookId);
        HookRemainTime = readInt(jd, "hook_remain_time", HookRemainTime);
        HookConsumeTime = readInt(jd, "hook_consume_time", HookConsumeTime);
        HookArriveID = readInt(jd, "hook_arrive_id", HookArriveID);
        CurrentHookId = readInt(jd, "current_hook_id", CurrentHookId);
    }

    /// <summary>
    /// Writes every property, even unchanged ones, into JSON text with the same keys Init reads,
    /// then parses that text back into a JsonData object for the caller. Gold, Atk and MaxAtk go
    /// out as strings: a gold of 12345678901234567890, past the range of long, is written as
    /// "12345678901234567890", and readBigInteger parses that text back.
    /// </summary>
    public JsonData ToJsonData()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();
        writeInt(writer, "id", ID);
        writeString(writer, "uid", UID);
        writeString(writer, "nick_name", NickName);
        writeInt(writer, "round_id", RoundId);
        writeInt(writer, "max_round", MaxRound);
        writeString(writer, "gold", Gold.ToString());
        writeString(writer, "atk", Atk.ToString());
        writeString(writer, "max_atk", MaxAtk.ToString());
        writeInt(writer, "diamond", Diamond);
        writeInt(writer, "power_crystal", PowerCrystal);
        writeInt(writer, "debris_thunder", DebrisThunder);
        writeInt(writer, "debris_earth", DebrisEarth);
        writeInt(writer, "debris_flame", DebrisFlame);
        writeInt(writer, "debris_life", DebrisLife);
        writeInt(writer, "debris_ice", DebrisIce);
        writeInt(writer, "omnipotent_debris", Omnipotent_Debris);
        writeInt(writer, "reincarn", Reincarn);
        writeInt(writer, "day_reincarn_count", DayReincarnCount);
        writeInt(writer, "reset_skill_count", ResetSkillCount);
        writeInt(writer, "sec_kill_count", SecKillCount);
        writeInt(writer, "fight_boss_lengthen_time_count", FightBossLengthenTimeCount);
        // Written without a helper because writeInt takes only an int; the float goes to the
        // writer as a JSON number.
        writer.WritePropertyName("month_card_over_time");
        writer.Write(MonthCardOverTime);
        writeInt(writer, "current_maid_id", CurrentMaidId);
        writeInt(writer, "free_chat_times", FreeChatTimes);
        writeInt(writer, "boss_id", BossId);
        writeInt(writer, "boss_type_id", BossTypeId);
        writeInt(writer, "game_state", GameState);
        writeInt(writer, "start_hook_id", StartHookId);
        writeInt(writer, "hook_remain_time", HookRemainTime);
        writeInt(writer, "hook_consume_time", HookConsumeTime);
        writeInt(writer, "hook_arrive_id", HookArriveID);
        writeInt(writer, "current_hook_id", CurrentHookId);
        writer.WriteObjectEnd();

        return JsonMapper.ToObject(sb.ToString());
    }

    /// <summary>
    /// The read helpers share one pattern: the key must exist and hold a non-null value, or else
    /// the passed current value comes back, so a missing key never resets a property. The value's
    /// text is parsed, so a JSON number 7 and a string "7" both give 7.
    /// </summary>
    private static int readInt(JsonData jd, string key, int value)
    {
        if (jd.Keys.Contains(key) && jd[key] != null)
        {
            return int.Parse(jd[key].ToString());
        }
        return value;
    }

    /// <summary>
    /// Returns the value's text, so a JSON number here comes back as its digits; for example, 42
    /// becomes "42".
    /// </summary>
    private static string readString(JsonData jd, string key, string value)
    {
        if (jd.Keys.Contains(key) && jd[key] != null)
        {
            return jd[key].ToString();
        }
        return value;
    }

    /// <summary>
    /// A big number as a JSON number or a digit string.
    /// </summary>
    private static BigInteger readBigInteger(JsonData jd, string key, BigInteger value)
    {
        if (jd.Keys.Contains(key) && jd[key] != null)
        {
            return BigInteger.Parse(jd[key].ToString());
        }
        return value;
    }

    /// <summary>
    /// Each write helper emits the property name and then its value, so it must be called between
    /// WriteObjectStart and WriteObjectEnd.
    /// </summary>
    private static void writeInt(JsonWriter writer, string key, int value)
    {
        writer.WritePropertyName(key);
        writer.Write(value);
    }

    private static void writeString(JsonWriter writer, string key, string value)
    {
        writer.WritePropertyName(key);
        writer.Write(value);
    }
}
