/// <summary>
/// Kind of skill ("SkillType" of data/skill_list).
/// </summary>
public enum SkillType
{
    Intiative = 0,
    Aux = 1,
}
