/*
 * Runs the login screen. As soon as the panel loads, it starts the channel SDK login. It then
 * waits for both that login and a button press before it sends a role init request over TCP. When
 * the server's "init" reply arrives, it passes the role data on and loads the Load scene. The
 * flags isChannelLogin and isClickLogin record which of the two events has happened, and whichever
 * arrives second calls onLoginSucceed. While a login is pending, the button is dimmed and its
 * collider is off.
 */
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILogin : BaseUI
{
    /// <summary>
    /// Account id sent to the server. It comes from the SDK uid, from the device identifier when
    /// the SDK is unsupported, or from the typed username in debug builds.
    /// </summary>
    private string channel_uid = string.Empty;

    public string ChannelUID
    {
        get { return channel_uid; }
        private set { channel_uid = value; }
    }

    private UILabel labelUsername;

    private UIButton btnLogin;

    private UIInput inputUsername;

    private UILabel labelVersion;

    public UILogin()
    {
    }

    /// <summary>
    /// Set when the SDK reports success or no support and never cleared here, so later clicks skip
    /// the SDK login.
    /// </summary>
    private bool isChannelLogin;

    /// <summary>
    /// Set by a button press and cleared on SDK cancel or error, so a later SDK success alone does
    /// not start the login.
    /// </summary>
    private bool isClickLogin;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_login_panel;
    }

    protected override void OnLoad()
    {
        // Registered before the SDK login starts, so the server's init reply reaches onRoleInfo.
        MessageController.Instance.AddNotification("init", new ControllerHandler(onRoleInfo));
        labelUsername = transform.Find("name/username").GetComponent<UILabel>();
        inputUsername = labelUsername.gameObject.GetComponent<UIInput>();
        btnLogin = transform.Find("btn_login").GetComponent<UIButton>();
        labelVersion = transform.FindChild("version").GetComponent<UILabel>();
        labelVersion.text = Singleton<LanguageManager>.Instance.GetValue("当前版本号：{0}", labelVersion, new object[] { "1.2.1.1" });

        if (ChannelSDK.Instance.isDebug)
        {
            transform.Find("name").gameObject.SetActive(true);
            transform.Find("pwd").gameObject.SetActive(true);
        }
        UIEventListener.Get(btnLogin.gameObject).onClick += OnClick;
        // The button stays unclickable until loginCallback answers, whatever the result.
        btnLogin.GetComponent<BoxCollider>().enabled = false;
        btnLogin.GetComponent<UITexture>().alpha = 0.6f;
        ChannelSDK.Instance.setLoginCallback(loginCallback);
        ChannelSDK.Instance.Login();
    }

    public void loginCallback(ChannelSDKStatusCode code, string msg, string uid)
    {
        btnLogin.GetComponent<BoxCollider>().enabled = true;
        btnLogin.GetComponent<UITexture>().alpha = 1f;

        if (code == ChannelSDKStatusCode.SUCCEED)
        {
            isChannelLogin = true;
            channel_uid = uid;
        }
        else if (code == ChannelSDKStatusCode.SDK_NOT_SUPPORT)
        {
            isChannelLogin = true;
            // With no SDK support, the device identifier serves as the account id.
            channel_uid = SystemInfo.deviceUniqueIdentifier;
        }
        else if (code == ChannelSDKStatusCode.LOGIN_CANCEL)
        {
            isClickLogin = false;
            return;
        }
        else
        {
            isClickLogin = false;
            Game.Instance.OnMsgBox("渠道登陆错误", closeMsgUI);
            return;
        }

        // The user already clicked while the SDK was working, so the login continues here.
        // Otherwise it waits for onLoginClick.
        if (isChannelLogin && isClickLogin)
        {
            if (ChannelSDK.Instance.isDebug)
                channel_uid = inputUsername.value;
            onLoginSucceed(uid);
        }
    }

    void closeMsgUI()
    {

    }

    private void OnClick(GameObject buttonObj)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);

        switch (buttonObj.name)
        {
            case "btn_login":
                onLoginClick();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 触发登陆
    /// </summary>
    void onLoginClick()
    {
        if (!GlobalManager.serverInfoData.IsOpen)
        {
            Game.Instance.OnMsgBox(GlobalManager.serverInfoData.CloseMsg, null);
            return;
        }
        if (ChannelSDK.Instance.isDebug)
        {
            // In debug builds, an empty username blocks the login.
            if (string.IsNullOrEmpty(inputUsername.value))
                return;

            channel_uid = inputUsername.value;
        }

        isClickLogin = true;
        btnLogin.GetComponent<BoxCollider>().enabled = false;
        btnLogin.GetComponent<UITexture>().alpha = 0.6f;
        // If the SDK has already logged in, continue at once. Otherwise start the SDK again;
        // loginCallback finishes the job because isClickLogin is now true.
        if (isChannelLogin)
        {
            onLoginSucceed(channel_uid);
        }
        else
        {
            ChannelSDK.Instance.Login();
        }
    }

    /// <summary>
    /// 触发登陆
    /// </summary>
    void onLoginSucceed(string uid)
    {
        // The server status is checked again because this method is also reached from
        // loginCallback.
        if (!GlobalManager.serverInfoData.IsOpen)
        {
            Game.Instance.OnMsgBox(GlobalManager.serverInfoData.CloseMsg, null);
            return;
        }
        // The panel is hidden and the loading overlay shown until onRoleInfo switches scenes.
        transform.GetComponent<UIPanel>().enabled = false;
        Game.Instance.LoadingObj.Visible = true;

        // once login send notification to connect main server
        JsonData content = makeRequstRoleData();
        // The request body is built from the channel_uid field, not from the uid argument.
        string typeStr = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string actStr = NetDefine.GetRoleAction(EnumRoleAction.INIT);
        NetMessageBuilder msgBuilder = new NetMessageBuilder(typeStr, actStr, content);

        string json = msgBuilder.ToJson();
        Notification notify = new Notification("get_role_info", this, json, "tcp");
        notify.Send(true);
    }

    private JsonData makeRequstRoleData()
    {
        StringBuilder strBuilder = new StringBuilder();
        JsonWriter writer = new JsonWriter(strBuilder);

        writer.WriteObjectStart();
        writer.WritePropertyName("channel_uid");
        writer.Write(channel_uid.ToString());
        writer.WritePropertyName("channel");
        // The channel and SDK platform are written as integers, but server_id is written as a
        // string.
        writer.Write((int)(ChannelSDK.Instance.channelType));
        writer.WritePropertyName("sdk_channel");
        writer.Write((int)(ChannelSDK.Instance.getChannelSDKPlatform()));
        writer.WritePropertyName("server_id");
        writer.Write(GlobalManager.serverInfoData.Server.id.ToString());
        writer.WriteObjectEnd();

        // The object is written as text and then parsed back into JsonData, e.g.
        // {"channel_uid":"abc","channel":1,"sdk_channel":2,"server_id":"3"}.
        return JsonMapper.ToObject(strBuilder.ToString());
    }

    /// <summary>
    /// 处理角色信息
    /// </summary>
    /// <param name="notify"></param>
    private void onRoleInfo(Notification notify)
    {
        // Serializing and reparsing turns notify.Content into a JsonData for NetMessageStation.
        string json = JsonMapper.ToJson(notify.Content);
        Debug.Log("onRoleInfo : " + json);

        JsonData data = JsonMapper.ToObject(json);
        NetMessageStation.Instance.OnAllRoleInfo(data);
        //向渠道传输角色信息
        ChannelUserInfo roleInfo = Game.Instance.getRoleInfo(ChannelSDKEvent.Login);
        // Reports the login event with role info to the channel SDK before leaving the scene.
        ChannelSDK.Instance.Event(roleInfo);

        // The loading bar starts at 0.01 just before the Load scene replaces this one.
        Game.Instance.LoadingObj.SetProgressing(0.01f);
        SceneManager.LoadScene("Load");
    }
}
