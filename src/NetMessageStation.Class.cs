/*
 * Keeps the player's data tables, fills them from a server JSON payload and sends them back to the
 * server as an update request about every three seconds. Instance builds the one station on first
 * access and registers it with Game's update loop, which then calls OnUpdate each frame.
 * OnAllRoleInfo loads the tables whose keys are present. When enough time has passed, OnUpdate
 * calls UpdateAllRoleInfo, which serializes the tables through makeUpdateRoleInfoData and sends
 * them over tcp.
 */
using UnityEngine;
using LitJson;

public class NetMessageStation : IUpdate
{
    public NetMessageStation()
    {
        MessageController.Instance.AddNotification("update",new ControllerHandler(OnUpdateActionCallback));
    }

    private static NetMessageStation instance = null;

    public static NetMessageStation Instance
    {
        get
        {
            if (instance == null)
            {
                // The tables start empty and stay empty until OnAllRoleInfo runs. Registering with
                // Game is what makes OnUpdate run each frame.
                instance = new NetMessageStation();

                Game.Instance.RegisterUpdateObject(instance);
            }
            return instance;
        }
    }

    public  void Release()
    {
        // Only the static reference is cleared. The next Instance access builds a new station with
        // empty tables and registers that one as well.
        instance = null;
    }
    #region read-only propertys
    public EnumUpdateOrder Order { get { return EnumUpdateOrder.First; } }
    public RoleDataTable RoleDataTable
    {
        get { return roleDataTable; }
    }

    public EquipDataTable EquipDataTable
    {
        get { return equipDataTable; }
    }
    public MaidDataTable MaidDataTable
    {
        get { return maidDataTable; }
    }
    public SkillDataTable SkillDataTable
    {
        get { return skillDataTable; }
    }
    public StatisticsDataTable StatisticsDataTable
    {
        get { return statisticsDataTable; }
    }
    public MiracleDataTable MiracleDataTable
    {
        get{ return miracleDataTable; }
    }
    public AchieveDataTable AchieveDataTable
    {
        get { return achieveDataTable; }
    }
    public SignUpDataTable SignupDataTable
    {
        get { return signupDataTable; }
    }
    public GuardDataTable GuardDataTable
    {
        get { return guardDataTable; }
    }
    public GuardTranscriptDataTable GTDataTable
    {
        get { return gtDataTable; }
    }
    public AltarDataTable AltarDataTable
    {
        get { return altarDataTable; }
    }
    public string ChannelUserID
    {
        get { return channelUserID; }
    }
    public long RoleCreateTime
    {
        get { return roleCreateTime; }
    }
    #endregion
    #region dataTable init
    private RoleDataTable roleDataTable = new RoleDataTable();
    private EquipDataTable equipDataTable = new EquipDataTable();
    private MaidDataTable maidDataTable = new MaidDataTable();
    private SkillDataTable skillDataTable = new SkillDataTable();
    private MiracleDataTable miracleDataTable = new MiracleDataTable();
    private StatisticsDataTable statisticsDataTable = new StatisticsDataTable();
    private AchieveDataTable achieveDataTable = new AchieveDataTable();
    private SignUpDataTable signupDataTable = new SignUpDataTable();
    private GuardDataTable guardDataTable = new GuardDataTable();
    private GuardTranscriptDataTable gtDataTable = new GuardTranscriptDataTable();
    private AltarDataTable altarDataTable = new AltarDataTable();
    private string channelUserID = string.Empty;
    /// <summary>
    /// 总人物数据信息
    /// </summary>
    /// <param name="jd"></param>
    public void OnAllRoleInfo(LitJson.JsonData jd)
    {
        // A table is re-initialized only when its key is present, so a partial payload leaves the
        // other tables holding their earlier data.
        if(jd.Keys.Contains("role"))
        {
            roleDataTable.Init(jd["role"]);
        }

        if(jd.Keys.Contains("equip"))
        {
            equipDataTable.Init(jd["equip"]);
        }
        if(jd.Keys.Contains("maid"))
        {
            maidDataTable.Init(jd["maid"]);
        }

        if(jd.Keys.Contains("skill"))
        {
            skillDataTable.Init(jd["skill"]);
        }

        if(jd.Keys.Contains("miracle"))
        {
            miracleDataTable.Init(jd["miracle"]);
        }

        if(jd.Keys.Contains("statistics"))
        {
             statisticsDataTable.Init( jd["statistics"]);
        }

        if(jd.Keys.Contains("achieve"))
        {
            achieveDataTable.Init(jd["achieve"]);
        }

        if(jd.Keys.Contains("signup"))
        {
            signupDataTable.Init(jd["signup"]);
        }

        if(jd.Keys.Contains("guard"))
        {
            guardDataTable.Init(jd["guard"]);
        }

        if(jd.Keys.Contains("guard_transcript"))
        {
            // This goes through the GTDataTable property, which returns the same gtDataTable
            // field.
            GTDataTable.Init(jd["guard_transcript"]);
        }

        if (jd.Keys.Contains("altar_info"))
        {
            altarDataTable.Init(jd["altar_info"]);
        }

        if (jd.Keys.Contains("user_create_time"))
        {
            // long.Parse throws on text that is not numeric or is outside the long range, and
            // nothing here catches it, so channel_user_id is then not read.
            roleCreateTime = long.Parse(jd["user_create_time"].ToString());
        }

        if (jd.Keys.Contains("channel_user_id"))
        {
            channelUserID = jd["channel_user_id"].ToString();
        }
       

    }

    /// <summary>
    /// Stays 0 until a payload with user_create_time arrives.
    /// </summary>
    private long roleCreateTime;

    /// <summary>
    /// 向服务器发起更新角色数据消息
    /// </summary>
    private void UpdateAllRoleInfo()
    {
        // The request is built as ROLE/UPDATE by NetMessageBuilder, named update_role_info and
        // tagged with the tcp protocol string, and then Send(true) passes it to MessageController.
        JsonData jd = makeUpdateRoleInfoData();
        string moduleStrName = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string actionStrName = NetDefine.GetRoleAction(EnumRoleAction.UPDATE);
        NetMessageBuilder builder = new NetMessageBuilder(moduleStrName, actionStrName, jd);
        string content = builder.ToJson();
        Notification notify = new Notification("update_role_info", this, content, "tcp");
        notify.Send(true);
    }
    /// <summary>
    /// 生产角色数据发送Data
    /// </summary>
    private JsonData makeUpdateRoleInfoData()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        // Writing only an object start and end gives the text {}, which JsonMapper parses into an
        // empty JSON object, so the keys below can be assigned by name.
        writer.WriteObjectStart();
        writer.WriteObjectEnd();
        JsonData jd = JsonMapper.ToObject(sb.ToString());
        // The payload carries role, equip, maid, skill, miracle, statistics, achieve, guard and
        // altar_info. OnAllRoleInfo also reads guard_transcript, but it is not written here.
        jd["role"] = roleDataTable.ToJsonData();
        jd["equip"] = equipDataTable.ToJsonData();
        jd["maid"] = maidDataTable.ToJsonData();
        jd["skill"] = this.SkillDataTable.ToJsonData();
        jd["miracle"] = this.MiracleDataTable.ToJsonData();
        jd["statistics"] = this.StatisticsDataTable.ToJsonData();
        jd["achieve"] = this.AchieveDataTable.ToJsonData();
        jd["guard"] = this.GuardDataTable.ToJsonData();
        jd["altar_info"] = this.AltarDataTable.ToJsonData();
        return jd;
        // 暂时不要signup
    }

    private void OnUpdateActionCallback(Notification notify)
    {
    }

    private float waitTime = 0; 
    private float updateIntaval = 3.0f;

    public void OnUpdate(float ElapsedSeconds)
    {

        // Example: at 60 frames per second deltaTime is about 0.0167, so waitTime passes 3.0 after
        // about 180 frames and the frame after that uploads. Resetting to 0 drops the overshoot,
        // so each interval lasts a little over three seconds.
        if(waitTime < updateIntaval)
        {
            // Time.deltaTime is scaled by Time.timeScale, so slowing game time also stretches the
            // upload interval.
            waitTime += UnityEngine.Time.deltaTime;
            return;
        }

        waitTime = 0;
        UpdateAllRoleInfo();
    }

    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
    }
    #endregion
}
