/// <summary>
/// Boss名字数据类
/// </summary>
public class BossNameData
{
    /// <summary>
    /// Plain data holder. Id stays 0 and the strings stay null until a loader assigns them.
    /// </summary>
    public BossNameData()
    {

    }

    /// <summary>
    /// ID
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// 名字贴图
    /// </summary>
    public string Boss { get; set; }

    /// <summary>
    /// BOSS名字
    /// </summary>
    public string BossName { get; set; }

}

/// <summary>
/// Boss类型名字数据类
/// </summary>
public class BossTypeName
{
    /// <summary>
    /// Same pattern as BossNameData, keyed by boss type rather than by boss.
    /// </summary>
    public BossTypeName()
    {

    }

    /// <summary>
    /// 类型ID
    /// </summary>
    public int TypeId { get; set; }

    /// <summary>
    /// 图标名字贴图
    /// </summary>
    public string IconName { get; set; }

    /// <summary>
    /// 图标名字
    /// </summary>
    public string TypeName { get; set; }

}
