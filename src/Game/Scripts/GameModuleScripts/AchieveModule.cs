/*
 * Loads the achievement table from a JSON resource and merges each entry's saved progress from
 * NetMessageStation's AchieveDataTable. Afterwards it answers queries over the loaded list:
 * totals, the attack bonus and whether any next tier is reached. It also advances progress and
 * applies rewards. OnLoad must run InitAchieveDataList before any other member, because every
 * query reads achieveDataList, and AchieveIsComplete and ComputeAllAchAddition address entries by
 * list position, so the JSON order of the entries matters.
 */
using BigIntegerLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

//成就系統
public class AchieveModule : BaseObject
{
    private const string AchieveDataPath = "data/achieve_list";

    /// <summary>
    /// Keyed by AchID and filled beside the list; Dictionary.Add throws ArgumentException if two
    /// JSON entries share an achID.
    /// </summary>
    private Dictionary<int, AchieveData> achieveDataDic = new Dictionary<int, AchieveData>();
    /// <summary>
    /// Kept in JSON order; this position, not AchID, is what AchieveIsComplete's cases and
    /// ComputeAllAchAddition's skip refer to.
    /// </summary>
    private List<AchieveData> achieveDataList = new List<AchieveData>();

    public GameObject achieveitem;


    private List<int> achCompleteList = new List<int>();
    public AchieveModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public List<AchieveData> AchieveDataList
    {
        get { return achieveDataList; }
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        InitAchieveDataList();
    }

    //成就數據初始化
    public void InitAchieveDataList()
    {
        // If the resource is missing or is not a TextAsset, the as-cast yields null and reading
        // .text throws.
        TextAsset resJsonData = Resources.Load(AchieveDataPath) as TextAsset;
        string jsonText = resJsonData.text;

        //解析
        JsonData jsonDatas = JsonMapper.ToObject(jsonText);

        // Without an "Achievement" key the list stays empty and the item prefab is not loaded, but
        // the seeding step below still runs (over zero entries).
        if (jsonDatas.Keys.Contains("Achievement"))
        {
  
            JsonData achieveList = jsonDatas["Achievement"];
            for (int i = 0; i < achieveList.Count; i++)
            {
                JsonData achieveJson = achieveList[i];
                AchieveData achData = new AchieveData();
                if (achieveJson.Keys.Contains("achID"))
                {
                    achData.AchID = (int)(achieveJson["achID"]);
                }
                if (achieveJson.Keys.Contains("achName"))
                {
                    achData.AchName = achieveJson["achName"].ToString();
                }
                if (achieveJson.Keys.Contains("achIconName"))
                {
                    achData.AchIconName = achieveJson["achIconName"].ToString();
                }
                if (achieveJson.Keys.Contains("achCurrentComplete"))
                {
                    achData.AchCurrentComplete = (int)achieveJson["achCurrentComplete"];
                }
                if (achieveJson.Keys.Contains("achMaxComplete"))
                {
                    achData.AchMaxComplete = (int)achieveJson["achMaxComplete"];
                }
                if (achieveJson.Keys.Contains("achConditionDes"))
                {
                    achData.AchConditionDes = achieveJson["achConditionDes"].ToString();
                }
                if (achieveJson.Keys.Contains("achConditionDes_1"))
                {
                    achData.AchConditionDes_1 = achieveJson["achConditionDes_1"].ToString();
                }
                if (achieveJson.Keys.Contains("achBaseNum"))
                {
                    achData.AchBaseNum = BigInteger.Parse(achieveJson["achBaseNum"].ToString());
                }
                if (achieveJson.Keys.Contains("achRewardDes"))
                {
                    achData.AchRewardDes = achieveJson["achRewardDes"].ToString();
                }
                if (achieveJson.Keys.Contains("achRewardNum"))
                {
                    achData.AchRewardNum = (int)achieveJson["achRewardNum"];
                }

                // Replaces any achCurrentComplete read from JSON, so the saved value in
                // AchieveDataTable decides progress.
                achData.AchCurrentComplete = NetMessageStation.Instance.AchieveDataTable.GetAchieveVal(achData.AchID);

                if (achieveJson.Keys.Contains("achConditionNumList"))
                {
                    JsonData conditionNumList = achieveJson["achConditionNumList"];
                    for (int j = 0; j < conditionNumList.Count; j++)
                    {
                        JsonData conditionJson = conditionNumList[j];
                        if (conditionJson.Keys.Contains("achConditionNum"))
                        {
                            // Condition numbers go through SpecialNumber.ToBigInteger rather than
                            // BigInteger.Parse as achBaseNum does.
                            achData.AchConditionNum = SpecialNumber.ToBigInteger(conditionJson["achConditionNum"].ToString());
                        }

                        // Appends even when the entry lacks achConditionNum, in which case the
                        // previous threshold is repeated; e.g. entries {10},{},{1000} give
                        // [10,10,1000].
                        achData.AchConditionNums.Add(achData.AchConditionNum);
                    }
                }

                achieveDataList.Add(achData);
                achieveDataDic.Add(achData.AchID, achData);

            }

            achieveitem = Resources.Load("ui_prefab/ui_achieve_item") as GameObject;
        }

        // Seeds every loaded achievement with 0 only when the saved table is completely empty; a
        // partially filled table is left as is.
        if(NetMessageStation.Instance.AchieveDataTable.Count == 0)
        {
            for(int i = 0; i < achieveDataList.Count; i++)
            {
                NetMessageStation.Instance.AchieveDataTable.SetAchieveVal(achieveDataList[i].AchID, 0);
            }
        }
    }

    //獲得指定成就數據
    public AchieveData GetAchieve(int achieveId)
    {
        // Linear scan returning the first entry with a matching AchID, or null if none matches.
        AchieveData achData =null;
        for (int i = 0; i < achieveDataList.Count; i++)
        {
            if (achieveDataList[i].AchID == achieveId)
            {
                achData = achieveDataList[i];
                break;
            }
        }
        return achData;
    }


    //成就獎勵
    public void CheckRewardsAdd(int achieveId)
    {
        // Branches on achievement ID 6, not list position 6; the other methods index by position.
        if (achieveId == 6)
        {
            // The diamond amount is computed twice, once for the analytics report and once for the
            // grant, both from the same current progress.
            TalkingDataSDK.OnReward(AchieveAddDiamondNum(achieveId), "成就奖励");
            ModuleManager.Instance.GetModule<HeroModule>().AddDiamond(AchieveAddDiamondNum(achieveId));
        }
        else
        {
            // For every other achievement no item is granted; equipment attack is recomputed first
            // and then hero attack is re-added.
            ModuleManager.Instance.GetModule<RoleEquipmentModule>().CaculateEquipToaltAtk();
            ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(null);
        }
    }


    /// <summary>
    /// Returns the threshold of the tier at AchCurrentComplete - 1 as the diamond count. For
    /// example, with progress 2 and thresholds [5,20,50] it returns 20. Progress must be at least 1
    /// or the index is -1 and throws. A threshold beyond int range makes int.Parse throw. An
    /// unknown ID returns 0.
    /// </summary>
    public int AchieveAddDiamondNum(int achieveId)
    {
        int num = 0;
        AchieveData achData = GetAchieve(achieveId);
        if (achData != null)
        {
            num = int.Parse(achData.AchConditionNums[achData.AchCurrentComplete - 1].ToString());
        }
        return num;
    }

    //修改成就對應的完成進度
    public void ChangeAchCurrentComplete(int achieveId)
    {
        // Advances every entry with this ID by one with no cap at AchMaxComplete, and writes the
        // new count back to AchieveDataTable so it survives the next load.
        for (int i = 0; i < achieveDataList.Count; i++)
        {
            if (achieveDataList[i].AchID == achieveId)
            {
                achieveDataList[i].AchCurrentComplete += 1;
                NetMessageStation.Instance.AchieveDataTable.SetAchieveVal(achieveId, achieveDataList[i].AchCurrentComplete);
            }
        }
    }

    /// <summary>
    /// Sum of completed tiers over all achievements; paired with ComputeAllComplete to give
    /// completed versus total tier counts.
    /// </summary>
    public int ComputeAllFinishComplete()
    {
        int n = 0;
        for(int i = 0; i < achieveDataList.Count; i++)
        {
            n += achieveDataList[i].AchCurrentComplete;
        }
        return n;
    }

    public int ComputeAllComplete()
    {
        int n = 0;
        for (int i = 0; i < achieveDataList.Count; i++)
        {
            n += achieveDataList[i].AchMaxComplete;
        }
        return n;
    }

    /// <summary>
    /// Sums progress of all entries except list position 5 and multiplies by 5. For example,
    /// progress 2, 1 and 3 on three counted entries gives (2+1+3)*5 = 30.
    /// </summary>
    public int ComputeAllAchAddition()
    {
        int n = 0;
        for (int i = 0; i < achieveDataList.Count; i++)
        {
            if (i != 5) //改暴種跳過
            {
                n += achieveDataList[i].AchCurrentComplete;
            }
        }
        return n*5;
    }

    /// <summary>
    /// Walks the list in order and returns true at the first achievement whose next tier is
    /// unlocked. That means its progress is below AchMaxComplete and its tracked statistic is at
    /// least AchConditionNums[AchCurrentComplete]. For example, progress 1 with thresholds
    /// [10,100,1000] needs the statistic to reach 100. Returns false if none qualifies.
    /// </summary>
    public bool AchieveIsComplete()
    {
        for (int i = 0; i < achieveDataList.Count; i++)
        {
            switch (i)
            {
                case 0:
                    // Attack uses the larger of current Atk and recorded MaxAtk, so a drop in
                    // current attack does not block a tier already earned.
                    BigInteger reachedAtk = 0;
                    BigInteger currMaxAtk = 0;
                    if (NetMessageStation.Instance.RoleDataTable.Atk > NetMessageStation.Instance.RoleDataTable.MaxAtk)
                    {
                        reachedAtk = NetMessageStation.Instance.RoleDataTable.Atk;
                    }
                    else
                    {
                        reachedAtk =  NetMessageStation.Instance.RoleDataTable.MaxAtk;
                    }

                    // Threshold of the highest tier; needs AchMaxComplete of at least 1 and
                    // AchConditionNums to hold that many values.
                    currMaxAtk = achieveDataList[0].AchConditionNums[achieveDataList[0].AchMaxComplete - 1];

                    // Once current Atk alone meets the top threshold, reachedAtk is clamped to
                    // exactly that value, which still satisfies any lower tier's comparison.
                    if (NetMessageStation.Instance.RoleDataTable.Atk >= currMaxAtk)
                    {
                        reachedAtk = currMaxAtk;
                    }

                    // The progress check is evaluated first, so a fully completed achievement
                    // never indexes past the end of AchConditionNums.
                    if (achieveDataList[0].AchCurrentComplete < achieveDataList[0].AchMaxComplete && reachedAtk >= achieveDataList[0].AchConditionNums[achieveDataList[0].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 1:
                    if (achieveDataList[1].AchCurrentComplete < achieveDataList[1].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.KillMonsterCount >= achieveDataList[1].AchConditionNums[achieveDataList[1].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 2:
                    if (achieveDataList[2].AchCurrentComplete < achieveDataList[2].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.TapCount >= achieveDataList[2].AchConditionNums[achieveDataList[2].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 3:
                    if (achieveDataList[3].AchCurrentComplete < achieveDataList[3].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.TotalGold >= achieveDataList[3].AchConditionNums[achieveDataList[3].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 4:
                    if (achieveDataList[4].AchCurrentComplete < achieveDataList[4].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.BossCount >= achieveDataList[4].AchConditionNums[achieveDataList[4].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 5:
                    if (achieveDataList[5].AchCurrentComplete < achieveDataList[5].AchMaxComplete && NetMessageStation.Instance.RoleDataTable.Reincarn >= achieveDataList[5].AchConditionNums[achieveDataList[5].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 6:
                    if (achieveDataList[6].AchCurrentComplete < achieveDataList[6].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.MaxPerSecondTap >= achieveDataList[6].AchConditionNums[achieveDataList[6].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 7:
                    if (achieveDataList[7].AchCurrentComplete < achieveDataList[7].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.UpgradeEquipCount >= achieveDataList[7].AchConditionNums[achieveDataList[7].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 8:
                    // Positions 8 and 9 are both measured against PassRoundId, each with its own
                    // threshold list.
                    if (achieveDataList[8].AchCurrentComplete < achieveDataList[8].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.PassRoundId >= achieveDataList[8].AchConditionNums[achieveDataList[8].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 9:
                    if (achieveDataList[9].AchCurrentComplete < achieveDataList[9].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.PassRoundId >= achieveDataList[9].AchConditionNums[achieveDataList[9].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                case 10:
                    if (achieveDataList[10].AchCurrentComplete < achieveDataList[10].AchMaxComplete && NetMessageStation.Instance.StatisticsDataTable.KillChestsMCount >= achieveDataList[10].AchConditionNums[achieveDataList[10].AchCurrentComplete])
                    {
                        return true;
                    }
                    break;
                // Entries beyond position 10 have no condition; they only log and never make the
                // method return true.
                default:
                    Debug.Log("这成就睡觉去了！！！");
                    break;
            }
        }
        return false;
    }
}
