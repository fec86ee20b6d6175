/*
 * Holds one round's data: id, monster count, first group count, current PointType and the monster
 * price and blood totals, which use BigIntegerLibrary's BigInteger so they are not bounded by int
 * range. Properties store values as given, unchecked.
 */
using BigIntegerLibrary;
public class RoundData
{
    private int id;
    /// <summary>
    /// 编号
    /// </summary>
    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    private int monsterCount;
    /// <summary>
    /// 总的怪物数量
    /// </summary>
    public int MonsterCount
    {
        get { return monsterCount; }
        set { monsterCount = value; }
    }

    /// <summary>
    /// Both total fields start at zero explicitly rather than relying on the BigInteger type's
    /// default.
    /// </summary>
    private BigInteger monsterPrice = 0;

    public BigInteger MonsterTotalPrice
    {
        get { return monsterPrice; }
        set { monsterPrice = value; }
    }

    private BigInteger monsterBlood = 0;

    public BigInteger MonsterTotalBlood
    {
        get { return monsterBlood; }
        set { monsterBlood = value; }
    }
    /// <summary>
    /// 第一组数量
    /// </summary>
    private int firstGroupCount;

    public int FirstGroupCount
    {
        get { return firstGroupCount; }
        set { firstGroupCount = value; }
    }

    /// <summary>
    /// 目前这个回合类型
    /// </summary>
    PointType nowPointType;

    public PointType NowPointType
    {
        get { return nowPointType; }
        set { nowPointType = value; }
    }

}
