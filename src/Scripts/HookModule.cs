/*
 * Runs the idle-hook (挂机) flow. It asks the server to start or settle a hook, receives the start
 * and completion content through MessageController notifications, and works out the rewards
 * locally. Hook state (game state, start, current and arrival round, total and remaining time) is
 * not kept in the module: it is read and written through NetMessageStation's RoleDataTable, so it
 * persists and other code can see it. Parsed start content fills that table, a per-round time is
 * derived, and RoundModule is told to start hooking. Completion content sets the end round,
 * credits gold, crystals and shards to HeroModule, and opens the reward panel.
 */
using UnityEngine;
using LitJson;
using System.Text;
using BigIntegerLibrary;
public class HookModule : BaseObject
{
    //游戏状态
    public int CurrentGameState
    {
        // Every access goes straight through to RoleDataTable, and the other round and time
        // properties below work the same way, so a set here changes the shared table at once.
        get
        {
            return NetMessageStation.Instance.RoleDataTable.GameState;
        }
        set
        {
            NetMessageStation.Instance.RoleDataTable.GameState = value;
        }
    }
    /// <summary>
    /// 离线结束时关卡
    /// </summary>
    public int HookArriveId
    {
        get
        {
            return NetMessageStation.Instance.RoleDataTable.HookArriveID;
        }
        set
        {
            NetMessageStation.Instance.RoleDataTable.HookArriveID = value;
        }
    }

    /// <summary>
    /// 挂机总时间
    /// </summary>
    public int HookTime
    {
        get
        {
            return NetMessageStation.Instance.RoleDataTable.HookConsumeTime;
        }
        set
        {
            NetMessageStation.Instance.RoleDataTable.HookConsumeTime = value;
        }
    }
    /// <summary>
    /// 挂机剩余时间
    /// </summary>
    public int HookRemainTime
    {
        get
        {
            return NetMessageStation.Instance.RoleDataTable.HookRemainTime;
        }
        set
        {
            NetMessageStation.Instance.RoleDataTable.HookRemainTime = value;
        }
    }
    /// <summary>
    /// 挂机开始关卡
    /// </summary>
    public int StartRoundId
    {
        get
        {
            return NetMessageStation.Instance.RoleDataTable.StartHookId;
        }
        set
        {
            NetMessageStation.Instance.RoleDataTable.StartHookId = value;
        }
    }
    /// <summary>
    /// 预计每个怪的时间
    /// </summary>
    public int OnceRoundTime { get; private set; }
     /// <summary>
    /// 当前挂机ID
    /// </summary>
    public int CurrentHookId
    {
        get
        {
            return NetMessageStation.Instance.RoleDataTable.CurrentHookId;
        }
        set
        {
            NetMessageStation.Instance.RoleDataTable.CurrentHookId = value;
        }
    }

    /// <summary>
    /// One instance is reused for each settlement: parsingHookRewardData overwrites its fields in
    /// place, and UHookReward reads them when the reward panel loads, so they must be computed
    /// before that panel opens.
    /// </summary>
    private HookRewardData hookReward = new HookRewardData();
    public HookRewardData HookReward
    {
        get
        {
            return hookReward;
        }

        private set
        {
            hookReward = value;
        }
    }
    public HookModule()
    {

        this.AutoRegisterToModuleManager = true;

    }

    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.OnReincarn.ToString(), OnReincarn);
        // "start_hook" and "complete_hook" are also the names StarHook and completeHook give their
        // outgoing notifications; the handlers parse the notification content as hook data.
        MessageController.Instance.AddNotification("start_hook", getServerHookInfo);
        MessageController.Instance.AddNotification("complete_hook", parsingHookRewardData);
    }
    /// <summary>
    /// 检测是否在挂机阶段中，不是则检测挂机状态
    /// </summary>
    public void CheckIsHookState()
    {
        // Does nothing unless the stored state is Hook. With time left and the current round still
        // below the arrival round, the per-round time is recomputed and hooking resumes from
        // CurrentHookId with the hooking panel open; in every other case the hook is settled
        // through HookComplete.
        if (CurrentGameState == (int)EnumClientGameState.Hook)
        {
            if (HookRemainTime > 0)
            {
                //服务器发送的从startid开始挂机，当前的CurrentHookId 小于离线的HookArriveId的时候，继续挂机
                if (CurrentHookId < HookArriveId)
                {
                    CaculateHookData();
                    ModuleManager.Instance.GetModule<RoundModule>().StartHook(CurrentHookId);
                    UIManager.Instance.OpenUI(EnumUIType.ui_hooking_panel, typeof(UiHooking));
                    Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.Hook;
                }
                else
                {
                    HookComplete();
                }
            }
            else
            {
                HookComplete();
            }
        }
    }


    /// <summary>
    /// 觉醒重置时,记录挂机数据
    /// </summary>
    /// <param name="notify"></param>
    private void OnReincarn(Notification notify)
    {
        // Only a Normal reincarnation recomputes the arrival round and resets the times, counting
        // from round 1. The order matters because caculateTotalTime uses the HookArriveId that was
        // just set.
        if (GlobalManager.currentReincarnState == ReincarnState.Normal)
        {
            caculateHookRoundId();
            caculateTotalTime(1);
        }
    }
    /// <summary>
    /// 获取挂机数据
    /// </summary>
    private void getHookData()
    {
        JsonData messageContent = null;
        string messageType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string messageAction = NetDefine.GetRoleAction(EnumRoleAction.GET_HOOK_DATA);

        NetMessageBuilder messageBuilder = new NetMessageBuilder(messageType, messageAction, messageContent);
        var data = messageBuilder.ToJson();
        Debug.Log("向服务器发送请求挂机数据的消息  messageContent" + data);
        Notification notify = new Notification("get_hook_data", this, data, "tcp");
        notify.Send(true);
    }
    /// <summary>
    /// 解析服务器挂机数据
    /// </summary>
    /// <param name="notify"></param>
    private void parsingHookData(Notification notify)
    {
        JsonData data = null;
        // Missing content returns early and leaves all hook values unchanged.
        if (notify.Content == null)
        {
            return;
        }
        data = notify.Content as JsonData;
        Debug.Log("jdHook  :" + data.ToJson());

        // Each key is optional: an absent key keeps the previous table value, and a non-integer
        // value makes int.Parse throw.
        if (data.Keys.Contains("hook_start_round_id"))
        {
            StartRoundId = int.Parse(data["hook_start_round_id"].ToString());
        }
        if (data.Keys.Contains("hook_around_round_id"))
        {
            HookArriveId = int.Parse(data["hook_around_round_id"].ToString());
        }
        if (data.Keys.Contains("hook_consume_time"))
        {
            HookTime = int.Parse(data["hook_consume_time"].ToString());
        }
        Debug.Log("StartRoundId  :" + StartRoundId);
        Debug.Log("HookArriveId  :" + HookArriveId);
        Debug.Log("HookTime  :" + HookTime);

        // A freshly parsed hook always starts with the full time remaining and the current round
        // set to the start round.
        HookRemainTime = HookTime;
        CurrentHookId = StartRoundId;
    }
    /// <summary>
    /// 会后服务器挂机数据
    /// </summary>
    /// <param name="notify"></param>
    private void getServerHookInfo(Notification notify)
    {
        // Parsing must come first so that CaculateHookData divides the fresh remaining time by the
        // fresh round span.
        parsingHookData(notify);
        CaculateHookData();
        UIManager.Instance.OpenUI(EnumUIType.ui_hooking_panel, typeof(UiHooking));
        UIManager.Instance.CloseUI(EnumUIType.ui_hooktip_panel);
        // Setting the state to Hook is what lets CheckIsHookState resume this hook later.
        ModuleManager.Instance.GetModule<HookModule>().CurrentGameState = (int)EnumClientGameState.Hook;
        ModuleManager.Instance.GetModule<RoundModule>().StartHook(0);
    }

    /// <summary>
    /// 挂机结算
    /// </summary>
    /// <param name="completeState">0代表手动停止，1代表自动到结束，2代表立即结束</param>
    private void completeHook(int completeState)
    {
        // The request body is {"complete_state": n}, where n comes from the EnumClientCommand
        // value chosen by the caller.
        JsonData messageContent = makeHookRequestData(completeState);
        string messageType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string messageAction = NetDefine.GetRoleAction(EnumRoleAction.COMPLETE_HOOK);

        NetMessageBuilder messageBuilder = new NetMessageBuilder(messageType, messageAction, messageContent);
        var data = messageBuilder.ToJson();
        Debug.Log("向服务器发送数据  messageContent" + data);
        Notification notify = new Notification("complete_hook", this, data, "tcp");
        notify.Send(true);
    }

    private JsonData makeHookRequestData(int completeState)
    {
        // The body is written with LitJson's JsonWriter and parsed back into JsonData, so
        // NetMessageBuilder receives an object rather than a string.
        StringBuilder builder = new StringBuilder();
        JsonWriter writer = new JsonWriter(builder);
        writer.WriteObjectStart();
        writer.WritePropertyName("complete_state");
        writer.Write(completeState);
        writer.WriteObjectEnd();
        return JsonMapper.ToObject(builder.ToString());
    }

    /// <summary>
    /// 解析挂机结束的奖励
    /// </summary>
    /// <param name="notify"></param>
    private void parsingHookRewardData(Notification notify)
    {
        JsonData data = null;
        if (notify.Content == null)
        {
            return;
        }
        data = notify.Content as JsonData;

        // If the key is absent, the previous RoundId is reused as the end round.
        if (data.Keys.Contains("hook_current_round_id"))
        {
            hookReward.RoundId = int.Parse(data["hook_current_round_id"].ToString());
        }
        // Rewards must be computed and credited before showHookReward opens the panel that
        // displays them.
        caculateHookReward(hookReward.RoundId);
        showHookReward(hookReward.RoundId);
    }
    private void onErrorOccur()
    {
        Application.Quit();
    }
    /// <summary>
    /// 完成挂机需要的钻石
    /// </summary>
    /// <returns></returns>
    public int GetCompleteNeedDiamond()
    {
        // Five diamonds per round between start and arrival: start 1 and arrival 44 cost 43 × 5 =
        // 215. A zero span gives 0, and a negative span gives a negative cost.
        int count = (HookArriveId - StartRoundId) * 5;
        return count;
    }
    /// <summary>
    /// 开始挂机需要的钻石
    /// </summary>
    /// <returns></returns>
    public int GetStartHookDiamond()
    {
        // Two diamonds per round over the same span: start 1 and arrival 44 cost 86.
        int count = (HookArriveId - StartRoundId) * 2;
        return count;
    }
    /// <summary>
    /// 加载下一个关卡
    /// </summary>
    public void LoadNextHookRound()
    {
        int currentPass_id = ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id;
        // Stops advancing once RoundModule's current point reaches the arrival round.
        if (currentPass_id < ModuleManager.Instance.GetModule<HookModule>().HookArriveId)
        {
            ModuleManager.Instance.GetModule<RoundModule>().LoadNextRound();
        }
    }
    private void loadRound(int id)
    {
        // Rounds past the arrival round are not loaded, and the current round is left as it is.
        if (id <= HookArriveId)
        {
            ModuleManager.Instance.GetModule<RoundModule>().LoadRound(id);
        }
    }
    /// <summary>
    /// 开始挂机
    /// </summary>
    public void StarHook()
    {
        int currentPass_id = ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id;
        // The request is built and sent only while the current point has not passed the arrival
        // round, and it carries null content.
        if (currentPass_id <= HookArriveId)
        {
            JsonData messageContent = null;
            string messageType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
            string messageAction = NetDefine.GetRoleAction(EnumRoleAction.START_HOOK);
            NetMessageBuilder messageBuilder = new NetMessageBuilder(messageType, messageAction, messageContent);
            var data = messageBuilder.ToJson();
            Notification notify = new Notification("start_hook", this, data, "tcp");
            notify.Send(true);
        }
    }
    public void CaculateHookData()
    {
        Debug.Log("挂机中 CurrentHookId： " + CurrentHookId);
        Debug.Log("挂机中 HookRemainTime： " + HookRemainTime);
        Debug.Log("挂机中 OnceRoundTime： " + OnceRoundTime);

        // The guard prevents division by zero and skips the update when no time is left or no
        // arrival round is set; OnceRoundTime then keeps its earlier value. Integer division: 430
        // left, with current round 1 and arrival 44, gives 430 / 43 = 10.
        if (HookRemainTime != 0 && HookArriveId != 0 && HookArriveId != CurrentHookId)
        {
            OnceRoundTime = (HookRemainTime / (HookArriveId - CurrentHookId));
        }
    }
    private void caculateHookRoundId()
    {
        // The arrival round is 90% of the passed round, truncated, and moved down one when it
        // lands on a multiple of 5: 50 gives 45 and then 44, and 37 gives 33. A passed round of 0
        // gives 0, which is a multiple of 5, so the result is -1.
        int count = (int)(NetMessageStation.Instance.StatisticsDataTable.PassRoundId * 0.9f);
        if (count % 5 == 0)
            count--;
        HookArriveId = count;
    }
    /// <summary>
    /// 计算总时间
    /// </summary>
    /// <param name="startId">开始关卡</param>
    private void caculateTotalTime(int startId)
    {
        // Ten time units per round from startId to the arrival round: arrival 44 from round 1
        // gives 430. The remaining time is reset to the full total.
        HookTime = (HookArriveId - startId) * 10;
        HookRemainTime = HookTime;
        Debug.Log("挂机剩余时间： " + HookRemainTime);
    }
    private void caculateHookReward(int endId)
    {
        hookReward.RoundId = endId;
        int roundOffset = endId - StartRoundId;
        Debug.Log(" 挂机开始关卡  :" + StartRoundId + " 挂机结束关卡  ：" + endId + "  间距  :  " + roundOffset);
        // No gold, crystals or shards are credited unless the end round is at least one past the
        // start round.
        if (roundOffset >= 1)
        {
              int earnMoney = ModuleManager.Instance.GetModule<RoundModule>().Round_BasicGold;

             // Shifting 12^(n-1) right by n-1 bits divides it by 2^(n-1), which leaves exactly
             // 6^(n-1), so each term is gold × (6^n − 6). From round 1 to round 3, the start term
             // is 6 × 1 − 6 = 0 and the end term is 6 × 36 − 6 = 210, so a base gold of 10 gives
             // 2100. BigInteger keeps high rounds from overflowing.
             BigInteger endMoney = (BigInteger)earnMoney * (6 * BigInteger.ShiftRight(BigInteger.Pow(12, (endId - 1)), (endId - 1)) - 6);
             BigInteger startMoney = (BigInteger)earnMoney * (6 * BigInteger.ShiftRight(BigInteger.Pow(12, (StartRoundId - 1)), (StartRoundId - 1)) - 6);

            hookReward.HookGold = endMoney - startMoney;
            ModuleManager.Instance.GetModule<HeroModule>().HeroGold += hookReward.HookGold;
            // Crystals and shards are given only per full block of 10 rounds: an offset of 25
            // counts as 2 blocks, giving 10 strength crystals and a shard base of 4.
            if (roundOffset >= 10)
            {
                hookReward.StrengthCrystalCount = (roundOffset / 10) * 5;
                ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal += hookReward.StrengthCrystalCount;

                int tmpCount = (roundOffset / 10) * 2;
                // Each of the five shard types draws its own random factor, so their counts can
                // differ within one settlement.
                hookReward.Element_Earth = getElementCount(tmpCount);
                ModuleManager.Instance.GetModule<HeroModule>().DebrisEarth += hookReward.Element_Earth;
                hookReward.Element_Fire = getElementCount(tmpCount);
                ModuleManager.Instance.GetModule<HeroModule>().DebrisFlame += hookReward.Element_Fire;
                hookReward.Element_Ice = getElementCount(tmpCount);
                ModuleManager.Instance.GetModule<HeroModule>().DebrisIce += hookReward.Element_Ice;
                hookReward.Element_Life = getElementCount(tmpCount);
                ModuleManager.Instance.GetModule<HeroModule>().DebrisLife += hookReward.Element_Life;
                hookReward.Element_Thunder = getElementCount(tmpCount);
                ModuleManager.Instance.GetModule<HeroModule>().DebrisThunder += hookReward.Element_Thunder;
            }
        }
        else
        {
            hookReward.HookGold = 0;
        }

    }

    private int getElementCount(int basic)
    {
        int count = 0;
        // UnityEngine's integer Random.Range excludes the upper bound, so the factor is 9, 10 or
        // 11. With basic 20 and factor 11, 20 × 11 / 10 / 5 = 22 / 5 = 4 under integer division.
        // Any result below 1 (basic 4 gives 0, for example) is raised to 1.
        int randomRate = Random.Range(9, 12);
        count = basic * randomRate / 10 / 5;

        if (count < 1)
        {
            count = 1;
        }

        return count;
    }
    #region Button响应
    /// <summary>
    /// 自动完成挂机
    /// </summary>
    public void HookComplete()
    {
        // Settles with the Abort command. CheckIsHookState calls this when no time is left or the
        // current round has reached the arrival round.
        completeHook((int)EnumClientCommand.Abort);
    }
    /// <summary>
    /// 立即完成挂机
    /// </summary>
    public void HookCompleteImmediately()
    {
        // Diamonds are deducted locally before the request is sent; with too few diamonds nothing
        // happens.
        int currentNum = ModuleManager.Instance.GetModule<HeroModule>().Diamond;
        int needNum = GetCompleteNeedDiamond();
        if (currentNum >= needNum)
        {
            ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroDiamond(needNum);
            completeHook((int)EnumClientCommand.Immediately);
        }
    }
    #endregion
    private void showHookReward(int id)
    {
        // The state goes back to Main before the panels close, so CheckIsHookState will not resume
        // this hook afterwards. The reward panel is opened last, after loadRound.
        CurrentGameState = (int)EnumClientGameState.Main;
        UIManager.Instance.CloseUI(EnumUIType.ui_hookbuy_panel);
        UIManager.Instance.CloseUI(EnumUIType.ui_hooking_panel);
        loadRound(id);
        UIManager.Instance.OpenUI(EnumUIType.ui_hookreward_panel,typeof(UHookReward));
    }
    /// <summary>
    /// 手动结束挂机
    /// </summary>
    public void HookStop()
    {
        int currentPassRound = ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id;
        // Sends the manual-stop command only while the current point has not passed the arrival
        // round.
        if (currentPassRound <= HookArriveId)
        {
            completeHook((int)EnumClientCommand.Hand);
        }
    }

}
/// <summary>
/// 挂机结算数据
/// </summary>
public class HookRewardData
{
    /// <summary>
    /// End round taken from the completion content; the reward panel shows it as the round reached.
    /// </summary>
    public int RoundId { get; set; }
    /// <summary>
    /// 挂机总金币
    /// </summary>
    public BigInteger HookGold { get; set; }
    /// <summary>
    /// Five per full block of 10 rounds covered, as computed in caculateHookReward.
    /// </summary>
    public int StrengthCrystalCount { get; set; }
    /// <summary>
    /// 寒冰碎片
    /// </summary>
    public int Element_Ice { get; set; }
    /// <summary>
    /// 火焰碎片
    /// </summary>
    public int Element_Fire { get; set; }
    /// <summary>
    /// 大地碎片
    /// </summary>
    public int Element_Earth { get; set; }
    /// <summary>
    /// 生命碎片
    /// </summary>
    public int Element_Life { get; set; }
    /// <summary>
    /// 雷神碎片
    /// </summary>
    public int Element_Thunder { get; set; }
}
