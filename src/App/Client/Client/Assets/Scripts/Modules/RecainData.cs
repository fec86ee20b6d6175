/// <summary>
/// 转生数据
/// </summary>
public class RecainData
{
    /// <summary>
    /// Every member is a plain auto-property with no checks, so any range rules for these values
    /// are up to the code that fills them.
    /// </summary>
    public int InitialEquipLv { get; set; }               //初始装备等级

    public int InitialEquipCount { get; set; }

    public int InitialGold { get; set; }                  //初始金币

    public int RoundDistance { get; set; }                //每转升一级会额外赠送n轮的距离

    public int UnlockRound { get; set; }                  //解锁转生轮数

    public int CeilingRound { get; set; }                 //达到转生上限

    public int AdvancedReincarnLimit { get; set; }        //进阶转生解锁
}
