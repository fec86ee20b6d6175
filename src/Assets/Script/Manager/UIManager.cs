/*
 * Keeps one registry of open NGUI screens keyed by EnumUIType. Opening pushes requests on a stack
 * that is drained at once. Each request is looked up first in prefabs preloaded from Resources,
 * then in the PoolManager, placed under the NGUI camera, given an optional extra component and its
 * open parameters, and recorded in dicAllOpenUI. Closing goes through BaseUI.Release when the
 * screen has a BaseUI, and a state-change callback removes the registry entry later. A separate
 * mutex list tracks screens opened as a group so they can be closed together, and opens and closes
 * broadcast Notifications.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class UIManager
{
    /// <summary>
    /// One queued open request; its parameters reach BaseUI.SetUIWhenOpening once the screen object
    /// exists.
    /// </summary>
    private class UIInfoData
    {
        public UIInfoData(EnumUIType uiType, string path, object[] uiObjParams)
        {
            UIType = uiType;
            Path = path;
            UIObjParams = uiObjParams;
        }

        public EnumUIType   UIType          { get; private set; }
        public string       Path            { get; private set; }
        public object[]     UIObjParams     { get; private set; }
    }

    /// <summary>
    /// Screens currently registered. A value can compare equal to null after Unity destroys the
    /// object elsewhere, which CloseUI and CloseAllUI check for. A screen closed through its BaseUI
    /// keeps its entry until CloseHandler sees the Closing state.
    /// </summary>
    public Dictionary<EnumUIType, GameObject> dicAllOpenUI;

    /// <summary>
    /// OpenUI fills this and AyncCallbackOpenUI empties it within the same call, so it holds
    /// nothing between calls.
    /// </summary>
    private Stack<UIInfoData> stackOpenUI;
    /// <summary>
    /// Types opened through OpenMutexUI, in opening order; each appears at most once because the
    /// private OpenMutexUI checks Contains before adding.
    /// </summary>
    private List<EnumUIType> listMutexUI;

    // 路径
    private List<string> uiPathArr = new List<string>() 
    {
        "ui_main",
        "ui_challage_start",
        "ui_challenge_failure",
        "ui_challenge_victory",
        "ui_boss_life_bar",
        "ui_reach_the_point",
        "ui_choose_element",
        "maid_skill_panel",
	"ui_main_auxskill",
	"ui_hero_skill",
	"ui_login_panel",
    "ui_signup_panel",
        "ui_caution_panel",
        "ui_tip_panel",
    "ui_reincarn_panel",
        "ui_equipment_inof",
        "ui_miracle_panel",
        "ui_miracle_book_panel",
        "ui_miracle_callnew_panel",
	"ui_auxskill_inof",
        "ui_miracle_call_panel",
        "ui_rank_panel",
        "ui_shop_panel",
	"ui_broadcast_panel",
        "ui_shop_info",
    "ui_chat_panel",
    "ui_activity_panel",
    "ui_settings_panel",
    "ui_nickname_panel",
    "ui_achieve_panel",
    "ui_role_equipment",
    "ui_offlineaward_panel",

    "ui_auxskill_info",
    "ui_playerinfo_panel",
    "ui_signupaward_panel",
    "ui_statistics_panel",
    "ui_hooktip_panel",
    "ui_hooking_panel",
    "ui_hookbuy_panel",
    "ui_hookreward_panel",
    "ui_reincarn_reward_panel",
    "ui_reincarn_advanced_tip",
    "ui_rankgame_panel",
    "ui_hookbuy_panel",
    "ui_hookreward_panel",
    "ui_reincarn_reward_panel",
    "ui_reincarn_advanced_tip",
    "ui_society_panel",
    "ui_declare_panel",
    "ui_joinsociety_panel",
    "ui_creatsociety_panel",
    "ui_check_award_panel",
    "ui_game_rank_panel",
    "ui_gard_transcript_panel",
	"ui_castle_panel",
	"ui_adjust_panel",
 
    
    "ui_fortune_altar_panel",
    "ui_guard_info_panel",
    "ui_guard_info_cast_panel",
    "ui_guard_panel",
    "ui_guard_reward_panel",
    "ui_altar_plunder_panel",
    "ui_altar_enemy_item",
    "ui_altar_plunder_result",
    "ui_altar_addenergy_panel",
    "ui_altar_cast_list",
    "ui_mail_panel",
    "ui_mail_info_panel",
    
    
    //引导导panel
    "panel_guide_main_ui_1",
    "panel_guide_main_ui_2",
    "panel_guide_main_ui_3",

    "panel_guide_skill",
    "panel_guide_skill_1",
    "panel_guide_skill_2",

    "panel_guide_equip",
    "panel_guide_equip_1",
    "panel_guide_equip_2",

    "panel_guide_boss_point",
    "panel_guide_maid",
    "panel_guide_maid_1",
    "panel_guide_signup",
    "panel_guide_miracle",
    "panel_guide_miracle_1",
    "panel_guide_miracle_2",
    "panel_guide_miracle_3",
    "panel_guide_miracle_4",
    "panel_guide_miracle_5",
    "panel_guide_miracle_6",
    "panel_guide_signup_1",
    "panel_guide_signup_2",
    "panel_guide_reincarn",
    "panel_guide_reincarn_1",
    "panel_guide_reincarn_2",
    "panel_guide_castle",
    "panel_guide_castle_1",
    "panel_guide_castle_2",
    "panel_guide_castle_3",
    "panel_guide_castle_4"
	
    };

    public List<string> uiPathList = new List <string>()
    {
	    "ui_spine_maid_ailisi.prefab",
	    "ui_spine_maid_baixuegongzhu.prefab",
	    "ui_spine_maid_bingxuenvwang.prefab",
	    "ui_spine_maid_xiaohongmao.prefab",
	    "ui_spine_maid_xinderuila.prefab",
        "ui_spine_maid_cungu.prefab"
    };

    /// <summary>
    /// Prefabs loaded by PreLoadAllUI, keyed by the asset's own name. AyncCallbackOpenUI looks
    /// entries up by the enum member name, so a cached prefab is used only when the two names
    /// match.
    /// </summary>
    private Dictionary<string, Object> dicPreLoadUIs;

    // 消息框
    private GameObject messageBoxObject;

    /// <summary>
    /// Callback run by OnClickOKButton for the message box currently shown.
    /// </summary>
    private OnTouchButtonHandler handlerOKButton;

    private OnTouchButtonHandler handlerCancelButtonFun;

    /// <summary>
    /// Callback waiting to take handlerOKButton's place when RemoveMessageBoxHandler runs; the
    /// cancel pair works the same way.
    /// </summary>
    private OnTouchButtonHandler handlerOKButtonNext;

    private OnTouchButtonHandler handlerCancelButtonFunNext;

    // 提示信息
    private GameObject messageTipsObject;

    private UIManager()
    {
        dicPreLoadUIs = new Dictionary<string, Object>();

        dicAllOpenUI = new Dictionary<EnumUIType, GameObject>();
        stackOpenUI = new Stack<UIInfoData>();
        listMutexUI = new List<EnumUIType>();
    }

    private static UIManager instance = null;

    /// <summary>
    /// Created on first access. After Release, the next access builds an empty manager, and screens
    /// registered in the old one stay where they are.
    /// </summary>
    static public UIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new UIManager();
            }
            return instance;
        }
    }

    static public void Release()
    {
        instance = null;
    }

    /// <summary>
    /// 预加载 UI
    /// </summary>
    /// <param name="uiTypes"></param>
    public void PreloadUIPrefabs(params EnumUIType[] uiTypes)
    {
        for (int i = 0; i < uiTypes.Length; i++)
        {
            string path = GetPrefabPathFromType(uiTypes[i]);
        }
    }

    #region 对互斥UI的控制

    /// <summary>
    /// 打开一组互斥的UI
    /// </summary>
    /// <param name="isCloseOthers"></param>
    /// <param name="uiTypes"></param>
    public void OpenMutexUI(bool isCloseOthers, Type type, EnumUIType[] uiTypes)
    {
        // Every type in uiTypes gets the same extra component type and no open parameters.
        if (isCloseOthers)
        {
            // Empties the current group first, which broadcasts ui_close_mutex_all when the group
            // was not empty.
            CloseMutexUI();
        }

        for (int i = 0; i < uiTypes.Length; i++)
        {
            OpenMutexUI(uiTypes[i], type, null);
        }
    }

    /// <summary>
    /// 打开主界面及其他互斥的UI，tType为主界面的类型
    /// </summary>
    /// <param name="isCloseOtheats"></param>
    /// <param name="uiType"></param>
    /// <param name="uiObjParams"></param>
    public void OpenMutexUI(bool isCloseOthers, EnumUIType uiType, Type type, params object[] uiObjParams)
    {
        if (isCloseOthers)
        {
            CloseMutexUI();
        }

        OpenMutexUI(uiType, type, uiObjParams);
    }

    /// <summary>
    /// 打开一个互斥的UI
    /// </summary>
    /// <param name="uiTypes"></param>
    /// <param name="isCloseOtheats"></param>
    private void OpenMutexUI(EnumUIType uiType, Type type, object[] uiObjParams)
    {      
        // A type already in the group is not reopened, but the ui_open_mutex notification below is
        // still sent with the whole current group.
        if (!listMutexUI.Contains(uiType))
        {
            OpenUI(false, new EnumUIType[]{ uiType }, type, uiObjParams);
            listMutexUI.Add(uiType);
        }

        Notification notification = new Notification("ui_open_mutex", this, listMutexUI);
        notification.Send(false);
    }

    public void CloseMutexUI()
    {
        // An empty group returns without any notification.
        if (listMutexUI.Count == 0)
        {
            return;
        }

        // CloseUI only touches dicAllOpenUI, so listMutexUI keeps its length during this loop and
        // is emptied after it.
        for (int i = 0; i < listMutexUI.Count; i++)
        {
            CloseUI(listMutexUI[i]);
        }
        listMutexUI.Clear();

        Notification notification = new Notification("ui_close_mutex_all", this, null);
        notification.Send(false);
    }



    // 关闭除指定UI以外的所有互斥UI
    public void CloseAdditionalMutexUI(params EnumUIType[] uiTypes)
    {
        if (listMutexUI.Count == 0)
        {
            return;
        }

        List<EnumUIType> uiTypesSub = new List<EnumUIType>();

        List<EnumUIType> excludedUITypes = new List<EnumUIType>(uiTypes);

        foreach (EnumUIType uiType in listMutexUI)
        {
            if (!excludedUITypes.Contains(uiType))
            {

                uiTypesSub.Add(uiType);
            }
        }

        // An empty array still reaches the loop and produces a ui_close_mutex notification with an
        // empty list.
        CloseMutexUI(uiTypesSub.ToArray());
    }

    /// <summary>
    /// Reached only with at least one argument or an explicit array. A call with no arguments binds
    /// to the parameterless CloseMutexUI, which closes the whole group.
    /// </summary>
    public void CloseMutexUI(params EnumUIType[] uiTypes)
    {
        if (listMutexUI.Count == 0)
        {
            return;
        }

        List<EnumUIType> removeList = new List<EnumUIType>();

        for (int i = 0; i < uiTypes.Length; i++)
        {
            EnumUIType uiType = uiTypes[i];

            if (listMutexUI.Contains(uiType))
            {
                CloseUI(uiType);
                listMutexUI.Remove(uiType);
            }

            // Every requested type is reported, including types that were not in the group.
            removeList.Add(uiType);
        }

        Notification notification = new Notification("ui_close_mutex", this, removeList);
        notification.Send(false);
        // ui_close_mutex_all follows only when this call left the group empty.
        if (listMutexUI.Count == 0)
        {
            Notification closeAllNotification = new Notification("ui_close_mutex_all", this, null);
            closeAllNotification.Send(false);
        }
    }
    #endregion


    #region UI的打开和关闭

    /// <summary>
    /// 打开UI界面（多个）
    /// </summary>
    /// <param name="uiTypes"></param>
    public void OpenUI(params EnumUIType[] uiTypes)
    {
        // Opens with no extra component and no parameters; types already open are left alone.
        OpenUI(false, uiTypes, null);
    }

    /// <summary>
    /// 打开指定的UI，并传递对象参数数组（类型，界面类型，UI参数）
    /// </summary>
    /// <param name="uiType"></param>
    /// <param name="uiObjParams"></param>
    public void OpenUI(EnumUIType uiType, Type type, params object[] uiObjParams)
    {
        OpenUI(false, new EnumUIType[] { uiType }, type, uiObjParams);
    }

    /// <summary>
    /// 打开UI，关闭其他所有UI（多个）
    /// </summary>
    /// <param name="uiTypes"></param>
    public void OpenUICloseOthers(EnumUIType[] uiTypes)
    {
        // CloseAllUI runs before anything is queued, so it also empties the mutex group.
        OpenUI(true, uiTypes, null);
    }

    /// <summary>
    /// 打开指定的UI，关闭其他所有UI，并传递参数
    /// </summary>
    /// <param name="uiType"></param>
    /// <param name="uiObjParams"></param>
    public void OpenUICloseOthers(EnumUIType uiType, Type type, params object[] uiObjParams)
    {
        OpenUI(true, new EnumUIType[] { uiType }, type, uiObjParams);
    }

    /// <summary>
    /// 打开UI（互斥和非互斥）
    /// </summary>
    /// <param name="isCloseAll"></param>
    /// <param name="uiTypes"></param>
    /// <param name="uiObjParams"></param>
    private void OpenUI(bool isCloseAll, EnumUIType[] uiTypes, Type type, params object[] uiObjParams)
    {
        if (isCloseAll == true)
        {
            CloseAllUI();
        }

        for (int i = 0; i < uiTypes.Length; i++)
        {
            EnumUIType uiType = uiTypes[i];
            // Types already open are skipped, so reopening neither replaces the object nor passes
            // it the new parameters. A type listed twice in uiTypes is queued twice, and the
            // second dicAllOpenUI.Add throws, so callers must pass distinct types.
            if (!dicAllOpenUI.ContainsKey(uiType))
            {
                // The enum member name is the lookup key in both the preload cache and the pool.
                string path = uiType.ToString();

                // All types queued by one call share the same parameter array.
                stackOpenUI.Push(new UIInfoData(uiType, path, uiObjParams));
            }
        }

        // 异步回调打开UI
        AyncCallbackOpenUI(type);
    }

    /// <summary>
    /// Runs synchronously and pops until the stack is empty, so the last type in uiTypes is built
    /// first: for [A, B], B is opened and registered before A. A request whose prefab is found
    /// nowhere is dropped without registering anything.
    /// </summary>
    private void AyncCallbackOpenUI(Type type)
    {
        UIInfoData uiInfoData = null;
        Object obj = null;
        GameObject uiObject = null;


        if (stackOpenUI != null && stackOpenUI.Count > 0)
        {
            do
            {
                bool isMaid = false;
                uiInfoData = stackOpenUI.Pop();

                // The Resources cache filled by PreLoadAllUI takes precedence over the pool.
                obj = getUIObjFromLocalResource(uiInfoData.Path);

                if (obj == null)
                {
                    // 区分加载女仆和常规UI
                    if (uiInfoData.UIType >= EnumUIType.female_start && uiInfoData.UIType <= EnumUIType.female_end)
                    { 
                        obj = getMaidObjFromAssetBundle(uiInfoData.Path);
                        isMaid = true;
                    }
                    else
                    {
                        obj = getUIObjFromAssetBundle(uiInfoData.Path);
                    }
                    
                }

                if (obj != null)
                {
                    if (isMaid)
                    {
                        
                        // The maid object is used as the pool returned it and only reparented,
                        // while other prefabs are cloned by NGUITools.AddChild.
                        uiObject = obj as GameObject;
                        uiObject.transform.parent = Game.Instance.NguiCamera.gameObject.transform;
                        uiObject.transform.localPosition = Vector3.zero;
                        uiObject.transform.localRotation = Quaternion.identity;
                        uiObject.transform.localScale = Vector3.one;
                        // The Spine child must carry the root's name; FindChild returns null
                        // otherwise and the following lines throw.
                        Transform childTransform = uiObject.transform.FindChild(uiObject.name);
                        Spine.Unity.SkeletonAnimation skeletonAni = childTransform.GetComponent<Spine.Unity.SkeletonAnimation>();
                        // The Spine data scale is forced to 1, and the child is scaled by 100 in x
                        // and y instead.
                        skeletonAni.skeletonDataAsset.scale = 1.0f;

                        childTransform.localScale = new Vector3(100.0f,100.0f,1.0f);
                        childTransform.gameObject.AddComponent<Maid>();
                        childTransform.gameObject.AddComponent <MaidAIController>();
                        

                    }
                    else
                    {
                        uiObject = NGUITools.AddChild(Game.Instance.NguiCamera.gameObject, obj as GameObject);
                    }
                    // 获取sprite的实例列表
                    UISprite[] sprites = uiObject.GetComponentsInChildren<UISprite>();
                    

                    Utilities.ResetShader(uiObject);

                    // The extra component is added before the BaseUI lookup. If the prefab has no
                    // BaseUI of its own and type derives from BaseUI, this new component receives
                    // the open parameters.
                    if (type != null)
                    {
                        uiObject.AddComponent(type);
                    }
                    BaseUI bui = uiObject.GetComponent<BaseUI>();
                    if (bui != null)
                    {
                        bui.SetUIWhenOpening(uiInfoData.UIObjParams);
                    }

                    // Add throws on a type already registered; OpenUI's ContainsKey check guards
                    // against types opened in earlier calls.
                    dicAllOpenUI.Add(uiInfoData.UIType, uiObject);
                }
            } while (stackOpenUI.Count > 0);
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="uiType"></param>
    public void CloseUI(EnumUIType uiType)
    {
        GameObject uiObject = null;
        if (!dicAllOpenUI.TryGetValue(uiType, out uiObject))
        {
            return;
        }

        // Unity reports destroyed objects as null, so a stale entry is simply removed.
        if (uiObject == null)
        {
            dicAllOpenUI.Remove(uiType);
        }
        else
        {
            BaseUI bui = uiObject.GetComponent<BaseUI>();
            if (bui != null)
            {
                // With a BaseUI, the entry stays until the screen reports Closing to CloseHandler,
                // which removes it.
                bui.StateChanged += new StateChangedHandler(CloseHandler);
                bui.Release();
            }
            else
            {
                // Without a BaseUI, the object is destroyed within this call and unregistered at
                // once.
                Object.DestroyImmediate(uiObject);
                dicAllOpenUI.Remove(uiType);
            }
        }
	
        // ui_close is sent even while removal is still pending on a BaseUI. ui_close_all is sent
        // only if the registry is already empty at this point.
        List<EnumUIType> uiTypes = new List<EnumUIType>();
        uiTypes.Add(uiType);
        Notification notification = new Notification("ui_close", this, uiTypes);
        notification.Send(false);
        
        if (dicAllOpenUI.Count == 0)
        {
            Notification closeAllNotification = new Notification("ui_close_all", this, null);
            closeAllNotification.Send(false);
        }
    }

    public void CloseAllUI()
    {
        // Keys are copied first because the loop removes entries, and removing during enumeration
        // of the live key collection would throw.
        List<EnumUIType> uiTypes = new List<EnumUIType>(dicAllOpenUI.Keys);
        foreach (EnumUIType uiType in uiTypes)
        {
            GameObject uiObject = dicAllOpenUI[uiType];
            if (uiObject == null)
            {
                // Null entries are skipped here and dropped by the Clear below.
                continue;
            }

            BaseUI bui = uiObject.GetComponent<BaseUI>();
            if (bui != null)
            {
                bui.StateChanged += new StateChangedHandler(CloseHandler);
                bui.Release();
            }
            else
            {
                Object.Destroy(uiObject);
                dicAllOpenUI.Remove(uiType);
            }
        }

        // Clear drops every entry, including screens whose BaseUI has not yet reported Closing;
        // CloseHandler's later Remove for those finds nothing.
        dicAllOpenUI.Clear();
        // The group is emptied without a ui_close_mutex notification. Only ui_close_all is sent,
        // and it is sent even when nothing was open.
        listMutexUI.Clear();

        Notification notification = new Notification("ui_close_all", this, null);
        notification.Send(false);
    }

    /// <summary>
    /// Ignores every state but Closing, so the subscription stays until Closing arrives.
    /// Unsubscribing with a new delegate instance works because delegates compare equal by target
    /// and method.
    /// </summary>
    private void CloseHandler(object sender, EnumObjectState newState, EnumObjectState oldState)
    {
        if (newState == EnumObjectState.Closing)
        {
            BaseUI bui = sender as BaseUI;
            dicAllOpenUI.Remove(bui.GetUIType());
            bui.StateChanged -= new StateChangedHandler(CloseHandler);
        }
    }

    /// <summary>
    /// 获取界面
    /// </summary>
    /// <param name="uiType"></param>
    /// <returns></returns>
    public GameObject GetUIObject(EnumUIType uiType)
    {
        GameObject uiObject = null;
        // Returns null for types not registered. A destroyed entry still in the dictionary comes
        // back as Unity's null-equal object.
        if (dicAllOpenUI.TryGetValue(uiType, out uiObject))
        {
            return uiObject;
        }

        return null;
    }

    /// <summary>
    /// Null when the type is not open or its object has no T component.
    /// </summary>
    public T GetUI<T>(EnumUIType uiType) where T : BaseUI
    {
        GameObject uiObject = GetUIObject(uiType);
        if (uiObject != null)
        {
            return uiObject.GetComponent<T>();
        }
        return null;
    }

    #endregion

    #region 加载UI预设

    /// <summary>
    /// 从本地加载UI预设
    /// </summary>
    public void PreLoadAllUI()
    {
        // Loads each name in uiPathArr from Resources under ui_prefab/. Missing assets are
        // skipped, and a name listed twice keeps its first load because the cache is keyed by
        // asset name.
        string uiPath = "ui_prefab/";
        string path = string.Empty;
        Object obj = null;
        for (int i = 0; i < uiPathArr.Count; i++)
        {
            path = uiPath + uiPathArr[i];
            obj = UnityEngine.Resources.Load(path);
            if (obj == null)
            {
                continue;
            }

            if (!dicPreLoadUIs.ContainsKey(obj.name))
            {
                dicPreLoadUIs.Add(obj.name, obj);
            }

        }
    }

    private Object getUIObjFromLocalResource(string name)
    {
        if (dicPreLoadUIs.ContainsKey(name))
        {
            return dicPreLoadUIs[name];
        }

        return null;
    }

    #endregion

    #region 从bundle中加载UI预设

    //从Bundle文件中加载UI预设
    // 名称作为带后缀的
    private Object getUIObjFromAssetBundle(string name)
    {
         // Pool lookups for regular screens need the .prefab suffix, while maid lookups pass the
         // bare name.
         string path = name + ".prefab";
         return Singleton<PoolManager>.Instance.GetObj(path);
    }

    private Object getMaidObjFromAssetBundle(string name)
    {
        return Singleton<PoolManager>.Instance.GetMaidObj(name);
    }

    #endregion

    /// <summary>
    /// Maps a type to its Resources path under ui_prefab/, and types without a case give an empty
    /// string. none maps to ConnectUI, and ui_auxskill_info maps to the ui_auxskill_inof asset.
    /// </summary>
    private string GetPrefabPathFromType(EnumUIType uiType)
    {
        string path = string.Empty;
        switch (uiType)
        {
            case EnumUIType.none:
                path = "ui_prefab/ConnectUI";
                break;
            case EnumUIType.ui_main:
                path = "ui_prefab/ui_main";
                break;
            case EnumUIType.ui_challage_start:
                path = "ui_prefab/ui_challage_start";
                break;
            case EnumUIType.ui_challenge_failure:
                path = "ui_prefab/ui_challenge_failure";
                break;
            case EnumUIType.ui_challenge_victory:
                path = "ui_prefab/ui_challenge_victory";
                break;
            case EnumUIType.ui_boss_life_bar:
                path = "ui_prefab/ui_boss_life_bar";
                break;
            case EnumUIType.ui_reach_the_point:
                path = "ui_prefab/ui_reach_the_point";
                break;
            case EnumUIType.ui_choose_element:
                path = "ui_prefab/ui_choose_element";
                break;
            case EnumUIType.ui_spine_maid_baixuegongzhu:
                path = "ui_prefab/ui_spine_maid_baixuegongzhu";
                break;
            case EnumUIType.ui_role_equipment:
                path = "ui_prefab/ui_role_equipment";
                break;
            case EnumUIType.maid_skill_panel:
                path = "ui_prefab/maid_skill_panel";
                break;
            case EnumUIType.ui_spine_maid_xinderuila:
                path = "ui_prefab/ui_spine_maid_xinderuila";
                break;
            case EnumUIType.ui_spine_maid_xiaohongmao:
                path = "ui_prefab/ui_spine_maid_xiaohongmao";
                break;
            case EnumUIType.ui_spine_maid_ailisi:
                path = "ui_prefab/ui_spine_maid_ailisi";
                break;
            case EnumUIType.ui_spine_maid_bingxuenvwang:
                path = "ui_prefab/ui_spine_maid_bingxuenvwang";
                break;
            case EnumUIType.ui_main_auxskill:
                path = "ui_prefab/ui_main_auxskill";
                break;
            case EnumUIType.auxiliary_skill_panel:
                path = "ui_prefab/auxiliary_skill_panel";
                break;
            case EnumUIType.ui_hero_skill:
                path = "ui_prefab/ui_hero_skill";
                break;
            case EnumUIType.ui_login_panel:
                path = "ui_prefab/ui_login_panel";
                break;
            case EnumUIType.ui_equipment_inof:
                path = "ui_prefab/ui_equipment_inof";
                break;
            case EnumUIType.ui_miracle_panel:
                path = "ui_prefab/ui_miracle_panel";
                break;
            case EnumUIType.ui_miracle_book_panel:
                path = "ui_prefab/ui_miracle_book_panel";
                break;
            case EnumUIType.ui_miracle_callnew_panel:
                path = "ui_prefab/ui_miracle_callnew_panel";
                break;
            case EnumUIType.ui_auxskill_info:
                path = "ui_prefab/ui_auxskill_inof";
                break;
            case EnumUIType.ui_miracle_call_panel:
                path = "ui_prefab/ui_miracle_call_panel";
                break;
            case EnumUIType.ui_rank_panel:
                path = "ui_prefab/ui_rank_panel";
                break;
            case EnumUIType.ui_shop_panel:
                path = "ui_prefab/ui_shop_panel";
                break;
	    case EnumUIType.ui_broadcast_panel:
		path = "ui_prefab/ui_broadcast_panel";
		break;
            case EnumUIType.ui_caution_panel:
                path = "ui_prefab/ui_caution_panel";
                break;
            case EnumUIType.ui_shop_info:
                path = "ui_prefab/ui_shop_info";
                break;
            case EnumUIType.ui_chat_panel:
                path = "ui_prefab/ui_chat_panel";
                break;
            case EnumUIType.ui_activity_panel:
                path = "ui_prefab/ui_activity_panel";
                break;
            case EnumUIType.ui_settings_panel:
                path = "ui_prefab/ui_settings_panel";
                break;
            case EnumUIType.ui_nickname_panel:
                path = "ui_prefab/ui_nickname_panel";
                break;
            case EnumUIType.ui_achieve_panel:
                path = "ui_prefab/ui_achieve_panel";
                break;
            case EnumUIType.ui_offlineaward_panel:
                path = "ui_prefab/ui_offlineaward_panel";
                break;
            case EnumUIType.ui_signup_panel:
                path = "ui_prefab/ui_signup_panel";
                break;
            case EnumUIType.ui_notice_panel:
                path = "ui_prefab/ui_notice_panel";
                break;
            case EnumUIType.ui_playerinfo_panel:
                path = "ui_prefab/ui_playerinfo_panel";
                break;
	   case EnumUIType.ui_society_panel:
		path = "ui_prefab/ui_society_panel";
		break;
            case EnumUIType.ui_guard_info_cast_panel:
                path = "ui_prefab/ui_guard_info_cast_panel";
                break;
            default:
                path = string.Empty;
                break;
        }

        return path;
    }

    #region 执行动画

    /// <summary>
    /// Does nothing unless the type is open and has a TweenPosition. With isSwap, a screen already
    /// at endPos is tweened back with PlayReverse, and a screen elsewhere is left alone when isHide
    /// is set. In every other case it is activated if inactive and tweened from startPos to endPos.
    /// </summary>
    public void SetUITweenPos(EnumUIType uiType, Vector3 startPos, Vector3 endPos, bool isSwap, bool isHide)
    {
        GameObject uiObject = null;
        if (dicAllOpenUI.TryGetValue(uiType, out uiObject))
        {
            TweenPosition tweenPos = uiObject.GetComponent<TweenPosition>();
            if (tweenPos != null)
            {
                if (isSwap)
                {
                    Vector3 pos = uiObject.transform.localPosition;
                    // Vector3 equality in Unity tolerates tiny differences, so a tween that
                    // settled at endPos counts as being there.
                    if (endPos == pos)
                    {
                        tweenPos.PlayReverse();
                        return;
                    }
                    else if(isHide)
                    {
                        return;
                    }
                }

                if (!uiObject.activeInHierarchy)
                {
                    uiObject.SetActive(true);
                }
                tweenPos.from = startPos;
                tweenPos.to = endPos;
                tweenPos.PlayForward();
            }
        }
    }

    /// <summary>
    /// Behaves like the other overload with isHide false, except that it never activates an
    /// inactive object before playing forward.
    /// </summary>
    public void SetUITweenPos(EnumUIType uiType, Vector3 startPos, Vector3 endPos, bool isTween = false)
    {
        GameObject uiObject = null;
        if (dicAllOpenUI.TryGetValue(uiType, out uiObject))
        {
            TweenPosition tweenPos = uiObject.GetComponent<TweenPosition>();
            if (tweenPos != null)
            {
                if (isTween)
                {
                    Vector3 pos = uiObject.transform.localPosition;
                    if (endPos == pos)
                    {
                        tweenPos.PlayReverse();
                        return;
                    }
                }

                tweenPos.from = startPos;
                tweenPos.to = endPos;
                tweenPos.PlayForward();
            }
        }
    }

    #endregion

    /// <summary>
    /// 设置按钮消息回调
    /// </summary>
    /// <param name="sign"></param>
    /// <param name="button"></param>
    public static void SetButtonEventHandlerSign(string sign, GameObject button)
    {
        // Buttons without a ButtonScript are left unchanged.
        ButtonScript bs = button.GetComponent<ButtonScript>();
        if (bs != null)
        {
            bs.SetButtonSign(sign);
        }
    }

    #region Message Box和Tips的回调处理

    /// <summary>
    /// 提示的OK按钮
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void OnClickOKButton(ButtonScript obj, object args, object param1, object param2)
    {
        // The box is destroyed and the pending next callbacks are dropped before the OK callback
        // runs. The current callbacks are reset only after it returns.
        CloseMessageBox();

        RemoveMessageBoxHandlerNext();

        if (handlerOKButton != null)
        {
            handlerOKButton(obj, args, param1, param2);
        }

        RemoveMessageBoxHandler();
    }

    /// <summary>
    /// 提示的Cancel按钮
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="param1"></param>
    /// <param name="param2"></param>
    private void OnClickCancelButton(ButtonScript obj, object args, object param1, object param2)
    {
        // Same order as the OK path, using the cancel callback.
        CloseMessageBox();

        RemoveMessageBoxHandlerNext();

        if (handlerCancelButtonFun != null)
        {
            handlerCancelButtonFun(obj, args, param1, param2);
        }

        RemoveMessageBoxHandler();
    }

    /// <summary>
    /// 关闭消息框
    /// </summary>
    private void CloseMessageBox()
    {
        if (messageBoxObject == null)
        {
            return;
        }
        Object.Destroy(messageBoxObject);
        messageBoxObject = null;

        // The notification carries the current mutex group.
        Notification notification = new Notification("ui_close_messagebox", this, listMutexUI);
        notification.Send(false);
    }

    /// <summary>
    /// 移除消息框回调
    /// </summary>
    private void RemoveMessageBoxHandler()
    {
        // Moves a waiting next callback into the current slot, or else clears the slot;
        // subtracting a delegate from itself already yields null. From the click handlers, the
        // next fields were cleared just before, so both slots end up null.
        if (handlerOKButton != null)
        {
            if (handlerOKButtonNext != null)
            {
                handlerOKButton = handlerOKButtonNext;
            }
            else
            {
                handlerOKButton -= handlerOKButton;
                handlerOKButton = null;
            }
        }
        if (handlerCancelButtonFun != null)
        {
            if (handlerCancelButtonFunNext != null)
            {
                handlerCancelButtonFun = handlerCancelButtonFunNext;
            }
            else
            {
                handlerCancelButtonFun -= handlerCancelButtonFun;
                handlerCancelButtonFun = null;
            }
        }
    }

    /// <summary>
    /// 移除下一个消息框的回调
    /// </summary>
    private void RemoveMessageBoxHandlerNext()
    {
        if (handlerOKButtonNext != null)
        {
            handlerOKButtonNext -= handlerOKButtonNext;
            handlerOKButtonNext = null;
        }
        if (handlerCancelButtonFunNext != null)
        {
            handlerCancelButtonFunNext -= handlerCancelButtonFunNext;
            handlerCancelButtonFunNext = null;
        }
    }

    #endregion

    //当前时间
    public float openUITimeCount = 0.0f;
    //最后一次执行点击时间
    private float lastopenUITimeCount = 0.0f;

    /// <summary>
    /// 检查是否可以点击
    /// </summary>
    /// <returns>true:可以点击 / false:不可点击</returns>
    public bool CheckButtonOnClieck()
    {
        // Throttles to one success per 0.3 time units of openUITimeCount, which callers advance.
        // Example: last 1.0 and now 1.2 gives false with last unchanged; now 1.35 gives true and
        // stores 1.35. Both start at 0, so calls return false until the count reaches 0.3.
        if (openUITimeCount - lastopenUITimeCount >= 0.3f)
        {
            lastopenUITimeCount = openUITimeCount;
            return true;
        }
        return false;
    }

    #region 其他

    /// <summary>
    /// Ngui层级排序
    /// </summary>
    /// <param name="target"></param>
    public void Set2Top(GameObject go)
    {
        // Shifts the target's panels above every other active panel. Example: other panels reach
        // depth 5 and the target has depths 2 and 3, so the shift is 5 - 0 + 1 = 6, giving 8 and
        // 9.
        UIPanel[] uiPanelTarget = go.GetComponentsInChildren<UIPanel>();
        List<UIPanel> uiPanelTargetList = new List<UIPanel>(uiPanelTarget);
        // FindObjectsOfType returns only active objects, so inactive panels do not raise the
        // maximum.
        UIPanel[] uiPanelAll = Object.FindObjectsOfType<UIPanel>();
        int maxOtherDepth = 0;
        for (int i = 0; i < uiPanelAll.Length; i++)
        {
            if (!uiPanelTargetList.Contains(uiPanelAll[i]))
            {
                if (uiPanelAll[i].depth > maxOtherDepth)
                {
                    maxOtherDepth = uiPanelAll[i].depth;
                }
            }
        }
        // Starts at 0, so only negative depths lower it; with a target depth of -2 and other
        // panels at 5, the shift becomes 8.
        int minTargetDepth = 0;
        for (int i = 0; i < uiPanelTarget.Length; i++)
        {
            if (minTargetDepth > uiPanelTarget[i].depth)
            {
                minTargetDepth = uiPanelTarget[i].depth;
            }
        }
        for (int i = 0; i < uiPanelTarget.Length; i++)
        {
            uiPanelTarget[i].depth += maxOtherDepth - minTargetDepth + 1;
        }
    }

    private Transform GetUIRootTranform(Transform target)
    {
        return null;
    }

    /// <summary>
    /// 获取Logo
    /// </summary>
    /// <param name="icon"></param>
    /// <returns></returns>
    public Texture GetIcon(string icon)
    {
        return null;
    }

    /// <summary>
    /// 设置固定UI不受UI特效影响
    /// </summary>
    /// <param name="go"></param>
    /// <param name="Delegate"></param>
    public void SetUIToMessageBlock(GameObject go, UIEventListener.VoidDelegate Delegate = null)
    {

    }

    /// <summary>
    /// 设置固定UI的遮罩
    /// </summary>
    /// <param name="go"></param>
    public void SetUIMaskBg(GameObject go)
    {

    }
    #endregion

    /// <summary>
    /// Closes a fixed set of screens one by one. Types that are not open return early from CloseUI
    /// without notifications, and listMutexUI is left untouched.
    /// </summary>
    public void CloseGuideMutexUI()
    {
        CloseUI(EnumUIType.ui_role_equipment);
        CloseUI(EnumUIType.ui_equipment_inof);
        CloseUI(EnumUIType.maid_skill_panel);
        CloseUI(EnumUIType.ui_hero_skill);
        CloseUI(EnumUIType.ui_miracle_panel);
        CloseUI(EnumUIType.ui_miracle_book_panel);
        CloseUI(EnumUIType.ui_miracle_callnew_panel);
        CloseUI(EnumUIType.ui_auxskill_info);
        CloseUI(EnumUIType.ui_miracle_call_panel);
        CloseUI(EnumUIType.ui_rank_panel);
        CloseUI(EnumUIType.ui_shop_panel);
        CloseUI(EnumUIType.ui_caution_panel);
        CloseUI(EnumUIType.ui_shop_info);
        CloseUI(EnumUIType.ui_settings_panel);
        CloseUI(EnumUIType.ui_achieve_panel);
        CloseUI(EnumUIType.ui_offlineaward_panel);
        CloseUI(EnumUIType.ui_signup_panel);
        CloseUI(EnumUIType.ui_tip_panel);
        CloseUI(EnumUIType.ui_reincarn_panel);
        CloseUI(EnumUIType.ui_playerinfo_panel);
        CloseUI(EnumUIType.ui_signupaward_panel);
        CloseUI(EnumUIType.ui_statistics_panel);
        CloseUI(EnumUIType.ui_rankgame_panel);
        CloseUI(EnumUIType.ui_reincarn_reward_panel);
        CloseUI(EnumUIType.ui_reincarn_advanced_tip);
        CloseUI(EnumUIType.ui_society_panel);
        CloseUI(EnumUIType.ui_declare_panel);
        CloseUI(EnumUIType.ui_joinsociety_panel);
        CloseUI(EnumUIType.ui_creatsociety_panel);
        CloseUI(EnumUIType.ui_check_award_panel);
        CloseUI(EnumUIType.ui_game_rank_panel);
        CloseUI(EnumUIType.ui_castle_panel);
        CloseUI(EnumUIType.ui_adjust_panel);
       
        CloseUI( EnumUIType.ui_fortune_altar_panel);
        CloseUI( EnumUIType.ui_guard_info_panel );
        CloseUI( EnumUIType.ui_gard_transcript_panel);
        CloseUI( EnumUIType.ui_altar_plunder_panel);
        CloseUI( EnumUIType.ui_guard_panel);
        CloseUI( EnumUIType.ui_guard_reward_panel);
        CloseUI( EnumUIType.ui_altar_plunder_result);
        CloseUI( EnumUIType.ui_altar_addenergy_panel);
        CloseUI( EnumUIType.ui_altar_cast_list);
    }  
}
