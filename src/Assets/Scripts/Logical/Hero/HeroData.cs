/*
 * Holds a hero's id, basic attack, gold count, current id and maid selection as plain get/set
 * properties, with no validation or defaults beyond zero.
 */
using UnityEngine;

public class HeroData
{
    private int id;

    private float basicAttack;

    private int goldCounts;

    private int currentId;

    private int maidSelectID;

    public int MaidSelectID
    {
        get { return maidSelectID; }
        set { maidSelectID = value; }
    }

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public float BasicAttack
    {
        get { return basicAttack; }
        set { basicAttack = value; }
    }

//点石成金的相关数据

    public int GoldCounts
    {
        get { return goldCounts; }
        set { goldCounts = value; }
    }
    public int CurrentId
    {
        get { return currentId; }
        set { currentId = value; }
    }
}
