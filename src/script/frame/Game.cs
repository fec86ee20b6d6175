using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's root, the object that starts first. It does what the boot scene holds (server info, NGUI camera,
/// sound, loading screen, languages, UI prefabs, network), then starts the resource update. It calls the registered
/// IUpdate objects each frame and keeps what the whole game shares.
/// </summary>
public class Game : MonoBehaviour
{
    private static readonly string[] audioSourceNames =
    {
        "bg_music", "role_audio", "maid_audio", "common_audio", "pass_audio", "tap_audio", "maid_speak_audio", "other_audio"
    };

    /// <summary>
    /// Registered update objects, by EnumUpdateOrder; also locked, since registrations come from any thread.
    /// </summary>
    private readonly List<IUpdate> updateObjects = new List<IUpdate>();

    public static Game Instance { get; private set; }

    /// <summary>
    /// The NGUI camera: every panel is its child.
    /// </summary>
    public Camera NguiCamera { get; set; }

    /// <summary>
    /// The loading screen.
    /// </summary>
    public UILoading LoadingObj { get; set; }

    public BaseScene CurrentScene { get; set; }

    /// <summary>
    /// The panel that is open over the main screen.
    /// </summary>
    public EnumOpenedPanel CurrentOpenedPanel { get; set; }

    /// <summary>
    /// Whether a guide is running.
    /// </summary>
    public bool IsGuideState { get; set; }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);

        TextAsset serverInfo = Resources.Load("server_info") as TextAsset;
        GlobalManager.serverInfoData = new ServerInfoData(JsonMapper.ToObject(serverInfo.text));

        createNguiCamera();
        createAudioManager();
        Singleton<LanguageManager>.Instance.Init();
        Singleton<BadWordsFilterManager>.Instance.Init();
        createLoading();
        LoadingObj.Init();
        UIManager.Instance.PreLoadAllUI();
        MessageController.Instance.RegisterHandler("tcp", new TcpHandler());
        startReceiving();

        SceneManager.sceneLoaded += onSceneLoaded;
    }

    void Start()
    {
        new GameObject("ResUpdate").AddComponent<ResUpdate>();
    }

    void Update()
    {
        // the phone's back key asks whether to quit (the quit tip takes the tip panel, unless a box holds it)
        if (Input.GetKeyDown(KeyCode.Escape) && !isMsgBoxOpen())
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_tip_panel, typeof(UIQuitTip));
        }
        callUpdateObjects(obj => obj.OnUpdate(Time.deltaTime));
    }

    void FixedUpdate()
    {
        callUpdateObjects(obj => obj.OnFixedUpdate(Time.deltaTime));
    }

    void LateUpdate()
    {
        callUpdateObjects(obj => obj.OnLateUpdate(Time.deltaTime));
    }

    /// <summary>
    /// Calls the object each frame from the next frame on; any thread may register.
    /// </summary>
    public void RegisterUpdateObject(IUpdate obj)
    {
        lock (updateObjects)
        {
            if (updateObjects.Contains(obj))
            {
                return;
            }
            int index = updateObjects.Count;
            while (index > 0 && updateObjects[index - 1].Order > obj.Order)
            {
                index--;
            }
            updateObjects.Insert(index, obj);
        }
    }

    public void UnRegisterUpdateObject(IUpdate obj)
    {
        lock (updateObjects)
        {
            updateObjects.Remove(obj);
        }
    }

    /// <summary>
    /// Shows a message box with an OK button (the caution panel); with no action, OK restarts the game.
    /// While a box is open, another is not shown.
    /// </summary>
    public void OnMsgBox(string msg, Action okCallback)
    {
        if (isMsgBoxOpen())
        {
            return;
        }
        UIManager.Instance.OpenUI(EnumUIType.ui_caution_panel, typeof(UImessagecaution), msg, okCallback, true);
    }

    /// <summary>
    /// Shows a message box with OK and cancel (the tip panel). While a box is open, another is not shown.
    /// </summary>
    public void OnMsgBox(string msg, Action okCallback, Action cancelCallback)
    {
        if (isMsgBoxOpen())
        {
            return;
        }
        UIManager.Instance.OpenUI(EnumUIType.ui_tip_panel, typeof(UIMessgeTip), msg, okCallback, cancelCallback);
    }

    /// <summary>
    /// Starts again from the login: releases the network, the modules and the open panels, then loads the
    /// "Login" scene.
    /// </summary>
    public void RestartGame()
    {
        TcpHandler.ReleaseTcpClient();
        TranslateData.Release();
        NetMessageStation.Instance.Release();
        lock (updateObjects)
        {
            updateObjects.Clear();
        }
        UIManager.Instance.CloseAllUI();
        // what listened is gone (panels, modules, the station): the next login adds its listeners anew
        MessageController.Instance.RemoveAllNotifications();

        CurrentScene = null;
        CurrentOpenedPanel = EnumOpenedPanel.None;
        IsGuideState = false;

        startReceiving();
        SceneManager.LoadScene("Login");
    }

    /// <summary>
    /// The role's details for the channel SDK.
    /// </summary>
    public ChannelUserInfo getRoleInfo(ChannelSDKEvent evt)
    {
        return new ChannelUserInfo();
    }

    /// <summary>
    /// A reply of the server with an error code: tells the player.
    /// </summary>
    public void OnServerHandleRequsetException(Notification notify)
    {
        Debug.LogError("server error " + notify["code"] + " on " + notify.Name);
        OnMsgBox("服务器错误：" + notify["code"], () => { });
    }

    private bool isMsgBoxOpen()
    {
        return UIManager.Instance.GetUIObject(EnumUIType.ui_caution_panel) != null
            || UIManager.Instance.GetUIObject(EnumUIType.ui_tip_panel) != null;
    }

    /// <summary>
    /// Calls the registered objects in order; one registered during the call waits for the next frame,
    /// one unregistered is not called any more.
    /// </summary>
    private void callUpdateObjects(Action<IUpdate> call)
    {
        IUpdate[] objects;
        lock (updateObjects)
        {
            objects = updateObjects.ToArray();
        }
        foreach (IUpdate obj in objects)
        {
            bool registered;
            lock (updateObjects)
            {
                registered = updateObjects.Contains(obj);
            }
            if (registered)
            {
                call(obj);
            }
        }
    }

    /// <summary>
    /// Makes the queue of the server's replies here on the main thread (the receiving thread would make it
    /// otherwise); from the next frame on it dispatches them and connects to the server.
    /// </summary>
    private void startReceiving()
    {
        TranslateData translateData = TranslateData.Instance;
    }

    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == "Login")
        {
            // the fight scene's monsters are gone with it: now its modules go too
            ModuleManager.Instance.UnRegisterAllModule();
            UnRegisterUpdateObject(NetMessageStation.Instance);
            NetMessageStation.Instance.Release();
            new GameObject("LoginScene").AddComponent<LoginScene>();
        }
        else if (scene.name == "Load")
        {
            new GameObject("LoadScene").AddComponent<LoadScene>();
        }
    }

    private void createNguiCamera()
    {
        GameObject root = new GameObject("UI Root");
        DontDestroyOnLoad(root);
        GameObject cameraObject = addChild(root, "Camera");
        cameraObject.tag = "UICamera";
        NguiCamera = cameraObject.AddComponent<Camera>();
        // scaled as NGUI's UIRoot scales it: the screen's height is 2 world units (iTween speeds are in world units)
        root.transform.localScale = Vector3.one * (2f / Screen.height);
    }

    /// <summary>
    /// The sound object with its sources; there are no clips here.
    /// </summary>
    private void createAudioManager()
    {
        GameObject audio = new GameObject("AudioManager");
        audio.SetActive(false);
        foreach (string name in audioSourceNames)
        {
            addChild(audio, name).AddComponent<AudioSource>();
        }
        audio.AddComponent<AudioManager>().ArrayAudioClip = new AudioClip[0];
        audio.SetActive(true);
    }

    private void createLoading()
    {
        GameObject loading = addChild(NguiCamera.gameObject, "ui_loading");
        addChild(loading, "progress_bar").AddComponent<UIProgressBar>();
        GameObject des = addChild(loading, "loading_des");
        des.AddComponent<UILabel>();
        addChild(des, "rate").AddComponent<UILabel>();
        addChild(loading, "version").AddComponent<UILabel>();
        LoadingObj = loading.AddComponent<UILoading>();
    }

    private static GameObject addChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
