/// <summary>
/// 怪物数据类（用来创建怪物的数据）
/// </summary>
public class MonsterData
{

    /// <summary>
    ///     类型ID
    /// </summary>
    int typeId;

    /// <summary>
    ///     唯一ID
    /// </summary>
    int id;

    /// <summary>
    ///     掉落价值
    /// </summary>
    BigIntegerLibrary.BigInteger dropPrice = 0;

    /// <summary>
    ///     当前血量
    /// </summary>
    BigIntegerLibrary.BigInteger currentBlood = 0;

    /// <summary>
    ///     最大血量
    /// </summary>
    BigIntegerLibrary.BigInteger maxBlood = 0;

    /// <summary>
    ///     类型ID
    /// </summary>
    public int TypeId
    {
        get
        {
            return typeId;
        }

        set
        {
            typeId = value;
        }
    }

    /// <summary>
    ///     唯一ID
    /// </summary>
    public int Id
    {
        get
        {
            return id;
        }

        set
        {
            id = value;
        }
    }
    /// <summary>
    ///     掉落价值
    /// </summary>
    public BigIntegerLibrary.BigInteger DropPrice
    {
        get
        {
            return dropPrice;
        }

        set
        {
            dropPrice = value;
        }
    }

    /// <summary>
    ///     当前血量
    /// </summary>
    public BigIntegerLibrary.BigInteger CurrentBlood
    {
        get
        {
            return currentBlood;
        }

        // No clamping happens here. CurrentBlood can go below 0 or above MaxBlood unless callers
        // limit it.
        set
        {
            currentBlood = value;
        }
    }

    /// <summary>
    ///     最大血量
    /// </summary>
    public BigIntegerLibrary.BigInteger MaxBlood
    {
        get
        {
            return maxBlood;
        }

        set
        {
            maxBlood = value;
        }
    }

}
