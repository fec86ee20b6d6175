/// <summary>
/// 喇叭数据
/// </summary>
public class HornData
{

    /// <summary>
    /// uid
    /// </summary>
    private string uid;
    /// <summary>
    /// nick_name
    /// </summary>
    private string nick_name;
    /// <summary>
    /// 内容
    /// </summary>
    private string msg;

    /// <summary>
    /// uid
    /// </summary>
    public string Uid
    {
        get
        {
            return uid;
        }

        set
        {
            // Kept as a string, unlike ChatData.PlayerID, and never converted here.
            uid = value;
        }
    }

    /// <summary>
    /// nick_name
    /// </summary>
    public string Nick_name
    {
        get
        {
            return nick_name;
        }

        set
        {
            nick_name = value;
        }
    }

    /// <summary>
    /// 内容
    /// </summary>
    public string Msg
    {
        get
        {
            return msg;
        }

        set
        {
            // Stored unchanged; null is accepted.
            msg = value;
        }
    }
}
