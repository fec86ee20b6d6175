/// <summary>
/// Plain data holder for one maid. Every property is a direct get/set with no checks, so rules such
/// as level not exceeding max level are not enforced here.
/// </summary>
public class MaidData
{
	private int maidID;                     // 女仆ID
	private int maidTypeID;					// 女仆类型
    private int sortID;                     // 排序ID
	private string maidName;                // 女仆名称
	private int maidLevel;                  // 女仆等级
	private int maidMaxLevel;               // 女仆最大等级
	private string maidTalentName;          // 女仆天赋名称
	private float maidTalentAddition;       // 女仆天赋加成
	private string maidTalentDes;           // 女仆天赋描述
	private string maidTalentDes02;         // 女仆天赋描述02
	private int upMaidNeedChipNum ;         // 提升女仆等级所需要芯片数
	private int upMaidNeedDia;              // 激活女仆芯片所需钻石数
	private int currentChipNum ;            // 当前女仆拥有的芯片数

	private string maidChipIcon ;           //女仆头像的模板Icon
	private string maidTextureName ;        // 女仆Texture名称
    private string maidDescription ;        // 女仆描述

    private string maidHeadName;            // 女仆头像名称

    private string maidElementIcon;         // 女仆属性的小图片，主要用于显示控制器上以提示当前女仆属性

	private float maidTalentAddValue;		// 女仆被动技能的加成数值，这是从xml技能表加载到的，目的是为了方便Module使用
	/// <summary>
	/// This integer bonus is separate from the float MaidTalentAddValue. Setting one never updates
	/// the other.
	/// </summary>
	private int maidAddToAtk;				// 女仆被动技能的加成数值

    #region 并没有存储到maidtable上，转而存储在mriadata中

    /// <summary>
    /// 女仆ID
    /// </summary>
    public int MaidID
    {
        get { return maidID; }
        set { maidID = value; }
    }

    /// <summary>
    /// 女仆类型ID
    /// </summary>
    public int MaidTypeId
	{
		get { return maidTypeID; }
		set { maidTypeID = value; }
	}

    /// <summary>
    /// 排序ID， 按照升序排列
    /// </summary>
    public int SortId
    {
        // The ascending order is applied by whoever sorts the list; this property only stores the
        // key.
        get { return sortID; }
        set { sortID = value; }
    }

	/// <summary>
	/// 女仆名称
	/// </summary>
	public string MaidName
	{
		get { return maidName; }
		set { maidName = value; }
	}

	/// <summary>
	/// 女仆等级
	/// </summary>
	public int MaidLevel
	{
		get { return maidLevel; }
		set { maidLevel = value; }
	}

	/// <summary>
	/// 女仆最大等级
	/// </summary>
	public int MaidMaxLevel
	{
		get { return maidMaxLevel; }
		set { maidMaxLevel = value; }
	}

	/// <summary>
	/// 女仆天赋名称
	/// </summary>
	public string MaidTalentName
	{
		get { return maidTalentName; }
		set { maidTalentName = value; }
	}

	/// <summary>
	/// 女仆天赋加成
	/// </summary>
	public float MaidTalentAddition
	{
		get { return maidTalentAddition; }
		set { maidTalentAddition = value; }
	}
     
	/// <summary>
	/// 女仆天赋描述
	/// </summary>
	public string MaidTalentDes
	{
		get { return maidTalentDes; }
		set { maidTalentDes = value; }
	}

	/// <summary>
	/// 女仆芯片天赋描述
	/// </summary>
	public string MaidTalentDes02
	{
		get { return maidTalentDes02; }
		set { maidTalentDes02 = value; }
	}

	/// <summary>
	/// 提升女仆等级所需要芯片数
	/// </summary>
	public int UpMaidNeedChipNum
	{
		get { return upMaidNeedChipNum; }
		set { upMaidNeedChipNum = value; }
	}
    
	/// <summary>
	/// 激活女仆芯片所需钻石数
	/// </summary>
	public int UpMaidNeedDia
	{
		get { return upMaidNeedDia; }
		set { upMaidNeedDia = value; }
	}

	/// <summary>
	/// 当前女仆拥有的芯片数
	/// </summary>
	public int CurrentChipNum
	{
		// This is stored independently of UpMaidNeedChipNum, so any comparison between them is
		// left to callers.
		get { return currentChipNum; }
		set { currentChipNum = value; }
	}

    /// <summary>
    /// 女仆头像的模板Icon
    /// </summary>
    public string MaidChipIcon
    {
        get { return maidChipIcon; }
        set { maidChipIcon = value; }
    }

    /// <summary>
    /// 女仆Texture名称
    /// </summary>
	public string MaidTextureName
    {
        get { return maidTextureName; }
        set { maidTextureName = value; }
    }

    /// <summary>
    /// 女仆描述
    /// </summary>
    public string MaidDescription
    {
        get { return maidDescription; }
        set { maidDescription = value; }
    }

    /// <summary>
    /// 女仆头像名称
    /// </summary>
    public string MaidHeadName
    {
        get { return maidHeadName; }
        set { maidHeadName = value; }
    }


    /// <summary>
    /// 女仆属性的小图片，主要用于显示控制器上以提示当前女仆属性
    /// </summary>
	public string MaidElementIcon
	{
		get { return maidElementIcon; }
		set { maidElementIcon = value; }
	}
	#endregion

	/// <summary>
	/// 女仆被动技能的加成数值，这是从xml技能表加载到的，目的是为了方便Module使用（女仆天赋加成值）
	/// </summary>
	public float MaidTalentAddValue
	{
		get { return maidTalentAddValue; }
		set { maidTalentAddValue = value; }
	}

    /// <summary>
    /// 女仆直接产生的加成数值
    /// </summary>
	public int MaidAddToAtk
	{
		get { return maidAddToAtk; }
		set { maidAddToAtk = value; }
	}
}
