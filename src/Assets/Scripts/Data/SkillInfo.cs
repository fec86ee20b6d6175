/// <summary>
/// A skill of the role: id, level, remaining CD in seconds.
/// </summary>
public class SkillInfo
{
    public int Sid { get; set; }
    public int Lv { get; set; }
    public int RemainCDTime { get; set; }
}
