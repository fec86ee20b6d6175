/// <summary>
/// Aux skill buttons; the value is the skill id (the button's name), as in Skill.
/// </summary>
public enum SkillId_Aux
{
    YXSJ = 4001,
    MLFT = 4002,
    XDLL = 4003,
    XYZS = 4004,
    JBSB = 4005,
    YXWD = 4006,
}
