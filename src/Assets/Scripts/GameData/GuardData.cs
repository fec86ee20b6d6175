/// <summary>
/// 守护数据
/// </summary>
public class GuardData
{
	/// <summary>
	/// Plain data holder. Every number starts at 0 and every string at null until assigned.
	/// </summary>
	public GuardData()
	{
		
	}
	/// <summary>
	/// 英雄Id
	/// </summary>
	/// <value>The identifier.</value>
	public int Id
	{
		set;
		get;
	}

	/// <summary>
	/// 排序Id
	/// </summary>
	/// <value>The sort identifier.</value>
	public int SortId
	{
		set;
		get;
	}

	/// <summary>
	/// 英雄排位
	/// </summary>
	/// <value>The rank.</value>
	public int Rank
	{
		set;
		get;
	}

	/// <summary>
	/// Name and IconName stay null until set, so a caller concatenating or loading by them has to
	/// handle null.
	/// </summary>
	public string Name
	{
		set;
		get;
	}

	public string IconName
	{
		set;
		get;
	}
		
	public int TotalChallengeCount
	{
		set;
		get;
	}
		

	/// <summary>
	/// 英雄种类
	/// </summary>
	/// <value>The type.</value>
	public int Type
	{
		set;
		get;
	}

	/// <summary>
	/// 基础血量回合数
	/// </summary>
	/// <value>The basic blood round.</value>
	public int BasicBloodRound
	{
		set;
		get;
	}

	/// <summary>
	/// 基础生命
	/// </summary>
	/// <value>The basic life.</value>
	public int BasicLife
	{
		set;
		get;
	}

	/// <summary>
	/// 基础攻击
	/// </summary>
	/// <value>The basic attack.</value>
	public int BasicAttack
	{
		set;
		get;
	}

	/// <summary>
	/// 基础暴击
	/// </summary>
	/// <value>The basic crit attack.</value>
	public int BasicCritAttack
	{
		set;
		get;
	}

	/// <summary>
	/// 基础韧性
	/// </summary>
	/// <value>The basic tenacity.</value>
	public int BasicTenacity
	{
		set;
		get;
	}
		

	/// <summary>
	/// 基础敏捷
	/// </summary>
	/// <value>The basic agility.</value>
	public int BasicAgility
	{
		set;
		get;
	}
		

	/// <summary>
	/// 基础战力
	/// </summary>
	/// <value>The basic fighting.</value>
	public int BasicFighting
	{
		set;
		get;
	}

	/// <summary>
	/// 需要的碎片数量
	/// </summary>
	/// <value>The fragment.</value>
	public int Fragment
	{
		set;
		get;
	}

	/// <summary>
	/// 每10分钟秒获取的官职等级积累资源
	/// </summary>
	/// <value>The minute get res.</value>
	public int MinuteGetRes
	{
		set;
		get;
	}
		

}
