/// <summary>
/// 事件名称集中地
/// </summary>
public class NotificationNames
{
    //外部其他Notification传递参数KEY使用的常量···
    public const string NOTIFICATION_NAME = "name";                         //唯一name
    /// <summary>
    /// Parameter lookups compare these values as exact, case-sensitive strings, because that is the
    /// default for Dictionary&lt;string, object&gt;.
    /// </summary>
    public const string NOTIFICATION_URL = "url";                           //Server请求地址
    public const string NOTIFICATION_HTTP_REQUEST_METHOD = "request_method";//Server请求方式（GET、POST）
    public const string NOTIFICATION_INDEX = "notification_index";
    public const string NOTIFICATION_FILTER = "notification_filter";
    public const string NOTIFICATION_CACHE = "cache";

    /// <summary>
    /// TranslateData.Dispatcher stores its context argument under this key, and a reader gets null
    /// when that argument was null.
    /// </summary>
    public const string NOTIFICATION_HTTP_CONTEXTPARAMETER = "notification_context_parameter";     // 事件返回参数
    public const string NOTIFICATION_SERVER_ID = "sid";                     //服务器的编号
    /// <summary>
    /// Dispatcher stores the WebException it was given under this key, and that value may be null.
    /// </summary>
    public const string NOTIFICATION_HTTP_ERROR = "http_error";             //http错误信息
    /// <summary>
    /// Dispatcher stores its context_openui argument under this key.
    /// </summary>
    public const string NOTIFICATION_CONNECT_UI = "notification_connect_ui";        //网络连接界面弹出事件
    public const string NOTIFICATION_MESSAGE_ERROR = "notification_message_error";  //消息传出异常
    public const string GAMETIMECOUNT_ONESECOND = "GameTimerCount_OneSecond";        //游戏计时器的计时事件
    public const string GAMESCENE_CHANGECOMPLETE = "GameScene_ChangeComplete";      //执行完切换场景命令


    /// <summary>
    /// A const value is built into the code that uses it at compile time, so changing one of these
    /// strings needs every user rebuilt along with it.
    /// </summary>
    public const string UI_OPEN = "ui_open";                                //打开UI事件
    public const string UI_OPEN_MUTEX = "ui_open_mutex";                    //互斥打开UI事件
    public const string UI_CLOSE = "ui_close";                              //关闭UI事件
    public const string UI_ClOSE_All = "ui_close_all";                      //关闭UI事件
    public const string UI_CLOSE_MUTEX = "ui_close_mutex";                  //关闭互斥ui
    public const string UI_CLOSE_MUTEX_ALL = "ui_close_mutex_all";          //关闭行互斥ui
    public const string UI_OPEN_MESSAGEBOX = "ui_open_messagebox";          //打开信息提示框UI
    public const string UI_CLOSE_MESSAGEBOX = "ui_close_messagebox";        //关闭信息提示框UI
    public const string HEROBASEDATAUI_BACK = "herobasedadaui_back";        //退回基础仪表盘界面

    public const string REFRESH_PLAYER_DATA = "refresh_player_data";        //刷新玩家数据

    /// <summary>
    /// Each value is its constant's name in lower case, so a name seen in a log maps straight back
    /// to its constant.
    /// </summary>
    public const string NOTIFICATION_LEVELSFIGHTBACK = "notification_levelsfightback";
    public const string NOTIFICATION_HERODATACHANGE = "notification_herodatachange";
    public const string NOTIFICATION_CARDITEMCLICK = "notification_carditemclick";
    public const string NOTIFICATION_CARDDATACHANGE = "notification_carddatachange";
    public const string NOTIFICATION_CARDSORTON = "notification_cardsorton";
    public const string NOTIFICATION_CARDUNLOCK = "notification_cardunlock";
    public const string NOTIFICATION_RECHARGESUCESS = "notification_rechargesucess";
    public const string NOTIFICATION_ONGETRANDOMNAME = "notification_ongetrandomname";
    public const string NOTIFICATION_CHATMSGBACK = "notification_chatmsgback";

    //-----chat----
    public const string NOTIFICATION_WHISPER = "notification_whisper";
}
