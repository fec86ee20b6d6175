/// <summary>
/// 怪物被攻击动作
/// </summary>
public class MonsterRffectData
{
    /// <summary>
    /// ID
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// prefab路径
    /// </summary>
    public string Path { get; set; }

    /// <summary>
    /// 名字
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// 时间
    /// </summary>
    public float Time { get; set; }

    /// <summary>
    /// 类型
    /// </summary>
    public int Type { get; set; }
}
