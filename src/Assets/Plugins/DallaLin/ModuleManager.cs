/*
 * Keeps one lazily created registry of BaseObject modules keyed by a string, by default the
 * module's full type name. Registering a module that also implements IUpdate adds it to Game's
 * update list. Unregistering calls Release, removes the module from that list and drops the entry.
 * A separate list holds modules still loading asynchronously, and AsynLoadDoneAction runs once a
 * done-report leaves that list empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModuleManager
{
	private Dictionary<string,BaseObject> dicModulesData;
    /// <summary>
    /// 需要异步加载的Module
    /// 专门存储需要异步加载的Module
    /// </summary>
    List<BaseObject> listNeedAsynLoadModules;
    /// <summary>
    /// 异步所有加载完毕Action
    /// </summary>
    public System.Action AsynLoadDoneAction;

	private static ModuleManager instance;
	public static ModuleManager Instance
	{
		get{
			if(instance == null)
			{
				instance = new ModuleManager();
			}
			return instance;
		}
	}

	public ModuleManager()
	{
		dicModulesData = new Dictionary<string, BaseObject>();
        listNeedAsynLoadModules = new List<BaseObject>();
	}

    /// <summary>
    /// 添加异步Module至队列
    /// </summary>
    /// <param name="obj"></param>
    public void AddAsynLoadObject(BaseObject obj)
    {
        // The Contains check keeps each module in the list only once, so one done-report per
        // module empties it.
        if (!listNeedAsynLoadModules.Contains(obj))
        {
            listNeedAsynLoadModules.Add(obj);
        }
    }

    public void AsynLoadObjectDone(BaseObject obj)
    {
        if (listNeedAsynLoadModules.Contains(obj))
        {
            listNeedAsynLoadModules.Remove(obj);
        }
        // This check runs on every call, so a report for a module that was never added still fires
        // the action while the list is empty.
        if (listNeedAsynLoadModules.Count == 0 && AsynLoadDoneAction != null)
        {
            AsynLoadDoneAction();
        }
    }


    public T GetModule<T>() where T : BaseObject
    {
        System.Type typeKey = typeof(T);
        // The key is typeof(T).ToString(), so T must be the exact type used at registration. The
        // as-cast gives null if the stored object is not a T.
        if (dicModulesData.ContainsKey(typeKey.ToString()))
        {
            return dicModulesData[typeKey.ToString()] as T;
        }
        else
        {
            return null;
        }
    }

    public BaseObject GetModule(string key)
    {
        if (dicModulesData.ContainsKey(key))
        {
            return dicModulesData[key];
        }
        return null;
    }

    public void RegisterModule(BaseObject obj)
    {
        System.Type typeKey = obj.GetType();
        string keyName = typeKey.ToString();
        RegisterModule(keyName, obj);
    }

    public void RegisterModule(string key,BaseObject obj)
	{
		// The first object under a key stays; a later object with the same key is not stored.
		if(!dicModulesData.ContainsKey(key))
		{
			dicModulesData.Add(key,obj);
		}

		if(obj is IUpdate)
		{
			Game.Instance .RegisterUpdateObject(obj as IUpdate);
		}
	}

    /// <summary>
    /// 根据key取消Module的注册
    /// </summary>
    /// <param name="key"></param>
	public void UnRegisterModule(string key)
	{
		if(dicModulesData.ContainsKey(key))
		{
			BaseObject obj = dicModulesData[key];
			obj.Release();
			if(obj is IUpdate)
			{
				Game.Instance.UnRegisterUpdateObject(obj as IUpdate); 
			}
			dicModulesData.Remove(key);
			obj = null;
		}
	}

    /// <summary>
    /// 根据Module的类型取消Module的注册
    /// </summary>
    /// <param name="obj"></param>
    public void UnRegisterModule(BaseObject obj)
    {
        System.Type typeKey = obj.GetType();
        string keyName = typeKey.ToString();
        UnRegisterModule(keyName);
    }

    public void UnRegisterAllModule()
    {
        // Keys are copied first because UnRegisterModule removes entries, and changing a
        // dictionary while enumerating its Keys throws.
        List<string> moduleKeys = new List<string>(dicModulesData.Keys);
        for (int i = 0;i< moduleKeys.Count;i++)
        {
            UnRegisterModule(moduleKeys[i]);
        }
        dicModulesData.Clear();

    }
}
