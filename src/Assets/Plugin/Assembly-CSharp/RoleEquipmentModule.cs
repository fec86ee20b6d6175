/*
 * Loads equipment definitions from a JSON text asset into an id-keyed table of RoleEquipmentData
 * and drives equipment levelling, while owned ids and levels live in NetMessageStation's
 * EquipDataTable. An upgrade deducts the cached price, raises the level, recomputes total attack,
 * pushes it to HeroModule and applies the item's final effect. Total attack sums per-item attack,
 * adds the hero-attack buff and scales by achievement, miracle and maid bonuses; each recompute
 * also refreshes the cached single-level prices. Notifications forward attack changes to the
 * equipment UI, and the per-frame update opens an equipment guide once gold covers item 1's price.
 */
using UnityEngine;
using System.Collections.Generic;
using BigIntegerLibrary;

/// <summary>
/// Record for one equipment, filled by InitLocalData. coinCost and atkStrength are stored already
/// divided by 10000, and EquipmentCurrPrice is a cache written by GetEquipmentPrice.
/// </summary>
public class RoleEquipmentData
{
    //装备名称
    private string equipmentName;
    //资源名称
    private string equipmentSpriteName;
    //装备ID
    private int equipmentId;
    //升级金额与基础金币比
    private float coinCost;

    private BigInteger huafeijinbixishu = 0L;//花费的金币的系数
    private BigInteger equipmentAttack = 0L;//装备攻击力
    private BigInteger equipmentAddAtk = 0L;//装备每0-200升级加成万分比
    private BigInteger equipmentPrice = 0L;

    public BigInteger Huafeijinbixishu
    {
        get { return huafeijinbixishu; }
        set { huafeijinbixishu = value; }
    }
    public BigInteger EquipmentAddAttack
    {
        get { return equipmentAddAtk; }
        set { equipmentAddAtk = value; }
    }

    /// <summary>
    /// Cache only: GetCurrEquipmentPrice and UpgradeEquipmet read this value, so it holds whichever
    /// multiple was last priced for this id.
    /// </summary>
    public BigInteger EquipmentCurrPrice
    {
        get { return equipmentCurrPrice; }
        set { equipmentCurrPrice = value; }
    }
    //装备升级1次需要消耗的金币数量
    private BigInteger equipmentCurrPrice;

    // 装备名称
    public string EquipmentName
    {
        get
        {
            return equipmentName;
        }
        set
        {
            equipmentName = value;
        }
    }
    // 资源名称
    public string EquipmentSpriteName
    {
        get
        {
            return equipmentSpriteName;
        }
        set
        {
            equipmentSpriteName = value;
        }
    }
    // 装备ID
    public int EquipmentId
    {
        get
        {
            return equipmentId;
        }
        set
        {
            equipmentId = value;
        }
    }
    // 装备攻击力
    public BigInteger EquipmentAttack
    {
        get
        {
            return equipmentAttack;
        }
        set
        {
            equipmentAttack = value;
        }
    }

    //装备升级1次所需的金币价格
    public BigInteger EquipmentPrice
    {
        get
        {
            return equipmentPrice;
        }
        set
        {
            equipmentPrice = value;
        }
    }
    //装备升级金额与基础金币比
    public float CoinCost
    {
        get
        {
            return coinCost;
        }
        set
        {
            coinCost = value;
        }
    }

    //角色基础攻击力
    private float atkStrength;
    // 基础攻击力
    public float AtkStrength
    {
        get
        {
            return atkStrength;
        }
        set
        {
            atkStrength = value;
        }
    }

    /// <summary>
    /// Effects are kept in file order. CheckEffect, GetAttackBuff and GetBuff read only the last
    /// entry, so each equipment is expected to list at least one effect.
    /// </summary>
    private List<EquipmentEffectData> equipmentEffectData = new List<EquipmentEffectData>();
    // 装备效果
    public List<EquipmentEffectData> EquipmentEffectList
    {
        get
        {
            return equipmentEffectData;
        }
        set
        {
            equipmentEffectData = value;
        }
    }
}

public class RoleEquipmentModule : BaseObject, IUpdate
{
    //****通用数据
    #region 通用数据
    private RoleEquipmentModule instance;
    //装备数据路径
    private const string EquipmentDataPath = "equipment_list_part.txt";
    private string path = "data/equip_lv_atk";
    //装备数据字典
    private Dictionary<int, RoleEquipmentData> roleEquipdataDic = new Dictionary<int, RoleEquipmentData>();
    /// <summary>
    /// Returns the live dictionary, so callers such as the info popup see the same records whose
    /// cached price GetEquipmentPrice updates.
    /// </summary>
    public Dictionary<int, RoleEquipmentData> RoleEquipDataDic
    {
        get { return roleEquipdataDic; }
    }
    public Dictionary<int, BigInteger> EquipPrice = new Dictionary<int, BigInteger>();
    //装备item
    public GameObject EquipmentItem;
    public GameObject btnani;
    public int id;
    //装备升级里的Item
    public GameObject equipmentinofitem;
    public GameObject suxingitem;
    public bool IsPlay;
    #endregion

    //****装备功能
    #region 装备Equipment
    //玩家装备总攻击力
    private BigInteger equipAtk = 0L;
    /// <summary>
    /// Raw sum of per-item attack before the hero-attack buff and percentage bonuses; EquipTotalAtk
    /// returns the final scaled value.
    /// </summary>
    private BigInteger myEquipAtk = 0L;
    public BigInteger MyEquipAtk
    {
        get { return myEquipAtk; }
    }
    public BigInteger EquipTotalAtk
    {
        get { return equipAtk; }
    }
    #endregion

    //点击每个装备的id
    public int Onclickequipmentid = 0;
    //装备升级倍数
    public int multipleNum = 1;
    public int lastmultipleNum = 1;

    /// <summary>
    /// When set, OnUpdate waits for the guide conditions, opens the equipment guide once and then
    /// clears this flag.
    /// </summary>
    public bool guideShowEquip = false;

    public RoleEquipmentModule()
    {
        AutoRegisterToModuleManager = true;
    }

    private StatisticsDataTable statisticsDataTable
    {
        get { return NetMessageStation.Instance.StatisticsDataTable; }
    }
    //编辑界面的装备ui脚本
    private UIRoleEquipment UIroleEquipment;

    //当加载时，先初始化数据。
    protected override void OnLoad()
    {
        base.OnLoad();
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.AtkuiAdd.ToString(),
            new ControllerHandler(UIAddAtk));
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Tapatk.ToString(),
            new ControllerHandler(UIAddTapatk));
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.OnReincarn.ToString(), new ControllerHandler(OnReincarn));

        InitLocalData();
    }
    public void InitLocalData()
    {
        //获取装备资源
        Object obj = Resources.Load("data/equipment_list_part");
        // The asset is loaded by path without extension; if it is missing or not a TextAsset,
        // myTextAsset is null and reading text throws.
        TextAsset myTextAsset = obj as TextAsset;
        string data = myTextAsset.text;
        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(data);

        //初始化装备数据
        if (jd.Keys.Contains("Equipment"))
        {
            LitJson.JsonData equipmentList = jd["Equipment"];

            // Each array entry becomes one record. Keys absent from an entry leave that record's
            // defaults, so an entry without equipmentId is stored under id 0.
            for (int i = 0; i < equipmentList.Count; i++)
            {
                LitJson.JsonData tempJd = equipmentList[i];
                RoleEquipmentData roleEquipmentData = new RoleEquipmentData();

                if (tempJd.Keys.Contains("equipmentId"))
                {
                    roleEquipmentData.EquipmentId = (int)tempJd["equipmentId"];
                }
                if (tempJd.Keys.Contains("equipmentName"))
                {
                    roleEquipmentData.EquipmentName = (string)tempJd["equipmentName"];
                }
                if (tempJd.Keys.Contains("equipmentSpriteName"))
                {
                    roleEquipmentData.EquipmentSpriteName = (string)tempJd["equipmentSpriteName"];
                }
                if (tempJd.Keys.Contains("equipmentAttack"))
                {
                    // Parsed from the JSON value's text into a BigInteger rather than cast, so
                    // large attack values are kept whole.
                    roleEquipmentData.EquipmentAttack = BigInteger.Parse(tempJd["equipmentAttack"].ToString());
                }
                if (tempJd.Keys.Contains("equipmentAddAtk"))
                {
                    roleEquipmentData.EquipmentAddAttack = BigInteger.Parse(tempJd["equipmentAddAtk"].ToString());
                }
                if (tempJd.Keys.Contains("huafeijinbixishu"))
                {
                    roleEquipmentData.Huafeijinbixishu = BigInteger.Parse(tempJd["huafeijinbixishu"].ToString());
                }

                if (tempJd.Keys.Contains("equipmentPrice"))
                {
                    roleEquipmentData.EquipmentPrice = BigInteger.Parse(tempJd["equipmentPrice"].ToString());
                }
                if (tempJd.Keys.Contains("coinCost"))
                {
                    // Stored in units of 1/10000: for example, 15000 becomes 1.5. atkStrength and
                    // effectValue use the same scale.
                    roleEquipmentData.CoinCost = float.Parse((tempJd["coinCost"].ToString())) / 10000;
                }
                if (tempJd.Keys.Contains("atkStrength"))
                {
                    roleEquipmentData.AtkStrength = float.Parse(tempJd["atkStrength"].ToString()) / 10000;
                }


                if (tempJd.Keys.Contains("effectList"))
                {
                    LitJson.JsonData equipEffectList = tempJd["effectList"];

                    for (int j = 0; j < equipEffectList.Count; j++)
                    {
                        LitJson.JsonData equipEffectJD = equipEffectList[j];
                        EquipmentEffectData effectData = new EquipmentEffectData();
                        if (equipEffectJD.Keys.Contains("lv"))
                        {
                            effectData.Lv = (int)equipEffectJD["lv"];
                        }
                        if (equipEffectJD.Keys.Contains("effectId"))
                        {
                            // The numeric effectId is cast straight to EquipmentEffect, so a
                            // number without a named member becomes an unnamed value that
                            // CheckEffect sends to its default branch.
                            effectData.EquipmentEffectType = (EquipmentEffect)((int)equipEffectJD["effectId"]);
                        }
                        if (equipEffectJD.Keys.Contains("effectValue"))
                        {
                            effectData.EffectValue = float.Parse((equipEffectJD["effectValue"].ToString())) / 10000;
                        }
                        if (equipEffectJD.Keys.Contains("sprite"))
                        {
                            effectData.Effectsprite = (string)equipEffectJD["sprite"];
                        }
                        if (equipEffectJD.Keys.Contains("name"))
                        {
                            effectData.Effectname = (string)equipEffectJD["name"];
                        }
                        if (equipEffectJD.Keys.Contains("describe"))
                        {
                            effectData.Describe = (string)equipEffectJD["describe"];
                        }
                        roleEquipmentData.EquipmentEffectList.Add(effectData);
                    }
                }

                // Dictionary.Add throws ArgumentException on a repeated id, which stops the load
                // of the remaining entries.
                roleEquipdataDic.Add(roleEquipmentData.EquipmentId, roleEquipmentData);
            }
        }

        // Prefabs are loaded once here and instantiated by UI scripts, such as the effect rows in
        // the info popup.
        EquipmentItem = Resources.Load("ui_prefab/ui_equipmen_item") as GameObject;
        equipmentinofitem = Resources.Load("ui_prefab/ui_equipmentinof_item") as GameObject;
        suxingitem = Resources.Load("ui_prefab/ui_suxing_item") as GameObject;
        btnani = Resources.Load("ui_prefab/equiptx") as GameObject;
        // Runs after the table is filled, since the attack sum and the price refresh look up
        // records by id.
        CaculateEquipToaltAtk();
    }
    private void OnReincarn(Notification notify)
    {
        // Only a normal reincarnation resets equipment: owned items are cleared, total attack is
        // recomputed and sent to the hero, and the equipment window is closed.
        if (GlobalManager.currentReincarnState == ReincarnState.Normal)
        {
            NetMessageStation.Instance.EquipDataTable.ClearAllOwnedEquip();
            CaculateEquipToaltAtk();
            ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(EquipTotalAtk);
            UIManager.Instance.CloseUI(EnumUIType.ui_role_equipment);
        }
    }

    #region 每个方法的使用说明。

    /// <summary>
    /// Owned ids come from NetMessageStation's EquipDataTable. The loops below index
    /// RoleEquipDataDic with them, so each owned id must also be a key of the equipment table.
    /// </summary>
    public List<int> OwnedEquipIds//已开启装备
    {
        get { return NetMessageStation.Instance.EquipDataTable.OwnedEquipIds; }
    }
    #endregion


    /// <summary>
    /// 更新顺序
    /// </summary>
    public EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }
    //解锁装备 id装备id lv初始等级
    public void AddEquipItem(int id, int lv)
    {
        NetMessageStation.Instance.EquipDataTable.AddEquip(id, lv);
    }
    public int GetEquipLv(int id)
    {
        return NetMessageStation.Instance.EquipDataTable.GetEquipLv(id);
    }
    public void SetEquipLv(int id, int lv)
    {
        NetMessageStation.Instance.EquipDataTable.SetEquipLv(id, lv);
    }
    /// <summary>
    /// ****本地ui操作
    /// </summary>
    //获取编辑界面的装备UI操作
    private void uiEquipmentTo()
    {
        // Fetched again for every message; a null result means the UI update is skipped.
        UIroleEquipment = UIManager.Instance.GetUI<UIRoleEquipment>(EnumUIType.ui_role_equipment);
    }
    private void UIAddAtk(Notification notify)
    {
        if (notify.Content != null)
        {
            // The payload must be a BigInteger; any other type makes the cast throw
            // InvalidCastException.
            BigInteger num = (BigInteger)notify.Content;
            uiEquipmentTo();

            if (null != UIroleEquipment)
            {//将装备总攻击ui设置到编辑界面
                UIroleEquipment.UIAddAtk(num);
            }
        }
    }
    private void UIAddTapatk(Notification notify)
    {
        if (notify.Content != null)
        {
            BigInteger num = (BigInteger)notify.Content;
            uiEquipmentTo();

            if (null != UIroleEquipment)
            {//将装备对应的点击伤害的ui设置到编辑界面
                UIroleEquipment.UIAddTapatkAtk(num);
            }
        }
    }
    //升级装备
    public void UpgradeEquipmet(int id, int multipleNum)
    {
        //装备升级次数放入日志
        statisticsDataTable.SetUpgradeEquipCount(multipleNum);
        //购买装备扣金币
        BigInteger price = GetCurrEquipmentPrice(id);
        // Charges the price cached by the last GetEquipmentPrice call for this id rather than a
        // fresh computation, so the caller must price the same multiple first.
        ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroGold(price);
        //升级装备对相应装备的值加倍数
        if (OwnedEquipIds.Contains(id))
        {
            // Owned items gain multipleNum levels, while a new item is added at level 1 whatever
            // multipleNum is.
            int lv = GetEquipLv(id);
            lv += multipleNum;
            SetEquipLv(id, lv);
        }
        else
        {
            AddEquipItem(id, 1);
        }

        //计算装备总攻击
        CaculateEquipToaltAtk();
        //添加装备总攻击到主角
        ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(EquipTotalAtk);
        //检查此装备的效果开启与否
        CheckEffect(id);

        // Analytics payload for the gold-spend event; the level is read after the upgrade, and the
        // price is logged in scientific notation.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("消耗类型", "购买装备");
        data.Add("装备Id", id.ToString());
        data.Add("装备名称", roleEquipdataDic[id].EquipmentName);
        data.Add("提升装备等级量级", multipleNum.ToString());
        data.Add("升级后装备等级", GetEquipLv(id).ToString());
        data.Add("消耗的金币数", SpecialNumber.ToScientificNotation(price));

        TalkingDataSDK.OnEvent("消耗金币", data);
    }
    //计算全部装备总攻击
    public void CaculateEquipToaltAtk()
    {
        // Reset first because GetAttackBuff reads equipAtk and must see this pass's raw sum, not
        // the previous final total.
        equipAtk = 0L;
        int equipmentId = 0;

        AchieveModule achieveModule = ModuleManager.Instance.GetModule<AchieveModule>();
        MiracleModule miracleModule = ModuleManager.Instance.GetModule<MiracleModule>();
        MaidModule maidModule = ModuleManager.Instance.GetModule<MaidModule>();
        // Example: two owned items whose attacks at their levels are 300 and 700 give a raw sum of
        // 1000.
        for (int i = 0; i < OwnedEquipIds.Count; i++)
        {
            equipmentId = OwnedEquipIds[i];
            equipAtk = equipAtk + GetEquimentAtk(equipmentId, NetMessageStation.Instance.EquipDataTable.GetEquipLv(equipmentId));
        }

        myEquipAtk = equipAtk;
        // Order matters: the hero-attack buff is computed from the raw sum held in equipAtk at
        // this point, before the percentage bonuses are applied.
        equipAtk = equipAtk + GetAttackBuff(EquipmentEffect.HeroAtk);
        if (achieveModule != null)
        {
            // Bonuses are whole percentages added to 100. With a sum of 1000 and bonuses totalling
            // 50, equipAtk becomes 1000 * 150 / 100 = 1500.
            equipAtk = equipAtk * (achieveModule.ComputeAllAchAddition() + miracleModule.ComputeAllMiracleAddition() + maidModule.ComputeAllMaidAddition() + 100) / 100;
        }
        if (ModuleManager.Instance.GetModule<SkillModule>() != null)
        {
            // Tap attack and hero real attack are refreshed only after equipAtk holds its final
            // value.
            ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();
        }
        if (ModuleManager.Instance.GetModule<HeroModule>() != null)
        {
            ModuleManager.Instance.GetModule<HeroModule>().UpdateHeroRealAtk();
        }
        if (ModuleManager.Instance.GetModule<MiracleModule>() != null)
        {
            // Refreshes the cached single-level price of ids 1 to Count, which assumes ids run
            // contiguously from 1; GetEquipmentPrice skips ids that are not in the table. Any
            // multi-level price cached earlier is replaced.
            for (int i = 0; i < RoleEquipDataDic.Count; i++)
            {
                GetEquipmentPrice(i + 1, 1);
            }
        }
    }
    //检查装备效果
    private void CheckEffect(int id)
    {
        int lv = GetEquipLv(id);

        // Only the final effect entry is checked, and only once the level reaches that entry's
        // level.
        EquipmentEffectData effectData = RoleEquipDataDic[id].EquipmentEffectList[RoleEquipDataDic[id].EquipmentEffectList.Count - 1];
        int Lvs = effectData.Lv;

        if (Lvs <= lv)
        {
            switch (effectData.EquipmentEffectType)
            {
                case EquipmentEffect.HeroAtk://增加英雄攻击力
                    // Hero-attack effects feed the total through GetAttackBuff, so the whole total
                    // is recomputed.
                    CaculateEquipToaltAtk();
                    break;
                case EquipmentEffect.HeroAtkSpeed://增加英雄攻击速度
                    break;
                case EquipmentEffect.TapAtk://点击伤害
                    ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();
                    break;
                case EquipmentEffect.TapCritProbability://技能暴击机率增加
                    EquipAddSkillbuff();
                    break;
                case EquipmentEffect.TapCritAtkProbability://技能暴击倍数增加
                    EquipAddSkillCritpbuff();
                    break;
                case EquipmentEffect.GoldDrop://掉落金币
                    EquipAddGlobbuff();
                    break;
                default:
                    Debug.Log("不存在的装备属性");
                    break;
            }
        }
    }

    /// <summary>
    /// 装备费用计算
    /// </summary>
    /// <param name="id"></param>
    /// <param name="multiple">升级倍数1,10,25,50,100</param>
    public BigInteger GetEquipmentPrice(int id, int multiple)
    {
        // Unknown ids return 0 and cache nothing.
        BigInteger returnprice = 0L;
        if (roleEquipdataDic.ContainsKey(id))
        {
            BigInteger huafeijinbixishu = roleEquipdataDic[id].Huafeijinbixishu;//消耗系数
            BigInteger EquipmentPrice = roleEquipdataDic[id].EquipmentPrice;//装备一级时所花费的金币数
            int currentlv = GetEquipLv(id);
            // Growth starts as 11^lv and is later divided by powers of two through right shifts.
            BigInteger xishuPowNum = BigInteger.Pow(11, currentlv);//11系数的指数

            returnprice = EquipmentPrice * xishuPowNum;

            if (multiple == 1)
            {
                // Single level: EquipmentPrice * 11^lv >> lv. Example: price 10 at level 2 gives
                // 10 * 121 = 1210, shifted right by 2 = 302.
                returnprice = BigInteger.ShiftRight(returnprice, currentlv);
            }
            else
            {
                //等比数列求和公式的分母
                BigInteger denominator = BigInteger.Pow(11, multiple);
                //等比数列求和公式的分子
                BigInteger numerator = BigInteger.E(multiple);
                // priceRatio is 11^multiple minus BigInteger.E(multiple); the product is then
                // shifted right by multiple + lv - 1 bits.
                BigInteger priceRatio = denominator - numerator;
                //累计乘上系数
                returnprice *= priceRatio;

                returnprice = BigInteger.ShiftRight(returnprice, (multiple + currentlv - 1));

            }
            // Applies the miracle discount as a truncated whole percentage. Example: a value of
            // 0.25 multiplies by 75 and divides by 100.
            returnprice = returnprice * (int)((1.0f - ModuleManager.Instance.GetModule<MiracleModule>().LinSeMiracleAddValue()) * 100) / 100;
            // A known id never gets a zero price; results that shift down to 0 become 1.
            if (returnprice == 0L)
            {
                returnprice = 1L;
            }
            // Caches the result for GetCurrEquipmentPrice, replacing whatever multiple was priced
            // for this id before.
            roleEquipdataDic[id].EquipmentCurrPrice = returnprice;
        }
        return returnprice;
    }
    //获取当前价格
    public BigInteger GetCurrEquipmentPrice(int id)
    {
        BigInteger price = 0L;
        if (roleEquipdataDic.ContainsKey(id))
        {
            price = roleEquipdataDic[id].EquipmentCurrPrice;
        }
        return price;
    }
    //id 装备id lv 当前等级
    //获取装备攻击力
    public BigInteger GetEquimentAtk(int eid, int lv)
    {
        BigInteger atk = RoleEquipDataDic[eid].EquipmentAttack;//装备基础伤害
        // Linear base of atk * lv: for example, atk 5 at level 40 gives 200. Levels of 0 or below
        // return 0.
        BigInteger result = atk + atk * (lv - 1);
        if (lv <= 0)
        {
            return 0L;
        }
        int PerBuff1 = 0;
        int PerBuff2 = 0;
        foreach (EquipmentEffectData effectData in RoleEquipDataDic[eid].EquipmentEffectList)
        {
            // Only EquipAtk entries change item attack.
            if (effectData.EquipmentEffectType != EquipmentEffect.EquipAtk)
            {
                continue;
            }
            if (lv >= effectData.Lv)
            {
                // Each reached multiplier keeps one decimal: EffectValue 1.5 multiplies by 15 and
                // divides by 10, and any further digits are truncated.
                result = (result * ((int)(effectData.EffectValue * 10))) / 10;
            }
            // The entries at levels 200 and 1000 also supply repeat multipliers, truncated to
            // whole numbers; when no such entry exists they stay 0.
            if (effectData.Lv == 200)
            {
                PerBuff1 = (int)(effectData.EffectValue);
            }
            if (effectData.Lv == 1000)
            {
                PerBuff2 = (int)(effectData.EffectValue);
            }
        }
        // Example at level 300: count1 = 100 / 25 = 4 and count2 = 0, so count1 becomes 3 and
        // result is multiplied by PerBuff1^3. At level 1000: count1 = 32 - 1 - 1 = 30 and count2
        // drops to 0. Below level 225, count1 is 0 or negative and no power is applied.
        int count1 = (lv - 200) / 25;
        int count2 = lv / 1000;
        if (count1 > 0)
        {
            count1 = count1 - count2 - 1;
            result *= BigInteger.Pow(PerBuff1, count1);
        }
        if (count2 > 0)
        {
            count2--;
            result *= BigInteger.Pow(PerBuff2, count2);
        }
        return result;
    }
    //计算装备增益
    public BigInteger GetAttackBuff(EquipmentEffect efftype)
    {
        BigInteger buff = 0L;
        // Each matching item overwrites buff instead of adding to it, and times counts matches, so
        // the result is the last match's value times the number of matches. Example: two matches
        // of 0.25 on a sum of 1000 give 250, then 1000 * 500 / 1000 = 500.
        int times = 1;
        for (int i = 0; i < OwnedEquipIds.Count; i++)
        {
            int lv = GetEquipLv(OwnedEquipIds[i]);

            // Only the final effect entry of each owned item is considered.
            EquipmentEffectData effectData = RoleEquipDataDic[OwnedEquipIds[i]].EquipmentEffectList[RoleEquipDataDic[OwnedEquipIds[i]].EquipmentEffectList.Count - 1];
            if (effectData.EquipmentEffectType != efftype)
            {
                continue;
            }
            if (lv >= effectData.Lv)
            {
                // Rounded up to thousandths so the multiply stays in integers.
                int temp = Mathf.CeilToInt(effectData.EffectValue * 1000);
                buff = equipAtk * (times * temp) / 1000;
                times++;
            }
        }
        return buff;
    }

    //计算技能暴击机率
    public void EquipAddSkillbuff()
    {
        // SkillModule receives the new value first and is then told to recompute its crit chance.
        ModuleManager.Instance.GetModule<SkillModule>().EquipAddCritP = GetBuff(EquipmentEffect.TapCritProbability);
        ModuleManager.Instance.GetModule<SkillModule>().ChangeISkillCritP();
    }

    //掉落金币
    public void EquipAddGlobbuff()
    {
        ModuleManager.Instance.GetModule<HeroModule>().Equip_Addbuff = GetBuff(EquipmentEffect.GoldDrop);
    }
    //计算技能暴击伤害倍数
    public void EquipAddSkillCritpbuff()
    {
        ModuleManager.Instance.GetModule<SkillModule>().EquipCritAtkp = GetBuff(EquipmentEffect.TapCritAtkProbability);
        ModuleManager.Instance.GetModule<SkillModule>().ChangeSkillCritAtkP();
    }
    public float GetBuff(EquipmentEffect efftype)
    {
        float buff = 0f;
        int times = 1;
        for (int i = 0; i < OwnedEquipIds.Count; i++)
        {
            int lv = GetEquipLv(OwnedEquipIds[i]);

            EquipmentEffectData effectData = RoleEquipDataDic[OwnedEquipIds[i]].EquipmentEffectList[RoleEquipDataDic[OwnedEquipIds[i]].EquipmentEffectList.Count - 1];
            if (effectData.EquipmentEffectType != efftype)
            {
                continue;
            }
            if (lv >= effectData.Lv)
            {
                // Same overwrite pattern as GetAttackBuff, in float: two matching items of 0.25
                // give 2 * 0.25 = 0.5.
                buff = times * effectData.EffectValue;
                times++;
            }
        }
        return buff;
    }


    #region IUpdateDetails

    public void OnUpdate(float ElapsedSeconds)
    {
        // Module references are cached lazily, and the update does nothing until both RoundModule
        // and HeroModule exist.
        if (roundModule == null)
        {
            roundModule = ModuleManager.Instance.GetModule<RoundModule>();
        }
        if (roundModule == null)
        {
            return;
        }
        if (heroModule == null)
        {
            heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        }
        if (heroModule == null)
        {
            return;
        }
        if (!guideShowEquip)
        {
            return;
        }
        // Fires once: the flag is cleared, guide state is set so the check cannot pass again, and
        // monsters are stopped while the guide shows. The gold test uses the cached price of id 1.
        if (guideShowEquip
            && heroModule.HeroGold >= GetCurrEquipmentPrice(1)
            && Singleton<UserData>.Instance.NeedMainUIGuide
            && !Game.Instance.IsGuideState)
        {
            guideShowEquip = false;
            Game.Instance.IsGuideState = true;
            GlobalManager.CanMonsterMove = false;

            UIManager.Instance.OpenUI(EnumUIType.panel_guide_equip, typeof(GuideEquip));
        }
    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {

    }

    public void OnLateUpdate(float ElapsedSeconds)
    {

    }

    #endregion

    /// <summary>
    /// Sum of levels across all owned items; 0 when none are owned.
    /// </summary>
    public int CaculateEquiplv()
    {
        int lv = 0;
        for (int i = 0; i < OwnedEquipIds.Count; i++)
        {
            int tempLv = GetEquipLv(OwnedEquipIds[i]);
            lv += tempLv;
        }
        return lv;
    }
    //设置装备按钮特效
    public void CheckEquipmentBuyNew(BigInteger heroGold)
    {
        // At 30 or more owned items the button effect is switched off.
        if (OwnedEquipIds.Count >= 30)
        {
            IsPlay = false;
            return;
        }

        // Treats the next item to unlock as id owned count + 1, so items are expected to unlock in
        // id order; the cached price of that id is the threshold.
        int currId = OwnedEquipIds.Count + 1;
        BigInteger currMoney = GetCurrEquipmentPrice(currId);
        if (heroGold >= currMoney)
        {
            IsPlay = true;
        }
        else
        {
            IsPlay = false;
        }
    }

    /// <summary>
    /// Filled lazily by OnUpdate.
    /// </summary>
    RoundModule roundModule = null;
    HeroModule heroModule = null;
}
