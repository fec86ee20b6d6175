/// <summary>
/// State of an aux skill: unused, working, cooling down.
/// </summary>
public enum SkillState
{
    Skill_Unuse,
    Skill_Using,
    Skill_Cding,
}
