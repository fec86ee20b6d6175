/// <summary>
/// 聊天数据
/// </summary>
public class ChatData
{
    /// <summary>
    /// 世界聊天 公会聊天
    /// </summary>
    public enum ChatType
    { 
        /// <summary>
        /// The values are ordinals 0 and 1, so reordering them changes any stored or compared
        /// number.
        /// </summary>
        WorldChat,
        Guild,
    }

    /// <summary>
    /// 玩家ID
    /// </summary>
    private long playerID;

    /// <summary>
    /// 玩家名字
    /// </summary>
    private string playerName;

    /// <summary>
    /// 昵称
    /// </summary>
    private string nick_Name;

    /// <summary>
    /// 时间
    /// </summary>
    private long currentTime;

    /// <summary>
    /// 说话内容
    /// </summary>
    private string content;

    /// <summary>
    /// true 自己，false.对方
    /// </summary>
    private bool isSelfSender;

    /// <summary>
    /// 昵称
    /// </summary>
    public string Nick_Name
    {
        get
        {
            return nick_Name;
        }

        set
        {
            // No check is made here, so a null or empty nickname is stored as given.
            nick_Name = value;
        }
    }
    /// <summary>
    /// 聊天对象ID
    /// </summary>
    public long PlayerID
    {
        get
        {
            return playerID;
        }

        set
        {
            playerID = value;
        }
    }
    /// <summary>
    /// 聊天对象名字
    /// </summary>
    public string PlayerName
    {
        get
        {
            return playerName;
        }

        set
        {
            playerName = value;
        }
    }
    /// <summary>
    /// 聊天时间
    /// </summary>
    public long CurrentTime
    {
        get
        {
            return currentTime;
        }

        set
        {
            // Kept as a raw long; no unit or conversion is applied here.
            currentTime = value;
        }
    }
    /// <summary>
    /// 聊天内容
    /// </summary>
    public string Content
    {
        get
        {
            return content;
        }

        set
        {
            content = value;
        }
    }
    /// <summary>
    /// true 自己，false.对方
    /// </summary>
    public bool IsSelfSender
    {
        get
        {
            return isSelfSender;
        }

        set
        {
            // Defaults to false, so a message counts as from the other party unless this is set.
            isSelfSender = value;
        }
    }
    /// <summary>
    /// The sender's highest round (for the sender's title)
    /// </summary>
    public int MaxRound { get; set; }
}
