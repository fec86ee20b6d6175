/*
 * Loads miracle definitions and shared cost and attack constants from a JSON resource, merges in
 * the levels of owned miracles from NetMessageStation's MiracleDataTable, and turns them into
 * gameplay values for other modules. OnLoad fills miracleDataDic and mpDataList. Most queries then
 * fetch the owned ID list fresh from the table and return a fixed default when the relevant
 * miracle is not owned. Most bonus values come from GetMiracleOrigionValue, often divided by 100
 * to turn a percentage into a fraction. Upgrades deduct currency from HeroModule, raise the level
 * both in memory and in the table, and reapply crit bonuses to SkillModule for miracles 16 and 17.
 * OnUpdate opens the miracle guide panel once the progress conditions hold.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MiracleModule : BaseObject, IUpdate
{
    /// <summary>
    /// Resources path without extension; initLocalMiracleList expects a TextAsset at this path
    /// holding the JSON object with the "MiraclePropBase" and "Miracle" arrays.
    /// </summary>
    const string miracleDataPath = "data/miracle_list";
    private List<MiracleData> miracleDataList = new List<MiracleData>();
    /// <summary>
    /// Keyed by MiracleID. GetMiracle and ChangeMiracleLv walk the keys 1..Count, so IDs must run
    /// contiguously from 1; a gap makes the indexer throw KeyNotFoundException.
    /// </summary>
    private Dictionary<int, MiracleData> miracleDataDic = new Dictionary<int, MiracleData>();
    /// <summary>
    /// One entry per "MiraclePropBase" element, but the cost and attack formulas below read only
    /// index 0, so the list must hold at least one entry before they are called.
    /// </summary>
    private List<MiraclePropData> mpDataList = new List<MiraclePropData>();

    public int onclickMiracleID = 0;

    public MiracleModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public List<MiracleData> MiracleDataList
    {
        get { return miracleDataList; }
    }

    public Dictionary<int, MiracleData> MiracleDataDic
    {
        get { return miracleDataDic; }
    }

    public List<MiraclePropData> MiraclePropList
    {
        get
        {
            return mpDataList;
        }
    }

    /// <summary>
    /// The table is built here, so MiracleDataTable must already hold the owned IDs and levels by
    /// the time this module loads; otherwise owned miracles keep the level written in the JSON.
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();

        initLocalMiracleList();
    }

    /// <summary>
    /// Parses both JSON arrays into the module's collections. Nothing is cleared first, so a second
    /// call appends duplicate prop entries and throws on the first repeated dictionary key.
    /// </summary>
    public void initLocalMiracleList()
    {
        // Read once before parsing so each miracle entry can be checked for ownership as it is
        // built.
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        // The `as` cast yields null if the resource is missing or is not a TextAsset, and the next
        // line then throws NullReferenceException.
        TextAsset textAsset = Resources.Load(miracleDataPath) as TextAsset;
        string jsonDataString = textAsset.text;
        JsonData miracleListJsonData = JsonMapper.ToObject(jsonDataString);
        if (miracleListJsonData.Keys.Contains("MiraclePropBase"))
        {
            JsonData miraclePropListNode = miracleListJsonData["MiraclePropBase"];
            for (int i = 0, count = miraclePropListNode.Count; i < count; i++)
            {
                MiraclePropData mpData = new MiraclePropData();
                JsonData mpNode = miraclePropListNode[i];
                // Each prop key is optional; when a key is absent the matching property keeps its
                // default of 0.
                if (mpNode.Keys.Contains("RefreshUsedCrystal"))
                {
                    mpData.RefreshUsedCrystal = int.Parse(mpNode["RefreshUsedCrystal"].ToString());
                }
                if (mpNode.Keys.Contains("RefreshUsedDiamond"))
                {
                    mpData.RefreshUsedDiamond = int.Parse(mpNode["RefreshUsedDiamond"].ToString());
                }

                if (mpNode.Keys.Contains("SummonUsedCrystal"))
                {
                    mpData.SummonUsedCrystal = int.Parse(mpNode["SummonUsedCrystal"].ToString());
                }
                if (mpNode.Keys.Contains("SummonUsedDiamond"))
                {
                    mpData.SummonUsedDiamond = int.Parse(mpNode["SummonUsedDiamond"].ToString());
                }

                if (mpNode.Keys.Contains("MiracleAddToAtk"))
                {
                    mpData.MiracleAddToAtk = int.Parse(mpNode["MiracleAddToAtk"].ToString());
                }

                if (mpNode.Keys.Contains("EveryLvAddToAtk"))
                {
                    mpData.EveryLvAddToAtk = int.Parse(mpNode["EveryLvAddToAtk"].ToString());
                }
                mpDataList.Add(mpData);
            }
        }

        if (miracleListJsonData.Keys.Contains("Miracle"))
        {
            JsonData miracleListNode = miracleListJsonData["Miracle"];
            // Unlike the prop entries, every key below is read without a presence check, so each
            // miracle entry must carry all of them.
            for (int i = 0, count = miracleListNode.Count; i < count; i++)
            {
                MiracleData miracleData = new MiracleData();
                JsonData miracleNode = miracleListNode[i];
                // Numbers go through ToString and int.Parse, so a value written with a fractional
                // part in the JSON would make int.Parse throw FormatException.
                miracleData.MiracleID = int.Parse(miracleNode["MiracleID"].ToString());
                miracleData.MiracleIconName = (string)miracleNode["MiracleIconName"];
                miracleData.MiracleName = (string)miracleNode["MiracleName"];
                miracleData.MiracleOrigionAddition = float.Parse(miracleNode["MiracleOrigionAddition"].ToString());
                miracleData.MiracleDe = (string)miracleNode["MiracleDe"];
                miracleData.MiracleDes = (string)miracleNode["MiracleDes"];
                miracleData.MiracleCurrentLv = int.Parse(miracleNode["MiracleCurrentLv"].ToString());
                // Kept as text, not parsed, so no numeric use of the maximum level happens in this
                // module.
                miracleData.MiracleMaxLv = miracleNode["MiracleMaxLv"].ToString();
                miracleData.MiracleBufferAddNum = float.Parse(miracleNode["MiracleBufferAddNum"].ToString());
                miracleData.MiracleUpNeedStone = int.Parse(miracleNode["MiracleUpNeedStone"].ToString());
                miracleData.MiracleUpNeedCrystal = int.Parse(miracleNode["MiracleUpNeedCrystal"].ToString());
                miracleData.MiracleOriginDes = (string)miracleNode["MiracleOriginDes"];

                // The JSON key "MiracleBufferAddToSomeID" fills MiracleAddToSomeID, which
                // MiracleUseFuncation passes to SkillModule as the target skill ID.
                miracleData.MiracleAddToSomeID = int.Parse(miracleNode["MiracleBufferAddToSomeID"].ToString());
                miracleData.MiracleAddToAtk = int.Parse(miracleNode["MiracleAddToAtk"].ToString());

                // For an owned miracle the server-side level replaces the JSON's MiracleCurrentLv;
                // unowned miracles keep the JSON value.
                if (MiracleIdArr.Contains(miracleData.MiracleID))
                {
                    miracleData.MiracleCurrentLv = NetMessageStation.Instance.MiracleDataTable.GetMiracleLv(miracleData.MiracleID);
                }
                // Dictionary.Add throws ArgumentException on a duplicate MiracleID.
                miracleDataDic.Add(miracleData.MiracleID, miracleData);
            }
        }
    }

    /// <summary>
    /// Linear scan over keys 1..Count comparing the stored MiracleID; returns null when no entry
    /// matches, which callers below turn into a zero result.
    /// </summary>
    public MiracleData GetMiracle(int miracleId)
    {
        MiracleData miracleData = null;
        for (int i = 1; i <= miracleDataDic.Count; i++)
        {
            if (miracleDataDic[i].MiracleID == miracleId)
            {
                miracleData = miracleDataDic[i];
                break;
            }
        }
        return miracleData;
    }

    public int GetMiracleUpNum(int miracleId)
    {
        int upNum = 0;
        MiracleData miracleData = GetMiracle(miracleId);
        if (miracleData != null)
        {
            // Cost grows with the square of the current level: MiracleUpNeedStone 10 at level 3
            // gives 10 * 9 = 90; level 0 gives 0.
            upNum = miracleData.MiracleUpNeedStone * (int)Mathf.Pow(miracleData.MiracleCurrentLv, 2f);
        }

        return upNum;
    }

    public int GetMiracleUpNeedDiamondNum(int miracleId)
    {
        int upNum = 0;
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        MiracleData miracleData = GetMiracle(miracleId);
        if (miracleData != null)
        {
            upNum = GetMiracleUpNum(miracleId);
        }

        // Diamond price is half the crystal price rounded up: 90 gives 45, 45 gives 22.5 and then
        // 23. An unknown ID stays 0.
        double tempDouble = upNum / 2.0;
        upNum = (int)(Math.Ceiling(tempDouble));

        return upNum;
    }

    /// <summary>
    /// Crystal upgrade: the cost is computed from the current level before ChangeMiracleLv raises
    /// it, then the spend is reported as a TalkingData custom event.
    /// </summary>
    public void UpMiracleLv(int miracleId)
    {
        int upNum = GetMiracleUpNum(miracleId);
        // PowerCrystal is reduced by the full cost with no balance check in this method.
        ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal -= upNum;
        ChangeMiracleLv(miracleId);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Type", "升级奇迹");
        parameters.Add("MiracleId", miracleId.ToString());
        parameters.Add("CostPowerCrystal", upNum.ToString());
        TalkingDataSDK.OnEvent("ConsumePowerCrystal", parameters);
    }

    /// <summary>
    /// Diamond variant: same order as UpMiracleLv, cost first at the old level, then the level
    /// raise, then a TalkingData purchase record of one item at upNum.
    /// </summary>
    public void UpMiracleLvUseDia(int miracleId)
    {
        int upNum = GetMiracleUpNeedDiamondNum(miracleId);
        ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroDiamond(upNum);
        ChangeMiracleLv(miracleId);
        TalkingDataSDK.OnPurchase("升级奇迹", 1, upNum);
    }

    private void ChangeMiracleLv(int miracleId)
    {
        // Scans every key rather than stopping at the first match; with unique IDs only one entry
        // changes.
        for (int i = 1; i <= miracleDataDic.Count; i++)
        {
            if (miracleDataDic[i].MiracleID == miracleId)
            {
                // The level is raised before the crit helpers run, so GetMiracleOrigionValue
                // inside them already sees the new level.
                miracleDataDic[i].MiracleCurrentLv++;
                // Writes the new level back to the shared table so later loads and
                // GetOwnedMids-based queries stay in step with memory.
                NetMessageStation.Instance.MiracleDataTable.SetMiracleLv(miracleId, miracleDataDic[i].MiracleCurrentLv);
                int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
                // Crit rate and crit damage are pushed into SkillModule at upgrade time; other
                // miracles are read on demand by their callers, so they need no push here.
                if(miracleId == 16)//暴风奇迹
                {
                    MiracleAddToBaoFeng();
                }
                if (miracleId == 17)//狂暴奇迹
                {
                    MiracleAddToKuangBao();
                }
            }
        }
    }

    /// <summary>
    /// 利用奇迹ID，获取该奇迹的每级加值
    /// </summary>
    /// <param name="miracleid"></param>
    /// <returns></returns>
    public float GetMiracleEveryLevelValue(int miracleid)
    {
        float addvalue = 0f;
        MiracleData miracleData = GetMiracle(miracleid);
        if (miracleData != null)
        {
            // Returns the raw per-level increment from the JSON, not the accumulated value;
            // unknown IDs give 0.
            addvalue = miracleData.MiracleBufferAddNum;
        }
        return addvalue;
    }

    /// <summary>
    /// 通过奇迹ID来获取该奇迹的原始值（原始加成+ 每级加成*（当前等级-1））
    /// </summary>
    /// <param name="miracleid"></param>
    /// <returns></returns>
    public float GetMiracleOrigionValue(int miracleid)
    {
        float origionValue = 0f;
        MiracleData miracleData = GetMiracle(miracleid);
        if (miracleData != null)
        {
            // Level 1 yields the base addition alone. Example: origin 5, per-level 2, level 4
            // gives 5 + 2 * 3 = 11. Level 0 would subtract one increment.
            origionValue = miracleData.MiracleOrigionAddition + miracleData.MiracleBufferAddNum * (miracleData.MiracleCurrentLv - 1);
        }
        return origionValue;
    }

    /// <summary>
    /// 通过奇迹ID，获取该奇迹的原始值，加给当前玩家
    /// </summary>
    /// <param name="miracleid"></param>
    /// <returns></returns>
    public int GetMiracleEveryLvAddToATK(int miracleid)
    {
        int AtkAdd = 0;
        MiracleData miracleData = GetMiracle(miracleid);
        if (miracleData != null)
        {
            // Reads the per-miracle MiracleAddToAtk from miracleDataDic, not the shared value in
            // mpDataList.
            AtkAdd = miracleData.MiracleAddToAtk;
        }
        return AtkAdd;
    }

    /// <summary>
    /// 已有奇迹带来的所有攻击力加成
    /// </summary>
    /// <returns></returns>
    public int ComputeAllMiracleAddition()
    {
        int allMiracleAdd = 0;

        int ShuijingNum = ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal;
        int ChongshengNum = ModuleManager.Instance.GetModule<HeroModule>().ReincarnCount;

        // Uses the first prop entry only. Example: MiracleAddToAtk 2, EveryLvAddToAtk 1,
        // ReincarnCount 3, PowerCrystal 10 gives (2 + 1 * 3) * 10 = 50. Throws
        // ArgumentOutOfRangeException if mpDataList is empty.
        allMiracleAdd = (mpDataList[0].MiracleAddToAtk + mpDataList[0].EveryLvAddToAtk * ChongshengNum) * ShuijingNum;
        return allMiracleAdd;
    }

    /// <summary>
    /// 利用奇迹，被点击后要执行的方法
    /// </summary>
    /// <param name="miracleId"></param>
    public void MiracleUseFuncation(int miracleId)
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();

        // Only the per-level increment is applied here, truncated to int when passed on, so each
        // call extends the target skill by one level's worth.
        float bufferAddNum = GetMiracleEveryLevelValue(miracleId);
        switch (miracleId)
        {
            case 1://丰收奇迹:丰收奇迹增加点击怪物掉落的金币数量 HeroModule：UpdateBattleData().GoldNumberExtra;

                break;
            case 2://枯货奇迹：增加击杀小宝箱怪的数量， ChestModule update()

                break;
            case 3://雄起奇迹：增加30秒攻击盛宴时长 技能：盛宴

                break;
            case 4://开源奇迹:增加技能点和技能片时长
                // Indexes the dictionary directly by ID, which matches because entries are keyed
                // by MiracleID; an ID missing from the JSON throws KeyNotFoundException.
                ModuleManager.Instance.GetModule<SkillModule>().ChangeAuxSkillValidTime(miracleDataDic[miracleId].MiracleAddToSomeID, (int)bufferAddNum);
                break;
            case 5://自爆奇迹：增加有该方法创建的水晶数量
                break;
            case 6://节流奇迹：增加30秒技能点有效时长技能：盛宴
                ModuleManager.Instance.GetModule<SkillModule>().ChangeAuxSkillValidTime(miracleDataDic[miracleId].MiracleAddToSomeID, (int)bufferAddNum);
                break;
            case 7://省钱奇迹：增加技能点的投入的增加点击伤害，技能：盛宴
                break;
            case 8://雄性奇迹：增加30秒狂暴时长
                ModuleManager.Instance.GetModule<SkillModule>().ChangeAuxSkillValidTime(miracleDataDic[miracleId].MiracleAddToSomeID, (int)bufferAddNum);
                break;
            case 9://神皇奇迹：增加20秒盈月时长
                ModuleManager.Instance.GetModule<SkillModule>().ChangeAuxSkillValidTime(miracleDataDic[miracleId].MiracleAddToSomeID, (int)bufferAddNum);
                break;
            case 10://省金奇迹：减少狂暴的消耗，技能：狂暴
                break;
            case 11://贪欲奇迹：增加2-3秒迷離時間，并恢復迷離的bug'技能：迷离
                ModuleManager.Instance.GetModule<SkillModule>().ChangeAuxSkillValidTime(miracleDataDic[miracleId].MiracleAddToSomeID, (int)bufferAddNum);
                break;
            case 12://苏醒奇迹：减少获取灵犀的数量
                break;
            case 13://虚弱奇迹：增加额外怪物被击杀的概率
                break;
            case 14://贪婪的发现：提高奇特金币怪的出现概率
                break;
            case 15://贪婪的发现：提高奇特宝箱怪的出现概率
                break;
            case 16://贪婪的发现：提高暴击率
                break;
            case 17://贪婪的发现：提高暴击伤害
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 奇迹16 暴风奇迹，暴击
    /// </summary>
    public void MiracleAddToBaoFeng()
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (MiracleIdArr.Contains(16))
        {
            float value16 = GetMiracleOrigionValue(16);
            // Converts the percentage to a fraction, e.g. 15 becomes 0.15, before SkillModule
            // recomputes its crit chance.
            float addNum16 = value16 / 100;
            ModuleManager.Instance.GetModule<SkillModule>().MiracleAddCritp = addNum16;
            ModuleManager.Instance.GetModule<SkillModule>().ChangeISkillCritP();
        }
    }

    /// <summary>
    /// 奇迹17 狂暴奇迹 暴击加成
    /// </summary>
    public void MiracleAddToKuangBao()
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (MiracleIdArr.Contains(17))
        {
            float value17 = GetMiracleOrigionValue(17);
            float addNum17 = value17 / 100;
            // Same percent-to-fraction step as miracle 16, applied to crit damage instead of crit
            // rate.
            ModuleManager.Instance.GetModule<SkillModule>().MiracleCritAtkp = addNum17;
            ModuleManager.Instance.GetModule<SkillModule>().ChangeSkillCritAtkP();
        }
    }

    /// <summary>
    /// 奇迹13 减少所受边境威胁，降低怪物攻击
    /// </summary>
    /// <returns></returns>
    public float MiracleAddToWeak()
    {
        float weak = 0f;
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (!MiracleIdArr.Contains(13))
        {
            weak = 0f;
        }
        else
        {
            float valueWeak = GetMiracleOrigionValue(13);
            // Returned as a fraction; not owning miracle 13 yields 0.
            weak = valueWeak / 100;
        }

        return weak;
    }

    /// <summary>
    /// 奇迹2 增加鼓舞技能作用时长
    /// </summary>
    /// <returns></returns>
    public float MiracleAddToGuHuo()
    {
        float gh = 0f;
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (!MiracleIdArr.Contains(2))
        {
            gh = 0f;
        }
        else
        {
            // Returned raw, without the division by 100 used by the percentage helpers.
            gh = GetMiracleOrigionValue(2);
        }

        return gh;
    }

    public float MiracleAddToFengShou()
    {
        float fs = 0f;
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (MiracleIdArr.Contains(1))
        {
            fs = GetMiracleOrigionValue(1);
        }
        else
        {
            // The unowned default is 100 rather than 0, so callers receive a neutral value on the
            // same scale as the owned one.
            fs = 100f;
        }
        return fs;
    }

    /// <summary>
    /// Reapplies the accumulated duration bonuses of owned miracles to SkillModule: 6 to skill
    /// 4002, 8 to 4003, 9 to 4004, 11 to 4005 and 4 to 4006.
    /// </summary>
    public void InitAuxSkillVTimeIncList()
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        SkillModule sm = ModuleManager.Instance.GetModule<SkillModule>();

        if (MiracleIdArr.Contains(6))
        {
            // Uses the full accumulated value truncated to int, whereas MiracleUseFuncation adds
            // only one level's increment.
            sm.ChangeAuxSkillValidTime(4002, (int)GetMiracleOrigionValue(6));
        }
        if (MiracleIdArr.Contains(8))
        {
            sm.ChangeAuxSkillValidTime(4003, (int)GetMiracleOrigionValue(8));
        }
        if (MiracleIdArr.Contains(9))
        {
            sm.ChangeAuxSkillValidTime(4004, (int)GetMiracleOrigionValue(9));
        }
        if (MiracleIdArr.Contains(11))
        {
            sm.ChangeAuxSkillValidTime(4005, (int)GetMiracleOrigionValue(11));
        }
        if (MiracleIdArr.Contains(4))
        {
            sm.ChangeAuxSkillValidTime(4006, (int)GetMiracleOrigionValue(4));
        }
    }


    public float ReturnAuxSkillNeedValue(int auxSkillId)
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        float reduceNum = 0f;
        // Aux skills 4001 to 4006 map to miracles 19 to 24 in order; the result is a fraction and
        // is 0 for unowned miracles or other skill IDs.
        switch (auxSkillId)
        {
            case 4001:
                if (MiracleIdArr.Contains(19))
                {
                    reduceNum = (GetMiracleOrigionValue(19)) / 100;
                }
                break;
            case 4002:
                if (MiracleIdArr.Contains(20))
                {
                    reduceNum = (GetMiracleOrigionValue(20)) / 100;
                }
                break;
            case 4003:
                if (MiracleIdArr.Contains(21))
                {
                    reduceNum = (GetMiracleOrigionValue(21)) / 100;
                }
                break;
            case 4004:
                if (MiracleIdArr.Contains(22))
                {
                    reduceNum = (GetMiracleOrigionValue(22)) / 100;
                }
                break;
            case 4005:
                if (MiracleIdArr.Contains(23))
                {
                    reduceNum = (GetMiracleOrigionValue(23)) / 100;
                }
                break;

            case 4006:
                if (MiracleIdArr.Contains(24))
                {
                    reduceNum = (GetMiracleOrigionValue(24)) / 100;
                }
                break;
            default:
                break;
        }

        return reduceNum;
    }

    /// <summary>
    /// 通过掉落方法传来的ID结算出给予玩家的增益数值
    /// </summary>
    /// <param name="skilid"></param>
    /// <returns></returns>
    public float GetAuxSkillAddBudfferValue(int skilid)
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        float valuenum = 0f;
        // Skill 4006 reads miracle 3, 4005 reads 10 and 4002 reads 7, each as a fraction; any
        // other skill ID or an unowned miracle gives 0.
        switch (skilid)
        {
            case 4006:
                if (MiracleIdArr.Contains(3))
                {
                    float value3 = GetMiracleOrigionValue(3);
                    valuenum = value3 / 100;
                }
                break;
            case 4005:
                if (MiracleIdArr.Contains(10))
                {
                    float value10 = GetMiracleOrigionValue(10);
                    valuenum = value10 / 100;
                }
                break;
            case 4002:
                if (MiracleIdArr.Contains(7))
                {
                    float value7 = GetMiracleOrigionValue(7);
                    valuenum = value7 / 100;
                }
                break;
            default:
                valuenum = 0f;
                break;
        }
        return valuenum;
    }



    /// <summary>
    /// 返回要减多少小怪活得概率 - 奇迹18
    /// </summary>
    /// <returns></returns>
    public float ReturnReduceNum()
    {
        float varReturn = 0f;
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (MiracleIdArr.Contains(18))
        {
            // Raw accumulated value of miracle 18, not divided by 100.
            varReturn = GetMiracleOrigionValue(18);
        }
        return varReturn;
    }


    /// <summary>
    /// 返回要给玩家增加金币十倍获取的概率 - 奇迹26 贪婪的强化
    /// </summary>
    /// <returns></returns>
    public float GetDecupleGlodValue()
    {
        float varReturn = 0f;
        int[] iArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (iArr.Contains(26))//奇迹26 贪婪的强化
        {
            varReturn = GetMiracleOrigionValue(26);
        }
        return varReturn;
    }

    /// <summary>
    /// 返回要获得当前层级解锁的奇特宝石数 - 奇迹25 贪婪的获得
    /// </summary>
    /// <returns></returns>
    public float ReturnMircleCurrentID()
    {
        // Defaults to 1 rather than 0 when miracle 25 is not owned.
        float varReturn = 1f;
        int[] iArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (iArr.Contains(25))//奇迹25 贪婪的获得
        {
            varReturn = GetMiracleOrigionValue(25);
        }
        return varReturn;
    }

    /// <summary>
    /// 给哪些金币怪的出现概率增加多少倍 - 奇迹14 贪婪的发现
    /// </summary>
    /// <returns></returns>
    public float GlodMonsterShowValue()
    {
        float varReturn = 0f;
        int[] iArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (iArr.Contains(14))//奇迹14 贪婪的发现
        {
            // Scaled by 10 instead of divided by 100: a value of 3 returns 30.
            varReturn = GetMiracleOrigionValue(14) * 10;
        }
        return varReturn;
    }

    /// <summary>
    /// 给哪些宝箱怪的出现概率增加多少倍 - 奇迹15 贪婪的快乐
    /// </summary>
    /// <returns></returns>
    public float ChestMonsterShowValue()
    {
        float varReturn = 0f;
        int[] iArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (iArr.Contains(15))//奇迹15 贪婪的快乐
        {
            varReturn = GetMiracleOrigionValue(15) * 10;
        }
        return varReturn;
    }

    /// <summary>
    /// 增加的水晶数量 - 奇迹5 自爆奇迹
    /// </summary>
    /// <returns></returns>
    public float SuicideCrystalAddValue()
    {
        float varReturn = 0f;
        int[] iArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (iArr.Contains(5))//自爆奇迹
        {
            // Fraction of the accumulated value, e.g. 20 becomes 0.2.
            varReturn = GetMiracleOrigionValue(5) / 100;
        }
        return varReturn;
    }

    /// <summary>
    /// 灵犀额外增加多少比例，奇迹12 苏醒奇迹
    /// </summary>
    /// <returns></returns>
    public float LinSeMiracleAddValue()
    {
        float varReturn = 0f;
        int[] iArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        if (iArr.Contains(12))//奇迹12 苏醒奇迹
        {
            // Fraction of the accumulated value; 0 when miracle 12 is not owned.
            varReturn = GetMiracleOrigionValue(12) / 100;
        }
        return varReturn;
    }

    /// <summary>
    /// 掉落刷新奇迹所使用的水晶数
    /// </summary>
    /// <returns></returns>
    public int RefreshUsedCrystal()
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        int usedCryNum = 0;
        // Refresh price rises linearly with owned count: base 10 with 3 owned miracles gives 10 +
        // 6 = 16.
        usedCryNum = mpDataList[0].RefreshUsedCrystal + (MiracleIdArr.Length * 2);
        return usedCryNum;
    }

    /// <summary>
    /// 掉落刷新奇迹所使用的钻石数
    /// </summary>
    /// <returns></returns>
    public int RefreshUsedDiamond()
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        int usedDiaNum = 0;
        // Same linear rule as the crystal refresh price, using the diamond base.
        usedDiaNum = mpDataList[0].RefreshUsedDiamond + (MiracleIdArr.Length * 2);
        return usedDiaNum;
    }

    /// <summary>
    /// 掉落获取奇迹所使用的水晶数
    /// </summary>
    /// <returns></returns>
    public int CallMiracleUsedCrystal()
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        int usedCryNum = 0;
        // Summon price rises with the square of owned count: base 20 with 3 owned gives 20 + 9 =
        // 29.
        usedCryNum = mpDataList[0].SummonUsedCrystal + (int)Mathf.Pow(MiracleIdArr.Length, 2);
        return usedCryNum;
    }

    /// <summary>
    /// 掉落获取奇迹所使用的钻石数
    /// </summary>
    /// <returns></returns>
    public int CallMiracleUsedDiamond()
    {
        int[] MiracleIdArr = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        int usedDiaNum = 0;
        // Same squared rule as the crystal summon price, using the diamond base.
        usedDiaNum = mpDataList[0].SummonUsedDiamond + (int)Mathf.Pow(MiracleIdArr.Length, 2);
        return usedDiaNum;
    }

    /// <summary>
    /// Latch set once the guide opens; OnUpdate then returns at once every frame, so the guide
    /// opens at most once per module instance.
    /// </summary>
    private bool guideCanShowMiracle;
    /// <summary>
    /// Cached on first use so the module lookup is not repeated each frame; stays null and skips
    /// the frame while HeroModule is unavailable.
    /// </summary>
    HeroModule hm;
    /// <summary>
    /// 奇迹
    /// </summary>
    /// <param name="ElapsedSeconds"></param>
    public void OnUpdate(float ElapsedSeconds)
    {
        if (guideCanShowMiracle)
        {
            return;
        }

        if (hm == null)
            hm = ModuleManager.Instance.GetModule<HeroModule>();
        if (hm == null)
            return;

        // Opens the guide once PassRoundId reaches 69, the user still needs the miracle guide, no
        // other guide is active, and the sign-up guide is finished.
        if ((!guideCanShowMiracle&&NetMessageStation.Instance.StatisticsDataTable.PassRoundId + 1 >= 70) && Singleton<UserData>.Instance.NeedMiracleGuide&&!Game.Instance.IsGuideState && !Singleton<UserData>.Instance.NeedSignUpGuide)
        {
            guideCanShowMiracle = true;
            // Marking the game as in a guide state blocks the !IsGuideState check above from
            // starting a second guide before this panel opens.
            Game.Instance.IsGuideState = true;
            UIManager.Instance.CloseGuideMutexUI();
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_miracle, typeof(GuideMiracle));
        }
    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {
        
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
        
    }

    /// <summary>
    /// Reports EnumUpdateOrder.First to the update loop for this module.
    /// </summary>
    public EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }
}

/// <summary>
/// Plain holder for the shared refresh, summon and attack constants; any property whose key is
/// absent from the JSON stays 0.
/// </summary>
public class MiraclePropData
{
    private int refreshUsedCrystal;//刷新 使用的水晶数
    private int refreshUsedDiamond;//刷新 使用的钻石数
    private int summonUsedCrystal;//召唤 使用的水晶数
    private int summonUsedDiamond;//召唤 使用的钻石数
    private int miracleAddToAtk;//奇迹直接增加给玩家的攻击力
    private int everyLvAddToAtk;//奇迹每级增加给玩家的攻击力

    public int EveryLvAddToAtk
    {
        get
        {
            return everyLvAddToAtk;
        }

        set
        {
            everyLvAddToAtk = value;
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

    public int RefreshUsedCrystal
    {
        get
        {
            return refreshUsedCrystal;
        }

        set
        {
            refreshUsedCrystal = value;
        }
    }

    public int RefreshUsedDiamond
    {
        get
        {
            return refreshUsedDiamond;
        }

        set
        {
            refreshUsedDiamond = value;
        }
    }

    public int SummonUsedCrystal
    {
        get
        {
            return summonUsedCrystal;
        }

        set
        {
            summonUsedCrystal = value;
        }
    }

    public int SummonUsedDiamond
    {
        get
        {
            return summonUsedDiamond;
        }

        set
        {
            summonUsedDiamond = value;
        }
    }
}
