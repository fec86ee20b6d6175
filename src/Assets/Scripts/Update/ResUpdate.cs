/*
 * Brings the device's resource cache up to date with a server list before login. A local version
 * file, from the cache or from built-in Resources when no cache exists, and the server's version
 * file are parsed into file-to-version maps; every server file that is absent locally or has a
 * different version string is queued. Files are then downloaded one after another, each written
 * under the cache path, and the server version file is written locally only when downloads
 * occurred and every write succeeded. After that the resource manager is initialised and the login
 * panel opened; any download error shows a message box that restarts the game.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.IO;

using System;
using System.Collections.Generic;
using System.Text;


public class ResUpdate : MonoBehaviour
{
    JsonData jdLocalFile;
    JsonData jdServerFile;

    //服务器资源目录
    string SERVER_RES_URL = string.Empty;
    //本地资源目录
    string LOCAL_RES_URL = string.Empty;
    //缓存服务器 
    string LOCAL_RES_PATH = string.Empty;

    private static readonly string VERSION_FILE = "resource_version";

    /// <summary>
    /// File-path-to-version maps filled from the "resource" object of each version file.
    /// </summary>
    Dictionary<string, string> LocalResVersion;
    Dictionary<string, string> ServerResVersion;

    /// <summary>
    /// Queue of relative paths, taken from the front one at a time by DownLoadRes.
    /// </summary>
    List<string> NeedDownFiles;
    /// <summary>
    /// True only when something was queued; a failed file write clears it so the old local version
    /// file is kept.
    /// </summary>
    bool NeedUpdateLocalVersionFile;

    int totalUpdateFileCount;
    void Start()
    {
        // Local mode reads from the app package through a jar:file URL instead of a remote server.
        if (GlobalManager.serverInfoData.IsLocalResource)
            SERVER_RES_URL = "jar:file://" + Application.dataPath + "!/assets/" + "android/";
        else
        {
            SERVER_RES_URL = GlobalManager.serverInfoData.ResourceUrl;
        }

        LOCAL_RES_URL = "jar:file://" + Application.persistentDataPath + "!/assets/" + "/"+ "res" + "/";

        LOCAL_RES_PATH = Application.persistentDataPath + "/" + "res" +"/";

        // Guarantees a trailing slash so file names can be appended directly.
        if (SERVER_RES_URL.Substring(SERVER_RES_URL.Length - 1, 1) != "/")
            SERVER_RES_URL = SERVER_RES_URL + "/";

        LocalResVersion = new Dictionary<string, string>();
        ServerResVersion = new Dictionary<string, string>();
        NeedDownFiles = new List<string>();

        checkVesion();
    }


    void checkVesion()
    {
        string localVersionString = string.Empty;
        if (!System.IO.File.Exists(LOCAL_RES_PATH + VERSION_FILE))
        {
            TextAsset ta = Resources.Load(VERSION_FILE) as TextAsset;
            localVersionString = ta.text;
        }
        else
            localVersionString = System.IO.File.ReadAllText(LOCAL_RES_PATH + VERSION_FILE);
        ParseVersionFile(localVersionString, LocalResVersion, 0);
        StartCoroutine(DownLoad(SERVER_RES_URL + VERSION_FILE, serverVersion =>
        {
            Debug.Log("SERVER_RES_URL + VERSION_FILE is " + (SERVER_RES_URL + VERSION_FILE));
            ParseVersionFile(serverVersion.text, ServerResVersion, 1);
            // Non-empty text without a parsed server file means parsing failed and
            // ParseVersionFile already opened an error panel. Empty text parses to nothing, queues
            // no files, and goes straight to login.
            if (jdServerFile == null && !string.IsNullOrEmpty(serverVersion.text))
                return;
            CompareVersion();
            if (NeedUpdateLocalVersionFile)
            {

                // Asks before downloading when not on a local-area network; cancelling quits the
                // application.
                if (!GlobalManager.serverInfoData.IsLocalResource && Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    Game.Instance.OnMsgBox("WLAN未连接，是否继续下载更新?", DownloadOK, DownloadCancel);
                }
                else
                {
                    DownLoadRes();
                }

            }
            else
            {
                DownLoadRes();
            }

        }));
    }

    void DownloadOK()
    {
        DownLoadRes();
    }

    void DownloadCancel()
    {
        Application.Quit();
    }



    /// <summary>
    /// Recursive chain: each completed download writes the file and calls this again, and the empty
    /// queue finishes by writing the version file and opening login.
    /// </summary>
    void DownLoadRes()
    {
        if (NeedDownFiles.Count == 0)
        {
            Game.Instance.LoadingObj.ProgressBarVisible = false;
            UpdateLocalVersionFile();
            return;
        }
        string file = NeedDownFiles[0];
        NeedDownFiles.RemoveAt(0);

        // Counts against the total taken before "android" was appended: with 3 changed files the
        // queue holds 4, and successive calls show 0, 1/3, 2/3 and finally 1 for "android".
        float progress = (float)(totalUpdateFileCount - NeedDownFiles.Count) / totalUpdateFileCount;
        Game.Instance.LoadingObj.Progress = progress;

        StartCoroutine(DownLoad(SERVER_RES_URL + file, w =>
        {
            ReplaceLocalRes(file, w.bytes);
            DownLoadRes();
        }));
    }

    void ReplaceLocalRes(string fileName, byte[] data)
    {
        try
        {
            string path = LOCAL_RES_PATH + fileName;
            // Creates missing parent directories, since paths in the version file may contain
            // subfolders.
            if (!File.Exists(path))
            {
                string dir = Path.GetDirectoryName(path);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
           
            File.WriteAllBytes(path, data);
        }
        catch (Exception e)
        {
            Debug.Log("e is " + e.Message);
            NeedUpdateLocalVersionFile = false;
        }
    }


    /// <summary>
    /// Loads one bundle from LOCAL_RES_URL, instantiates its named asset, and unloads the bundle
    /// with false so the instantiated object keeps its loaded assets.
    /// </summary>
    IEnumerator Show()
    {

            WWW asset = new WWW(LOCAL_RES_URL + "skill/fire/fire01.unity3d");
        yield return asset;
        Debug.Log("asset is " + asset);
        try
        {
            AssetBundle assetBundle = asset.assetBundle;

            Instantiate(assetBundle.LoadAsset("fire01"));

            assetBundle.Unload(false);
        }
        catch (Exception e)
        {
            Debug.Log("e is " + e);
        }



    
    }

    void UpdateLocalVersionFile()
    {
        if (NeedUpdateLocalVersionFile)
        {
            #region 把服务器的版文件写入本地
            if (!System.IO.Directory.Exists(LOCAL_RES_PATH))
                System.IO.Directory.CreateDirectory(LOCAL_RES_PATH);

            // Writes the server version file re-serialised from its parsed JSON, so the next
            // comparison treats every downloaded file as current.
            StringBuilder contentBuilder = new StringBuilder(jdServerFile.ToJson());

            using (System.IO.FileStream fs = new System.IO.FileStream(LOCAL_RES_PATH + VERSION_FILE, System.IO.FileMode.Create))
            {
                byte[] utf8Bytes = Encoding.UTF8.GetBytes(contentBuilder.ToString());
                fs.Write(utf8Bytes, 0, utf8Bytes.Length);
                fs.Flush();
                fs.Close();
            }

            #endregion
        }

        ResourceManager.Instance.Init();
        Game.Instance.LoadingObj.Visible = false;
        UIManager.Instance.OpenUI(EnumUIType.ui_login_panel, typeof(UILogin));
    }

    /// <summary>
    /// A file is queued when the server lists it and the local map lacks it or holds a different
    /// version string; version strings are compared for equality only, not ordered.
    /// </summary>
    private void CompareVersion()
    {
        if (jdLocalFile != null && jdLocalFile.Keys.Contains("id"))
        {
            int localId = (int)jdLocalFile["id"];
        }
        if (jdServerFile != null && jdServerFile.Keys.Contains("id"))
        {
            int serverId = (int)jdServerFile["id"];
        }
        foreach (KeyValuePair<string, string> kvp in ServerResVersion)
        {
            string file = kvp.Key;
            string version = kvp.Value;
            if (!LocalResVersion.ContainsKey(file))
            {
                NeedDownFiles.Add(file);
            }
            else
            {
                string localVersion;
                LocalResVersion.TryGetValue(file, out localVersion);
                if (!version.Equals(localVersion))
                {
                    NeedDownFiles.Add(file);
                }
            }
        }
        totalUpdateFileCount = NeedDownFiles.Count;
        if (totalUpdateFileCount > 0)
        {
            // Appended after the count is taken, so "android" is downloaded whenever anything else
            // is but is left out of the progress total.
            NeedDownFiles.Add("android");
            Game.Instance.LoadingObj.Describe = "正在更新资源...";
            Game.Instance.LoadingObj.ProgressBarVisible = true;
        }
        NeedUpdateLocalVersionFile = NeedDownFiles.Count > 0;
    }

    /// <summary>
    /// 解析版本文件
    /// </summary>
    /// <param name="content">文件内容</param>
    /// <param name="dict">传入字典</param>
    /// <param name="flag">服务器版本为1，默认版本为0</param>


    void ParseVersionFile(string content, Dictionary<string, string> dict, int flag)
    {
        if (content == null || content.Length == 0)
        {
            return;
        }
        JsonData jb = null;
        try
        {
            jb = JsonMapper.ToObject(content);
        }
        catch (Exception)
        {
            System.Action callback = errorCallback;
            UIManager.Instance.OpenUI(EnumUIType.ui_caution_panel, typeof(UImessagecaution), "网络连接失败", callback);
            return;
        }
        if (flag == 0)
        {
            jdLocalFile = jb;
        }
        else if (flag == 1)
        {
            jdServerFile = jb;
        }
        else
        {
            return;
        }

        JsonData version = null;

        if (jb.Keys.Contains("resource"))
        {
            version = jb["resource"];
        }
        if (version != null && version.IsObject && version.Count > 0)
        {
            string[] keys = new string[version.Count];
            version.Keys.CopyTo(keys, 0);
            for (int i = 0; i < keys.Length; i++)
            {
                // Dictionary.Add throws on a key already present, so each map should be filled
                // only once.
                if (version.Keys.Contains(keys[i]))
                {
                    dict.Add(keys[i], version[keys[i]].ToString());
                }
            }
        }
    }

    public delegate void HandleFinishDownload(WWW www);

    void errorCallback()
    {
        Debug.Log("quit");
        Game.Instance.RestartGame();
    }

    /// <summary>
    /// On a request error the finish callback is skipped, so any pending DownLoadRes chain stops
    /// and the message box's restart takes over.
    /// </summary>
    IEnumerator DownLoad(string url, HandleFinishDownload finishFun)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("www.error is " + www.error);
            Debug.Log("url is " + url);
            Game.Instance.OnMsgBox("网络连接失败", errorCallback);
            www.Dispose();
            yield break;
        }
        if (finishFun != null)
        {
            finishFun(www);
        }

        www.Dispose();
    }


}
