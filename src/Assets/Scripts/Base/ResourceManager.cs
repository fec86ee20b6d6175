using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the asset bundles from the local resource folder (where the resource update puts them: persistentDataPath/res/).
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
    /// <summary>
    /// The local resource folder, the one ResUpdate downloads to.
    /// </summary>
    private string resPath = string.Empty;

    /// <summary>
    /// Loaded asset bundles, by name.
    /// </summary>
    private Dictionary<string, AssetBundle> dicBundles = new Dictionary<string, AssetBundle>();

    /// <summary>
    /// Called after the resource update: sets the local resource folder and unloads the bundles loaded before (on a restart).
    /// </summary>
    public void Init()
    {
        resPath = Application.persistentDataPath + "/" + "res" + "/";
        UnloadUnusedAssetbundle();
    }

    /// <summary>
    /// Loads an asset by its file name and calls back with it (named without the extension, as Unity names assets):
    /// a text table as a TextAsset, from the local resource folder or else as shipped (StreamingAssets, where the
    /// resource update takes it from); anything else (prefabs and art, not in the repo) as a blank placeholder.
    /// </summary>
    public void AsynGetAsset(string name, Action<UnityEngine.Object> callback)
    {
        Game.Instance.StartCoroutine(loadAsset(name, callback));
    }

    private IEnumerator loadAsset(string name, Action<UnityEngine.Object> callback)
    {
        string assetName = Path.GetFileNameWithoutExtension(name);
        UnityEngine.Object asset = null;
        if (name.EndsWith(".txt") || name.EndsWith(".json"))
        {
            string url = File.Exists(resPath + name) ? "file://" + resPath + name
                : "jar:file://" + Application.dataPath + "!/assets/android/" + name;
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                asset = new TextAsset(www.text);
            }
            www.Dispose();
        }
        else
        {
            asset = Resources.Load(assetName);
        }
        if (asset != null)
        {
            asset.name = assetName;
        }
        callback(asset);
    }

    /// <summary>
    /// Unloads the loaded bundles, keeping the assets read from them.
    /// </summary>
    public void UnloadUnusedAssetbundle()
    {
        foreach (KeyValuePair<string, AssetBundle> kvp in dicBundles)
        {
            kvp.Value.Unload(false);
        }
        dicBundles.Clear();
    }
}
