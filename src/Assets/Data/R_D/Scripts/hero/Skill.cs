/// <summary>
/// Aux skills; the value is the skill id (AuxSkill SkillId of data/skill_list), as in SkillId_Aux.
/// </summary>
public enum Skill
{
    YXSJ = 4001,
    MLFT = 4002,
    XDLL = 4003,
    XYZS = 4004,
    JBSB = 4005,
    YXWD = 4006,
}
