/*
 * Runs the client side of the altar feature. It loads altar rows from the data/altardata JSON
 * resource, subscribes to two server replies, and each frame ticks the unlocked altar's energy
 * once every 60 seconds. Per-altar state lives in NetMessageStation.Instance.AltarDataTable: the
 * getters and setters here forward to it, and energy writes also broadcast the EnergyPoint local
 * message. Plundering takes two round trips. GetAltarPlunderData asks for opponents, and its reply
 * fills EnemyDataList and opens the plunder panel. GetPlunderResult sends the chosen enemy id, and
 * its reply updates PlunderResult, the plunder count and experience, then opens the result panel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BigIntegerLibrary;
using UnityEngine;

public class AltarModule : BaseObject, IUpdate
{
    /// <summary>
    /// Altar type used by the per-frame tick, the plunder requests and the load-time buff; methods
    /// that take a type parameter shadow this field.
    /// </summary>
    public int type = 1;
    /// <summary>
    /// Config rows from data/altardata, keyed by their id; a repeated id makes Dictionary.Add throw
    /// during OnLoad.
    /// </summary>
    private Dictionary<int, AltarData> Altardatas = new Dictionary<int, AltarData>();
    /// <summary>
    /// Opponents from the latest get_altar_plunder_data reply; it is cleared and rebuilt on each
    /// reply and exposed by reference through EnemyDataList.
    /// </summary>
    private List<PlunderEnemyData> enemyDataList = new List<PlunderEnemyData>();
    /// <summary>
    /// A single instance reused for every plunder result and handed to the result UI, so a key
    /// missing from a reply leaves the previous result's value in place.
    /// </summary>
    private AltarPlunderResultData plunderResult = new AltarPlunderResultData();
    private List<int> currentGuardList = new List<int>();
    /// <summary>
    /// Seconds left until the next energy tick; it counts down in UpDate and resets to 60.
    /// </summary>
    private float time = 60f;
    public AltarModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public List<PlunderEnemyData> EnemyDataList
    {
        get
        {
            return this.enemyDataList;
        }
    }

    public AltarPlunderResultData PlunderResult
    {
        get
        {
            return this.plunderResult;
        }
    }

    protected override void OnLoad()
    {
        // These names match the names given to the Notification objects sent in
        // GetAltarPlunderData and GetPlunderResult, which pairs each request with its parser.
        MessageController.Instance.AddNotification("get_altar_plunder_data", parsingPlunderUIData);
        MessageController.Instance.AddNotification("get_altar_plunder_result", parsingPlunderResultData);
        // If the asset is missing, the as-cast yields null and reading .text throws.
        TextAsset altarAsset = Resources.Load("data/altardata") as TextAsset;//读取Json文件
        string json = altarAsset.text;
        LitJson.JsonData altarJson = LitJson.JsonMapper.ToObject(json);
        // Without an "altar" array nothing is loaded, and the load-time buff below is not
        // computed.
        if (altarJson.Keys.Contains("altar"))
        {
            LitJson.JsonData data = altarJson["altar"];
            for (int i = 0; i < data.Count; i++)
            {
                LitJson.JsonData propData = data[i];
                AltarData mAltarData = new AltarData();
                // Each key is optional, and an absent key leaves its field at the default (0 or
                // null); int.Parse and BigInteger.Parse throw if the JSON text is not a plain
                // integer.
                if (propData.Keys.Contains("id"))
                {
                    mAltarData.Id = int.Parse(propData["id"].ToString());
                }
                if (propData.Keys.Contains("type"))
                {
                    mAltarData.Type = int.Parse(propData["type"].ToString());
                }
                if (propData.Keys.Contains("name"))
                {
                    mAltarData.Name = propData["name"].ToString();
                }
                if (propData.Keys.Contains("lv"))
                {
                    mAltarData.Lv = int.Parse(propData["lv"].ToString());
                }
                if (propData.Keys.Contains("altaratk"))
                {
                    mAltarData.Altaratk = int.Parse(propData["altaratk"].ToString());
                }
                if (propData.Keys.Contains("energy"))
                {
                    // Energy, experience and max energy are BigInteger, so values beyond int range
                    // still parse.
                    mAltarData.EnergyPoint = BigInteger.Parse(propData["energy"].ToString());
                }
                if (propData.Keys.Contains("experience"))
                {
                    mAltarData.Experience = BigInteger.Parse(propData["experience"].ToString());
                }
                if (propData.Keys.Contains("minuteoutput"))
                {
                    mAltarData.MinuteOutput = int.Parse(propData["minuteoutput"].ToString());
                }
                if (propData.Keys.Contains("plundercount"))
                {
                    mAltarData.PlunderCount = int.Parse(propData["plundercount"].ToString());
                }
                if (propData.Keys.Contains("restplundercount"))
                {
                    mAltarData.RestPlunderCount = int.Parse(propData["restplundercount"].ToString());
                }
                if (propData.Keys.Contains("maxenergypoint"))
                {
                    mAltarData.MaxEnergyPoint = BigInteger.Parse(propData["maxenergypoint"].ToString());
                }
                if (propData.Keys.Contains("buymaxenerpointcount"))
                {
                    mAltarData.BuyMaxEnergyPointCount = int.Parse(propData["buymaxenerpointcount"].ToString());
                }
                if (propData.Keys.Contains("buyrestplunderlatercout"))
                {
                    mAltarData.BuyRestPlunderLaterCount = int.Parse(propData["buyrestplunderlatercout"].ToString());
                }
                if (propData.Keys.Contains("restplunderprice"))
                {
                    mAltarData.RestPlunderPrice = int.Parse(propData["restplunderprice"].ToString());
                }
                Altardatas.Add(mAltarData.Id, mAltarData);
            }

            // The level-based buff is computed once at load, and only when the table already holds
            // at least one altar; AdditionMultiplying writes it into HeroModule.Altar_AddBuff, and
            // the returned text is discarded here.
            if (NetMessageStation.Instance.AltarDataTable.Dicaltar.Count >= 1)
            {
                AdditionMultiplying(type);
            }

        }
    }

    public void UpDate()
    {
        // The countdown uses Time.deltaTime, not the ElapsedSeconds passed to OnUpdate. On a frame
        // when the timer is at or below zero it resets to 60 without subtracting that frame's
        // time, so a timer at -0.01 becomes 60, not 59.99.
        if (time > 0)
        {
            time -= Time.deltaTime;
        }
        else
        {
            time = 60;
            // Hands GetMinuteOutput(type) to SetEnergyPoint, which writes it through the data
            // table and then broadcasts the value read back.
            SetEnergyPoint(type, GetMinuteOutput(type));
        }
    }

    /// <summary>
    /// Each frame, once the altar exists: its energy grows by the minute's output every minute (UpDate).
    /// </summary>
    public void OnUpdate(float ElapsedSeconds)
    {
        // Nothing ticks until the table reports the altar unlocked, so the timer stays frozen
        // while the altar is locked.
        if (Isunlock(type))
        {
            UpDate();
        }
    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
    }

    public EnumUpdateOrder Order
    {
        get
        {
            return EnumUpdateOrder.First;
        }
    }

    public void GetAltarPlunderData()
    {
        // Builds {type, altar_attack} and wraps it as a ROLE request; the reply arrives later
        // through parsingPlunderUIData, not as a return value.
        LitJson.JsonData messageContent = makeGetPlunderUIData();
        string requestType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string messageId = NetDefine.GetRoleAction(EnumRoleAction.GET_ALTAR_PLUNDER_DATA);
        NetMessageBuilder builder = new NetMessageBuilder(requestType, messageId, messageContent);
        string content = builder.ToJson();
        Notification reqAltarData = new Notification("get_altar_plunder_data", this, content, "tcp");
        reqAltarData.Send(true);
    }

    private LitJson.JsonData makeGetPlunderUIData()
    {
        StringBuilder stringBuilder = new StringBuilder();
        LitJson.JsonWriter jsonWriter = new LitJson.JsonWriter(stringBuilder);
        // Side effect: currentGuardList is refreshed with GuardModule's cast ids for argument 0.
        currentGuardList = ModuleManager.Instance.GetModule<GuardModule>().GetGuardCastIds(0);
        // The attack sent to the server is GuardModule.Capacity, not the altar attack stored in
        // the table.
        int altarAttack = ModuleManager.Instance.GetModule<GuardModule>().Capacity;
        jsonWriter.WriteObjectStart();
        jsonWriter.WritePropertyName("type");
        jsonWriter.Write(type);
        jsonWriter.WritePropertyName("altar_attack");
        jsonWriter.Write(altarAttack);
        jsonWriter.WriteObjectEnd();
        // The JSON is written as text and parsed back to produce the JsonData that
        // NetMessageBuilder is given.
        return LitJson.JsonMapper.ToObject(stringBuilder.ToString());
    }

    private void parsingPlunderUIData(Notification notify)
    {
        LitJson.JsonData jd = null;
        // A reply with no content is ignored and leaves the previous opponent list intact.
        if (notify.Content == null)
        {
            return;
        }
        jd = notify.Content as LitJson.JsonData;
        Debug.Log("jd： " + jd.ToJson());
        // The list is cleared before enemy_array is checked, so a reply without that key empties
        // the list and does not open the panel.
        enemyDataList.Clear();
        if (jd.Keys.Contains("enemy_array"))
        {
            LitJson.JsonData enemies = jd["enemy_array"];
            for (int i = 0; i < enemies.Count; i++)
            {
                LitJson.JsonData enemyData = enemies[i];
                PlunderEnemyData mEnemyData = new PlunderEnemyData();
                //用户的id
                if (enemyData.Keys.Contains("enemy_id"))
                {
                    mEnemyData.UserId = int.Parse(enemyData["enemy_id"].ToString());
                }
                //用户的名字
                if (enemyData.Keys.Contains("enemy_name"))
                {
                    mEnemyData.UserName = enemyData["enemy_name"].ToString();
                }
                //敌人的战斗力
                if (enemyData.Keys.Contains("altar_attack"))
                {
                    mEnemyData.EnemyFightValue = int.Parse(enemyData["altar_attack"].ToString());
                }

                if (enemyData.Keys.Contains("energy_point"))
                {
                    // The text of energy_point is turned into bytes with Encoding.Default and read
                    // back as UTF-8 before BigInteger.Parse.
                    mEnemyData.CanPlunderNumber = BigInteger.Parse(Encoding.UTF8.GetString(Encoding.Default.GetBytes(enemyData["energy_point"].ToString())));
                }

                if (enemyData.Keys.Contains("defend_array"))
                {
                    LitJson.JsonData enemyDefendCards = enemyData["defend_array"];
                    for (int j = 0; j < enemyDefendCards.Count; j++)
                    {
                        LitJson.JsonData enemyGuard = enemyDefendCards[j];
                        EnemyGuardData guardData = new EnemyGuardData();
                        // Each defend_array element is a bare guard id; GuardLv is left at 0.
                        guardData.GuardId = int.Parse(enemyGuard.ToString());
                        mEnemyData.EnemyGuardList.Add(guardData);
                    }
                }
                enemyDataList.Add(mEnemyData);
            }
            // Runs after the loop, so the list is complete before the panel opens.
            openAltarPlunderUI();
        }
    }

    private void reducePlunderCount()
    { //掠夺时次数-1
        // Reads and writes through the AltarModule registered in ModuleManager, not through this,
        // and stores the count minus one; this method applies no lower bound of its own, so 0 is
        // written as -1.
        int Plundercount = ModuleManager.Instance.GetModule<AltarModule>().GetPlunderCount();
        Plundercount--;
        ModuleManager.Instance.GetModule<AltarModule>().SetPlunderCount(Plundercount);
    }
    /*只要你的等级建了这个祭坛 就要run这个方法*/
    public void AddAltar(int type)
    {
        NetMessageStation.Instance.AltarDataTable.AddAltar(type);
    }

    public bool Isunlock(int type)
    {
        return NetMessageStation.Instance.AltarDataTable.IsUnlock(type);
    }

    public void RestAltar(int type)
    {
        NetMessageStation.Instance.AltarDataTable.RestAltar(type);
    }
    public int GetAltarLv(int type)
    {
        return NetMessageStation.Instance.AltarDataTable.GetAltarLv(type);
    }

    public void SetAltarLv(int type, int lv)
    {
        NetMessageStation.Instance.AltarDataTable.SetAltarLv(type, lv);
    }

    public BigInteger GetExperience(int type)
    {
        return NetMessageStation.Instance.AltarDataTable.GetExperience(type);
    }

    public void SetExperience(int type, BigInteger exp)
    {
        NetMessageStation.Instance.AltarDataTable.SetExperience(type, exp);
    }

    public BigInteger GetEnergyPoint(int type)
    {
        return NetMessageStation.Instance.AltarDataTable.GetEnergyPoint(type);
    }

    public void SetEnergyPoint(int type, BigInteger energy)
    {
        NetMessageStation.Instance.AltarDataTable.SetEnergyPoint(type, energy);
        // Broadcasts the value read back from the table after the write, not the argument, so
        // listeners get whatever the table kept.
        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.EnergyPoint.ToString(), this, NetMessageStation.Instance.AltarDataTable.GetEnergyPoint(type));
    }
    public void GatherEnergyPoint(int type, BigInteger energy)
    {
        NetMessageStation.Instance.AltarDataTable.GatherEnergyPoint(type, energy);
        // Same broadcast as SetEnergyPoint, sent after GatherEnergyPoint has updated the table.
        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.EnergyPoint.ToString(), this, NetMessageStation.Instance.AltarDataTable.GetEnergyPoint(type));
    }

    public int GetPlunderCount()
    {
        // Plunder counts are not keyed by altar type.
        return NetMessageStation.Instance.AltarDataTable.GetPlunderCount();
    }

    public void SetPlunderCount(int plundercount)
    {
        NetMessageStation.Instance.AltarDataTable.SetPlunderCount(plundercount);
    }

    public int GetRestPlunderCount()
    {
        return NetMessageStation.Instance.AltarDataTable.GetRestPlunderCount();
    }

    public void SetRestPlunderCount(int restplundercount)
    {
        NetMessageStation.Instance.AltarDataTable.SetRestPlunderCount(restplundercount);
    }

    public int GetAltarAttack(int type)
    {
        return NetMessageStation.Instance.AltarDataTable.GetAltarAttack(type);
    }

    public void SetAltarAttack(int type, int altarattack)
    {
        NetMessageStation.Instance.AltarDataTable.SetAltarAttack(type, altarattack);
    }

    public int GetMinuteOutput(int type)
    {
        return NetMessageStation.Instance.AltarDataTable.GetMinuteOutput(type);
    }

    public void SetMinuteOutput(int type, int minuteoutput)
    {
        NetMessageStation.Instance.AltarDataTable.SetMinuteOutput(type, minuteoutput);
    }

    public void SetMaxEnergyPoint(int type, BigInteger maxenergypoint)
    {
        NetMessageStation.Instance.AltarDataTable.SetMaxEnergyPoint(type, maxenergypoint);
    }

    public int GetBuyMaxEnergyPointCount(int type)
    {
        return NetMessageStation.Instance.AltarDataTable.GetBuyMaxEnergyPointCount(type);
    }
    public void SetBuyMaxEnergyPointCount(int type, int buycount)
    {
        NetMessageStation.Instance.AltarDataTable.SetBuyMaxEnergyPointCount(type, buycount);
    }


    public BigInteger GetMaxEnergy(int type)
    {
        // Cap = 20000 base, plus 10000 per level above 1, plus 20000 per purchase. Example: level
        // 3 with 2 purchases gives 20000 + 10000*2 + 2*20000 = 80000; levels 0 and 1 both give
        // 20000 plus purchases.
        int level = GetAltarLv(type);
        BigInteger maxEnergy;
        BigInteger adBuyMaxEnergy = BigInteger.Parse("20000");
        if (level <= 1)
        {
            maxEnergy = adBuyMaxEnergy + GetBuyMaxEnergyPointCount(type) * adBuyMaxEnergy;
        }
        else
        {
            maxEnergy = adBuyMaxEnergy + 10000 * (level - 1) + GetBuyMaxEnergyPointCount(type) * adBuyMaxEnergy;
        }


        return maxEnergy;
    }

    public string AdditionMultiplying(int type)
    {
        // Buff percent is 50 at level 1 or below, plus 15 per level above 1. Below 100 it is shown
        // as a percentage, otherwise as a one-decimal multiple: level 4 gives 95 and "95%", and
        // level 7 gives 140 and "1.4" followed by 倍.
        int level = GetAltarLv(type);
        string multiplying;
        int percent;
        int basePercent = 50;
        if (level <= 1)
        {
            percent = basePercent;

        }
        else
        {
            percent = basePercent + 15 * (level - 1);
        }
        if (percent < 100)
        {
            multiplying = percent + "%";
        }
        else
        {
            multiplying = (percent / 100f).ToString("f1") + "倍";
        }
        // Every call overwrites HeroModule.Altar_AddBuff with the raw percent (140, not 1.4).
        ModuleManager.Instance.GetModule<HeroModule>().Altar_AddBuff = percent; //供角色模块计算使用的buff
        return multiplying;
    }

    public BigInteger GetMaxExperience(int type)
    {
        // The cap is 3000 at level 1 or below, else 3000 * level * (level - 1); the formula alone
        // would give 0 at level 1. Level 2 gives 6000, level 3 gives 18000 and level 4 gives
        // 36000.
        int level = GetAltarLv(type);
        BigInteger maxExperince = BigInteger.Parse("3000");
        if (level <= 1)
        {
            return maxExperince;
        }
        else
        {
            maxExperince = maxExperince * level * (level - 1);
            return maxExperince;
        }

    }



    private void openAltarPlunderUI()
    {
        // The panel opens only if it is not already open; a later reply while it is open only
        // leaves the refreshed EnemyDataList behind.
        GameObject mOpenedSubPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_panel);
        if (mOpenedSubPanel == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_altar_plunder_panel, typeof(UIAltarPlunder));
            GameObject mainUI = UIManager.Instance.GetUIObject(EnumUIType.ui_main);
            if (mainUI != null)
            {
                // The new panel is reparented under the main UI when that exists; assigning
                // Transform.parent keeps the world transform.
                UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_panel).gameObject.transform.parent = mainUI.transform;
            }
        }
    }

    public void GetPlunderResult(int enemyID)
    {
        // Sends {enemy_id}; the outcome arrives through parsingPlunderResultData.
        LitJson.JsonData messageContent = makePlunderRequestData(enemyID);
        string requestType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string messageId = NetDefine.GetRoleAction(EnumRoleAction.GET_ALTAR_PLUNDER_RESULT);
        NetMessageBuilder builder = new NetMessageBuilder(requestType, messageId, messageContent);
        string content = builder.ToJson();
        Debug.Log("向服务器发送数据  messageContent" + content);
        Notification reqAltarData = new Notification("get_altar_plunder_result", this, content, "tcp");
        reqAltarData.Send(true);
    }

    private LitJson.JsonData makePlunderRequestData(int enemyId)
    {
        StringBuilder stringBuilder = new StringBuilder();

        LitJson.JsonWriter jsonWriter = new LitJson.JsonWriter(stringBuilder);
        jsonWriter.WriteObjectStart();

        jsonWriter.WritePropertyName("enemy_id");
        jsonWriter.Write(enemyId);

        jsonWriter.WriteObjectEnd();

        return LitJson.JsonMapper.ToObject(stringBuilder.ToString());
    }

    private void parsingPlunderResultData(Notification notify)
    {
        LitJson.JsonData jd = null;
        if (notify.Content == null)
        {
            return;
        }

        jd = notify.Content as LitJson.JsonData;

        if (jd.Keys.Contains("result"))
        {
            // The integer is cast straight to AltarPlunderResult; an integer with no named member
            // is still stored.
            plunderResult.Result = (AltarPlunderResult)(int.Parse(jd["result"].ToString()));
        }
        if (jd.Keys.Contains("plunder_number"))
        {
            plunderResult.PlunderNumber = BigInteger.Parse(Encoding.UTF8.GetString(Encoding.Default.GetBytes(jd["plunder_number"].ToString())));
        }
        if (jd.Keys.Contains("enemy_name"))
        {
            plunderResult.Name = jd["enemy_name"].ToString();
        }
        // These run for every non-null reply, whatever the result: the count drops by one,
        // experience changes only on Win, and then the result UI opens with the shared
        // plunderResult object.
        reducePlunderCount();//掠夺次数-1
        addPlunderExperience(plunderResult);
        openPlunderResultUI(plunderResult);
    }

    private void openPlunderResultUI(AltarPlunderResultData data)
    {
        GameObject mOpenedSubPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_result);
        if (mOpenedSubPanel == null)
        {
            // The panel is given the shared plunderResult; if it is already open, it is not
            // reopened.
            UIManager.Instance.OpenUI(EnumUIType.ui_altar_plunder_result, typeof(UIAltarPlunderResult), data);
            GameObject altarUI = UIManager.Instance.GetUIObject(EnumUIType.ui_fortune_altar_panel);
            if (altarUI != null)
            {
                UIManager.Instance.GetUIObject(EnumUIType.ui_altar_plunder_result).gameObject.transform.parent = altarUI.transform;
            }
        }
        //刷新祭坛UI
        UIManager.Instance.GetUI<UIFortuneAlatr>(EnumUIType.ui_fortune_altar_panel).RefreshData();
        // Closes the opponent list once the result is handled; this and the altar refresh run even
        // when the result panel was already open.
        UIManager.Instance.CloseUI(EnumUIType.ui_altar_plunder_panel);
    }

    private void addPlunderExperience(AltarPlunderResultData result)
    {
        // Only a Win writes experience, and the value written through SetExperience is the
        // plundered amount.
        if (result.Result == AltarPlunderResult.Win)
        {
            SetExperience(type, result.PlunderNumber);
        }
    }
}

/// <summary>
/// One row of data/altardata as parsed in AltarModule.OnLoad; fields whose key is absent stay at
/// their defaults.
/// </summary>
public class AltarData
{
    public int Id;
    public int Type;
    public string Name;
    public int Lv;
    public int Altaratk;
    public BigInteger EnergyPoint;
    public BigInteger Experience;
    public int MinuteOutput;
    public int PlunderCount;
    public int RestPlunderCount;
    public BigInteger MaxEnergyPoint;
    public int BuyMaxEnergyPointCount;
    public int BuyRestPlunderLaterCount;
    public int RestPlunderPrice;
}

/// <summary>
/// One opponent from the plunder-data reply: CanPlunderNumber comes from energy_point and
/// EnemyFightValue from altar_attack.
/// </summary>
public class PlunderEnemyData
{
    /// <summary>
    /// Starts as an empty list, so the parser can Add guards without a null check.
    /// </summary>
    private List<EnemyGuardData> enemyGuardList = new List<EnemyGuardData>();

    public int UserId
    {
        get;
        set;
    }

    public string UserName
    {
        get;
        set;
    }

    public List<EnemyGuardData> EnemyGuardList
    {
        get
        {
            return enemyGuardList;
        }
        set
        {
            enemyGuardList = value;
        }
    }

    public int EnemyFightValue
    {
        get;
        set;
    }

    public BigInteger CanPlunderNumber
    {
        get;
        set;
    }

}


/// <summary>
/// One guard of an opponent; AltarModule fills only GuardId.
/// </summary>
public class EnemyGuardData
{
    public int GuardId
    {
        get;
        set;
    }

    public int GuardLv
    {
        get;
        set;
    }
}

/// <summary>
/// Outcome of one plunder as read from get_altar_plunder_result: PlunderNumber is plunder_number
/// and Name is enemy_name.
/// </summary>
public class AltarPlunderResultData
{
    public AltarPlunderResult Result
    {
        get;
        set;
    }

    public BigInteger PlunderNumber
    {
        get;
        set;
    }

    public string Name
    {
        get;
        set;
    }

}
