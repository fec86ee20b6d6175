/*
 * Tracks the current stage id, which is stored in the shared role data table, and turns it into a
 * stage description: total monster health, gold, monster count and first-wave size. Stage ids that
 * are multiples of 5 are boss stages, and all others are monster stages. OnLoad reads the base
 * stage config and registers message handlers for stage transitions, then sends an offline-reward
 * request. Every stage change goes through CreatPoint, which recomputes currentPoint and tells the
 * fight scene to spawn monsters or a boss. ShopData is a separate plain property holder for shop
 * entries.
 */
using BigIntegerLibrary;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class RoundModule : BaseObject
{
    private const string pointDataPath = "point_list.txt";

    /// <summary>
    /// 从配置中初始化出生点的总量配置
    /// </summary>
    private BasicRoundData basicPointData;
    /// <summary>
    /// 当前做过的出生点信息
    /// </summary>
    private RoundData currentPoint;

    /// <summary>
    /// 当前出生点Id,即关卡Id
    /// </summary>
    private int currentPoint_Id;
    /// <summary>
    /// The getter reads RoleDataTable.RoundId, not the currentPoint_Id field. The setter stores
    /// only positive values but always sends OnRoundIdChanged. So assigning 0 leaves the stored id
    /// as it was and still sends the notification.
    /// </summary>
    public int CurrentPoint_Id
    {
        get { return NetMessageStation.Instance.RoleDataTable.RoundId; }
        private set
        {
            if (value > 0)
            {
                NetMessageStation.Instance.RoleDataTable.RoundId = value;
            }
            MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.OnRoundIdChanged.ToString(), this, null);
        }
    }

    public RoundModule()
    {
        AutoRegisterToModuleManager = true;
    }

    /// <summary>
    /// 获取当前出生点类型
    /// </summary>
    public PointType CurrentPoint_Type
    {
        // Reads the stage built by the last CreatPoint call with a positive id. currentPoint is
        // null before that, so this and the getters below need a stage to have been created first.
        get { return currentPoint.NowPointType; }
    }
    /// <summary>
    /// 获取该出生点下总血量
    /// </summary>
    public BigInteger Current_TotalBlood
    {
        get { return currentPoint.MonsterTotalBlood; }
    }
    /// <summary>
    /// 获取该出生点下总钱总数
    /// </summary>
    public BigInteger CurrentRound_TotalGold
    {
        get { return currentPoint.MonsterTotalPrice; }
    }
    /// <summary>
    /// 获取该出生点第一波怪个数
    /// </summary>
    public int CRound_FirstCount
    {
        get { return currentPoint.FirstGroupCount; }
    }
    /// <summary>
    /// 获取该出生点的怪物个数
    /// </summary>
    public int CRound_MonsterCount
    {
        get
        {
            // Before any stage is built, this falls back to the configured base count.
            if (currentPoint == null)
            {
                return basicPointData.BasicMonsterCount;
            }
            return currentPoint.MonsterCount; 
        }
    }

    /// <summary>
    /// ,获取一切底价钱
    /// </summary>
    public int Round_BasicGold
    {
        get { return basicPointData.BasicMonsterPrice; }
    }

    /// <summary>
    /// 根据配表获取怪物的总个数 使用这个根据金魔法书减少怪物数
    /// </summary>
    public int Configuration_MonsterCount
    {
        get { return basicPointData.BasicMonsterCount; }
    }

    /// <summary>
    /// 获取离线奖励
    /// </summary>
    public BigInteger OfflineReward
    {
        get
        { return offlinereward; }
    }
    /// <summary>
    /// Stays 0 until OnOfflineReward receives a reply that contains offline_reward.
    /// </summary>
    BigInteger offlinereward = 0;

    /// <summary>
    /// InitLocalData must run first, because makeRequstOfflineRewardData computes stage values from
    /// basicPointData.
    /// </summary>
    protected override void OnLoad()
    {
        InitLocalData();
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_ChallengeBossLose.ToString(), new ControllerHandler(ChallengeBossFail));
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_ChallengeBtn.ToString(), new ControllerHandler(ChallengeBtn));
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.OnReincarn.ToString(), new ControllerHandler(OnReincarn));

        // The handler is registered under the same name that is given to the outgoing Notification
        // below.
        MessageController.Instance.AddNotification("offline_reward", new ControllerHandler(OnOfflineReward));
        JsonData data = makeRequstOfflineRewardData();
        string type = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string action = NetDefine.GetRoleAction(EnumRoleAction.OFFLINE_REWARD);
        NetMessageBuilder builder = new NetMessageBuilder(type, action, data);
        string request = builder.ToJson();
        Notification notify = new Notification("offline_reward", this, request, "tcp");
        notify.Send(true);
    }

    /// <summary>
    /// Builds the offline-reward request from attack and the current stage's base health and gold.
    /// It uses OfflineRewardPointData, so no module modifiers are applied. BigInteger values are
    /// written as strings, which keeps all their digits. The JSON text is then parsed back into a
    /// JsonData object.
    /// </summary>
    private JsonData makeRequstOfflineRewardData()
    {
        RoundData pointData = OfflineRewardPointData(CurrentPoint_Id);

        StringBuilder jsonString = new StringBuilder();
        JsonWriter writer = new JsonWriter(jsonString);
        writer.WriteObjectStart();
        writer.WritePropertyName("atk");
        writer.Write(NetMessageStation.Instance.RoleDataTable.Atk.ToString());

        writer.WritePropertyName("monster_total_blood");
        writer.Write(pointData.MonsterTotalBlood.ToString());

        writer.WritePropertyName("monster_total_price");
        writer.Write(pointData.MonsterTotalPrice.ToString());

        writer.WriteObjectEnd();

        return JsonMapper.ToObject(jsonString.ToString());
    }

    /// <summary>
    /// Resets the fight state, closes the boss health bar and picks the stage to restart from. In
    /// Normal reincarnation that is the miracle module's id; otherwise it is MaxRound minus 1. If
    /// the result is a boss id it steps back one, so MaxRound 11 gives 10, then 9. Each assignment
    /// sends OnRoundIdChanged, so a boss correction sends it twice.
    /// </summary>
    private void OnReincarn(Notification notify)
    {
        GlobalManager.currentFightState = FightState.None;
        UIManager.Instance.CloseUI(EnumUIType.ui_boss_life_bar);

        if (GlobalManager.currentReincarnState == ReincarnState.Normal)
        {
            CurrentPoint_Id = (int)ModuleManager.Instance.GetModule<MiracleModule>().ReturnMircleCurrentID();
        }
        else
        {
            CurrentPoint_Id = int.Parse(NetMessageStation.Instance.RoleDataTable.MaxRound.ToString()) - 1;
        }

        if (CurrentPoint_Id % 5 == 0)
        {
            CurrentPoint_Id--;
        }
    }

    /// <summary>
    /// With null content the method returns early and stays registered. Otherwise it parses
    /// offline_reward as a BigInteger when present and then unregisters, so the reward is taken
    /// from the first non-null reply only.
    /// </summary>
    private void OnOfflineReward(Notification notify)
    {
        if (notify.Content == null)
        {
            return;
        }
        JsonData json = notify.Content as JsonData;
        if (json.Keys.Contains("offline_reward"))
        {
            this.offlinereward = BigInteger.Parse(json["offline_reward"].ToString());
        }
        MessageController.Instance.RemoveNotification("offline_reward", new ControllerHandler(OnOfflineReward));
    }

    /// <summary>
    /// Loads data/point_list as JSON and reads its Point array. Each entry overwrites
    /// basicPointData, so the last entry in the array is the one kept. Keys missing from an entry
    /// leave that field at its default, and values are parsed as int.
    /// </summary>
    private void InitLocalData()
    {
        TextAsset asset = Resources.Load("data/point_list") as TextAsset;

        string jsonString = asset.text;
        JsonData json = JsonMapper.ToObject(jsonString);
        if (json.Keys.Contains("Point"))
        {
            JsonData pointObjects = json["Point"];
            //遍历反序列化
            for (int i = 0; i < pointObjects.Count; i++)
            {
                JsonData pointObj = pointObjects[i];
                BasicRoundData p = new BasicRoundData();
                if (pointObj.Keys.Contains("Id"))
                {
                    p.Id = int.Parse(pointObj["Id"].ToString());
                }
                if (pointObj.Keys.Contains("MonsterTotalPrice"))
                {
                    p.BasicMonsterPrice = int.Parse(pointObj["MonsterTotalPrice"].ToString());
                }
                if (pointObj.Keys.Contains("MonsterTotalBlood"))
                {
                    p.BasicMonsterBlood = int.Parse(pointObj["MonsterTotalBlood"].ToString());
                }
                if (pointObj.Keys.Contains("MonsterCount"))
                {
                    p.BasicMonsterCount = int.Parse(pointObj["MonsterCount"].ToString());
                }
                if (pointObj.Keys.Contains("BossPrice"))
                {
                    p.BasicBossPrice = int.Parse(pointObj["BossPrice"].ToString());
                }
                if (pointObj.Keys.Contains("BossBlood"))
                {
                    p.BasicBossBlood = int.Parse(pointObj["BossBlood"].ToString());
                }
                this.basicPointData = p;
            }
        }
    }

    /// <summary>
    /// Caches the computed stage in currentPoint, which the public getters and the transition
    /// methods read.
    /// </summary>
    private RoundData Points(int currentpoint_id)
    {
        this.currentPoint = CalculateCurrentPointData(currentpoint_id);
        return currentPoint;
    }

    /// <summary>
    /// 根据出生点Id计算出生点的难度
    /// </summary>
    /// <param name="currentpoint_id">当前出生点的Id，即关卡数</param>
    /// <returns>出生点难度</returns>
    private RoundData CalculateCurrentPointData(int currentpoint_id)
    {
        // Modifiers are applied in this order: the boss-only miracle weakening, maid health
        // reduction, maid gold bonus, then the maid boss multiplier. After that, counts are set by
        // stage type.
        RoundData p = new RoundData();
        PointType pt = currentpoint_id % 5 == 0 ? PointType.Boss : PointType.Monster;
        p.Id = currentpoint_id;
        p.NowPointType = pt;
        p.MonsterTotalBlood = CalculateMonsterBlood(currentpoint_id, p.NowPointType);
        p.MonsterTotalPrice = CalculateMonsterPrice(currentpoint_id, p.NowPointType);
        if (pt == PointType.Boss)
        {
            //如果是boss挑战，那么将怪血量根据奇迹减少
            p.MonsterTotalBlood = p.MonsterTotalBlood * (int)((1 - ModuleManager.Instance.GetModule<MiracleModule>().MiracleAddToWeak()) * 100) / 100;
        }
        // Fractions are turned into whole percents, with the fraction part dropped. A reduction of
        // 0.255 gives (int)74.5 = 74, so health becomes health * 74 / 100. The gold bonus works
        // the same way: a factor of 1.5 gives * 150 / 100.
        p.MonsterTotalBlood = p.MonsterTotalBlood * (int)((1 - ModuleManager.Instance.GetModule<MaidModule>().ReduceMonsterBlood()) * 100) / 100;
        p.MonsterTotalPrice = p.MonsterTotalPrice * (int)(ModuleManager.Instance.GetModule<MaidModule>().AddMaidBufferGold() * 100) / 100;
        // This is evaluated as health * SecSkillBoss() + 1, so a return value of 0 makes the total
        // health 1.
        p.MonsterTotalBlood = p.MonsterTotalBlood * ModuleManager.Instance.GetModule<MaidModule>().SecSkillBoss() + 1;
        if (pt == PointType.Boss)
        {
            p.MonsterCount = 1;
            p.FirstGroupCount = 1;
        }
        else if (pt == PointType.Monster)
        {
            // The miracle reduction lowers the configured count, which is then floored at 5. With
            // a base of 10 and a reduction of 7, 3 is raised to 5.
            p.MonsterCount = basicPointData.BasicMonsterCount - (int)ModuleManager.Instance.GetModule<MiracleModule>().ReturnReduceNum();
            if (p.MonsterCount < 5)
            {
                p.MonsterCount = 5;
            }
            p.FirstGroupCount = 5;
        }
        return p;
    }

    /// <summary>
    /// 给离线奖励用的数据
    /// </summary>
    /// <param name="currentpoint_id"></param>
    /// <returns></returns>
    private RoundData OfflineRewardPointData(int currentpoint_id)
    {
        RoundData p = new RoundData();
        PointType pt = currentpoint_id % 5 == 0 ? PointType.Boss : PointType.Monster;
        p.Id = currentpoint_id;
        p.NowPointType = pt;
        p.MonsterTotalBlood = CalculateMonsterBlood(currentpoint_id, p.NowPointType);
        p.MonsterTotalPrice = CalculateMonsterPrice(currentpoint_id, p.NowPointType);
        if (pt == PointType.Boss)
        {
            p.MonsterCount = 1;
            p.FirstGroupCount = 1;
        }
        else if (pt == PointType.Monster)
        {
            p.MonsterCount = basicPointData.BasicMonsterCount;
            p.FirstGroupCount = 5;
        }
        return p;
    }

    /// <summary>
    /// 计算出生点的怪物质量
    /// </summary>
    /// <param name="id">出生点的Id</param>
    /// <param name="type">出生点的类型</param>
    /// <returns>出生点的质量</returns>
    public BigInteger CalculateMonsterBlood(int id, PointType type)
    {
        BigInteger monsterBlood = null;
        if (type == PointType.Monster)
        {
            float ratio = 0.19f;
            monsterBlood = upgradeMonsterBloodFormula(id, 1 + ratio, basicPointData.BasicMonsterBlood);


            // isSeckill is a one-shot override: the result becomes BasicMonsterBlood * SecSkillB()
            // + 1 and the flag is cleared. Because SecSkillB returns 0, the value is 1.
            if (isSeckill)
            {
                monsterBlood = (BigInteger)(basicPointData.BasicMonsterBlood * SecSkillB() + 1);
                Debug.Log(isSeckill);
                isSeckill = false;
            }
        }
        else if (type == PointType.Boss)
        {
            float ratio = 0.19f;
            monsterBlood = upgradeMonsterBloodFormula(id, 1 + ratio, basicPointData.BasicBossBlood);

            if (isSeckill)
            {
                monsterBlood = (BigInteger)(basicPointData.BasicMonsterBlood * SecSkillB() + 1);
                Debug.Log(isSeckill);
                isSeckill = false;
            }
        }
        return monsterBlood;
    }

    /// <summary>
    /// A public one-shot flag that is read and cleared inside CalculateMonsterBlood.
    /// </summary>
    public bool isSeckill = false;
    public int SecSkillB()
    {
        return 0;
    }

    /// <summary>
    /// Fixed-point growth: the ratio 1.19 becomes 119, and the result is basicBlood * 119^(id-1) /
    /// 100^(id-1). The divisor is built as "1" followed by two zeros per stage. For id 3 and base
    /// 100: 100 * 14161 = 1416100, divided by 10000 gives 141, since the division truncates. For id
    /// 1 the count is 0, the divisor is 1 and the base is returned unchanged.
    /// </summary>
    private BigInteger upgradeMonsterBloodFormula(int id, float ratio, BigInteger basicBlood)
    {
        int ratioTemp = (int)(ratio * 100);
        int count = id - 1;
        BigInteger upgradeRatio = basicBlood * BigInteger.Pow(ratioTemp, count);
        StringBuilder sb = new StringBuilder(count);
        sb.Append("1");
        for (int i = 0; i < count; i++)
        {
            sb.Append("00");
        }
        BigInteger devisor = BigInteger.Parse(sb.ToString());
        return upgradeRatio / devisor;
    }

    /// <summary>
    /// 根据关卡数计算怪物所掉钱币数
    /// </summary>
    /// <param name="id">关卡数id</param>
    /// <param name="type">怪物类型</param>
    /// <returns>怪物所掉落的钱数</returns>
    private BigInteger CalculateMonsterPrice(int id, PointType type)
    {
        // A type that is neither Monster nor Boss returns 0.
        BigInteger initMoney = 0;
        if (type == PointType.Monster)
        {
            BigInteger basicmoney = basicPointData.BasicMonsterPrice;
            initMoney = BigInteger.ShiftRight(basicmoney * BigInteger.Pow(120, (id - 1)), ((id - 1) * 2));
        }
        else if (type == PointType.Boss)
        {
            BigInteger basicBossPrice = basicPointData.BasicBossPrice;
            initMoney = BigInteger.ShiftRight(basicBossPrice * BigInteger.Pow(120, (id - 1)), ((id - 1) * 2));
        }
        return initMoney;
    }

    /// <summary>
    /// The monster module is initialized before the stage is created.
    /// </summary>
    public void Init()
    {
        ModuleManager.Instance.GetModule<MonsterModule>().Init();
        if (ModuleManager.Instance.GetModule<HookModule>().CurrentGameState == GameState.SingleGame)
        {
            // In single play a saved boss id steps back one. The id > 0 guard keeps 0 from being
            // decremented. Saved 10 becomes 9, then the next check sees 9 % 5 == 4 and marks
            // BeatBossLose, which CreatPoint turns into EndlessPoint.
            if (CurrentPoint_Id % 5 == 0 && CurrentPoint_Id > 0)
            {
                CurrentPoint_Id--;
            }
            if (CurrentPoint_Id % 5 == 4)
            {
                GlobalManager.currentFightState = FightState.BeatBossLose;
            }
        }

        CreatPoint(CurrentPoint_Id);
    }

    public void InitAfterReincarn()
    {
    }

    /// <summary>
    /// A pending BeatBossLose state turns into EndlessPoint, and any other state resets to None. So
    /// each boss failure affects only the next stage created.
    /// </summary>
    private void CreatPoint(int point_id)
    {
        if (GlobalManager.currentFightState == FightState.BeatBossLose)
        {
            GlobalManager.currentFightState = FightState.EndlessPoint;
        }
        else
        {
            GlobalManager.currentFightState = FightState.None;
        }

        // The boss guide starts on stage 5 while it is still needed. The maid guide opens on stage
        // 6 only after the boss guide is done.
        if (point_id == 5 && Singleton<UserData>.Instance.NeedFightBossGuide)
        {
            //开启战斗boss的引导
            Game.Instance.StartCoroutine(showFightBossGuide());

        }

        if (point_id == 6 && !Singleton<UserData>.Instance.NeedFightBossGuide && Singleton<UserData>.Instance.NeedMaidGuide)
        {
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_maid, typeof(GuideMaid));
            Game.Instance.IsGuideState = true;
        }

        if (ModuleManager.Instance.GetModule<HookModule>().CurrentGameState == GameState.SingleGame)
        {
            // Non-positive ids skip the recalculation, so the previous currentPoint stays in use.
            if (point_id > 0)
            {
                currentPoint = Points(point_id);
            }

            if (currentPoint != null)
            {
                if (currentPoint.NowPointType == PointType.Monster)
                {
                    AudioManager.Instance.PlayAudioEffect("common_point_bg", AudioEffectType.Bg, true);
                    MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_FightScene_InitMonster.ToString(), this, null);
                }
                if (currentPoint.NowPointType == PointType.Boss)
                {
                    AudioManager.Instance.PlayAudioEffect("boss_battle", AudioEffectType.Bg, true);
                    MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_FightScene_InitBoss.ToString(), this, null);
                }
                TestData.Instance.StartTime();
            }
        }
        // Sent in every game state, unlike the spawn messages above, which are sent only in single
        // play.
        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_FightScene_UpdateCPoint.ToString(), this, false);

        if (ModuleManager.Instance.GetModule<HookModule>().CurrentGameState == GameState.SingleGame)
        {
            UIManager.Instance.GetUIObject(EnumUIType.ui_main_auxskill).GetComponent<UIAuxeSkill>().updataui();
        }

        TalkingDataSDK.OnMissionBegin(point_id.ToString());
    }

    /// <summary>
    /// Set to false when the boss guide opens. Nothing in this class sets it back to true.
    /// </summary>
    public bool canFightTimeBegin = true;

    /// <summary>
    /// Waits one frame, then keeps waiting while another guide is active. After that it opens the
    /// boss-stage guide and marks guide mode so later guides wait in turn.
    /// </summary>
    IEnumerator showFightBossGuide()
    {
        yield return null;

        Debug.Log("Game.Instance.IsGuideState    :" + Game.Instance.IsGuideState);
        while (Game.Instance.IsGuideState)
        {
            yield return null;
        }

        UIManager.Instance.OpenUI(EnumUIType.panel_guide_boss_point, typeof(GuideBossPoint));
        canFightTimeBegin = false;
        Game.Instance.IsGuideState = true;
    }

    /// <summary>
    /// Closes the analytics mission for the current id before LoadNextRound increments it.
    /// </summary>
    private void ChallengeBtn(Notification notify)
    {
        TalkingDataSDK.OnMissionEnd(CurrentPoint_Id.ToString());
        ModuleManager.Instance.GetModule<MonsterModule>().ClearAllMonsters();
        LoadNextRound();
    }

    private StatisticsDataTable statisticsDataTable
    {
        get { return NetMessageStation.Instance.StatisticsDataTable; }
    }

    /// <summary>
    /// Records the pass, sends analytics snapshots of resources and stats, then opens the result
    /// screen for the stage type. A boss win also sets BeatBossWin and resets the boss. This needs
    /// currentPoint to be set.
    /// </summary>
    public void CurrentRoundOver()
    {
        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_FightScene_CRoundOver.ToString(), this, null);
        statisticsDataTable.SetPassRoundId(CurrentPoint_Id);
        TalkingDataSDK.OnMissionEnd(CurrentPoint_Id.ToString());

        Dictionary<string, object> pamas01 = new Dictionary<string, object>();
        pamas01.Add("Gold", SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<HeroModule>().HeroGold));
        pamas01.Add("Diamond", ModuleManager.Instance.GetModule<HeroModule>().Diamond);
        pamas01.Add("PowerCrystal", ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal);
        pamas01.Add("DebrisThunder", ModuleManager.Instance.GetModule<HeroModule>().DebrisThunder);
        pamas01.Add("DebrisEarth", ModuleManager.Instance.GetModule<HeroModule>().DebrisEarth);
        pamas01.Add("DebrisFlame", ModuleManager.Instance.GetModule<HeroModule>().DebrisFlame);
        pamas01.Add("DebrisLife", ModuleManager.Instance.GetModule<HeroModule>().DebrisLife);
        pamas01.Add("DebrisIce", ModuleManager.Instance.GetModule<HeroModule>().DebrisIce);
        TalkingDataSDK.OnEvent("RoleData01", pamas01);

        Dictionary<string, object> pamas02 = new Dictionary<string, object>();
        pamas02.Add("Atk", SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<RoleEquipmentModule>().EquipTotalAtk));
        pamas02.Add("TapAtk", SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().TapAtk));
        pamas02.Add("ReincarnCount", ModuleManager.Instance.GetModule<HeroModule>().ReincarnCount);
        pamas02.Add("CurrentMaidId", NetMessageStation.Instance.RoleDataTable.CurrentMaidId.ToString());
        TalkingDataSDK.OnEvent("RoleData02", pamas02);

        switch (currentPoint.NowPointType)
        {
            case PointType.Monster:
                UIManager.Instance.OpenUI(EnumUIType.ui_reach_the_point, typeof(UIReachThePoint));
                AudioManager.Instance.PlayAudioEffect("win", AudioEffectType.Pass, false);
                break;
            case PointType.Boss:
                GlobalManager.currentFightState = FightState.BeatBossWin;
                UIManager.Instance.CloseUI(EnumUIType.ui_boss_life_bar);
                ModuleManager.Instance.GetModule<MonsterModule>().ResetBossValue();
                UIManager.Instance.OpenUI(EnumUIType.ui_challenge_victory, typeof(UIChallengeVictory));
                AudioManager.Instance.PlayAudioEffect("win", AudioEffectType.Pass, false);
                break;
            default:
                throw new ArgumentOutOfRangeException("不存在的关卡类型");
        }
    }

    /// <summary>
    /// The BeatBossLose state set here is what CreatPoint turns into EndlessPoint when
    /// LoadPreviousRound rebuilds the earlier stage. Inside a transcript, the guard module ends it
    /// as a loss instead.
    /// </summary>
    private void ChallengeBossFail(Notification notify)
    {
        GlobalManager.currentFightState = FightState.BeatBossLose;

        if (GlobalManager.currentTranscriptState == TranscriptState.None)
        {
            LoadPreviousRound();
        }
        else
        {
            ModuleManager.Instance.GetModule<GuardModule>().GardTranscriptOver(false);
        }
    }
    /// <summary>
    /// 加载下一关
    /// </summary>
    public void LoadNextRound()
    {
        TestData.Instance.ShowData();
        CurrentPoint_Id++;
        FightScene currentScene = null;
        if (Game.Instance.CurrentScene is FightScene)
        {
            currentScene = Game.Instance.CurrentScene as FightScene;
        }
        currentScene.PreLoadAssets(true);
        if (ModuleManager.Instance.GetModule<HookModule>().CurrentGameState == GameState.SingleGame)
        {
            if (currentPoint.NowPointType == PointType.Monster)
            {
                UIManager.Instance.CloseUI(EnumUIType.ui_reach_the_point);
            }
            else if (currentPoint.NowPointType == PointType.Boss)
            {
                UIManager.Instance.CloseUI(EnumUIType.ui_challenge_victory);
            }
            ModuleManager.Instance.GetModule<HeroModule>().ResetHeroPos();
        }
        CreatPoint(CurrentPoint_Id);
    }

    /// <summary>
    /// 加载指定出生点
    /// </summary>
    /// <param name="id">指定出生点Id</param>
    public void LoadRound(int id)
    {
        if (id % 5 == 0)
        {
            id--;
        }
        CurrentPoint_Id = id;
        FightScene currentScene = null;
        if (Game.Instance.CurrentScene is FightScene)
        {
            currentScene = Game.Instance.CurrentScene as FightScene;
        }
        currentScene.PreLoadAssets(true);

        ModuleManager.Instance.GetModule<HeroModule>().ResetHeroPos();
        CreatPoint(CurrentPoint_Id);
    }

    /// <summary>
    /// 开始挂机
    /// </summary>
    /// <param name="id">头像的关卡</param>
    public void StartHook(int id)
    {
        if (id == 0)
        {
            CurrentPoint_Id = ModuleManager.Instance.GetModule<HookModule>().StartRoundId;
        }
        else
        {
            CurrentPoint_Id = id;
        }
        Debug.Log("id： " + id);
        Debug.Log("开始挂机 关卡为： " + CurrentPoint_Id);

        FightScene currentScene = null;
        if (Game.Instance.CurrentScene is FightScene)
        {
            currentScene = Game.Instance.CurrentScene as FightScene;
        }
        currentScene.PreLoadAssets(true);

        ModuleManager.Instance.GetModule<HeroModule>().ResetHeroPos();
        ModuleManager.Instance.GetModule<MonsterModule>().ClearAllMonsters();
        if (CurrentPoint_Id % 5 == 0)
        {
            ModuleManager.Instance.GetModule<MonsterModule>().ClearBoss();
            GameObject bossLife = UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar);
            if (bossLife != null)
            {
                UIManager.Instance.CloseUI(EnumUIType.ui_boss_life_bar);
            }
        }
        CreatPoint(CurrentPoint_Id);
    }

    /// <summary>
    /// Uses the id already set by OnReincarn and closes the previous stage's result screen. The
    /// crystal message is announced only if reincarnation granted any crystals.
    /// </summary>
    public void LoadRoundAfterReincarn()
    {
        FightScene currentScene = null;
        if (Game.Instance.CurrentScene is FightScene)
        {
            currentScene = Game.Instance.CurrentScene as FightScene;
        }
        currentScene.PreLoadAssets(true);
        if (currentPoint.NowPointType == PointType.Monster)
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_reach_the_point);
        }
        else if (currentPoint.NowPointType == PointType.Boss)
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_challenge_victory);
        }

        HeroModule heroModule = ModuleManager.Instance.GetModule<HeroModule>();
        heroModule.ResetHeroPos();
        CreatPoint(CurrentPoint_Id);
        if (heroModule.ObtainPowerCrystalCountByReincarn > 0)
        {
            ModuleManager.Instance.GetModule<BroadcastModule>().OnLocalMsg("恭喜！转生成功，您的战斗积累转化为" + heroModule.ObtainPowerCrystalCountByReincarn + "力量结晶，您可以用这些力量结晶召唤和升级奇迹");
        }
    }

    /// <summary>
    /// Decrements RoundId directly rather than through CurrentPoint_Id. This skips the
    /// positive-value check and the OnRoundIdChanged notification.
    /// </summary>
    private void LoadPreviousRound()
    {
        TestData.Instance.ShowData();
        NetMessageStation.Instance.RoleDataTable.RoundId--;
        FightScene currentScene = null;
        if (Game.Instance.CurrentScene is FightScene)
        {
            currentScene = Game.Instance.CurrentScene as FightScene;
        }
        currentScene.PreLoadAssets(false);
        ModuleManager.Instance.GetModule<HeroModule>().ResetHeroPos();
        CreatPoint(NetMessageStation.Instance.RoleDataTable.RoundId);
    }
}

/// <summary>
/// A plain property holder for one shop entry. The gold amount is a BigInteger and the price is a
/// float.
/// </summary>
public class ShopData
{
    private int id;

    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    private string name;

    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    private string spritename;

    public string Spritename
    {
        get { return spritename; }
        set { spritename = value; }
    }
    private int adddiamond;

    public int Adddiamond
    {
        get { return adddiamond; }
        set { adddiamond = value; }
    }
    private float needdollar;

    public float Needdollar
    {
        get { return needdollar; }
        set { needdollar = value; }
    }
    private int givediamond;

    public int Givediamond
    {
        get { return givediamond; }
        set { givediamond = value; }
    }
    private string shoptype;

    public string Shoptype
    {
        get { return shoptype; }
        set { shoptype = value; }
    }
    private BigInteger addgolb;
    private string spritename1;
    private string spritename2;

    public BigInteger Addgolb
    {
        get { return addgolb; }
        set { addgolb = value; }
    }
    public string Spritename1
    {
        get { return spritename1; }
        set { spritename1 = value; }
    }
    public string Spritename2
    {
        get { return spritename2; }
        set { spritename2 = value; }
    }
}
