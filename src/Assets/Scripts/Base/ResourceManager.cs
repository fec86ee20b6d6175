using System;
using System.Collections.Generic;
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
    /// Loads an asset and calls back with it.
    /// </summary>
    public void AsynGetAsset(string name, Action<UnityEngine.Object> callback)
    {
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
