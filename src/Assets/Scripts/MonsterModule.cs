/*
 * Runs the monsters and bosses of the fight scene. At load it reads the boss/chest drop,
 * hit-effect and boss-name tables from JSON resources and registers handlers for spawn, damage,
 * death and limit notifications. Every spawn takes the next currentMonsterId and files a
 * MonsterData and a GameObject under that id. The id is also written to the object's
 * MonsterController, which is how damage requests later reach ReduceBlood. A kill pays out gold or
 * drops scaled by the dropsNumber percentage and removes the data entry, and MonsterDead refills
 * the wave and tells RoundModule when the round is over. Init must run before any spawn because
 * spawned objects are parented under MonsterGroup.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MonsterModule : BaseObject
{

    /// <summary>
    /// Prefab names loaded from "effect/" into the blood pool by InitLifeBarFather; ReduceBlood
    /// also passes these same strings to MonsterController.AttackfightNum as fightNumType to choose
    /// how the damage number is shown.
    /// </summary>
    const string tapcritBlood = "tapcrit_blood_tx";
    const string tapatkBlood = "tapatk_blood_tx";
    const string heroatkBlood = "heroatk_blood_tx";
    /// <summary>
    /// Also used as both folder and file name: InitLifeBarFather loads "life_bar/life_bar".
    /// </summary>
    const string lifeBar = "life_bar";

	const string monsterNamePath = "monster/";
	const string bossNamePath = "boss/";

    const string monster_beattacked_big = "monster_beattack_effect/monster_beattacked_big";
    const string monster_beattacked_point = "monster_beattack_effect/monster_beattacked_point";
    const string monster_beattacked_small = "monster_beattack_effect/monster_beattacked_small";

    #region 变量
    /// <summary>
    /// Counts spawns in the current normal or boss round only; endless spawns skip it.
    /// RestMonsterData resets it, JudgeIsInitMonster compares it with the wave size, and
    /// CheckNowRemainMonster subtracts it from the wave size.
    /// </summary>
    int spawnedMonsterCount = 0;
    /// <summary>
    /// Resources path without extension; Resources.Load resolves it to a TextAsset under a
    /// Resources folder.
    /// </summary>
    const string bossDropCfgName = "data/boss_drop_list";

    /// <summary>
    /// 剩余怪兽数量
    /// </summary>
    int remainMonsterCount = 0;
    /// <summary>
    /// 击杀怪兽数量
    /// </summary>
    int deadMonsterCount = 0;
    /// <summary>
    /// 当前回合怪兽数量
    /// </summary>
    int currentRoundMonsterCount = 0;
    /// <summary>
    /// 当前怪兽ID
    /// </summary>
    int currentMonsterId = 0;

    /// <summary>
    /// 怪兽层
    /// </summary>
    GameObject MonsterGroup = null;
    /// <summary>
    /// 血条层
    /// </summary>
    GameObject LifeBarGroup = null;

    /// <summary>
    /// 是否可以创建怪兽
    /// </summary>
    bool isCanInitMonster = false;

    /// <summary>
    /// Keyed by the effect Type from the hit-effect table, not by EffectId; a Type only gets an
    /// entry when its prefab actually loaded.
    /// </summary>
    Dictionary<int, GameObject> monsterBeAttackedEffectDic = new Dictionary<int, GameObject>();
    /// <summary>
    /// Keyed by Type as well, so the table may hold at most one row per Type; Dictionary.Add throws
    /// on a repeated Type.
    /// </summary>
    Dictionary<int, MonsterRffectData> monsterBeAttedData = new Dictionary<int, MonsterRffectData>();

    // name list
    List<string> monsterPathList = new List<string>();
	List<string> bossPathList = new List<string>();
    /// <summary>
    /// Boss drop rows by id; when ids repeat, the first row is kept and later ones are dropped.
    /// </summary>
    Dictionary<int, BossDropItem> dicBossDropList = new Dictionary<int, BossDropItem>();
    /// <summary>
    /// ChestMonsterDead looks rows up by keys 1 to Count, so chest row ids must run consecutively
    /// from 1.
    /// </summary>
    Dictionary<int, ChestDropItem> dicChestDropList = new Dictionary<int, ChestDropItem>();

    #endregion

    #region API
    /// <summary>
    /// 怪兽血量
    /// </summary>
    BigIntegerLibrary.BigInteger monsterBlood = 0;
    /// <summary>
    /// 怪兽掉落金币值
    /// </summary>
    BigIntegerLibrary.BigInteger monsterPrice = 0;
    /// <summary>
    /// 怪兽【怪兽ID，怪兽信息】
    /// </summary>
    Dictionary<int, MonsterData> monsterList = new Dictionary<int, MonsterData>();
    /// <summary>
    /// 怪兽obj【怪兽ID，怪兽对象】
    /// </summary>
    Dictionary<int, GameObject> monsterObj = new Dictionary<int, GameObject>();

    /// <summary>
    /// The "pos" child transforms of live monsters; each spawn adds one and each kill in
    /// ReduceBlood removes it again.
    /// </summary>
    List<Transform> monsterTran = new List<Transform>();

    /// <summary>
    /// Keyed by the Boss string, which getBossId matches against the spawned object's name.
    /// </summary>
    Dictionary<string, BossNameData> bossNameDic = new Dictionary<string, BossNameData>();
    Dictionary<int, BossTypeName> bossTypeNameDic = new Dictionary<int, BossTypeName>();

    
    /// <summary>
    /// Returns the live dictionary itself, so a change made by a caller also changes what this
    /// module sees.
    /// </summary>
    public Dictionary<int, GameObject> MonsterBeAttackedEffectDic
    {
        get { return monsterBeAttackedEffectDic; }
    }

    public Dictionary<int, MonsterRffectData> MonsterBeAttedData
    {
        get { return monsterBeAttedData; }
    }

    /// <summary>
    /// 击杀数量
    /// </summary>
    public int DeadMonsterCount
    {
        get { return deadMonsterCount; }
    }

    /// <summary>
    /// 怪兽TRANSFORM
    /// </summary>
    public List<Transform> MonsterTran
    {
        get { return monsterTran; }
    }

    /// <summary>
    /// Shared statistics table that the kill handlers use to bump the monster, boss and chest kill
    /// counters.
    /// </summary>
    StatisticsDataTable statisticsDataTable
    {
        get
        {
            return NetMessageStation.Instance.StatisticsDataTable;
        }
    }

    /// <summary>
    /// 获取boss掉落道具id集合
    /// </summary>
    List<int> dropItemIds
    {
        // Builds a new list of the drop ids on every access, in the dictionary's enumeration
        // order; BossDeadDrop picks a random index into it.
        get
        {
            List<int> ids = new List<int>();
            foreach (KeyValuePair<int, BossDropItem> item in dicBossDropList)
            {
                if (!ids.Contains(item.Key))
                {
                    ids.Add(item.Key);
                }
            }

            return ids;
        }
    }

    /// <summary>
    /// Percentage applied to gold and item drops: 100 gives the full amount and 0 gives nothing.
    /// onRoleLimit is the only code that changes it.
    /// </summary>
    int dropsNumber = 100;

    /// <summary>
    /// 掉落数量比率 以百分比为单位
    /// </summary>
    public int DropsNumber {
        get
        {
            return dropsNumber;
        }
    }
       
    /// <summary>
    /// Stored in the role data table, not in this module; 0 means no boss has been chosen yet, and
    /// SaveMonsterInfo then rolls a new element type.
    /// </summary>
    public int BossId
    {
        get
        {
            return NetMessageStation.Instance.RoleDataTable.BossId;
        }
        private set { NetMessageStation.Instance.RoleDataTable.BossId = value; }
    }

    public int BossTypeId
    {
        get
        {
            return NetMessageStation.Instance.RoleDataTable.BossTypeId;
        }
        private set { NetMessageStation.Instance.RoleDataTable.BossTypeId = value; }
    }
    #endregion

    /// <summary>
    /// Lets ModuleManager register this module, which the GetModule&lt;MonsterModule&gt;() calls
    /// below depend on.
    /// </summary>
    public MonsterModule()
    {
        AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// The config tables are loaded before the handlers are registered, so a notification can never
    /// arrive before the drop and name tables exist. Note that SupplementMonster is routed to
    /// MonsterDead.
    /// </summary>
    protected override void OnLoad()
    {
        initCfgData();
		MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_InitMonster.ToString(), this.InitMonster);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_InitBoss.ToString(), this.InitBoss);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.SupplementMonster.ToString(), this.MonsterDead);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_MonsterBAttacked.ToString(), OnBeAttack);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_MonBAttackByTx.ToString(), OnBeAttackByTx);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_MonBAttackByCritTx.ToString(), OnBeAttackByCritTx);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.OnReincarn.ToString(), OnReincarn);
        MessageController.Instance.AddNotification("role_limit", onRoleLimit);
    }

    void initCfgData()
    {
        initBossDropData();
        initBeAttackedEffectData();
        InitBossNameData();
    }

    /// <summary>
    /// 初始化boss掉落配置信息
    /// </summary>
    void initBossDropData()
    { 
        // Resources.Load returns null for a missing asset, and the .text read on the next line
        // would then throw; the same holds for the other two table loaders.
        TextAsset assetsReader = (TextAsset)Resources.Load(bossDropCfgName);
        string jsonString = assetsReader.text;
        JsonData jd = JsonMapper.ToObject(jsonString);

        if (null == jd)
        {
            Debug.LogError("MonsterModule.cs : initBossDropData Error");
            return;
        }

        // Both sections are optional; a file without "BossDropItem" leaves the boss list empty,
        // and BossDeadDrop then has nothing to index.
        if (jd.Keys.Contains("BossDropItem"))
        {
            JsonData data = jd["BossDropItem"];

            for (int i = 0; i < data.Count; i++)
            {
                JsonData item = data[i];
                BossDropItem bdi = new BossDropItem();

                if (item.Keys.Contains("id"))
                {
                    bdi.Id = int.Parse(item["id"].ToString());
                }

                if (item.Keys.Contains("name"))
                {
                    bdi.Name = item["name"].ToString();
                }

                if (item.Keys.Contains("rate"))
                {
                    int rate = int.Parse(item["rate"].ToString());
                    // The rate is stored in ten-thousandths: 2500 becomes 0.25. BossDeadDrop
                    // compares a 0..99 roll with Rate*100 = 25, which gives a 25% chance.
                    bdi.Rate = rate / 10000f;
                }

                if (item.Keys.Contains("drop_min"))
                {
                    bdi.DropMin = int.Parse(item["drop_min"].ToString());
                }

                if (item.Keys.Contains("drop_max"))
                {
                    bdi.DropMax = int.Parse(item["drop_max"].ToString());
                }

                // When ids repeat, the first row is kept.
                if (!dicBossDropList.ContainsKey(bdi.Id))
                {
                    dicBossDropList.Add(bdi.Id, bdi);
                }
            }
        }

        if (jd.Keys.Contains("ChestDropItem"))
        {
            JsonData data = jd["ChestDropItem"];

            for (int i = 0; i < data.Count; i++)
            {
                JsonData item = data[i];
                ChestDropItem cdi = new ChestDropItem();

                if (item.Keys.Contains("id"))
                {
                    cdi.Id = int.Parse(item["id"].ToString());
                }

                if (item.Keys.Contains("name"))
                {
                    cdi.Name = item["name"].ToString();
                }

                if (item.Keys.Contains("num"))
                {
                    cdi.Num = int.Parse(item["num"].ToString());
                }

                if (item.Keys.Contains("range_min"))
                {
                    // The range bounds are inclusive and are matched against a 1..99 roll in
                    // ChestMonsterDead; for example, rows 1-50 and 51-99 split the roll into two
                    // buckets.
                    cdi.Range_Min = int.Parse(item["range_min"].ToString());
                }

                if (item.Keys.Contains("range_max"))
                {
                    cdi.Range_Max = int.Parse(item["range_max"].ToString());
                }

                // When ids repeat, the first row is kept.
                if (!dicChestDropList.ContainsKey(cdi.Id))
                {
                    dicChestDropList.Add(cdi.Id, cdi);
                }
            }
        }
    }

    /// <summary>
    /// Each row of the hit-effect table is stored by its Type and its prefab is loaded right away,
    /// so every effect asset is already in memory after OnLoad.
    /// </summary>
    void initBeAttackedEffectData()
    {
        TextAsset assetsReader = (TextAsset)Resources.Load("data/monster_beattackedtx_list");
        string jsonString = assetsReader.text;
        JsonData jd = JsonMapper.ToObject(jsonString);
        if (jd.Keys.Contains("MonsterTX"))
        {
            JsonData data = jd["MonsterTX"];

            for (int i = 0; i < data.Count; i++)
            {
                JsonData item = data[i];
                MonsterRffectData monsterRffectData = new MonsterRffectData();
                if (item.Keys.Contains("EffectId"))
                {
                    monsterRffectData.Id = int.Parse(item["EffectId"].ToString());
                }
                if (item.Keys.Contains("Path"))
                {
                    monsterRffectData.Path = item["Path"].ToString();
                }
                if (item.Keys.Contains("Name"))
                {
                    monsterRffectData.Name = item["Name"].ToString();
                }
                if (item.Keys.Contains("Time"))
                {
                    // Time is also scaled by 10000, so 5000 is stored as 0.5.
                    monsterRffectData.Time = int.Parse(item["Time"].ToString()) / 10000f;
                }
                if (item.Keys.Contains("Type"))
                {
                    monsterRffectData.Type = int.Parse(item["Type"].ToString());
                }
                // A missing "Type" field leaves Type at its default, and a second row without it
                // would then collide in Add.
                monsterBeAttedData.Add(monsterRffectData.Type, monsterRffectData);
                // A failed load only leaves out the prefab entry; the data entry above is kept
                // either way.
                InitMosnterBeAttackedEffect(monsterRffectData.Type, monsterRffectData.Path);
            }
        }
    }

    /// <summary>
    /// Must run before any InitMonster, InitBoss or InitTranscriptGard call, because those parent
    /// new objects under MonsterGroup. LifeBarGroup is found by the tag that InitLifeBarFather has
    /// just set.
    /// </summary>
    public void Init()
    {
        InitMonsterFather();
        InitLifeBarFather();
        LifeBarGroup = GameObject.FindGameObjectWithTag("LifeBarFather");
    }

    void InitLifeBarFather()
    {
        // Holder for pooled damage numbers and life bars. It sits on the UI layer and is parented
        // to the NGUI camera so that pooled items render with the UI.
        GameObject objParent = new GameObject("blood");
        objParent.tag = "LifeBarFather";
        objParent.layer = LayerMask.NameToLayer("UI");
        objParent.transform.parent = Game.Instance.NguiCamera.transform;
        objParent.transform.localScale = new Vector3(1, 1, 1);

        GameObject bloodEffect1 = Resources.Load("effect/" + tapatkBlood) as GameObject;
        // Each prefab gets its own pool inside BloodPool, parented to objParent; a missing prefab
        // would make the .transform access throw.
        Singleton<ObjPoolManager>.Instance.CreateObjPool(objParent, Singleton<ObjPoolManager>.Instance.BloodPool, bloodEffect1.transform, 30, 30, 300, 50);

        GameObject bloodEffect3 = Resources.Load("effect/" + heroatkBlood) as GameObject;
        Singleton<ObjPoolManager>.Instance.CreateObjPool(objParent, Singleton<ObjPoolManager>.Instance.BloodPool, bloodEffect3.transform, 30, 30, 300, 50);

        GameObject bloodEffect2 = Resources.Load("effect/" + tapcritBlood) as GameObject;
        Singleton<ObjPoolManager>.Instance.CreateObjPool(objParent, Singleton<ObjPoolManager>.Instance.BloodPool, bloodEffect2.transform, 10, 10, 600, 20);

        GameObject bloodMonster = Resources.Load(lifeBar + "/" + lifeBar) as GameObject;
        Singleton<ObjPoolManager>.Instance.CreateObjPool(objParent, Singleton<ObjPoolManager>.Instance.BloodPool, bloodMonster.transform, 10, 10, 600, 20);
    }

    /// <summary>
    /// 实例化怪兽组
    /// </summary>
    void InitMonsterFather()
    {
        // Root for every spawned monster and boss, placed at the origin. ClearAllMonsters and
        // ClearBoss walk its children by tag.
        MonsterGroup = new GameObject("monster");
        MonsterGroup.tag = "MonsterFather";
        MonsterGroup.transform.position = new Vector3(0, 0, 0);
        MonsterGroup.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// A path that does not load is skipped without an error.
    /// </summary>
    void InitMosnterBeAttackedEffect(int typeId, string path)
    {
        GameObject obj = Resources.Load(path) as GameObject;
        if (obj != null)
        {
            this.monsterBeAttackedEffectDic.Add(typeId, obj);
        }
    }

    /// <summary>
    /// Reads the boss-name and boss-type tables used to look up bosses by name, id and element
    /// type.
    /// </summary>
    void InitBossNameData()
    {
        TextAsset assetsReader = (TextAsset)Resources.Load("data/boss_name_list");
        string jsonString = assetsReader.text;
        JsonData jd = JsonMapper.ToObject(jsonString);
        if (jd.Keys.Contains("BossName"))
        {
            JsonData data = jd["BossName"];

            for (int i = 0; i < data.Count; i++)
            {
                JsonData item = data[i];
                BossNameData bnd = new BossNameData();

                if (item.Keys.Contains("BossId"))
                {
                    // This loader casts the JsonData directly instead of parsing ToString(), so
                    // BossId and TypeId must be JSON integers here; LitJson throws on any other
                    // kind.
                    bnd.Id = (int)item["BossId"];
                }

                if (item.Keys.Contains("Boss"))
                {
                    bnd.Boss = item["Boss"].ToString();
                }

                if (item.Keys.Contains("BossName"))
                {
                    bnd.BossName = item["BossName"].ToString();
                }

                // The key is the Boss string; a repeated string throws, and a row without "Boss"
                // would try to add a null key.
                this.bossNameDic.Add(bnd.Boss, bnd);
            }
        }

        if (jd.Keys.Contains("BossType"))
        {
            JsonData data = jd["BossType"];

            for (int i = 0; i < data.Count; i++)
            {
                JsonData item = data[i];

                BossTypeName btn = new BossTypeName();

                if (item.Keys.Contains("TypeId"))
                {
                    btn.TypeId = (int)item["TypeId"];
                }

                if (item.Keys.Contains("BossIconName"))
                {
                    btn.IconName = item["BossIconName"].ToString();
                }

                if (item.Keys.Contains("BossTypeName"))
                {
                    btn.TypeName = item["BossTypeName"].ToString();
                }

                // A repeated TypeId throws in Add.
                this.bossTypeNameDic.Add(btn.TypeId, btn);
            }
        }
    }

    /// <summary>
    /// 初始化怪兽事件
    /// </summary>
    /// <param name="notify"></param>
    void InitMonster(Notification notify)
    {
        // Resets the counters and recomputes per-monster health and gold before spawning, since
        // SaveMonsterInfo copies monsterBlood and monsterPrice into every new monster.
        RestMonsterData();
        CalculateMonsterBlood();
        CalculateMonsterPrice();
        // The first monster appears 8 units right of the camera target and each next one 3
        // further: with a target at x=10, three monsters land at 18, 21 and 24.
        float offest = CameraFllow.instance.CurrentTargetPos.x + 8;
        // Counts down from CRound_FirstCount; only the number of passes matters, not i.
        for (int i = ModuleManager.Instance.GetModule<RoundModule>().CRound_FirstCount; i > 0; i--)
        {
            // Endless spawns bypass spawnedMonsterCount, so the wave limit does not apply to them.
            if (GlobalManager.currentFightState == FightState.EndlessPoint)
            {
                InstantiateMonsterEndless(offest);
            }
            else
            {
                InstantiateMonster(offest);
            }
            offest += 3;
        }
    }

    /// <summary>
    /// 初始化特殊怪兽
    /// </summary>
    private void InitSpecialMonster()
    {
        
    }

    /// <summary>
    /// 初始化boss事件
    /// </summary>
    /// <param name="notify"></param>
    void InitBoss(Notification notify)
    {
        // Same preparation as InitMonster, but a single object is spawned. The state becomes
        // StartBoss; ReduceBlood only damages a Boss-tagged object while the state is
        // FightingBoss, so at StartBoss the boss takes no damage.
        RestMonsterData();
        CalculateMonsterBlood();
        CalculateMonsterPrice();
        float offest = CameraFllow.instance.CurrentTargetPos.x + 8;
        // The object comes from the same FightScene.GetMonster call as normal monsters;
        // boss-specific setup happens in SaveMonsterInfo when the object carries the Boss tag.
        InstantiateBoss(offest);
        UIManager.Instance.OpenUI(EnumUIType.ui_challage_start, typeof(UIChallageStart));

        GlobalManager.currentFightState = FightState.StartBoss;
    }

    /// <summary>
    /// 初始化怪兽事件
    /// </summary>
    /// <param name="id"></param>
    public void InitTranscriptGard(int id)
    {
        // Health is not taken from monsterBlood: saveTranscriptGardInfo asks GuardModule for the
        // guard health of this id, so CalculateMonsterBlood is not needed here.
        RestMonsterData();
        float offest = CameraFllow.instance.CurrentTargetPos.x + 8;
        FightScene fs = null;
		GameObject obj = null;
        // Precondition: the current scene must be a FightScene, because fs is dereferenced on the
        // next line.
        if (Game.Instance.CurrentScene is FightScene)
        {
            fs = Game.Instance.CurrentScene as FightScene;
        }
        obj = fs.GetGardTranscriptBoss(id);
        Utilities.ResetShader(obj);
		saveTranscriptGardInfo(obj, id);
        obj.transform.parent = MonsterGroup.transform;
		obj.transform.position = new Vector3(offest, -2, 1);
		obj.transform.rotation = Quaternion.identity;

		UIManager.Instance.OpenUI(EnumUIType.ui_challage_start, typeof(UIChallageStart));

		GlobalManager.currentFightState = FightState.StartBoss;
    }

    /// <summary>
    /// 是否受限
    /// </summary>
    /// <param name="notify"></param>
    public void onRoleLimit(Notification notify)
    {
        // Content must be a JsonData. limit_online_time is in seconds and limit_ratio is the new
        // drop percentage; fields that are missing stay 0.
        JsonData jd = (JsonData)notify.Content;
        int limit_online_time = 0;
        int limit_ratio = 0;
        if (jd.Keys.Contains("limit_online_time"))
        {
            limit_online_time = int.Parse(jd["limit_online_time"].ToString());//在线时间
        }

        if (jd.Keys.Contains("limit_ratio"))
        {
            limit_ratio = int.Parse(jd["limit_ratio"].ToString());//掉落比例
        }

        // The ratio replaces dropsNumber only when a positive online time arrives. A ratio of 0
        // turns drops off completely, because every minimum-of-one clamp is skipped when
        // DropsNumber is 0.
        if (limit_online_time > 0)
        {
            // Seconds are split into hours and minutes: 5400 gives 1 hour and 30 minutes.
            string hintInfo = "您在线时间已达到" + Mathf.Floor(limit_online_time / 3600) + "小时" + Mathf.Floor((limit_online_time % 3600) / 60) + "分钟，战斗收益降低至" + limit_ratio + "%!";
            dropsNumber = limit_ratio;
            BroadcastModule broadModule = ModuleManager.Instance.GetModule<BroadcastModule>();
            if (broadModule != null)
            {
                broadModule.OnLocalMsg(hintInfo);
            }
        }
    } 

    /// <summary>
    /// 根据等级获取当前boss字符串
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public string GetBoss(int id)
    {
        // Linear scan that returns the Boss string of the first entry, in dictionary order, whose
        // Id matches; it returns an empty string when none matches.
        string boss = string.Empty;
        List<string> keys = new List<string>(this.bossNameDic.Keys);

        for (int i = 0; i < keys.Count; i++)
        {
            if (this.bossNameDic[keys[i]].Id == id)
            {
                boss = this.bossNameDic[keys[i]].Boss; 
                break;
            }
        }

        return boss;
    }

    /// <summary>
    /// 根据boss字符串匹配boss名
    /// </summary>
    /// <param name="boss"></param>
    /// <returns></returns>
    public string GetBossName(string boss)
    {
        string name = string.Empty;

        // Returns an empty string for an unknown boss string.
        if (bossNameDic.ContainsKey(boss))
        {
            name = bossNameDic[boss].BossName;
        }

        return name;
    }

    /// <summary>
    /// 根据boss字符匹配BossId
    /// </summary>
    /// <param name="boss"></param>
    /// <returns></returns>
    int getBossId(string boss)
    {
        // An unknown name yields 0, which is the same value BossId uses for "no boss chosen".
        int id = 0;

        if (bossNameDic.ContainsKey(boss))
        {
            id = bossNameDic[boss].Id;
        }
        return id;
    }

    /// <summary>
    /// 根据boss属性类型匹配对应前缀
    /// </summary>
    /// <param name="typeId"></param>
    /// <returns></returns>
    public string GetBossPreName(int typeId)
    {
        // Returns an empty string for an unknown type; GetBossPropretyIconName below uses the same
        // pattern.
        string preName = string.Empty;

        if (bossTypeNameDic.ContainsKey(typeId))
        {
            preName = bossTypeNameDic[typeId].TypeName;
        }

        return preName;
    }

    /// <summary>
    /// 根据boss属性类型匹配boss属性图
    /// </summary>
    /// <param name="typeId"></param>
    /// <returns></returns>
    public string GetBossPropretyIconName(int typeId)
    {
        string iconName = string.Empty;

        if (bossTypeNameDic.ContainsKey(typeId))
        {
            iconName = bossTypeNameDic[typeId].IconName;
        }

        return iconName;
    }
    /// <summary>
    /// 重生事件
    /// </summary>
    /// <param name="notify"></param>
    void OnReincarn(Notification notify)
    {
        // Destroys only the scene objects; the monsterList and monsterObj entries stay until new
        // spawns replace them or they are removed by id.
        ClearAllMonsters();
        ClearBoss();
    }
    #region 内部方法

    /// <summary>
    /// 重置怪兽数据
    /// </summary>
    void RestMonsterData()
    {
        // Captures the wave size once, at round start, for CheckNowRemainMonster;
        // JudgeIsInitMonster reads the live value instead.
        currentRoundMonsterCount = ModuleManager.Instance.GetModule<RoundModule>().CRound_MonsterCount;
        spawnedMonsterCount = 0;
        deadMonsterCount = 0;
        // Ids wrap back to 0 only when a round starts after passing 100, so ids within one round
        // keep rising.
        if (this.currentMonsterId > 100)
        {
            this.currentMonsterId = 0;
        }
    }

    /// <summary>
    /// 实例化怪兽
    /// 
    /// 首先，实例化怪兽要判断是不是满足个数（剩余个数要大于当前波的个数）
    /// 
    /// </summary>
    void InstantiateMonster(float offest)
    {
        // Each spawn counts toward the wave size checked in JudgeIsInitMonster and
        // CheckNowRemainMonster.
        spawnedMonsterCount++;
        SetMosnterInfo(offest, false);
    }

    /// <summary>
    /// 实例化怪兽
    /// 
    /// 首先，实例化怪兽要判断是不是满足个数（剩余个数要大于当前波的个数）
    /// 
    /// </summary>
    void InstantiateBoss(float offest)
    {
		// The boss counts as one spawn of the wave, just as a normal monster does.
		spawnedMonsterCount ++;
        SetMosnterInfo(offest, false);
    }

    /// <summary>
    /// 无尽之地专用 实例化怪兽
    /// </summary>
    /// <param name="offest"></param>
    void InstantiateMonsterEndless(float offest)
    {
        // Nothing is counted, so endless mode spawns without limit.
        SetMosnterInfo(offest, true);
    }

    /// <summary>
    /// 判断权限 初始化怪兽
    /// </summary>
    /// <returns></returns>
    bool JudgeIsInitMonster()
    {
        // Example: with a wave of 10 and 10 spawned, the check returns false and MonsterDead stops
        // spawning.
        if (spawnedMonsterCount < ModuleManager.Instance.GetModule<RoundModule>().CRound_MonsterCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 设置mosnter数据信息，生成mosnterti
    /// </summary>
    void SetMosnterInfo(float offest, bool isEndlessPoint)
    {
        // The order matters: the shader is reset and the data and id are registered first, then
        // the object is parented under MonsterGroup and placed at (offest, -2, 1). The current
        // scene must be a FightScene.
        FightScene fs = null;
        GameObject obj = null;
        if (Game.Instance.CurrentScene is FightScene)
        {
            fs = Game.Instance.CurrentScene as FightScene;
        }
        obj = fs.GetMonster(isEndlessPoint);
        Utilities.ResetShader(obj);
        SaveMonsterInfo(obj);
        obj.transform.parent = MonsterGroup.transform;
        obj.transform.position = new Vector3(offest, -2, 1);
        obj.transform.rotation = Quaternion.identity;
    }

    /// <summary>
    /// 随机boss属性类型
    /// </summary>
    /// <returns></returns>
    int randomBossAttribute()
    {
        // The integer overload of Random.Range excludes its maximum, so the type is 1 to 6.
        int eltType = Random.Range(1, 7);
        return eltType;
    }
    /// <summary>
    /// 设置当前boss属性
    /// </summary>
    /// <param name="bossId"></param>
    /// <param name="bossTypeId"></param>
    void setBossValue(int bossId, int bossTypeId)
    {
        // Both values are written through to the role data table, so they outlast this module's
        // own state.
        this.BossId = bossId;
        this.BossTypeId = bossTypeId;
    }

    /// <summary>
    /// boss信息重置
    /// </summary>
    public void ResetBossValue()
    {
        // Makes the next Boss-tagged spawn roll a new type and look up its id again.
        this.BossId = 0;
        this.BossTypeId = 0;
    }

    /// <summary>
    /// Works like SaveMonsterInfo, but health comes from GuardModule for the given id, DropPrice is
    /// left unset, and the controller's TypeID is fixed at 1.
    /// </summary>
    void saveTranscriptGardInfo(GameObject gard, int id)
    {
        this.currentMonsterId++;

        MonsterData monsterInfo = new MonsterData();
        BigIntegerLibrary.BigInteger blood = ModuleManager.Instance.GetModule<GuardModule>().GetTranscriptGardBlood(id);
        monsterInfo.CurrentBlood = blood;
        monsterInfo.MaxBlood = blood;
        monsterInfo.Id = currentMonsterId;

        AddMonster(currentMonsterId, monsterInfo);
        AddMonsterToObjDic(currentMonsterId, gard);

        // Expects a child named "pos"; that transform is what other code reads through
        // MonsterTran.
        Transform tran = gard.transform.FindChild("pos").transform;
        if (tran != null)
        {
            monsterTran.Add(tran);
        }

        // Objects from the scene may already carry a MonsterController; otherwise one is added and
        // wired to the object's SkeletonAnimation.
        MonsterController controller = gard.GetComponent<MonsterController>();
        if (null == controller)
        {
            controller = gard.AddComponent<MonsterController>();
            controller.enemyAnimation = gard.GetComponent<Spine.Unity.SkeletonAnimation>();
        }
        controller.ID = currentMonsterId;
        controller.TypeID = 1;
    }
    /// <summary>
    /// 保存单个怪兽信息，存到Dic里
    /// 怪兽数据初始化
    /// 怪兽Dic初始化
    /// 怪兽ID+1
    /// </summary>
    void SaveMonsterInfo(GameObject monster)
    {
        // Takes the next id. The same id is used as the dictionary key, as MonsterData.Id and as
        // MonsterController.ID, so damage requests and lookups all agree.
        this.currentMonsterId++;

        MonsterData monsterInfo = new MonsterData();
        monsterInfo.CurrentBlood = monsterBlood;
        monsterInfo.MaxBlood = monsterBlood;
        monsterInfo.Id = currentMonsterId;
        // Gold monsters drop 3 × price × miracle bonus / 100. With a price of 200 and a bonus of
        // 150: 3 × 200 × 150 / 100 = 900. The float bonus is truncated to an int before the
        // multiplication.
        monsterInfo.DropPrice = monster.name.Contains("gold_monster") ? (3 * monsterPrice * (BigIntegerLibrary.BigInteger)(int)ModuleManager.Instance.GetModule<MiracleModule>().MiracleAddToFengShou()) / 100 : monsterPrice;

        // For a boss with no stored BossId, the type is rolled, the id is looked up by object name
        // and both are persisted; later spawns reuse the stored type until ResetBossValue clears
        // it.
        if (monster.transform.CompareTag("Boss"))
        {
            if (this.BossId == 0)
            {
                monsterInfo.TypeId = randomBossAttribute();
                int bossId = getBossId(monster.name);
                setBossValue(bossId, monsterInfo.TypeId);
            }
            else
            {
                monsterInfo.TypeId = BossTypeId;
            }
        }

        AddMonster(currentMonsterId, monsterInfo);
        AddMonsterToObjDic(currentMonsterId, monster);

        // Registered so that ReduceBlood can remove the same transform on a kill.
        Transform tran = monster.transform.FindChild("pos").transform;
        if (tran != null)
        {
            monsterTran.Add(tran);
        }

        
        MonsterController controller = monster.GetComponent<MonsterController>();
        if (null == controller)
        {
            controller = monster.AddComponent<MonsterController>();
            controller.enemyAnimation = monster.GetComponent<Spine.Unity.SkeletonAnimation>();
        }
        controller.ID = currentMonsterId;
        // The controller gets the same type as the data, so both report the same element.
        controller.TypeID = monsterInfo.TypeId;
    }

    /// <summary>
    /// 加入MONSTER对象字典中
    /// </summary>
    /// <param name="id"></param>
    /// <param name="monster"></param>
    void AddMonsterToObjDic(int id, GameObject monster)
    {
        // If the id already exists, the old object is kept and the new one is not stored;
        // AddMonster, by contrast, replaces its entry.
        GameObject obj;
        if (!monsterObj.TryGetValue(id, out obj))
        {
            monsterObj.Add(id, monster);
        }
    }

    /// <summary>
    /// 获取monster对象
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    GameObject GetMosnterObj(int id)
    {
        // Returns null when the id is unknown; each damage loop skips such ids.
        GameObject monster;
        if (monsterObj.TryGetValue(id, out monster))
        {
            return monsterObj[id];
        }
        return null;
    }

    /// <summary>
    /// 移除monster field.
    /// </summary>
    /// <param name="id"></param>
    public void RemoveMonsterObj(int id)
    {
        // ReduceBlood removes only the data entry of a killed monster; the object entry stays
        // until a caller removes it through this method.
        GameObject monster;
        if (monsterObj.TryGetValue(id, out monster))
        {
            monsterObj.Remove(id);
        }
    }

    /// <summary>
    /// 加入MONSTER数据字典中
    /// </summary>
    /// <param name="id"></param>
    /// <param name="monster"></param>
    void AddMonster(int id, MonsterData monster)
    {
        // An existing entry under the same id is replaced by the new data.
        MonsterData monsterData;
        if (!monsterList.TryGetValue(id, out monsterData))
        {
            monsterList.Add(id, monster);
        }
        else
        {
            monsterList.Remove(id);
            monsterList.Add(id, monster);
        }
    }

    /// <summary>
    /// 保存MONSTER数据
    /// 怪兽死亡时候就要保存
    /// </summary>
    void SaveMonster(int id, MonsterData monster)
    {
        // Only ids that already exist are updated; an unknown id is ignored and never added.
        MonsterData monsterData;
        if (monsterList.TryGetValue(id, out monsterData))
        {
            monsterList[id] = monster;
        }
    }

    #endregion

    /// <summary>
    /// 返回怪兽信息 血量 最大血量 坐标
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public MonsterData GetMosnter(int id)
    {
        // Returns null for an unknown or already-killed id, which ReduceBlood uses to ignore hits
        // on dead monsters.
        MonsterData monster;
        if (monsterList.TryGetValue(id, out monster))
        {
            return monsterList[id];
        }
        return null;
    }

    /// <summary>
    /// 怪兽能掉落的金币
    /// </summary>
    public BigIntegerLibrary.BigInteger MonsterGold(int id)
    {
        // Returns 0 for an unknown id; MonsterCurrentBlood and MonsterMaxBlood below behave the
        // same way.
        MonsterData monster;
        if (monsterList.TryGetValue(id, out monster))
        {
            return monsterList[id].DropPrice;
        }
        return 0;
    }

    public BigIntegerLibrary.BigInteger MonsterCurrentBlood(int id)
    {
        MonsterData monster;
        if (monsterList.TryGetValue(id, out monster))
        {
            return monsterList[id].CurrentBlood;
        }
        return 0;
    }

    public BigIntegerLibrary.BigInteger MonsterMaxBlood(int id)
    {
        MonsterData monster;
        if (monsterList.TryGetValue(id, out monster))
        {
            return monsterList[id].MaxBlood;
        }
        return 0;
    }


    /// <summary>
    /// For an unknown id it returns (0, 0, -100), so callers can tell a missing monster apart by
    /// its z value.
    /// </summary>
    public Vector3 MonsterPos(int id)
    {
        GameObject monster;
        if (monsterObj.TryGetValue(id, out monster))
        {
            return monsterObj[id].transform.position;
        }
        return new Vector3(0, 0, -100);
    }

    /// <summary>
    /// 移除monster
    /// </summary>
    /// <param name="id"></param>
    public void RemoveMonster(int id)
    {
        // Removes only the data entry; the GameObject, its pos transform and the object dictionary
        // are left as they are.
        MonsterData monster;
        if (monsterList.TryGetValue(id, out monster))
        {
            monsterList.Remove(id);
        }
    }

    /// <summary>
    /// 怪兽受到攻击
    /// </summary>
    /// <param name="notify"></param>
    void OnBeAttack(Notification notify)
    {
        //伤害按20%浮动
        if (notify != null)
        {
            // Content must be a boxed int monster id. Damage is HeroAttack × r / 100 with r from
            // 90 to 109: with HeroAttack 1000 and r 95 the hit does 950. There is no minimum of
            // one here.
            int id = (int)notify.Content;
            BigIntegerLibrary.BigInteger blood = ModuleManager.Instance.GetModule<HeroModule>().HeroAttack * (Random.Range(90, 110)) / 100;
            string fightNumType = heroatkBlood;

            ReduceBlood(id, blood, fightNumType, false);
        }
        
    }

    /// <summary>
    /// 怪兽受到点击类技能
    /// </summary>
    /// <param name="notify"></param>
    void OnBeAttackByTx(Notification notify)
    {
        // Hits one monster id with tap damage, after a crit roll and random variance.
        if (notify != null)
        {
            string fightNumType;
            bool isCrit = false;
            int id = (int)notify.Content;
            BigIntegerLibrary.BigInteger tAtk = 0;
            
            //暴击伤害概率
            float dpsCritValue = Random.Range(0, 10000);
            // The roll 0..9999 is scaled to 0..0.9999 and compared with the crit chance as a
            // fraction: with IniSkillCritP 0.2, the rolls 0 to 1999 crit, which is 20%.
            if ((dpsCritValue / 10000f) < ModuleManager.Instance.GetModule<SkillModule>().IniSkillCritP)
            {
                fightNumType = tapcritBlood;
                tAtk = ModuleManager.Instance.GetModule<SkillModule>().CritAtk;
                isCrit = true;
                TestData.Instance.AddCritCount();
            }
            else
            {
                fightNumType = tapatkBlood;
                tAtk = ModuleManager.Instance.GetModule<SkillModule>().TapAtk;
            }

            int random = Random.Range(90, 110);

            // Variance of 90 to 109 percent is applied after the crit choice, and the result is
            // raised to at least 1 so that a hit always does damage.
            tAtk = tAtk * random / 100;
            if (tAtk < 1)
                tAtk = 1;

            ReduceBlood(id, tAtk, fightNumType, isCrit);
        }
    }
    
    /// <summary>
    /// 第二版点击技能伤害
    /// </summary>
    public void OnBeAttackByTxNew()
    {
        // The keys are copied first because a kill removes entries from monsterList during the
        // loop. Every monster rolls its own crit and variance, and only monsters left of the
        // camera x + 5.2 are hit.
        List<int> keys = new List<int>(this.monsterList.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            // The stored Id equals the dictionary key, since SaveMonsterInfo writes the same id to
            // both.
            int id = monsterList[keys[i]].Id;
            string fightNumType;

            bool isCrit = false;

            BigIntegerLibrary.BigInteger tAtk = 0;

            //暴击伤害概率
            float dpsCritValue = Random.Range(0, 10000);
            if ((dpsCritValue / 10000f) < ModuleManager.Instance.GetModule<SkillModule>().IniSkillCritP)
            {
                fightNumType = tapcritBlood;
                tAtk = ModuleManager.Instance.GetModule<SkillModule>().CritAtk;
                isCrit = true;
                TestData.Instance.AddCritCount();
            }
            else
            {
                fightNumType = tapatkBlood;
                tAtk = ModuleManager.Instance.GetModule<SkillModule>().TapAtk;
            }

            int random = Random.Range(90, 110);

            tAtk = tAtk * random / 100;
            if (tAtk < 1)
                tAtk = 1;

            GameObject obj = GetMosnterObj(id);

            if (obj != null)
            {
                if (obj.transform.position.x < Camera.main.transform.position.x + 5.2f)
                {
                    ReduceBlood(id, tAtk, fightNumType, isCrit);
                }
            }
        }
    }

    /// <summary>
    /// Hits every on-screen monster with 2 × the round's total health (or the current guard's
    /// health in a guard transcript) × 90-109%. That is at least 1.8 times the total, which exceeds
    /// any monster whose health is a share of it.
    /// </summary>
    public void SeckillMonstor()
    {
        List<int> keys = new List<int>(this.monsterList.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            int id = monsterList[keys[i]].Id;
            string fightNumType;

            bool isCrit = false;

            BigIntegerLibrary.BigInteger tAtk = 0;

            fightNumType = tapatkBlood;
            tAtk =  ModuleManager.Instance.GetModule<RoundModule>().Current_TotalBlood *2;
            if (GlobalManager.currentTranscriptState == TranscriptState.GardTranscript)
            {
                tAtk = ModuleManager.Instance.GetModule<GuardModule>().GetTranscriptGardBlood(ModuleManager.Instance.GetModule<GuardModule>().CurrentGuardId) *2;
            }

            int random = Random.Range(90, 110);

            tAtk = tAtk * random / 100;
            if (tAtk < 1)
                tAtk = 1;

            GameObject obj = GetMosnterObj(id);

            if (obj != null)
            {
                if (obj.transform.position.x < Camera.main.transform.position.x + 5.2f)
                {
                    ReduceBlood(id, tAtk, fightNumType, isCrit);
                }
            }
        }
    }

    /// <summary>
    /// 怪兽受到暴击类技能
    /// </summary>
    /// <param name="notify"></param>
    void OnBeAttackByCritTx(Notification notify)
    {
        // Damages all on-screen monsters with HeroAttack times a multiplier of 5 × (1 + maid
        // buff), truncated to tenths. A buff of 0.25 gives 6.25, then 62, so the hit does
        // HeroAttack × 62 / 10. No random variance is applied.
        List<int> keys = new List<int>(this.monsterList.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            int id = monsterList[keys[i]].Id;
            BigIntegerLibrary.BigInteger blood = 0;
            float dpsCritValue = 5;
            dpsCritValue *= 1 + ModuleManager.Instance.GetModule<MaidModule>().AddMaidChipBuffer();
            blood = ModuleManager.Instance.GetModule<HeroModule>().HeroAttack * ((int)(dpsCritValue * 10)) / 10;
            string fightNumType = tapatkBlood;
            GameObject obj = GetMosnterObj(id);

            if (obj != null)
            {
                if (obj.transform.position.x < Camera.main.transform.position.x + 5.2f)
                {
                    ReduceBlood(id, blood, fightNumType, false);
                }
            }
        }
    }

    /// <summary>
    /// 辅助技能释放对怪兽的伤害
    /// </summary>
    /// <param name="skillid"></param>
    /// <param name="value"></param>
    /// <param name="monsterid"></param>
    public void OnBeAttackByAuxSkill(int skillid, float value, int monsterid)
    {
        // Skill 4002 hits one monster for HeroAttack × value (truncated to tenths, so 1.55 gives
        // 1.5) × 90-109%.
        if (skillid == 4002)
        {
            BigIntegerLibrary.BigInteger blood = ModuleManager.Instance.GetModule<HeroModule>().HeroAttack * ((int)(value * 10)) / 10;
            int random = Random.Range(90, 110);
            blood = blood * random / 100;
            string fightNumType = tapatkBlood;
            ReduceBlood(monsterid, blood, fightNumType, false);
        }
        else if (skillid == 4001)
        {
            // Skill 4001 hits every monster in the list, with no camera check, for TapAtk × value
            // truncated to an integer: 2.7 deals 2 × TapAtk.
            List<int> keys = new List<int>(this.monsterList.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                int id = monsterList[keys[i]].Id;
                BigIntegerLibrary.BigInteger blood = ModuleManager.Instance.GetModule<SkillModule>().TapAtk * ((int)(value));
                string fightNumType = heroatkBlood;
                ReduceBlood(id, blood, fightNumType, false);
            }
        }
    }

       /// <summary>
       /// 怪兽减血
       /// </summary>
       /// <param name="id"></param>
       /// <param name="attack"></param>
    void ReduceBlood(int id, BigIntegerLibrary.BigInteger attack, string fightNumType, bool isCrit)
    {

        // Both the data and the object must exist; a monster that was already killed has no data
        // and is ignored here.
        MonsterData monster = GetMosnter(id);
        if (null == monster)
        {
            return;
        }
        GameObject monsterObj = GetMosnterObj(id);

        if (monsterObj != null)
        {
            bool isBoss;
            // The text is formatted before any boss bonus is applied, so the number shown does not
            // include the 30% below.
            string hurtText = SpecialNumber.ToArtWordScientificNotation(attack);

            if (monsterObj.CompareTag("Boss"))
            {
                isBoss = true;

                // A boss takes no damage and shows no number unless the fight state is
                // FightingBoss.
                if (GlobalManager.currentFightState == FightState.FightingBoss)
                {
                    int bossType = monster.TypeId;
                    int maidType = ModuleManager.Instance.GetModule<MaidModule>().GetMaidTypeId(NetMessageStation.Instance.RoleDataTable.CurrentMaidId);

                    // When the boss element matches the current maid's type (type 1 excepted),
                    // damage rises by 30%: 1000 becomes 1300.
                    if (bossType != 1 && bossType == maidType)
                    {
                        attack += 3 * attack / 10;
                    }

                    // The comparison is strict, so a hit equal to the remaining health kills.
                    if (monster.CurrentBlood > attack)
                    {
                        monster.CurrentBlood -= attack;
                        ShowBossBlood(monster, monsterObj,hurtText,fightNumType,isCrit,isBoss);
                        SaveMonster(id, monster);
                    }
                    else
                    {
                        // Kill order: health is set to 0 and the bar refreshed, the reward is
                        // paid, then the data entry and the pos transform are removed and the kill
                        // is counted.
                        monster.CurrentBlood = 0;
                        ShowBossBlood(monster, monsterObj,hurtText,fightNumType,isCrit,isBoss);
                        BossBeKilled(monster, monsterObj);
                        RemoveMonster(id);
                        Transform tran = monsterObj.transform.FindChild("pos").transform;
                        if (tran != null)
                        {
                            monsterTran.Remove(tran);
                        }
                        statisticsDataTable.SetKillMonsterCount();
                    }
                }
            }
            else if(monsterObj.CompareTag("Monster"))
            { 
                // Only objects tagged Boss or Monster are handled; any other tag takes no damage.
                isBoss = false;

                if (monster.CurrentBlood > attack)
                {
                    monster.CurrentBlood -= attack;

                    ShowBossBlood(monster, monsterObj,hurtText,fightNumType,isCrit,isBoss);
                    SaveMonster(id, monster);
                }
                else
                {
                    monster.CurrentBlood = 0;
                    ShowBossBlood(monster, monsterObj,hurtText,fightNumType,isCrit,isBoss);
                    MonsterBeKilled(monster,monsterObj);
                    RemoveMonster(id);
                    Transform tran = monsterObj.transform.FindChild("pos").transform;
                    if (tran != null)
                    {
                        monsterTran.Remove(tran);
                    }
                    statisticsDataTable.SetKillMonsterCount();
                }
                
            }
        }
    }

    //计算怪兽血量
    void ShowBossBlood(MonsterData monster, GameObject monsterObj,string hurtText,string fightNumType,bool isCrit,bool isBoss)
    {
        if (isBoss)
        {
            // Health is turned into an integer percent and then into 0..1: 2500 of 10000 gives 25,
            // then 0.25. int.Parse relies on this percent being small.
            BigIntegerLibrary.BigInteger bloodPercent = monster.CurrentBlood * 100 / monster.MaxBlood;
            int bloodPercentNum = int.Parse(bloodPercent.ToString());
            float bossValue = bloodPercentNum / 100.0f;
            monsterObj.GetComponent<MonsterController>().AttackfightNum(hurtText, fightNumType, isCrit);
            //计算boss血量
            if (UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar) != null)
            {
                UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar).GetComponent<UIBossLifeBar>().ChangeValue(bossValue, monster.CurrentBlood);
            } 
        }
        else
        {
            BigIntegerLibrary.BigInteger bloodPercent = monster.CurrentBlood * 100 / monster.MaxBlood;
            int bloodPercentNum = int.Parse(bloodPercent.ToString());

            // Only normal monsters play the hit sound and update their own life bar.
            AudioManager.Instance.PlayAudioEffect("s19_monster_got_hit");

            float bloodValue = bloodPercentNum / 100.0f;
            monsterObj.GetComponent<MonsterController>().AttackfightNum(hurtText,fightNumType,isCrit);
            monsterObj.GetComponent<MonsterController>().LifeBar.ChangeValue(bloodValue);
        }
    }

    //boss怪兽死亡
    void BossBeKilled(MonsterData monster, GameObject monsterObj)
    {
        // Counts the boss kill and sets BeatBossWin. In a guard transcript no items, debris or
        // gold are given.
        statisticsDataTable.SetKillBossCount();
        GlobalManager.currentFightState = FightState.BeatBossWin;
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).UpdatePointui(ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id);
        if (GlobalManager.currentTranscriptState != TranscriptState.GardTranscript)
        {
            BossDeadDrop(monsterObj);
            BossDeadDropGuard(monsterObj);

            // Gold is scaled by DropsNumber: 5000 at 80% gives 4000. A result under 1 is raised to
            // 1 unless drops are turned off with 0.
            BigIntegerLibrary.BigInteger decupleGold = monster.DropPrice * DropsNumber / 100;
            if (decupleGold < 1 && ModuleManager.Instance.GetModule<MonsterModule>().DropsNumber != 0)
            {
                decupleGold = 1;
            }
            ModuleManager.Instance.GetModule<HeroModule>().AddHeroGold(decupleGold);

            // Records the gold gained as an analytics event keyed by the current point id.
            Dictionary<string, object> eventValue = new Dictionary<string, object>();
            eventValue.Add("当前关卡id", ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id);
            eventValue.Add("击杀Boss获得金币", SpecialNumber.ToScientificNotation(decupleGold));
            TalkingDataSDK.OnEvent("增加金币", eventValue);
        }
    }

    //击杀Boss获得破碎的神威块
    void BossDeadDropGuard(GameObject monsterObj)
    {
        // Guard debris drops only once the player's best round has reached GuardModule's drop
        // round.
        if (NetMessageStation.Instance.RoleDataTable.MaxRound >= ModuleManager.Instance.GetModule<GuardModule>().GTData.GuardDesribeDropRound)
        {
            ModuleManager.Instance.GetModule<GuardModule>().GuardDebrisDropByBoss(monsterObj);
        }
    }

    //Boss怪兽死亡随机掉落
    void BossDeadDrop(GameObject monsterObj)
    {
        int dropNum = 0;
        // Picks one drop id uniformly; the boss drop table must hold at least one row, or indexing
        // the empty list throws.
        int dropIndex = Random.Range(0, dropItemIds.Count);
        int dropId = dropItemIds[dropIndex];

        BossDropItem item = dicBossDropList[dropId];

        // Rate × 100 is the chance in percent against a 0..99 roll.
        bool isDrop = (Random.Range(0, 100)) < (item.Rate * 100);

        // Bosses on point 5 never drop items.
        if (isDrop && ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id != 5)
        {
            // DropMax is exclusive: with min 2 and max 5 the count is 2, 3 or 4.
            dropNum = Random.Range(item.DropMin, item.DropMax);

            // The middle term uses integer division, so it logs 0 for any DropsNumber under 100.
            Debug.Log(" 原始个数： " + dropNum + " 掉落个数比率 ："
                + ModuleManager.Instance.GetModule<MonsterModule>().DropsNumber / 100 + " 实际掉落： "
                + dropNum * DropsNumber / 100);

            // Scaling example: 4 at 50% gives 2; 1 at 50% gives 0, which is then raised to 1.
            dropNum = dropNum * DropsNumber / 100;
            if (dropNum < 1 && ModuleManager.Instance.GetModule<MonsterModule>().DropsNumber != 0)
            {
                dropNum = 1;
            }

            ModuleManager.Instance.GetModule<HeroModule>().OnBossDrop(dropId, dropNum);
            // Spawns 1 to 3 visual pickups regardless of dropNum; the granted amount went to
            // OnBossDrop on the line above.
            Utilities.InitializeObj(monsterObj.transform.position, 
                monsterObj.transform.position + new Vector3(-6f, 0, 0), Random.Range(1, 4), dropId);
            ModuleManager.Instance.GetModule<BroadcastModule>().OnLocalMsg("击杀Boss，掉落" + item.Name + "+" + dropNum);
        }
    }


    //怪兽死亡
    void MonsterBeKilled(MonsterData monster,GameObject monsterObj)
    {
        //怪兽掉落金币
        BigIntegerLibrary.BigInteger killMonsterGold = monster.DropPrice;
        // The broadcast shows the price before the decuple roll and the DropsNumber scaling.
        if (monsterObj.transform.name.Contains("gold_monster"))
        {
            ModuleManager.Instance.GetModule<BroadcastModule>().OnLocalMsg("击杀金币怪，掉落金币+" + SpecialNumber.ToScientificNotation(killMonsterGold));
        }
        // The decuple value acts as a percent: a value of 5 becomes 500, so the rolls 1 to 499 of
        // 1..9999 give ten times the gold, about a 5% chance.
        float decupleGoldvalue = ModuleManager.Instance.GetModule<MiracleModule>().GetDecupleGlodValue() * 100;
        int dpsCritValue = Random.Range(1, 10000);
        BigIntegerLibrary.BigInteger decupleGold = 0;
        if (dpsCritValue < decupleGoldvalue)
        {
            decupleGold = killMonsterGold * 10;
        }
        else
        {
            decupleGold = killMonsterGold;
        }
        // DropsNumber scaling comes after the decuple roll; 10 × 300 at 50% gives 1500.
        decupleGold = decupleGold * DropsNumber / 100;
        if (decupleGold < 1 && ModuleManager.Instance.GetModule<MonsterModule>().DropsNumber != 0)
        {
            decupleGold = 1;
        }
        ModuleManager.Instance.GetModule<HeroModule>().AddHeroGold(decupleGold);

        Dictionary<string, object> eventValue = new Dictionary<string, object>();
        eventValue.Add("当前关卡id", ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id);
        eventValue.Add("击杀怪兽获得金币", SpecialNumber.ToScientificNotation(decupleGold));
        TalkingDataSDK.OnEvent("增加金币", eventValue);
    }

    /// <summary>
    /// 击杀宝箱怪
    /// </summary>
    public void ChestMonsterDead(GameObject obj)
    {
        // Rolls 1 to 99 and takes the first row, scanning ids 1 to Count, whose inclusive range
        // holds the roll. With no match dropId stays 0, nothing drops, but the chest kill is still
        // counted.
        int dropId = 0;

        int range = Random.Range(1, 100);

        for (int i = 1; i <= dicChestDropList.Count; i++)
        {
            int range_min = dicChestDropList[i].Range_Min;
            int range_max = dicChestDropList[i].Range_Max;

            if (range >= range_min && range <= range_max)
            {
                dropId = dicChestDropList[i].Id;
                break;
            }
        }

        ChestMonsterDrop(dropId, obj);

        NetMessageStation.Instance.StatisticsDataTable.SetKillChestsMCount();
    }

    void ChestMonsterDrop(int dropId, GameObject obj)
    {
        if (dropId != 0)
        {
            string dropItemName = string.Empty;
            // Between 2 and 5 items before DropsNumber scaling; with drops on, the result is at
            // least 1.
            int num = Random.Range(2, 6);
            num = num * DropsNumber / 100;
            if (num < 1 && DropsNumber != 0)
            {
                num = 1;
            }
            switch (dropId)
            {
                // Case 1 hands the guard debris to GuardModule; num only appears in the broadcast
                // text.
                case 1:
                    ModuleManager.Instance.GetModule<GuardModule>().GuardDebrisDropByChest(obj);
                    dropItemName = "守卫碎片";
                    break;
                case 2:
                    ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal += num;
                    dropItemName = "力量结晶";
                    Utilities.InitializeObj(obj.transform.position,
                        obj.transform.position + new Vector3(-6f, 0, 0), num, 2);

                    Dictionary<string, object> eventValues = new Dictionary<string, object>();
                    eventValues.Add("Type", "击杀宝箱怪");
                    eventValues.Add("PowerCrystal", num.ToString());
                    TalkingDataSDK.OnEvent("AddPowerCrystal", eventValues);

                    break;
                case 3:
                    // Case 3 lets the helper choose an element and set the item name through the
                    // ref parameter.
                    ChestMonsterDropElementDesribe(num, ref dropItemName, obj);
                    break;
                default:
                    break;
            }

            // An id without a case still broadcasts, with an empty item name.
            ModuleManager.Instance.GetModule<BroadcastModule>().OnLocalMsg("击杀宝箱怪，掉落" + dropItemName + num);
        }

    }

    void ChestMonsterDropElementDesribe(int num, ref string dropItemName, GameObject obj)
    {
        // Picks one of five elements with equal chance. Each case adds num to that element's hero
        // counter, spawns num pickups with its own type code and records an analytics event.
        int dropElementId = UnityEngine.Random.Range(1, 6);

        switch (dropElementId)
        {
            case 1:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisEarth += num;
                dropItemName = "大地碎片";
                Utilities.InitializeObj(obj.transform.position,
                        obj.transform.position + new Vector3(-6f, 0, 0), num, 4);

                Dictionary<string, object> eventValues = new Dictionary<string, object>();
                eventValues.Add("Type", "击杀宝箱怪");
                eventValues.Add(dropItemName, num.ToString());
                TalkingDataSDK.OnEvent("AddDebrisEarth", eventValues);

                break;
            case 2:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisFlame += num;
                dropItemName = "火焰碎片";
                Utilities.InitializeObj(obj.transform.position,
                        obj.transform.position + new Vector3(-6f, 0, 0), num, 5);

                Dictionary<string, object> eventValues1 = new Dictionary<string, object>();
                eventValues1.Add("Type", "击杀宝箱怪");
                eventValues1.Add(dropItemName, num.ToString());
                TalkingDataSDK.OnEvent("AddDebrisFlame", eventValues1);

                break;
            case 3:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisIce += num;
                dropItemName = "冰碎片";
                Utilities.InitializeObj(obj.transform.position,
                        obj.transform.position + new Vector3(-6f, 0, 0), num, 7);

                Dictionary<string, object> eventValues2 = new Dictionary<string, object>();
                eventValues2.Add("Type", "击杀宝箱怪");
                eventValues2.Add(dropItemName, num.ToString());
                TalkingDataSDK.OnEvent("AddDebrisIce", eventValues2);

                break;
            case 4:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisLife += num;
                dropItemName = "生命碎片";
                Utilities.InitializeObj(obj.transform.position,
                        obj.transform.position + new Vector3(-6f, 0, 0), num, 6);


                Dictionary<string, object> eventValues3 = new Dictionary<string, object>();
                eventValues3.Add("Type", "击杀宝箱怪");
                eventValues3.Add(dropItemName, num.ToString());
                TalkingDataSDK.OnEvent("AddDebrisLife", eventValues3);

                break;
            case 5:
                ModuleManager.Instance.GetModule<HeroModule>().DebrisThunder += num;
                dropItemName = "雷电碎片";
                Utilities.InitializeObj(obj.transform.position,
                        obj.transform.position + new Vector3(-6f, 0, 0), num, 3);

                Dictionary<string, object> eventValues4 = new Dictionary<string, object>();
                eventValues4.Add("Type", "击杀宝箱怪");
                eventValues4.Add(dropItemName, num.ToString());
                TalkingDataSDK.OnEvent("AddDebrisThunder", eventValues4);

                break;
            default:
                break;
        }
    }

    //怪兽死亡波数更迭
    void MonsterDead(Notification notify)
    {
        // Runs on SupplementMonster. In endless mode one replacement always spawns and the round
        // checks and UI update are skipped.
        deadMonsterCount++;
        float offest = CameraFllow.instance.CurrentTargetPos.x + 8;
        if (GlobalManager.currentFightState == FightState.EndlessPoint)
        {
            InstantiateMonsterEndless(offest);
        }
        else
        {
            //判断是不是能再继续生成怪兽
            bool isInit = JudgeIsInitMonster();      //判断能不能再继续刷怪兽
            // Spawns a replacement only while the wave has spawns left, then checks whether the
            // round is over and refreshes the monster count UI.
            if (isInit)
            {
                InstantiateMonster(offest);
            }

            CheckNowRemainMonster();
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).UpdateMonsterCountUI();
        }
    }

    /// <summary>
    /// 计算怪兽血量
    /// </summary>
    void CalculateMonsterBlood()
    {
        // Boss points divide the round's total health by the round's monster count, other points
        // by the configured count. A total of 10000 over 5 gives 2000 per monster.
        if (ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Type == PointType.Boss)
        {
            monsterBlood = ModuleManager.Instance.GetModule<RoundModule>().Current_TotalBlood / ModuleManager.Instance.GetModule<RoundModule>().CRound_MonsterCount;
        }
        else
        {
            monsterBlood = ModuleManager.Instance.GetModule<RoundModule>().Current_TotalBlood / ModuleManager.Instance.GetModule<RoundModule>().Configuration_MonsterCount;
        }
    }

    /// <summary>
    /// 计算怪兽掉落金币值
    /// </summary>
    void CalculateMonsterPrice()
    {
        // Gold per monster is the round's total gold divided by the round's monster count: 900
        // over 3 gives 300.
        monsterPrice = ModuleManager.Instance.GetModule<RoundModule>().CurrentRound_TotalGold / ModuleManager.Instance.GetModule<RoundModule>().CRound_MonsterCount;
    }

    /// <summary>
    /// 看是否要创建怪兽
    /// </summary>
    void CheckNowRemainMonster()
    {
        // The round ends only when every monster of the wave has spawned and as many have died.
        // With a wave of 10, the 10th death with 10 spawned calls CurrentRoundOver.
        remainMonsterCount = currentRoundMonsterCount - spawnedMonsterCount;
        if (remainMonsterCount == 0 && deadMonsterCount == currentRoundMonsterCount)
        {
            ModuleManager.Instance.GetModule<RoundModule>().CurrentRoundOver();
        }
    }

	/// <summary>
	/// Walks the children from last to first and destroys those tagged Monster. Object.Destroy
	/// takes effect at the end of the frame, so the indices stay valid during the loop. The data
	/// dictionaries are not cleared.
	/// </summary>
	public void ClearAllMonsters()
	{
		GameObject tempObj = null;
		if(MonsterGroup != null)
		{
			for(int i = MonsterGroup.transform.childCount-1;i>=0;i--)
			{
				tempObj = MonsterGroup.transform.GetChild(i).gameObject;
				if(tempObj.CompareTag("Monster"))
				{
					Object.Destroy(tempObj);
				}
			}	
		}
	}

	/// <summary>
	/// Same reverse walk as ClearAllMonsters, but only for children tagged Boss.
	/// </summary>
	public void ClearBoss()
	{
		if(MonsterGroup != null)
		{
			for(int i = MonsterGroup.transform.childCount-1;i>=0;i--)
			{
				if(MonsterGroup.transform.GetChild(i).CompareTag("Boss"))
				{
					Object.Destroy(MonsterGroup.transform.GetChild(i).gameObject);
				}
			}	
		}
	}
}
