using LitJson;
using Xunit;

/// <summary>
/// The wire envelope and the server list, through the game's own classes on the LitJson stand-in
/// </summary>
public class NetMessageTests
{
    [Fact]
    public void EnvelopeHoldsTypeActionTimeAndData()
    {
        JsonData data = JsonMapper.ToObject("{\"channel_uid\":\"ann\",\"items\":[1,2]}");
        JsonData sent = JsonMapper.ToObject(new NetMessageBuilder("tcp", "init", data).ToJson());

        Assert.Equal("tcp", (string)sent["type"]);
        Assert.Equal("init", (string)sent["message"]["action"]);
        Assert.True((int)sent["message"]["time"] > 1500000000);
        Assert.Equal("ann", (string)sent["message"]["data"]["channel_uid"]);
        Assert.Equal(2, sent["message"]["data"]["items"].Count);
    }

    [Fact]
    public void ServerListIsParsedAndOneServerChosen()
    {
        ServerInfoData info = new ServerInfoData(JsonMapper.ToObject(
            "{\"version\":\"1.0.2\",\"is_open\":1,\"is_local_resource\":\"0\",\"close_msg\":\"closed\"," +
            "\"server_list\":[{\"id\":1,\"name\":\"one\",\"ip\":\"127.0.0.1\",\"port\":\"9100\"}]}"));

        Assert.Equal("1.0.2", info.Version);
        Assert.True(info.IsOpen);
        Assert.False(info.IsLocalResource);
        Assert.Equal("closed", info.CloseMsg);
        Assert.Single(info.ServerList);
        Assert.Equal(9100, info.Server.port);
        Assert.Equal("127.0.0.1", info.Server.ip);
    }
}
