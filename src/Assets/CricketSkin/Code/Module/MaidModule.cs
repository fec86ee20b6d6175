/*
 * Loads the maid definitions from a bundled JSON resource and answers lookups and derived values
 * for them: upgrade costs, talent bonuses, flat attack and element icons. Each maid's level comes
 * from the JSON, or from the server-side maid table when the maid is owned. Fragment or diamond
 * upgrades deduct the cost through HeroModule, send an analytics event, and then raise the level
 * through ChangeMaidLv, which writes the level back to the maid table. It also forwards attack-add
 * notifications to the maid skill panel when that panel can be found.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BigIntegerLibrary;
using LitJson;
using Object = UnityEngine.Object;

public class MaidModule : BaseObject
{
    /// <summary>
    /// Resources path without extension, loaded as a TextAsset by initLocalMaidDesList.
    /// </summary>
    private const string maidDesDataPath = "data/maid_list";
    /// <summary>
    /// The list every lookup in this class searches; it is filled in JSON order.
    /// </summary>
    private List<MaidData> maidDataList = new List<MaidData>();
    /// <summary>
    /// Searched by GetMaidIndex; key is the index it returns.
    /// </summary>
    private Dictionary<int, MaidData> dictMaid = new Dictionary<int, MaidData>();
    private MaidData maidData = new MaidData();
    private MaidDesUI Maiddesui;

    private List<int> unlockedMaidID = new List<int>();    //获得的女仆id表
    private List<int> lockedMaidID = new List<int>();  //迷失的女仆id表

    //Get Property
    public List<MaidData> MaidList
    {
        get { return maidDataList; }
    }

    public Dictionary<int, MaidData> DictMaid
    {
        get { return dictMaid; }
    }


    public MaidModule()
    {
        // Makes the base class register this module with the module manager on construction.
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        initLocalMaidDesList();
        // Both subscriptions use the enum member name as the message key, so senders must post
        // under the same ToString() names.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.AtkuiAdd.ToString(), UIAddAtk);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Tapatk.ToString(), UIAddTapatk);
    }

    private void onCRoundOver(Notification notify)
    {
    }
    //得到女仆UI找到class来更新点击加攻击数据
    private void MaiddesuiTo()  {
        // The panel is fetched again on every event and may be null when it is not available, in
        // which case the events below do nothing.
        Maiddesui = UIManager.Instance.GetUI<MaidDesUI>(EnumUIType.maid_skill_panel);
    }
    //招唤界面的点击加攻击事件
    private void UIAddAtk(Notification notify)  {
        if (notify.Content != null)  {
            // The sender must put a BigInteger in Content, or this cast throws.
            BigInteger addAtk = (BigInteger)notify.Content;
            MaiddesuiTo();
            if (null != Maiddesui)  {
                Maiddesui.UIAddAtk(addAtk);
            }
        }
    }
    //知识界面的点击加攻击事件
    private void UIAddTapatk(Notification notify)
    {
        if (notify.Content != null)
        {
            BigInteger addAtk = (BigInteger)notify.Content;
            MaiddesuiTo();
            if (null != Maiddesui)
            {
                Maiddesui.UIAddTapatkAtk(addAtk);
            }
        }
    }

    /// <summary>
    /// 取本地女仆列表数据
    /// </summary>
    public void initLocalMaidDesList()
    {
        //已获得女仆id
        List<int> ownedMaid = NetMessageStation.Instance.MaidDataTable.OwnedMaidIds;
        // The loaded asset's text is parsed as JSON whose root holds a "Maid" array; when that key
        // is absent no maids are loaded.
        TextAsset maidData = Resources.Load(maidDesDataPath) as TextAsset;
        string data = maidData.text;
        JsonData json = JsonMapper.ToObject(data);
        if (json.Keys.Contains("Maid"))
        {
            JsonData maidDatalist = json["Maid"];

            for (int i = 0; i < maidDatalist.Count; i++)
            {
                MaidData item = new MaidData();//女仆数据
                JsonData maidDataItem = maidDatalist[i];

                // Numeric fields are read via ToString and then parsed, so the JSON may store them
                // as numbers or as strings.
                item.MaidID = int.Parse(maidDataItem["MaidId"].ToString());
                item.MaidTypeId = int.Parse(maidDataItem["MaidTypeId"].ToString());
                item.SortId = int.Parse(maidDataItem["SortId"].ToString());
                item.MaidName = (string)maidDataItem["MaidName"];//女仆名称
                item.MaidLevel = int.Parse(maidDataItem["MaidLevel"].ToString());  //初始等级
                item.MaidMaxLevel = int.Parse(maidDataItem["MaidMaxLevel"].ToString());    //初始等级
                item.MaidTalentName = (string)maidDataItem["MaidTalentName"]; //女仆技能天赋名称
                item.MaidTalentAddition = float.Parse(maidDataItem["MaidTalentAddition"].ToString());//女仆技能天赋加成数值
                item.MaidTalentDes = (string)maidDataItem["MaidTalentDes"]; //女仆技能天赋描述
                item.MaidTalentDes02= (string)maidDataItem["MaidTalentDes02"]; //女仆技能天赋描述

                item.UpMaidNeedChipNum = int.Parse(maidDataItem["UpMaidNeedChipNum"].ToString());                  //升至下一等级需要的女仆碎片数量
                item.UpMaidNeedDia = int.Parse(maidDataItem["UpMaidNeedDiaNum"].ToString());
                item.CurrentChipNum = int.Parse(maidDataItem["CurrentChipNum"].ToString());//当前女仆碎片总数量属性
                item.MaidChipIcon = (string)maidDataItem["MaidChipIconName"];   //女仆碎片图标名称
                item.MaidTextureName = (string)maidDataItem["MaidTextureName"];
                item.MaidDescription = (string)maidDataItem["MaidDescripition"];//描述
                item.MaidHeadName = (string)maidDataItem["MaidHeadName"];
                item.MaidElementIcon = (string)maidDataItem["MaidElementName"];//女仆元素属性图标
                item.MaidTalentAddValue= float.Parse(maidDataItem["MaidTalentAddValue"].ToString());//女仆天赋提升

                item.MaidAddToAtk= int.Parse(maidDataItem["MaidAddToAtk"].ToString());

                // Owned maids take their level from the server table, overriding the JSON starting
                // level; others keep the JSON value.
                if (ownedMaid.Contains(item.MaidID)) {
                    item.MaidLevel = NetMessageStation.Instance.MaidDataTable.GetMaidLv(item.MaidID);
                }
                // Every maid id is put here, whether owned or not; ChangeMaidLv removes it when
                // the maid reaches level 1.
                lockedMaidID.Add(item.MaidID);
                // Entries are appended without clearing first; OnLoad calls this once.
                maidDataList.Add(item);
            }
        }
    }
    /// <summary>
    ///  取女仆列表下标
    /// </summary>
    /// <param name="mid"></param>
    /// <returns></returns>
    public int GetMaidIndex(int mid)
    {
        MaidData item = null;
        // Linear scan of dictMaid comparing MaidID; returns the first matching key, or -1 when
        // none matches.
        foreach (KeyValuePair<int, MaidData> kv in dictMaid)
        {
            item = kv.Value;
            if (item.MaidID == mid)
            {
                return kv.Key;
            }
        }
        return -1;
    }
    /// <summary>
    /// 将女仆按照解锁状态分类
    /// </summary>
    /// <param name="maidid"></param>
    private void SortMaidByLockState(int maidid)
    {
        if (maidData.MaidLevel > 0)
        {
            lockedMaidID.Remove(maidid);
            unlockedMaidID.Add(maidid);
        } 
    }

    /// <summary>
    /// 判断某maid是否解锁
    /// </summary>
    /// <param name="maidID"></param>
    /// <returns></returns>
    public bool JudgeMaidUnlock(int maidID) {
        // Ownership is read only from the server table's owned id list, not from the local level.
        if (NetMessageStation.Instance.MaidDataTable.OwnedMaidIds.Contains(maidID))
        {
            return true;
        } else
        {
            return false;
        }
    }

    //增加一个返回每个女仆升级所需碎片数量的方法
    public int GetMaidUpNum(int maidId)
    {
        int num = 0;
        MaidData maidDataByid = GetMaid(maidId);
        if (maidDataByid != null)
        {
            // Cost grows linearly with the next level, e.g. UpMaidNeedChipNum 10 at level 2 gives
            // 10 * 3 = 30 fragments; an unknown id gives 0.
            num = maidDataByid.UpMaidNeedChipNum * (maidDataByid.MaidLevel + 1);
        }
        return num;
    }

    public int GetMaidTypeId(int maidId)
    {
        int num = 0;
        MaidData maidDataByid = GetMaid(maidId);
        if (maidDataByid != null)
        {
            num = maidDataByid.MaidTypeId;
        }
        return num;
    }

    //增加一个返回每个女仆升级所需钻石数量的方法
    public int GetMaidUpNeedDiaNum(int maidId)
    {
        int num = 0;
        MaidData maidDataByid = GetMaid(maidId);
        if (maidDataByid != null)
        {
            // Same linear rule as fragments: UpMaidNeedDia 50 at level 1 gives 100 diamonds.
            num = maidDataByid.UpMaidNeedDia * (maidDataByid.MaidLevel + 1);
        }
        // Maid 6 ignores the level and always costs the flat UpMaidNeedDia.
        if (maidId == 6)
        {
            num = maidDataByid.UpMaidNeedDia;
        }
        return num;
    }



    //从maidData里添加一个方法，根据女仆的id查找并匹配相应女仆的数据
    public MaidData GetMaid(int maidId)
    {
        MaidData maid = null;
        // Returns the first entry with this MaidID, or null when none exists; callers below check
        // for null before reading fields.
        for (int i = 0; i < maidDataList.Count; i++)
        {
            if (maidDataList[i].MaidID == maidId)
            {
                maid = maidDataList[i];
                break;
            }
        }
        return maid;
    }

    public void UpMaidLv(int maidid)
    {
        // The cost is computed before the level changes, so it is the price of the current
        // upgrade.
        int chip = GetMaidUpNum(maidid);

        string consumeDebris;

        // Only ids 1 to 5 map to a HeroModule fragment counter; any other id deducts nothing and
        // reports an empty ConsumeDebris.
        switch (maidid)
        {

            case 1:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisThunder -= chip;
                consumeDebris = "DebrisThunder";
                break;
            case 2:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisEarth -= chip;
                consumeDebris = "DebrisEarth";
                break;
            case 3:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisFlame -= chip;
                consumeDebris = "DebrisFlame";
                break;
            case 4:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisLife -= chip;
                consumeDebris = "DebrisLife";
                break;
            case 5:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisIce -= chip;
                consumeDebris = "DebrisIce";
                break;
            default:
                consumeDebris = string.Empty;
                break;
        }
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("UpType", "碎片升级");
        dict.Add("Maid", GetMaid(maidid).MaidName);
        // Logged before ChangeMaidLv runs, so this is the level before the upgrade.
        dict.Add("MaidLvBeforeUp", GetMaid(maidid).MaidLevel.ToString());
        dict.Add("ConsumeDebris", consumeDebris);
        dict.Add("ConsumeDebrisC", chip.ToString());
        TalkingDataSDK.OnEvent("MaidUpLv", dict);

        ChangeMaidLv(maidid);
    }

    public void UpMaidLvUseDia(int maidId)
    {
        int num = GetMaidUpNeedDiaNum(maidId);
        // Diamonds are deducted by HeroModule before the level is raised; this method does not
        // check the balance itself.
        ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroDiamond(num);

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("UpType", "钻石升级");
        dict.Add("Maid", GetMaid(maidId).MaidName);
        dict.Add("MaidLvBeforeUp", GetMaid(maidId).MaidLevel.ToString());
        dict.Add("ConsumeDiamondC", num.ToString());
        TalkingDataSDK.OnEvent("MaidUpLv", dict);
        // Also reported as a purchase of one item priced at the diamond cost.
        TalkingDataSDK.OnPurchase("升级女仆", 1, num);

        ChangeMaidLv(maidId);
    }


    private void ChangeMaidLv(int maidid)
    {
        for (int i = 0; i < maidDataList.Count; i++)
        {
            if (maidDataList[i].MaidID == maidid)
            {
                // The level is raised here and immediately mirrored to the server maid table; this
                // method checks neither cost nor MaidMaxLevel.
                maidDataList[i].MaidLevel++;
                NetMessageStation.Instance.MaidDataTable.SetMaidLv(maidid, maidDataList[i].MaidLevel);
                // Reaching level 1 means the first unlock: the id leaves the locked list, joins
                // the owned ids (so JudgeMaidUnlock turns true) and a MaidUnlock event is sent.
                if (maidDataList[i].MaidLevel == 1)
                {
                    lockedMaidID.Remove(maidid);
                    NetMessageStation.Instance.MaidDataTable.OwnedMaidIds.Add(maidid);
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict.Add("Maid", GetMaid(maidid).MaidName);
                    TalkingDataSDK.OnEvent("MaidUnlock", dict);
                }
            }
        }
    }
    public void MailChangeMaidLv(int id)
    {
        // Raises the level with no cost deducted and no MaidUpLv event.
        ChangeMaidLv(id);
    }
    #region 计算女仆天赋加成
    /// <summary>
    /// 获取女仆天赋加成数值
    /// </summary>
    /// <param name="maidid"></param>
    /// <returns></returns>
    public  float GetMaidTalentValue(int maidid)
    {
        float maidTalentValue = 0;
        MaidData targetMaidData = GetMaid(maidid);
        if (targetMaidData != null)
        {
            // Base value plus a step per level above 1, e.g. Addition 5, AddValue 1.5, level 3
            // gives 5 + 1.5 * 2 = 8; an unknown id gives 0.
            maidTalentValue = targetMaidData.MaidTalentAddition + targetMaidData.MaidTalentAddValue * (targetMaidData.MaidLevel - 1);
        }
        return maidTalentValue;
    }

    /// <summary>
    /// 获取女仆固定战力加成
    /// </summary>
    /// <param name="maidid"></param>
    /// <returns></returns>
    public int GetMaidAddAtk(int maidid)
    {
        int MaidAddAtk = 0;
        MaidData targetMaidData = GetMaid(maidid);
        if (targetMaidData != null)
        {
            // Flat attack scales with level, e.g. MaidAddToAtk 100 at level 3 adds 300; level 0
            // adds nothing.
            MaidAddAtk = targetMaidData.MaidAddToAtk * targetMaidData.MaidLevel;
        }
        return MaidAddAtk;
    }
    /// <summary>
    /// 获取女仆最大等级
    /// </summary>
    /// <param name="maidid"></param>
    /// <returns></returns>
    public int GetMaidMaxLv(int maidid)
    {
        int MaxLv = 0;
        MaidData targetMaidData = GetMaid(maidid);
        if (targetMaidData != null)
        {
            MaxLv = targetMaidData.MaidMaxLevel;
        }
        return MaxLv;
    }
    /// <summary>
    /// 计算所有女仆加成之和
    /// </summary>
    /// <returns></returns>
    public int ComputeAllMaidAddition()
    {
        int AllMaidAtk = 0;
        // Sums GetMaidAddAtk for ids 1 through the list count, so it assumes maid ids run
        // consecutively from 1.
        for (int i = 1; i <= maidDataList.Count; i++)
        {
            AllMaidAtk += GetMaidAddAtk(i);
        }
        return AllMaidAtk;
    }
    #region 女仆天赋加成
    /// <summary>
    /// 计算怪兽的血量的减少
    /// </summary>
    /// <returns></returns>
    public float ReduceMonsterBlood()
    {
        float monsterHP = 0;
        // Each talent below reads one fixed maid id and turns its percentage value into a
        // fraction; here maid 4, e.g. talent 8 gives 0.08.
        monsterHP = GetMaidTalentValue(4) / 100f;
        return monsterHP;
    }
    /// <summary>
    /// CD缩短
    /// </summary>
    /// <returns></returns>
    public float RevertSkillCD()
    {
        float SkillCDPre = 0;
        SkillCDPre = GetMaidTalentValue(2) / 100f;
        return SkillCDPre;
    }

    /// <summary>
    /// 金币加成
    /// </summary>
    /// <returns></returns>
    public float AddMaidBufferGold()
    {
        float goldBuffer = 1;
        // Gold uses maid 1 as a multiplier, e.g. talent 8 gives 1.08; with no maid 1 it stays 1.
        goldBuffer = (1 + (GetMaidTalentValue(1) / 100f));
        return goldBuffer;
    }

    /// <summary>
    /// 女仆附加碎片产量加成
    /// </summary>
    /// <returns></returns>
    public float AddMaidChipBuffer()
    {
        float chipBuffer = 0;
        chipBuffer = GetMaidTalentValue(3) / 100f;
        return chipBuffer;
    }
    /// <summary>
    /// 女仆随机秒杀概率
    /// </summary>
    public int SecSkillBoss()
    {
        int seckillNum = 1;
        int currentPointId = ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id;
        // Only points whose id is a multiple of 5 can trigger the instant kill; every other point
        // returns 1.
        if (currentPointId % 5 == 0)
        {
            // The integer overload excludes the upper bound, so roll is 2 to 999, 998 outcomes.
            int roll = UnityEngine.Random.Range(2, 1000);
            // Maid 5's talent times 10 is the highest winning roll, e.g. talent 8 gives 80, so
            // rolls 2 to 80 win, 79 of 998 chances; 0 means kill, 1 means no kill.
            float newValue = GetMaidTalentValue(5) * 10f;
            if (roll >= 2 && roll <= newValue)
            {
                seckillNum = 0;
                Debug.Log("秒杀！！！！！！！！");
            }
        } else
        {
            seckillNum = 1;
        }
        return seckillNum;
    }

    #endregion


    #endregion

    public string GetMaidElementSprite(int maidId)
    {
        string spriteName = string.Empty;
        for (int i = 0; i < maidDataList.Count; i++)
        {
            if (maidDataList[i].MaidID == maidId)
            {
                // Returns the first match's icon name, or an empty string when the id is not
                // found.
                spriteName = maidDataList[i].MaidElementIcon;
                break;
            }
        }
        return spriteName;
    }
}
