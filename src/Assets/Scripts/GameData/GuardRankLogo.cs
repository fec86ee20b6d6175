/// <summary>
/// 英雄守护官职logo
/// </summary>
public class GuardRankLogo
{
	/// <summary>
	/// 转换等级的 英雄等级<=等级 取得相应等级的logo资源
	/// </summary>
	/// <value>The identifier.</value>
	public int RankLv
	{
		set;
		get;
	}

	/// <summary>
	/// 相应等级logo路径
	/// </summary>
	/// <value>The spr path.</value>
	public string RankLogoPath
	{
		set;
		get;
	}

	/// <summary>
	/// Plain holder. RankLogoPath is null until assigned.
	/// </summary>
	public GuardRankLogo()
	{
		
	}
}
