/*
 * Holds one miracle record as fourteen private fields. Each field is exposed through a property
 * whose getter and setter read and write it directly, with no checks, conversion or change
 * notification.
 */
using UnityEngine;



using LitJson;



/// <summary>
/// Every value starts at its default (0, 0f or null) until a caller sets it; nothing here loads or
/// validates data.
/// </summary>
public class MiracleData
{

    private int miracleID;
    private string miracleIconName;
    private string miracleName;
    /// <summary>
    /// This is a float, like miracleBufferAddNum, while the level, cost and other id fields are
    /// int.
    /// </summary>
    private float miracleOrigionAddition;
    /// <summary>
    /// miracleDe, miracleDes and miracleOriginDes are three independent strings; setting one leaves
    /// the others as they were.
    /// </summary>
    private string miracleDe;
    private string miracleDes;
    private int miracleCurrentLv;
    /// <summary>
    /// Stored as a string while miracleCurrentLv is an int, so comparing the current level with the
    /// maximum needs a parse first, for example int.Parse("10") against 9.
    /// </summary>
    private string miracleMaxLv;
    private float miracleBufferAddNum;
    private int miracleUpNeedStone;
    private int miracleUpNeedCrystal;
    private string miracleOriginDes;
    private int miracleAddToSomeID;
    private int miracleAddToAtk;

    public int MiracleID
    {
        get
        {
            return miracleID;
        }

        set
        {
            miracleID = value;
        }
    }

    public string MiracleIconName
    {
        get
        {
            return miracleIconName;
        }

        set
        {
            miracleIconName = value;
        }
    }

    public string MiracleName
    {
        get
        {
            return miracleName;
        }

        set
        {
            miracleName = value;
        }
    }

    public float MiracleOrigionAddition
    {
        get
        {
            return miracleOrigionAddition;
        }

        set
        {
            miracleOrigionAddition = value;
        }
    }

    public string MiracleDe
    {
        get
        {
            return miracleDe;
        }

        set
        {
            miracleDe = value;
        }
    }

    public string MiracleDes
    {
        get
        {
            return miracleDes;
        }

        set
        {
            miracleDes = value;
        }
    }

    /// <summary>
    /// There is no range check, so negative values or values above MiracleMaxLv are stored as
    /// given.
    /// </summary>
    public int MiracleCurrentLv
    {
        get
        {
            return miracleCurrentLv;
        }

        set
        {
            miracleCurrentLv = value;
        }
    }

    /// <summary>
    /// The setter stores any string, including null or non-numeric text, and a later parse of such
    /// a value fails.
    /// </summary>
    public string MiracleMaxLv
    {
        get
        {
            return miracleMaxLv;
        }

        set
        {
            miracleMaxLv = value;
        }
    }

    public float MiracleBufferAddNum
    {
        get
        {
            return miracleBufferAddNum;
        }

        set
        {
            miracleBufferAddNum = value;
        }
    }

    public int MiracleUpNeedStone
    {
        get
        {
            return miracleUpNeedStone;
        }

        set
        {
            miracleUpNeedStone = value;
        }
    }

    public int MiracleUpNeedCrystal
    {
        get
        {
            return miracleUpNeedCrystal;
        }

        set
        {
            miracleUpNeedCrystal = value;
        }
    }

    public string MiracleOriginDes
    {
        get
        {
            return miracleOriginDes;
        }

        set
        {
            miracleOriginDes = value;
        }
    }

    public int MiracleAddToSomeID
    {
        get
        {
            return miracleAddToSomeID;
        }

        set
        {
            miracleAddToSomeID = value;
        }
    }

    public int MiracleAddToAtk
    {
        get
        {
            return miracleAddToAtk;
        }

        set
        {
            miracleAddToAtk = value;
        }
    }
}
