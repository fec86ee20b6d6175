/// <summary>
/// Holds the integer base values for one round: an id, monster and boss price and blood, and a
/// monster count. Each property only reads or writes its backing field with no checks, so zero or
/// negative values are stored unchanged, and every field reads 0 until it is set.
/// </summary>
public class BasicRoundData
{
    private int id;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    private int basicMonsterPrice;

    public int BasicMonsterPrice
    {
        get { return basicMonsterPrice; }
        set { basicMonsterPrice = value; }
    }


    private int basicMonsterBlood;

    public int BasicMonsterBlood
    {
        get { return basicMonsterBlood; }
        set { basicMonsterBlood = value; }
    }

    private int basicBossPrice;

    public int BasicBossPrice
    {
        get { return basicBossPrice; }
        set { basicBossPrice = value; }
    }


    private int basicBossBlood;

    public int BasicBossBlood
    {
        get { return basicBossBlood; }
        set { basicBossBlood = value; }
    }

    private int basicmonsterCount;

    public int BasicMonsterCount
    {
        get { return basicmonsterCount; }
        set { basicmonsterCount = value; }
    }

   
}
