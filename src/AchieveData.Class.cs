using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 成就信息
/// </summary>
public class AchieveData
{
    /// <summary>
    /// int 成就ID
    /// </summary>
    private int achID = 0;
    /// <summary>
    /// string 成就名
    /// </summary>
    private string achName;
    /// <summary>
    /// string icon名称
    /// </summary>
    private string achIconName;
    /// <summary>
    /// 当前完成阶段
    /// </summary>
    private int achCurrentComplete;
    /// <summary>
    /// 最大完成阶段
    /// </summary>
    private int achMaxComplete;
    /// <summary>
    /// 玩家自然达成目标
    /// </summary>
    private string achConditionDes;
    /// <summary>
    /// 成就详情描述
    /// </summary>
    private string achConditionDes_1;
    /// <summary>
    /// 成就颁布方式
    /// </summary>
    private string achRewardDes;
    /// <summary>
    /// 成就颁布方式值
    /// </summary>
    private int achRewardNum;
    /// <summary>
    /// 自然达成数值
    /// </summary>
     private List<BigIntegerLibrary.BigInteger> achConditionNums = new List<BigIntegerLibrary.BigInteger>();
    /// <summary>
    /// 当前自然达成数值
    /// </summary>
    private BigIntegerLibrary.BigInteger achConditionNum = new BigIntegerLibrary.BigInteger(0); 
    /// <summary>
    /// 基础数据
    /// </summary>
    private BigIntegerLibrary.BigInteger achBaseNum = new BigIntegerLibrary.BigInteger(0);
    /// <summary>
    /// 成就ID
    /// </summary>
    public int AchID
    {
        get { return achID; }
        set { achID = value; }
    }
    /// <summary>
    /// 成就名字
    /// </summary>
    public string AchName
    {
        // The name, icon name, reward text and both description strings have no initializer and
        // stay null until assigned.
        get { return achName; }
        set { achName = value; }
    }
    /// <summary>
    /// icon名
    /// </summary>
    public string AchIconName
    {
        get { return achIconName; }
        set { achIconName = value; }
    }
    /// <summary>
    /// 当前完成阶段
    /// </summary>
    public int AchCurrentComplete
    {
        // Stored exactly as given. Nothing in this class ties it to AchMaxComplete.
        get { return achCurrentComplete; }
        set { achCurrentComplete = value; }
    }
    /// <summary>
    /// 最大完成阶段
    /// </summary>
    public int AchMaxComplete
    {
        get { return achMaxComplete; }
        set { achMaxComplete = value; }
    }

    /// <summary>
    /// 成就目标
    /// </summary>
    public string AchConditionDes
    {
        get { return achConditionDes; }
        set { achConditionDes = value; }
    }
    /// <summary>
    /// 成就达成描述
    /// </summary>
    public string AchConditionDes_1
    {
        get { return achConditionDes_1; }
        set { achConditionDes_1 = value; }
    }
    /// <summary>
    /// 用户当前达到的等级
    /// </summary>
    public List<BigIntegerLibrary.BigInteger> AchConditionNums
    {
        // The getter returns the live list, so callers that add to it change this achievement
        // directly. The setter replaces the whole list. Starts empty.
        get { return achConditionNums; }
        set { achConditionNums = value; }
    }
    /// <summary>
    /// 用户当前数值
    /// </summary>
    public BigIntegerLibrary.BigInteger AchConditionNum
    {
        // Starts at BigInteger 0, so reads before the first assignment never see null.
        get { return achConditionNum; }
        set { achConditionNum = value; }
    }

    /// <summary>
    /// 自然达成基础数据
    /// </summary>
    public BigIntegerLibrary.BigInteger AchBaseNum
    {
        // Also starts at 0 rather than null.
        get { return achBaseNum; }
        set { achBaseNum = value; }
    }
    /// <summary>
    /// 奖励方式
    /// </summary>
    public string AchRewardDes
    {
        get { return achRewardDes; }
        set { achRewardDes = value; }
    }
    /// <summary>
    /// 奖励数值
    /// </summary>
    public int AchRewardNum
    {
        get { return achRewardNum; }
        set { achRewardNum = value; }
    }
}
