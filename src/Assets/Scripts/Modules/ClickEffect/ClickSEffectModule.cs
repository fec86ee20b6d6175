/*
 * Spawns and times tap, critical-hit and skill effect prefabs over monsters, and issues the
 * matching damage calls. On load, the tx_list JSON resource is parsed into TxData and CritTxData
 * lists. Their prefabs, durations and animation names are cached in dictionaries keyed by effect
 * name, and a screen-space canvas is created to parent the effects. Tap and critical effects pick
 * a random live monster under the MonsterFather object and convert its anchor point to screen
 * space, where a zero vector means no target; they then choose a prefab by the current maid id and
 * destroy the instance after its duration through coroutines on Game.Instance. The Merlin path
 * attaches a MerlinController to the hero, which periodically calls StartMerlinAttack; that
 * launches a TxMove projectile whose arrival calls InitializeExplosion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

/// <summary>
/// 点击 特效 模块
/// </summary>
public class ClickSEffectModule : BaseObject
{
    #region 构造函数
    /// <summary>
    /// The constructor only sets AutoRegisterToModuleManager, a flag inherited from BaseObject; the
    /// other classes in this file reach this module through
    /// ModuleManager.Instance.GetModule&lt;ClickSEffectModule&gt;().
    /// </summary>
    public ClickSEffectModule()
    {
        AutoRegisterToModuleManager = true;
    }

    #endregion

    #region 字段
    private const string txGroupName = "tx_group.prefab";

    /// <summary>
    /// Parent object tagged MonsterFather, whose direct children are treated as monsters. It is
    /// looked up lazily only by InitializeTX and SetMerlinInfo, so CaculateTxPos sees no target if
    /// neither of those has run yet.
    /// </summary>
    private GameObject MonsterGroup = null;

    /// <summary>
    /// Screen-space canvas that parents tap, critical and crystal effects; created once in
    /// InitializeTxGroup.
    /// </summary>
    private GameObject txgroup = null;

    /// <summary>
    /// Object tagged PlayerRole, found in SetMerlinInfo; StartMerlinAttack and InitializeExplosion
    /// parent their effects to it, so a Merlin set-up must come before them.
    /// </summary>
    private GameObject hero = null;

    /// <summary>
    /// Most recent Merlin instance; StopMerlinTx destroys only this one.
    /// </summary>
    private GameObject merlin = null;

    /// <summary>
    /// Monsters queued by CaculateTxPos when isAddList is true; StartMerlinAttack reads and removes
    /// the first entry, so the list works first-in, first-out.
    /// </summary>
    private List<GameObject> monster = new List<GameObject>();

    private List<TxData> txDataList = new List<TxData>();

    private List<CritTxData> critTxDataList = new List<CritTxData>();

    /// <summary>
    /// The three tx dictionaries, and likewise the three critTx dictionaries, are filled together
    /// under the same Name key, so a name present in one of a set is present in the others.
    /// </summary>
    private Dictionary<string, GameObject> txObjDic = new Dictionary<string, GameObject>();

    private Dictionary<string, float> txTimeDic = new Dictionary<string, float>();

    private Dictionary<string, string> txAnimationDic = new Dictionary<string, string>();

    private Dictionary<string, GameObject> critTxObjDic = new Dictionary<string, GameObject>();

    private Dictionary<string, float> critTxTimeDic = new Dictionary<string, float>();

    private Dictionary<string, string> critTxAnimationDic = new Dictionary<string, string>();

    #endregion

    #region 方法

    /// <summary>
    /// Fills the configuration lists and prefab caches, then builds the canvas that every spawn
    /// method parents its effects to.
    /// </summary>
    protected override void OnLoad()
    {
        LoadTxDataList();
        InitializeTxGroup();
    }

    /// <summary>
    /// 初始化 点击特效 粒子
    /// </summary>
    private void InitializeTxGroup()
    {
        // The guard keeps repeated loads from creating a second canvas.
        if (txgroup == null)
        {
            // The canvas is a child of the NGUI camera object and renders through that camera in
            // ScreenSpaceCamera mode, so effect positions are given in that camera's world space.
            txgroup = NGUITools.AddChild(Game.Instance.NguiCamera.gameObject);
            txgroup.AddComponent<Canvas>();
            txgroup.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            txgroup.GetComponent<Canvas>().worldCamera = Game.Instance.NguiCamera;
            txgroup.AddComponent<CanvasScaler>();
            // ScaleWithScreenSize against a 1080 by 1920 reference keeps effect sizes proportional
            // to a portrait screen of that resolution.
            txgroup.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            txgroup.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080.0f, 1920.0f);
            txgroup.name = "tx_group";
            txgroup.transform.localPosition = new Vector3(0, 0, 0);
            txgroup.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    /// <summary> 加载 点击特效 配置数据
    /// 
    /// </summary>
    private void LoadTxDataList()
    {
        // Expects a TextAsset at Resources/data/tx_list with optional TX and CritTx arrays. A
        // missing array key skips that list, and a missing field leaves the property at its
        // default: 0, null, or a time of 0.
        TextAsset asset = Resources.Load("data/tx_list") as TextAsset;
        string str = asset.text;
        JsonData jdData = JsonMapper.ToObject(str);
        if(jdData.Keys.Contains("TX"))
        {
            JsonData jdTxList = jdData["TX"];
            for(int i=0;i< jdTxList.Count; i ++)
            {
                TxData newTxData = new TxData();
                JsonData jdTx = jdTxList[i];
                if(jdTx.Keys.Contains("MaidId"))
                {
                    newTxData.MaidId = int.Parse(jdTx["MaidId"].ToString());
                }
                if (jdTx.Keys.Contains("Path"))
                {
                    newTxData.Path = jdTx["Path"].ToString();
                }
                if (jdTx.Keys.Contains("Name"))
                {
                    newTxData.Name = jdTx["Name"].ToString();
                }
                if (jdTx.Keys.Contains("Time"))
                {
                    // Time is divided by 10000 and later passed to WaitForSeconds, so a value of
                    // 5000 gives a TotalTime of 0.5 seconds; the same scaling applies to CritTx
                    // entries.
                    newTxData.TotalTime = float.Parse(jdTx["Time"].ToString()) / 10000;
                }
                if (jdTx.Keys.Contains("AnimationName"))
                {
                    newTxData.AnimationName = jdTx["AnimationName"].ToString();
                }
                if (jdTx.Keys.Contains("Type"))
                {
                    // Type is cast to TxDic; ChooseTxByMaid later compares its integer value with
                    // 0, 1 or 2.
                    newTxData.TxDirection = (TxDic)int.Parse(jdTx["Type"].ToString());
                }
                txDataList.Add(newTxData);
            }
        }
        if (jdData.Keys.Contains("CritTx"))
        {
            JsonData jdTxList = jdData["CritTx"];
            for (int i = 0; i < jdTxList.Count; i++)
            {
                CritTxData newTxData = new CritTxData();
                JsonData jdTx = jdTxList[i];
                if (jdTx.Keys.Contains("MaidId"))
                {
                    newTxData.MaidId = int.Parse(jdTx["MaidId"].ToString());
                }
                if (jdTx.Keys.Contains("Path"))
                {
                    newTxData.Path = jdTx["Path"].ToString();
                }
                if (jdTx.Keys.Contains("Time"))
                {
                    newTxData.TotalTime = float.Parse(jdTx["Time"].ToString()) / 10000;
                }
                if (jdTx.Keys.Contains("AnimationName"))
                {
                    newTxData.AnimationName = jdTx["AnimationName"].ToString();
                }
                if (jdTx.Keys.Contains("Name"))
                {
                    newTxData.Name = jdTx["Name"].ToString();
                }
                critTxDataList.Add(newTxData);
            }
        }
        // The prefab caches are built only after both lists are complete.
        LoadTxPrefab();
        LoadCritTxPrefab();
    }

    /// <summary>
    /// 加载特效预制件
    /// </summary>
    private void LoadTxPrefab()
    {
        // Each entry's prefab is loaded from Resources by Path. Dictionary.Add throws on a
        // repeated or null Name, so names must be present and unique within the TX list. A path
        // that loads nothing stores a null prefab, which InitializeTX later skips.
        for(int i=0;i<txDataList.Count;i++)
        {
            GameObject obj = null;
            if(txDataList[i] != null)
            {
                obj = Resources.Load(txDataList[i].Path) as GameObject;
                string name = txDataList[i].Name;
                float time = txDataList[i].TotalTime;
                string animation = txDataList[i].AnimationName;
                txObjDic.Add(name, obj);
                txTimeDic.Add(name, time);
                txAnimationDic.Add(name, animation);
            }
        }
    }

    /// <summary>
    /// 加载暴击特效预制件
    /// </summary>
    private void LoadCritTxPrefab()
    {
        // Same caching as LoadTxPrefab for the CritTx list, with the same uniqueness rule on Name;
        // a null prefab here is skipped later by InitMaidEffect.
        for (int i = 0; i < critTxDataList.Count; i++)
        {
            GameObject obj = null;
            if (critTxDataList[i] != null)
            {
                obj = Resources.Load(critTxDataList[i].Path) as GameObject;
                string name = critTxDataList[i].Name;
                float time = critTxDataList[i].TotalTime;
                string animation = critTxDataList[i].AnimationName;
                critTxObjDic.Add(name, obj);
                critTxTimeDic.Add(name, time);
                critTxAnimationDic.Add(name, animation);
            }
        }
    }

    /// <summary>
    /// 实例化暴击特效
    /// </summary>
    public void InitializeCritTx()
    {
        // CaculateTxPos returns the screen position of a random live monster's TxPoint, or a zero
        // vector. Only its x is kept, and y is fixed at 42 percent of screen height: on a
        // 1920-pixel-high screen, y becomes 806.4.
        Vector3 vec = CaculateTxPos(false,"TxPoint");
        Vector3 temp = vec == Vector3.zero ? Vector3.zero : new Vector3(vec.x, 0.42f * Screen.height,0);
        Vector3 scenepos;
        if(temp != Vector3.zero)
        {
            scenepos = Game.Instance.NguiCamera.ScreenToWorldPoint(temp);
        }
        else
        {
            // Without a target, the effect appears at a fixed world point, the same fallback
            // InitializeTX uses.
            scenepos = new Vector3(0.2f, -0.2f, 0);
        }
        // The crit effect spawns before the crit notification is sent. The notification is sent
        // even when there is no target or no CritTx entry for the maid.
        ChangeCritTx(NetMessageStation.Instance.RoleDataTable.CurrentMaidId, scenepos);
        ReduceMonsterHpByCrit();
    }

    /// <summary>
    /// 实例化眼袭水晶
    /// </summary>
    public void InitYXSJ()
    {
        // Same placement as InitializeCritTx, except that y is 39 percent of screen height.
        Vector3 vec = CaculateTxPos(false, "TxPoint");
        Vector3 temp = vec == Vector3.zero ? Vector3.zero : new Vector3(vec.x, 0.39f * Screen.height, 0);
        Vector3 scenepos;
        if (temp != Vector3.zero)
        {
            scenepos = Game.Instance.NguiCamera.ScreenToWorldPoint(temp);
        }
        else
        {
            scenepos = new Vector3(0.2f, -0.2f, 0);
        }
        // Uses a fixed prefab path instead of tx_list, scales it by 200 and destroys it after 0.6
        // seconds. The damage value comes from SkillModule for id 4001 and is applied through
        // MonsterModule with a monster id of 0.
        GameObject obj = Object.Instantiate(Resources.Load("skill/yxsj/auxsill_yxsh")) as GameObject;
        if (obj != null)
        {
            obj.transform.parent = txgroup.transform;
            obj.transform.position = scenepos;
            obj.transform.localScale = new Vector3(200, 200, 1);
            Game.Instance.StartCoroutine(DestoryCritObj(obj, 0.6f));
            float value = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(4001);
            ModuleManager.Instance.GetModule<MonsterModule>().OnBeAttackByAuxSkill(4001, value, 0);
        }
    }

    /// <summary>
    /// 更改暴击特效
    /// </summary>
    /// <param name="maidID"></param>
    /// <param name="vec"></param>
    private void ChangeCritTx(int maidID, Vector3 vec)
    {
        // The loop has no break, so every CritTx entry sharing the current maid id spawns an
        // effect and plays that maid's sound.
        for (int i = 0; i < critTxDataList.Count; i++)
        {
            if (maidID == critTxDataList[i].MaidId)
            {
                GameObject obj = GetCritTxObj(critTxDataList[i].Name);
                float time = GetCritTxTime(critTxDataList[i].Name);
                string animation = GetCritTxAnimation(critTxDataList[i].Name);
                // Maid ids 1 to 5 have a sound; any other id plays none but still spawns its
                // effect.
                switch (maidID)
                {
                    case 1:
                        AudioManager.Instance.PlayAudioEffect("girl_big_hit", false);
                        break;
                    case 2:
                        AudioManager.Instance.PlayAudioEffect("s36_02_attack_special", false);
                        break;
                    case 3:
                        AudioManager.Instance.PlayAudioEffect("s38_03_attack_special", false);
                        break;
                    case 4:
                        AudioManager.Instance.PlayAudioEffect("s40_04_attack_special", false);
                        break;
                    case 5:
                        AudioManager.Instance.PlayAudioEffect("s42_05_attack_special", false);
                        break;
                    default:
                        break;
                }
                InitMaidEffect(obj, vec, time, animation);
            }
        }
    }

    /// <summary>
    /// 根据name获取 暴击特效
    /// </summary>
    /// <param name="name">特效名称</param>
    /// <returns>暴击特效</returns>
    private GameObject GetCritTxObj(string name)
    {
        // Returns null for an unknown name; the time and animation getters below likewise return 0
        // and an empty string.
        GameObject tx = null;
        if(critTxObjDic.ContainsKey(name))
        {
            tx = critTxObjDic[name];
        }
        return tx;
    }

    /// <summary>
    /// 获取 暴击特效展示事件
    /// </summary>
    /// <param name="name">特效名称</param>
    /// <returns>暴击特效播放时间</returns>
    private float GetCritTxTime(string name)
    {
        float time = 0;
        if (critTxTimeDic.ContainsKey(name))
        {
            time = critTxTimeDic[name];
        }
        return time;
    }

    /// <summary>
    /// 根据name获取 暴击特效动作
    /// </summary>
    /// <param name="name">特效名称</param>
    /// <returns>暴击特效动作</returns>
    private string GetCritTxAnimation(string name)
    {
        string animation = string.Empty;
        if (critTxAnimationDic.ContainsKey(name))
        {
            animation = critTxAnimationDic[name];
        }
        return animation;
    }

    /// <summary>
    /// 实列化暴击特效
    /// </summary>
    /// <param name="obj">暴击特效物体</param>
    /// <param name="vec">点击坐标</param>
    /// <param name="time">特效展示时间</param>
    /// <param name="animation">特效动作</param>
    private void InitMaidEffect(GameObject obj, Vector3 vec, float time, string animation)
    {
        // Skips a missing prefab. The instance is scaled by 2400 in x and y inside the canvas and
        // destroyed after time seconds, which is a zero-second wait when the entry had no Time.
        if (obj != null)
        {
            GameObject txcurrent = Object.Instantiate(obj) as GameObject;
            txcurrent.transform.parent = txgroup.transform;
            txcurrent.transform.position = vec;
            txcurrent.transform.localScale = new Vector3(2400, 2400, 1);
            Game.Instance.StartCoroutine(DestoryCritObj(txcurrent, time));
        }
    }

    /// <summary>
    /// 初始化 点击特效
    /// </summary>
    public void InitializeTX(Vector3 tapPos)
    {
        // Finds the monster parent once; later calls reuse it, and CaculateTxPos depends on it.
        if (MonsterGroup == null)
        {
            MonsterGroup = GameObject.FindGameObjectWithTag("MonsterFather");
        }
        bool isBlood = true;
        // A zero result means no usable monster; the effect still spawns, but isBlood then turns
        // off the HP reduction.
        Vector3 temp = CaculateTxPos(false, "TxPoint");
        // 怪物不存在
        if (temp == new Vector3(0, 0, 0))
        {
            isBlood = false;
        }
        // 怪物存在或者不存在都生成特效
        Vector3 vec = temp == new Vector3(0, 0, 0) ? Game.Instance.NguiCamera.WorldToScreenPoint(new Vector3(0.2f, -0.2f, 0)) : new Vector3(temp.x,temp.y,0);
        //取屏幕坐标
        Vector3 scenepos = Game.Instance.NguiCamera.ScreenToWorldPoint(vec);
        //计算距离
        float dis = Vector3.Distance(vec, tapPos);
        float time = 0;
        string animation = null;
        // dis is measured between the target's screen point vec and tapPos, so the 150 threshold
        // in ChooseTxByMaid is in the units tapPos is given in.
        GameObject txObj = ChooseTxByMaid(dis, NetMessageStation.Instance.RoleDataTable.CurrentMaidId,out time,out animation);
        // Gives the angle of the tap-to-target line in degrees, shifted by 90 depending on side.
        // Target (500,800) and tap (400,700) give atan(100/100)=45; target x is greater, so the
        // rotation is 45-90=-45.
        float angle = Mathf.Rad2Deg * Mathf.Atan((vec.y - tapPos.y) / (vec.x - tapPos.x));
        angle = (vec.x - tapPos.x) < 0 ? angle + 90 : angle - 90;
        // A null prefab, meaning no matching entry, spawns nothing and deals no damage.
        if (txObj != null)
        {
            SetTxInfo(scenepos, angle,txObj,time,animation, isBlood);
        }
    }

    /// <summary>
    /// 根据Maid 随机生成 特效
    /// </summary>
    /// <param name="dis">与怪物的位置之差</param>
    /// <param name="maidID">当前maid ID</param>
    /// <param name="time">特效播放时间</param>
    /// <param name="animation">特效播放动作</param>
    /// <returns>特效物体</returns>
    private GameObject ChooseTxByMaid(float dis, int maidID, out float time, out string animation)
    {
        time = 0;
        GameObject obj = null;
        animation = null;
        int random;
        // Within 150 units, direction 0 or 1 is drawn with equal chance, since Random.Range with
        // ints excludes its upper bound; farther taps always use direction 2.
        if (dis < 150.0f)
        {
            random = Random.Range(0, 2) == 0 ? 0 : 1;

        }
        else
        {
            random = 2;
        }
        for (int i=0;i<txDataList.Count;i++)
        {
            //点击特效共用
            if (maidID == 6)
            {
                maidID = 0;
            }
            // The first matching entry wins; with none, obj stays null and time stays 0.
            if (txDataList[i].MaidId == maidID && (int)txDataList[i].TxDirection == random)
            {
                obj = GetTxObj(txDataList[i].Name);
                time = GetTxTime(txDataList[i].Name);
                animation = GetTxAnimationName(txDataList[i].Name);
                break;
            }
        }
        return obj; 
    }

    /// <summary>
    /// 获取点击特效物体
    /// </summary>
    /// <param name="name">特效名称</param>
    /// <returns>特效物体</returns>
    private GameObject GetTxObj(string name)
    {
        // Returns null for an unknown name; GetTxTime returns 0 and GetTxAnimationName null in the
        // same case.
        GameObject tx = null;
        if (txObjDic.ContainsKey(name))
        {
            tx = txObjDic[name];
        }
        return tx;
    }

    /// <summary>
    /// 获取点击特效展示事件
    /// </summary>
    /// <param name="name">特效名称</param>
    /// <returns>特效播放时间</returns>
    private float GetTxTime(string name)
    {
        float time = 0;
        if (txTimeDic.ContainsKey(name))
        {
            time = txTimeDic[name];
        }
        return time;
    }

    /// <summary>
    /// 获取点击特效播放动作
    /// </summary>
    /// <param name="name">特效名称</param>
    /// <returns>特效播放动作</returns>
    private string GetTxAnimationName(string name)
    {
        string animation = null;
        if (txAnimationDic.ContainsKey(name))
        {
            animation = txAnimationDic[name];
        }
        return animation;
    }

    /// <summary>
    /// 设置单击特效
    /// </summary>
    /// <param name="pos">点击坐标</param>
    /// <param name="angle">旋转角度</param>
    /// <param name="txObj">点击特效物体</param>
    /// <param name="time">点击特效播放时间</param>
    /// <param name="animation">点击特效播放动作</param>
    /// <param name="isBlood">点击特效是否播放伤害</param>
    private void SetTxInfo(Vector3 pos, float angle, GameObject txObj,float time,string animation,bool isBlood)
    {
        // A zero or missing Time suppresses both the spawn and the damage, so each TX entry needs
        // a positive Time to have any effect.
        if (time > 0)
        {
            GameObject txcurrent = Object.Instantiate(txObj) as GameObject;
            txcurrent.transform.parent = txgroup.transform;
            txcurrent.transform.position = pos;
            // Tap effects are stretched 2400 by 2000, unlike crit effects at 2400 by 2400, and
            // rotated about z by the angle from InitializeTX.
            txcurrent.transform.localScale = new Vector3(2400, 2000, 1);
            txcurrent.transform.localEulerAngles = new Vector3(0, 0, angle);

            if (isBlood)
            {
                // Damage is requested when the effect spawns, not when it finishes.
                ReduceMonsterHp();
            }

            Game.Instance.StartCoroutine(DestoryObj(txcurrent, time));
        }
    }

    /// <summary> 计算 特效坐标
    /// 
    /// </summary>
    /// <param name="isAddList">是否放进攻击对象列表</param>
    /// <param name="targetPoint">目标物体挂载点</param>
    /// <returns></returns>
    private Vector3 CaculateTxPos(bool isAddList,string targetPoint= "TxPoint")
    {
        // Every failure returns the zero vector, which callers treat as no target. This happens
        // with no monster parent, no children, a picked child in the Dead state, a child more than
        // 10.5 units right of the main camera, or no child named targetPoint.
        Vector3 temp;
        if (MonsterGroup != null)
        {
            int monsterChildIndex = MonsterGroup.transform.childCount;
            if (monsterChildIndex > 0)
            {
                // One child is drawn at random per call, so repeated calls may hit different
                // monsters; a dead pick returns zero rather than trying another child.
                int index = Random.Range(0, monsterChildIndex);
                //时刻保持monster节点下都是monster
                Transform Monster = MonsterGroup.transform.GetChild(index);
                if (Monster != null)
                {
                    GameObject monsterObj = Monster.gameObject;
                    // Every child must carry a MonsterController, since its state is read
                    // directly.
                    if (monsterObj != null&&monsterObj.GetComponent<MonsterController>().monsterState != MonsterState.Dead)
                    {
                        if (monsterObj.transform.position.x < UnityEngine.Camera.main.transform.position.x + 10.5f)
                        {
                            // The monster is queued before its anchor is looked up, so it is
                            // queued even when targetPoint is missing.
                            if (isAddList)
                            {
                                monster.Add(monsterObj);
                            }
                            Transform tap = monsterObj.transform.FindChild(targetPoint);
                            if (tap != null)
                            {
                                Vector3 monsterVec = tap.position;
                                // Projected with Camera.main, not the NGUI camera; the returned z
                                // is the depth from Camera.main, which StartMerlinAttack reuses
                                // when converting back.
                                temp = UnityEngine.Camera.main.WorldToScreenPoint(monsterVec);
                            }
                            else
                            {
                                temp = new Vector3(0, 0, 0);
                            }
                        }
                        else
                        {
                            temp = new Vector3(0, 0, 0);
                        }
                    }
                    else
                    {
                        temp = new Vector3(0, 0, 0);
                    }
                }
                else
                {
                    temp = new Vector3(0, 0, 0);
                }
            }
            else
            {
                temp = new Vector3(0, 0, 0);
            }
        }
        else
        {
            temp = new Vector3(0, 0, 0);
        }
        return temp;
    }

    /// <summary>
    /// 减少 怪物 hp
    /// </summary>
    private void ReduceMonsterHp()
    {
        // No monster is passed, so MonsterModule itself decides which monster takes the tap
        // damage.
        ModuleManager.Instance.GetModule<MonsterModule>().OnBeAttackByTxNew();
    }

    /// <summary>
    /// 减少 怪物 hp
    /// </summary>
    private void ReduceMonsterHpByCrit()
    {
        // Crit damage is delivered as a local notification named
        // Game_FightScene_MonBAttackByCritTx, with this module as sender and true as payload,
        // instead of a direct MonsterModule call.
        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_FightScene_MonBAttackByCritTx.ToString(), this, true);
    }


    /// <summary>
    /// 销毁游戏对象
    /// </summary>
    /// <param name="obj">销毁物体</param>
    /// <param name="time">销毁时间</param>
    /// <returns></returns>
    private IEnumerator DestoryObj(GameObject obj, float time)
    {
        // Started on Game.Instance; this and the two other destroy coroutines have identical
        // bodies and differ only in which spawn paths use them.
        yield return new WaitForSeconds(time);
        Object.Destroy(obj);
    }

    /// <summary>
    /// 销毁游戏对象
    /// </summary>
    /// <param name="obj">销毁物体</param>
    /// <param name="time">销毁时间</param>
    /// <returns></returns>
    private IEnumerator DestoryMerlinObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Object.Destroy(obj);
    }

    /// <summary>
    /// 销毁游戏对象
    /// </summary>
    /// <param name="obj">销毁物体</param>
    /// <param name="time">销毁时间</param>
    /// <returns></returns>
    private IEnumerator DestoryCritObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        Object.Destroy(obj);
    }

    /// <summary>
    /// 初始化 梅林 技能
    /// </summary>
    /// <param name="skillid"> ID of the skill.</param>
    public void InitializeMerlinTx(int skillid)
    {
        // Each call instantiates a new prefab and overwrites merlin, so StopMerlinTx can destroy
        // only the latest one.
        merlin = Object.Instantiate(Resources.Load("ui_prefab/ml")) as GameObject;
        SetMerlinInfo(merlin,skillid);
    }

    public void StopMerlinTx()
    {
        if(merlin!=null)
        {
            GameObject.Destroy(merlin);
        }
    }

    /// <summary>
    /// 设置 梅林 技能
    /// </summary>
    /// <param name="merlin">Merlin.</param>
    private void SetMerlinInfo(GameObject merlin,int skillid)
    {
        // Parents Merlin to the hero at the position of its ml_pos child, which must exist.
        // Without a PlayerRole object, Merlin stays unparented and gets no controller, so no
        // attacks start.
        if (merlin != null)
        {
            if (MonsterGroup == null)
            {
                MonsterGroup = GameObject.FindGameObjectWithTag("MonsterFather");
            }
            if(hero==null)
            {
                hero = GameObject.FindWithTag("PlayerRole");
            }
            if (hero != null)
            {
                merlin.transform.parent = hero.transform;
                merlin.transform.localPosition = hero.transform.FindChild("ml_pos").transform.localPosition;
                merlin.transform.localScale = new Vector3(1, 1, 1);
                // The controller fires every 0.3 seconds, with attacking enabled from the start,
                // and hands skillid back to StartMerlinAttack.
                merlin.AddComponent<MerlinController>().SetInfo(0.3f,true, skillid);
            }

        }
    }

    /// <summary>
    /// 梅林 技能 攻击
    /// </summary>
    /// <param name="pos"> Position.</param>
    /// <param name="skillid">Skillid.</param>
    public void StartMerlinAttack(Vector3 pos,int skillid)
    {
        // With isAddList true, the picked monster is queued; the anchor child is named pos here,
        // not TxPoint.
        Vector3 temp = CaculateTxPos(true, "pos");
        // 怪物不存在
        if (temp == new Vector3(0, 0, 0))
        {
            temp = new Vector3(0,0,0);
        }
        // 怪物存在
        if (temp != new Vector3(0, 0, 0))
        {
            // A launch flash at pos, parented to hero and removed after 0.2 seconds.
            GameObject txcurrent = Object.Instantiate(Resources.Load("skill/zhml/launch")) as GameObject;
            txcurrent.transform.parent = hero.transform;
            txcurrent.transform.position = pos;
            txcurrent.transform.localScale = new Vector3(2, 2, 1);
            Game.Instance.StartCoroutine(DestoryMerlinObj(txcurrent, 0.2f));


            //取世界坐标
            Vector3 worldPos = UnityEngine.Camera.main.ScreenToWorldPoint(temp);
            // Angle from pos to the target, offset by -90 when the target is to the left and +10
            // otherwise. A target 2 right of and 2 below pos gives atan(2/2)=45 and then 55
            // degrees.
            float angle = Mathf.Rad2Deg * Mathf.Atan((pos.y - worldPos.y) / (worldPos.x - pos.x));
            angle = (worldPos.x - pos.x) < 0 ? angle - 90 : angle + 10;
            //飞出去射击球
            GameObject txshoot = Object.Instantiate(Resources.Load("skill/zhml/fire")) as GameObject;
            txshoot.transform.parent = hero.transform;
            txshoot.transform.position = pos;
            txshoot.transform.localScale = new Vector3(1, 1, 1);
            txshoot.transform.localEulerAngles = new Vector3(0, 0, angle);

            // TxMove flies the shot to worldPos and calls InitializeExplosion on arrival.
            txshoot.AddComponent<TxMove>().Move(worldPos);
            AudioManager.Instance.PlayAudioEffect("s24_ghost_attack", false);

            // Damage goes to the first queued monster, which may come from an earlier call; the
            // entry is removed either way. A monster with no children, or named Monster(Clone),
            // takes no damage.
            if (monster[0] != null&&monster[0].transform.childCount!=0&&monster[0].name!="Monster(Clone)")
            {
                int monsterId = monster[0].GetComponent<MonsterController>().ID;
                float value = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(skillid);
                ModuleManager.Instance.GetModule<MonsterModule>().OnBeAttackByAuxSkill(skillid, value, monsterId);
                monster.RemoveAt(0);
            }
            else
            {
                monster.RemoveAt(0);
            }
        }

    }

    /// <summary>
    /// 爆炸效果
    /// </summary>
    /// <param name="pos"> 爆炸位置 Position.</param>
    public void InitializeExplosion(Vector3 pos)
    {
        // Explosion at the projectile's target, parented to hero and removed after 0.2 seconds;
        // the sound plays on each call.
        GameObject txbomb = Object.Instantiate(Resources.Load("skill/zhml/explosion")) as GameObject;
        txbomb.transform.parent = hero.transform;
        txbomb.transform.position = pos;
        txbomb.transform.localScale = new Vector3(3, 3, 1);

        if (txbomb != null)
        {
            Game.Instance.StartCoroutine(DestoryMerlinObj(txbomb, 0.2f));
        }
        AudioManager.Instance.PlayAudioEffect("s25_ghost_explosion", false);
    }
    #endregion
}


/// <summary>
/// Configuration row for a CritTx entry; unlike TxData it has no direction, since ChangeCritTx
/// selects only by MaidId.
/// </summary>
public class CritTxData
{
    private int maidId;
    /// <summary>
    /// 获取或设置maidID
    /// </summary>
    public int MaidId
    {
        get { return maidId; }
        set { maidId = value; }
    }

    private string name;
    /// <summary>
    /// 获取或设置特效Name
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    private string path;
    /// <summary>
    /// 获取或设置特效结果对象路径
    /// </summary>
    public string Path
    {
        get { return path; }
        set { path = value; }
    }

    public string AnimationName { get; set; }
    
    private float totalTime;
    /// <summary>
    /// 获取或设置特效总播放时间
    /// </summary>
    public float TotalTime
    {
        get { return totalTime; }
        set { totalTime = value; }
    }
}

/// <summary>
/// 梅林 技能 控制器
/// </summary>
public class MerlinController : MonoBehaviour
{
    /// <summary>
    /// Seconds between shots; currentTime counts down from it in Update.
    /// </summary>
    private float attackSpeed;
    private float currentTime;
    /// <summary>
    /// Direct children of the merlin child, used as the points shots start from.
    /// </summary>
    private List<Transform> posList = new List<Transform>();
    private bool isStartAttack;
    private int skillid;

    private Transform fire;
    #region 方法

    /// <summary>
    /// 设置
    /// </summary>
    public void SetInfo(float speed,bool isatk,int id)
    {
        // currentTime starts at speed, so the first shot comes one interval after SetInfo rather
        // than at once.
        attackSpeed = speed;
        currentTime = speed;
        // Requires a child named merlin; its direct children become the fire points.
        fire = gameObject.transform.FindChild("merlin");
        AddPos(fire);
        skillid = id;
        isStartAttack = isatk;
    }


    private void AddPos(Transform t)
    {
        foreach(Transform ts in  t)
        {
            posList.Add(ts);
        }
    }

    /// <summary>
    /// Update.
    /// </summary>
    private void Update()
    {
        if (isStartAttack && posList != null)
        {
            currentTime -= Time.deltaTime;
            if (currentTime <= 0)
            {
                // Random.Range(1,6) yields 1 to 5, so indexes 0 to 4 are used and at least five
                // fire points are needed.
                int tsindex = Random.Range(1,6);
                ModuleManager.Instance.GetModule<ClickSEffectModule>().StartMerlinAttack(posList[tsindex-1].position,skillid);
                // Resetting after each shot gives one shot per interval; at 0.3 seconds that is a
                // little over three per second.
                currentTime = attackSpeed;
            }

        }
    }

    #endregion
}

/// <summary> 特效数据
/// 
/// </summary>
public class TxData
{
    /// <summary>
    /// Configuration row for a TX tap effect; MaidId and TxDirection together select the entry in
    /// ChooseTxByMaid, and Name keys the prefab caches.
    /// </summary>
    private int maidId;
    /// <summary>
    /// 获取或设置maidID
    /// </summary>
    public int MaidId
    {
        get { return maidId; }
        set { maidId = value; }
    }

    private string name;
    /// <summary>
    /// 获取或设置特效Name
    /// </summary>
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    private string path;
    /// <summary>
    /// 获取或设置特效结果对象路径
    /// </summary>
    public string Path
    {
        get { return path; }
        set { path = value; }
    }

    private TxDic txDirection;
    /// <summary>
    /// 获取或设置特效方向
    /// </summary>
    public TxDic TxDirection
    {
        get { return txDirection; }
        set { txDirection = value; }
    }

    private float totalTime;
    /// <summary>
    /// 获取或设置特效总播放时间
    /// </summary>
    public float TotalTime
    {
        get { return totalTime; }
        set { totalTime = value; }
    }

    public string AnimationName { get; set; }
}

/// <summary>
/// 动态设置子弹路径
/// </summary>
public class TxMove : MonoBehaviour
{
    #region 字段
    [SerializeField]
    private float PointDeviationUp = 1;
    [SerializeField]
    private float PointDeviationDown = 1;
    [SerializeField]
    private float Delay;
    /// <summary>
    /// Travel time in seconds handed to iTween; 0.5 by default.
    /// </summary>
    [SerializeField]
    private float Duation = 0.5f;
    [SerializeField]
    private iTween.EaseType EaseType = iTween.EaseType.linear;

    private float pathLength;
    private Vector3 targetPos;

    private Transform myTransform;
    List<Vector3> path = new List<Vector3>();
    #endregion

    #region 方法

    /// <summary>
    /// Call once per projectile after positioning it, since the path starts at the current position
    /// and is appended to a list kept on the component.
    /// </summary>
    public void Move(Vector3 endPos)
    {
        myTransform = transform;
        targetPos = endPos;
        GenerateLine(endPos);
    }


    /// <summary>
    /// 生成路径
    /// </summary>
    private void GenerateLine(Vector3 endPos)
    {
        // A two-point path from the current position to endPos, so iTween moves the shot in a
        // straight line.
        path.Add(transform.position);
        path.Add(endPos);
        MoveByItween(path);
    }

    /// <summary>
    /// 使用iTween移动
    /// </summary>
    private void MoveByItween(List<Vector3> path)
    {
        Hashtable ht = new Hashtable();
        ht.Add("path", path.ToArray());
        ht.Add("time", Duation);
        ht.Add("easetype", EaseType);
        ht.Add("delay", Delay);
        // iTween calls OnComplete by name on this gameObject when the move ends, so renaming that
        // method stops the explosion.
        ht.Add("oncomplete", "OnComplete");
        ht.Add("oncompletetarget", gameObject);
        iTween.MoveTo(gameObject, ht);
    }

    private void OnComplete()
    {
        // The explosion is spawned at the stored target before the projectile is destroyed.
        ModuleManager.Instance.GetModule<ClickSEffectModule>().InitializeExplosion(targetPos);
        GameObject.Destroy(gameObject);
    }

    #endregion
}

/// <summary>
/// Plain data holder for an equipment effect row: id, level, description, name, icon, effect type
/// and value.
/// </summary>
public class EquipmentEffectData
{
    private int lv;
    private int id;
    
    /// <summary>
    /// 获取或者设置表格编号
    /// </summary>
    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    
    private string describe;
    /// <summary>
    /// 获取或设置描述
    /// <para>需求当使用多效果装备时，该效果描述将不作为唯一的描述内容</para>
    /// </summary>
    public string Describe
    {
        get { return describe; }
        set { describe = value; }
    }


    private string effectname;
    /// <summary>
    /// 获取或设置效果名称
    /// </summary>
    public string Effectname
    {
        get { return effectname; }
        set { effectname = value; }
    }

    private string effectsprite;
    /// <summary>
    /// 获取或设置效果图标
    /// </summary>
    public string Effectsprite
    {
        get { return effectsprite; }
        set { effectsprite = value; }
    }
    
    /// <summary>
    /// 获取或设置道具等级
    /// </summary>
    public int Lv
    {
        get { return lv; }
        set { lv = value; }
    }


    private EquipmentEffect equipmentEffectType;
    /// <summary>
    /// 获取或设置道具效果类型
    /// </summary>
    public EquipmentEffect EquipmentEffectType
    {
        get { return equipmentEffectType; }
        set { equipmentEffectType = value; }
    }

    private float effectValue;
    /// <summary>
    /// 获取或设置效果数值
    /// </summary>
    public float EffectValue
    {
        get { return effectValue; }
        set { effectValue = value; }
    }
}
