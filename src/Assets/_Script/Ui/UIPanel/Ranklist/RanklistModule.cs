using LitJson;
using UnityEngine;

/// <summary>
/// The rank list and the rank game: their row prefabs, their requests, and the uid of the player whose info is asked.
/// </summary>
public class RanklistModule : BaseObject
{
    /// <summary>
    /// Rows asked of the server.
    /// </summary>
    private const int rankCount = 100;

    public RanklistModule()
    {
        AutoRegisterToModuleManager = true;
    }

    public GameObject Ranklistitem { get; set; }

    public GameObject rankgameitem { get; set; }

    public string Uid { get; set; }

    protected override void OnLoad()
    {
        base.OnLoad();
        Ranklistitem = Resources.Load("ui_prefab/Ranklistitem") as GameObject;
        rankgameitem = Resources.Load("ui_prefab/rankgameitem") as GameObject;
    }

    /// <summary>
    /// Asks the rank list (action "rank"); the rank panel takes the reply.
    /// </summary>
    public void GetRank()
    {
        send("rank", EnumRoleAction.RANK);
    }

    /// <summary>
    /// Asks the rank game (action "get_game_rank"); the rank game panel takes the reply.
    /// </summary>
    public void GetGameRank()
    {
        send("get_game_rank", EnumRoleAction.GET_GAME_RANK);
    }

    private void send(string name, EnumRoleAction action)
    {
        System.Text.StringBuilder buffer = new System.Text.StringBuilder();
        JsonWriter writer = new JsonWriter(buffer);
        writer.WriteObjectStart();
        writer.WritePropertyName("uid");
        writer.Write(NetMessageStation.Instance.RoleDataTable.UID);
        writer.WritePropertyName("count");
        writer.Write(rankCount);
        writer.WriteObjectEnd();
        string requestType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        NetMessageBuilder builder = new NetMessageBuilder(requestType, NetDefine.GetRoleAction(action), JsonMapper.ToObject(buffer.ToString()));
        Notification notify = new Notification(name, this, builder.ToJson(), "tcp");
        notify.Send(true);
    }
}
