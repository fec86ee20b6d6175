/// <summary>
/// 英雄守护官职等级
/// </summary>
public class GuardStarLevel
{
	public int lv
	{
		set;
		get;
	}

	/// <summary>
	/// 官职等级名字
	/// </summary>
	/// <value>The des.</value>
	public string des
	{
		set;
		get;
	}

	/// <summary>
	/// 升级所需要英雄碎片数量
	/// </summary>
	/// <value>The debris.</value>
	public int debriscount
	{
		set;
		get;
	}

	/// <summary>
	/// 这一级，英雄守护 每10分钟  可获得的 挂机物资
	/// </summary>
	/// <value>The material.</value>
	public int capacity
	{
		set;
		get;
	}

	/// <summary>
	/// Plain holder. Every level value is 0, and des is null until assigned.
	/// </summary>
	public GuardStarLevel()
	{
		
	}
}
