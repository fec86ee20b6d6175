/// <summary>
/// Use of an aux skill (AuxSkill "Type" of data/skill_list); only cast from the number.
/// </summary>
public enum SkillUseType
{
}
