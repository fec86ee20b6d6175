/// <summary>
/// Boss掉落物品
/// </summary>
public class BossDropItem
{
    public int Id;

    /// <summary>
    /// 名字
    /// </summary>
    public string Name;

    /// <summary>
    /// 掉落概率
    /// </summary>
    public float Rate;
    /// <summary>
    /// 数量
    /// </summary>
    public int DropMin;
    /// <summary>
    /// Paired with DropMin as an inclusive-looking range. Nothing here enforces DropMin &lt;=
    /// DropMax.
    /// </summary>
    public int DropMax;
}

/// <summary>
/// 宝箱掉落物品
/// </summary>
public class ChestDropItem
{
    public int Id;

    /// <summary>
    /// 名字
    /// </summary>
    public string Name;

    /// <summary>
    /// 数量
    /// </summary>
    public int Num;

    /// <summary>
    /// 掉落数量范围
    /// </summary>
    public int Range_Min;
    /// <summary>
    /// Nothing here keeps Range_Min at or below Range_Max.
    /// </summary>
    public int Range_Max;
}
