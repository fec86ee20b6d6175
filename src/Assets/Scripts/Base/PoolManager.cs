/*
 * Preloads a fixed set of list files plus the UI paths into a name-to-asset pool, one asynchronous
 * load at a time, while advancing the loading bar. Three of those list files are parsed as they
 * arrive and append further names (backgrounds, monsters, atlases, materials, skeleton JSON, maid
 * prefabs) to the same queue, so the loop keeps going until nothing new is queued. Only after the
 * queue is empty does it build inactive Spine-animated template objects for every monster and maid
 * name, because building needs the atlas, material and JSON assets already in the pool. Callers
 * then clone templates through GetMonsterObj and GetMaidObj, and Release destroys the templates
 * and empties every cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using System;
using LitJson;

public class PoolManager  : Singleton<PoolManager>
{
    /// <summary>
    /// Seed entries for each Init; bg_list.txt, monster_spine_list.txt and
    /// maid_prefab_name_list.txt are parsed on load and extend the queue with further asset names.
    /// </summary>
    private List<string> preloadAssetsList = new List<string>() 
    { 
        "skill_list.txt",
        "equipment_list.txt",
        "hero_list.txt",
        "maid_list.txt",
        "point_list.txt",
        "equipment_list_part.txt",
        "boss_drop_list.txt",
        "bg_list.txt",
        "monster_spine_list.txt",
        "maid_prefab_name_list.txt"
    };

    //预加载的资源列表
    private List<string> toPreloadAssetsList = new List<string>();

    //预加载名字池
    private Dictionary<string, UnityEngine.Object> pool;

    //预加载怪物名字池
    private Dictionary<string, SpineNameInfo> dicMonsterSpineInfos;
    /// <summary>
    /// Prefab asset names collected from bg_list.txt, in first-seen order without duplicates; each
    /// becomes one monster template.
    /// </summary>
    private List<string> monsterNames;
    /// <summary>
    /// Prefab asset names from maid_prefab_name_list.txt, without duplicates; each becomes one maid
    /// template.
    /// </summary>
    private List<string> maidNames;

    //预加载怪物列表
    private Dictionary<string, GameObject> dicMonsterSpineObjs;
    //预加载女仆列表
    private Dictionary<string, GameObject> dicMaidSpineObjs;

    public PoolManager()
    {
        toPreloadAssetsList = new List<string>();
        pool = new Dictionary<string, UnityEngine.Object>();
        dicMonsterSpineInfos = new Dictionary<string, SpineNameInfo>();
        monsterNames = new List<string>();
        maidNames = new List<string>();
        dicMonsterSpineObjs = new Dictionary<string, GameObject>();
        dicMaidSpineObjs = new Dictionary<string, GameObject>();
    }

    /// <summary>
    /// Destroys the cached templates before clearing their dictionaries, so clones already handed
    /// out are left alone; the pending queue and the stored callback are not reset.
    /// </summary>
    public void Release()
    {
        pool.Clear();

        foreach (KeyValuePair<string, GameObject> kvp in dicMonsterSpineObjs)
        {
            if (kvp.Value != null)
            {
                GameObject.Destroy(kvp.Value);
            }
        }

        dicMonsterSpineObjs.Clear();

        foreach (KeyValuePair<string, GameObject> kvp in dicMaidSpineObjs)
        {
            if (kvp.Value != null)
            {
                GameObject.Destroy(kvp.Value);
            }
        }

        dicMaidSpineObjs.Clear();

        dicMonsterSpineInfos.Clear();
        monsterNames.Clear();
        maidNames.Clear();
    }

    /// <summary>
    /// The callback runs once preloading and template building have both finished; the coroutine is
    /// hosted by Game.Instance.
    /// </summary>
    public void Init(Action act)
    {
        action = act;

        toPreloadAssetsList.Clear();
        toPreloadAssetsList.AddRange(preloadAssetsList);
        Debug.Log("pool man Init " + toPreloadAssetsList.Count);
        // UI paths go after the list files, so their names are loaded from the queue in that
        // order.
        toPreloadAssetsList.AddRange(UIManager.Instance.uiPathList);

        Game.Instance.StartCoroutine(preloadAssets());
    }

    /// <summary>
    /// Consumes toPreloadAssetsList as a FIFO queue, waiting on each load before starting the next,
    /// then builds the monster and maid templates and finally calls the stored callback.
    /// </summary>
    IEnumerator preloadAssets()
    {
        bool canContinue;
        while (true)
        {
            string name = string.Empty;
            if (toPreloadAssetsList.Count > 0)
            {
                name = toPreloadAssetsList[0];
                toPreloadAssetsList.RemoveAt(0);
                // A name already in the pool is dropped without a new request, so a name queued
                // twice is loaded once.
                if (pool.ContainsKey(name))
                {
                    continue;
                }
            }
            else
            {
                Game.Instance.LoadingObj.SetProgressing(0.99f);
                break;
            }
            canContinue = false;
            // Parsing runs inside this callback, before canContinue is set, so any names it
            // appends are already queued when the loop takes its next entry.
            ResourceManager.Instance.AsynGetAsset(name, (UnityEngine.Object obj) =>
            {
                float progress = Game.Instance.LoadingObj.Progress;
                // Each loaded asset adds a fixed 0.006 to the bar, whatever the total count.
                Game.Instance.LoadingObj.SetProgressing(progress + 0.006f);
                Game.Instance.LoadingObj.Describe = "正在加载本地资源...(不消耗流量)";
       
                if (!pool.ContainsKey(name)) pool.Add(name, obj);
                //解析读出来的文本信息
                if (name.Equals("bg_list.txt"))
                {
                    parseAndAddBgAndMonsterNames(obj);
                }
                if (name.Equals("monster_spine_list.txt"))
                { 
                    parseAndAddMonsterSpineNames(obj); 
                }
                if (name.Equals("maid_prefab_name_list.txt"))
                {
                    parseAndAddMaidSpineNames(obj); 
                }
                canContinue = true;
            });

            // Polls once per frame until the load callback has run; a load whose callback never
            // fires stalls the whole preload here.
            while (true)
            {
                if (canContinue) break;
                else yield return null;
            }
        }

        yield return new WaitForSeconds(0.5f);
        //加载所有需要的资源100%
        Game.Instance.LoadingObj.Progress = 1f;
  
        yield return new WaitForSeconds(0.5f);
        //初始化怪物列表
        Game.Instance.LoadingObj.Progress = 0f;

        float loadProgress = Game.Instance.LoadingObj.Progress;
        float endProgress = 0.99f;
        // Spreads the remaining bar evenly over the monsters: starting at 0 with 10 names, each
        // step is 0.99 / 10 = 0.099. With no names the loop body never runs.
        float progressStep = (endProgress - loadProgress) / monsterNames.Count;

        UnityEngine.Object prefab = null;
        GameObject go = null;
        for (int i = 0; i < monsterNames.Count; i++)
        {
            prefab = GetObj(monsterNames[i]);
            // addSpineComponent names the instance after the loaded prefab object, which is why
            // GetMonsterObj strips ".prefab" before looking up a key.
            go = addSpineComponent(prefab);
            if (!dicMonsterSpineObjs.ContainsKey(go.name))
            {
                dicMonsterSpineObjs.Add(go.name, go);
                go.SetActive(false);
            }
            loadProgress += progressStep;
            Game.Instance.LoadingObj.SetProgressing(loadProgress);
            Game.Instance.LoadingObj.Describe = "初始化游戏中...(不消耗流量)";
            // Yields 0.2 seconds per template, so ten monsters add about two seconds to loading.
            yield return new WaitForSeconds(0.2f);
        }


        //初始化女仆列表
        loadProgress = Game.Instance.LoadingObj.Progress;
        endProgress = 0.99f;
        progressStep = (endProgress - loadProgress) / maidNames.Count;

        prefab = null;
        go = null;

        GameObject rawObj = null;
        GameObject subObj = null;
        for (int i = 0; i < maidNames.Count; i++)
        {
            // Maid prefabs are instantiated whole; a child sharing the prefab's name is replaced
            // by a Spine-enabled copy under the same parent.
            prefab = GetObj(maidNames[i]);

            rawObj = GameObject.Instantiate(prefab) as GameObject;
            rawObj.name = prefab.name;
            GameObject.DontDestroyOnLoad(rawObj);

            subObj = rawObj.transform.FindChild(prefab.name).gameObject;
            // The child's name is looked up in dicMonsterSpineInfos, so a maid's Spine entry must
            // come from monster_spine_list.txt as well.
            go = addSpineComponent(subObj);
            go.transform.parent = subObj.transform.parent;
            GameObject.Destroy(subObj);
            if (!dicMaidSpineObjs.ContainsKey(rawObj.name))
            {
                dicMaidSpineObjs.Add(rawObj.name, rawObj);
                rawObj.SetActive(false);
            }
            loadProgress += progressStep;
            Game.Instance.LoadingObj.SetProgressing(loadProgress);
            Game.Instance.LoadingObj.Describe = "初始化游戏中...(不消耗流量)";
            yield return new WaitForSeconds(0.2f);
        }

    

        Game.Instance.LoadingObj.Progress = 1f;
        yield return new WaitForSeconds(0.5f);

        //卸载不用的资源
        ResourceManager.Instance.UnloadUnusedAssetbundle();


        // Runs only after every template exists, so the callback may rely on GetMonsterObj and
        // GetMaidObj.
        if (action != null) action();

    }

    Action action;

    /// <summary>
    /// A cached name answers synchronously before returning; otherwise the asset is loaded
    /// asynchronously, cached, and passed to the callback when it arrives.
    /// </summary>
    public void AyncLoadObj(string name, Action<UnityEngine.Object> act)
    {
        Debug.Log("1 name is " + name);
        if (pool.ContainsKey(name))
        {
            if (act != null) act(pool[name]);
            return;
        }
        ResourceManager.Instance.AsynGetAsset(name, (UnityEngine.Object obj) =>
        {
            Debug.Log("2 name is " + name);
            if (!pool.ContainsKey(name)) pool.Add(name, obj);
            if (act != null) act(obj);
        });
    }

    /// <summary>
    /// Returns null for any name not yet loaded, including atlas or material names
    /// addSpineComponent asks for.
    /// </summary>
    public UnityEngine.Object GetObj(string name)
    {
        if (pool.ContainsKey(name))
        {
            return pool[name];
        }
        return null;
    }

    /// <summary>
    /// Returns a new active clone that persists across scene loads, so the caller owns it and must
    /// destroy it; null when no template matches.
    /// </summary>
    public GameObject GetMonsterObj(string name)
    {
        string key = name.Replace(".prefab", string.Empty);
        if (dicMonsterSpineObjs.ContainsKey(key))
        {
            GameObject raw = dicMonsterSpineObjs[key];
            GameObject go = GameObject.Instantiate<GameObject>(raw);
            go.SetActive(true);
            // Restores the template name, which Instantiate would otherwise suffix with "(Clone)".
            go.name = raw.name;
            GameObject.DontDestroyOnLoad(go);
            return go;
        }
        return null;
    }

    /// <summary>
    /// Same as GetMonsterObj, but the name is matched as given, without removing an extension.
    /// </summary>
    public GameObject GetMaidObj(string name)
    {
        if (dicMaidSpineObjs.ContainsKey(name))
        {
            GameObject raw = dicMaidSpineObjs[name];
            GameObject go = GameObject.Instantiate<GameObject>(raw);
            go.SetActive(true);
            go.name = raw.name;
            GameObject.DontDestroyOnLoad(go);
            return go;
        }
        return null;
    }

    /// <summary>
    /// Instantiates the object and attaches a SkeletonAnimation whose SkeletonDataAsset is
    /// assembled at runtime from pooled atlas text, materials and skeleton JSON named by
    /// dicMonsterSpineInfos.
    /// </summary>
    GameObject addSpineComponent(UnityEngine.Object obj)
    {
        GameObject o = GameObject.Instantiate(obj) as GameObject;
        o.name = obj.name;
        GameObject.DontDestroyOnLoad(o);

        SkeletonAnimation skeletonAnimation;
        SkeletonDataAsset mSkeletonData = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        // Empty mix arrays mean no per-pair transitions; only defaultMix of 0.15 applies.
        mSkeletonData.fromAnimation = new string[0];
        mSkeletonData.toAnimation = new string[0];
        mSkeletonData.duration = new float[0];
        mSkeletonData.scale = 0.01f;
        mSkeletonData.defaultMix = 0.15f;

        SpineNameInfo info;
        try
        {
            // A missing entry logs the object name, then rethrows with only the original message,
            // which ends the preload coroutine.
            info = dicMonsterSpineInfos[o.name];
        }
        catch (Exception e)
        {
            Debug.LogError("MonsterSpineInfosName:" + o.name);
            throw new Exception(e.Message);
        }
        AtlasAsset[] atlasAssets = new AtlasAsset[info.AtlasFileNames.Length];
        for (int i = 0; i < atlasAssets.Length; i++)
        {
            string atlasFileName = info.AtlasFileNames[i];
            AtlasAsset atlasAsset = ScriptableObject.CreateInstance<AtlasAsset>();
            // as-casts yield null when the atlas or material was not loaded or has another type.
            atlasAsset.atlasFile = GetObj(atlasFileName) as TextAsset;

            string[] materialNames = info.GetMaterialNames(atlasFileName);
            atlasAsset.materials = new Material[materialNames.Length];
            for (int j = 0; j < materialNames.Length; j++)
            {
                atlasAsset.materials[j] = GetObj(materialNames[j]) as Material;
            }
            // Reset is called after the file and materials are assigned so the atlas is read from
            // them.
            atlasAsset.Reset();
            atlasAssets[i] = atlasAsset;
        }
        mSkeletonData.atlasAssets = atlasAssets;
        mSkeletonData.skeletonJSON = GetObj(info.JsonFileName) as TextAsset;

        skeletonAnimation = o.AddComponent<SkeletonAnimation>();
        skeletonAnimation.skeletonDataAsset = mSkeletonData;
        skeletonAnimation.calculateNormals = true;
        skeletonAnimation.skeletonDataAsset.Reset();
        skeletonAnimation.loop = true;
        // The data asset is reset before Initialize so the new skeleton is built from the atlases
        // and JSON just assigned.
        skeletonAnimation.Initialize(false);

        Utilities.ResetShader(o);

        return o;
        
    }

    /// <summary>
    /// Expects a JSON array of objects; any other top-level value is ignored. bg_name, monster_name
    /// and boss_name are arrays, while gold_monster_name and baoxiang_monster_name are single
    /// strings.
    /// </summary>
    void parseAndAddBgAndMonsterNames(UnityEngine.Object obj)
    {
        TextAsset ta = obj as TextAsset;
        JsonData jb = JsonMapper.ToObject(ta.text);
        if (!jb.IsArray) { return; }
        JsonData item = null;
        for (int i = 0; i < jb.Count; i++)
        {
            item = jb[i];
            if (item.Keys.Contains("bg_name"))
            {
                // Background names are only queued for loading; they do not become templates.
                JsonData temp = item["bg_name"];
                for (int j = 0; j < temp.Count; j++)
                {
                    string name = temp[j].ToString();
                    if (!toPreloadAssetsList.Contains(name))
                    {
                        toPreloadAssetsList.Add(name);
                    }
                }
            }
            if (item.Keys.Contains("monster_name"))
            {
                JsonData temp = item["monster_name"];
                for (int j = 0; j < temp.Count; j++)
                {
                    string name = temp[j].ToString();
                    if (!toPreloadAssetsList.Contains(name))
                    {
                        toPreloadAssetsList.Add(name);
                    }
                    if (!monsterNames.Contains(name))
                    {
                        monsterNames.Add(name);
                    }
                }
            }
            if (item.Keys.Contains("boss_name"))
            {
                JsonData temp = item["boss_name"];
                for (int j = 0; j < temp.Count; j++)
                {
                    string name = temp[j].ToString();
                    if (!toPreloadAssetsList.Contains(name))
                    {
                        toPreloadAssetsList.Add(name);
                    }
                    if (!monsterNames.Contains(name))
                    {
                        monsterNames.Add(name);
                    }
                }
            }
            if (item.Keys.Contains("gold_monster_name"))
            {
                string name = item["gold_monster_name"].ToString();
                if (!toPreloadAssetsList.Contains(name))
                {
                    toPreloadAssetsList.Add(name);
                }
                if (!monsterNames.Contains(name))
                {
                    monsterNames.Add(name);
                }
            }
            if (item.Keys.Contains("baoxiang_monster_name"))
            {
                string name = item["baoxiang_monster_name"].ToString();
                if (!toPreloadAssetsList.Contains(name))
                {
                    toPreloadAssetsList.Add(name);
                }
                if (!monsterNames.Contains(name))
                {
                    monsterNames.Add(name);
                }
            }
        
        }
    }


    /// <summary>
    /// Expects a JSON object keyed by Spine name, each value having an atlas_file array of {name,
    /// materials} and a json_file; a key already present keeps its first entry.
    /// </summary>
    void parseAndAddMonsterSpineNames(UnityEngine.Object obj)
    {
        TextAsset ta = obj as TextAsset;
        JsonData jd = JsonMapper.ToObject(ta.text);
        JsonData item = null;
        foreach (string key in jd.Keys)
        {
            if (dicMonsterSpineInfos.ContainsKey(key)) continue;
            SpineNameInfo info = new SpineNameInfo();
            item = jd[key];
            if (item.Keys.Contains("atlas_file"))
            {
                JsonData arr = item["atlas_file"];
                int length = arr.Count;
                for (int i = 0; i < length; i++)
                {
                    JsonData element = arr[i];
                    string[] tempMatNames = new string[0];
                    string temp = string.Empty;
                    if (element.Keys.Contains("materials"))
                    {
                        JsonData mats = element["materials"];
                        tempMatNames = new string[mats.Count];
                        for (int j = 0; j < mats.Count; j++)
                        {
                            temp = mats[j].ToString();
                            tempMatNames[j] = temp;
                            if (!toPreloadAssetsList.Contains(temp))
                            {
                                toPreloadAssetsList.Add(temp);
                            }
                        }
                    }
                    // An atlas element without "name" is left out of info, though its materials
                    // have already been queued.
                    if (element.Keys.Contains("name"))
                    {
                        string atlasName = element["name"].ToString();
                        if (!toPreloadAssetsList.Contains(atlasName))
                        {
                            toPreloadAssetsList.Add(atlasName);
                        }
                        info.Add(atlasName, tempMatNames);
                    }
                }
            }

            if (item.Keys.Contains("json_file"))
            {
                string jsonName = item["json_file"].ToString();
                if (!toPreloadAssetsList.Contains(jsonName))
                {
                    toPreloadAssetsList.Add(jsonName);
                }
                info.JsonFileName = jsonName;
            }
            dicMonsterSpineInfos.Add(key, info);
        }
    }


    /// <summary>
    /// Expects a JSON array of prefab name strings; each is queued for loading and recorded once in
    /// maidNames.
    /// </summary>
    void parseAndAddMaidSpineNames(UnityEngine.Object obj)
    {
        TextAsset ta = obj as TextAsset;
        JsonData jb = JsonMapper.ToObject(ta.text);
        if (!jb.IsArray) { return; }
      
        for (int i = 0; i < jb.Count; i++)
        {
            string name = jb[i].ToString();
            if (!toPreloadAssetsList.Contains(name))
            {
                toPreloadAssetsList.Add(name);
            }
            if (!maidNames.Contains(name))
            {
                maidNames.Add(name);
            }
        }
    }

}
