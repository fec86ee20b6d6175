using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// The role's skills: read from "skill" of the init reply, sent back as "skill" of update every 3 s.
/// </summary>
public class SkillDataTable
{
    private Dictionary<int, SkillInfo> dictSkill = new Dictionary<int, SkillInfo>();

    /// <summary>
    /// The skill, null when the role has none.
    /// </summary>
    public SkillInfo GetSkillInfo(int skillId)
    {
        SkillInfo info;
        if (dictSkill.TryGetValue(skillId, out info))
        {
            return info;
        }
        return null;
    }

    /// <summary>
    /// Unlocks a skill: adds it at level 0 when missing.
    /// </summary>
    public void Add(int skillId)
    {
        if (!dictSkill.ContainsKey(skillId))
        {
            SkillInfo info = new SkillInfo();
            info.Sid = skillId;
            dictSkill.Add(skillId, info);
        }
    }

    public void SetSkillLv(int skillId, int lv)
    {
        Add(skillId);
        dictSkill[skillId].Lv = lv;
    }

    /// <summary>
    /// [{"sid":2001,"lv":1,"remain_cd_time":0}, ...]
    /// </summary>
    public void Init(JsonData jd)
    {
        if (jd == null || !jd.IsArray)
        {
            return;
        }
        JsonData jdcur = null;
        for (int i = 0; i < jd.Count; i++)
        {
            jdcur = jd[i];
            if (jdcur == null || !jdcur.Keys.Contains("sid"))
            {
                continue;
            }
            SkillInfo info = new SkillInfo();
            info.Sid = int.Parse(jdcur["sid"].ToString());
            if (jdcur.Keys.Contains("lv"))
            {
                info.Lv = int.Parse(jdcur["lv"].ToString());
            }
            if (jdcur.Keys.Contains("remain_cd_time"))
            {
                info.RemainCDTime = int.Parse(jdcur["remain_cd_time"].ToString());
            }
            dictSkill[info.Sid] = info;
        }
    }

    /// <summary>
    /// Sends id and level only: the server works out the remaining CD from use_skill.
    /// </summary>
    public JsonData ToJsonData()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteArrayStart();
        foreach (KeyValuePair<int, SkillInfo> kvp in dictSkill)
        {
            writer.WriteObjectStart();
            writer.WritePropertyName("sid");
            writer.Write(kvp.Value.Sid);
            writer.WritePropertyName("lv");
            writer.Write(kvp.Value.Lv);
            writer.WriteObjectEnd();
        }
        writer.WriteArrayEnd();

        return JsonMapper.ToObject(sb.ToString());
    }
}
