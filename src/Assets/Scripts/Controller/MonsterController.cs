/*
 * Drives one monster on screen: it plays Spine animations, reacts to hero attack notifications,
 * moves the monster and shows hit effects and floating damage numbers. Awake subscribes to the
 * hero attack message. Start looks up transforms, builds the state machine, loads hit effect data
 * from MonsterModule and, for monsters not tagged Boss, spawns a pooled life bar. Each FixedUpdate
 * lets the current state decide and act, and those states call back into the movement, animation
 * and death methods. OnDestroy undoes the subscription and removes the monster from MonsterModule
 * by its id.
 */
using UnityEngine;
using System.Collections;
using MessageTypes;
using PathologicalGames;
using System;
using System.Collections.Generic;

/// <summary>
///     怪物控制类
/// </summary>
public class MonsterController : MonoBehaviour
{
    /// <summary>
    /// Both PlayAnimation overloads read this. It must be assigned before Start runs, because Start
    /// plays the run animation right away.
    /// </summary>
    public Spine.Unity.SkeletonAnimation enemyAnimation;
    /// <summary>
    ///     UI相机
    /// </summary>
    Camera uiCamera;

    /// <summary>
    ///     有限状态机
    /// </summary>
    FSMSystem fsm;

    /// <summary>
    ///     类型ID
    /// </summary>
    int typeId;

    /// <summary>
    ///     唯一ID
    /// </summary>
    int id;

    /// <summary>
    ///     怪物被攻击效果字典
    /// </summary>
    Dictionary<int, GameObject> effectDic = new Dictionary<int, GameObject>();

    /// <summary>
    ///     怪物被攻击效果数据字典
    /// </summary>
    Dictionary<int, MonsterRffectData> effectData = new Dictionary<int, MonsterRffectData>();

    /// <summary>
    ///     血条
    /// </summary>
    public LifeBar LifeBar;

    /// <summary>
    ///     血量所在位置
    /// </summary>
    Transform bloodTransform;

    /// <summary>
    ///     战斗信息坐标
    /// </summary>
    Transform fightNum;

    /// <summary>
    ///     自身的Transform
    /// </summary>
    Transform myTransform;

    /// <summary>
    ///     移动的Transform
    /// </summary>
    Transform moveTransform;

    /// <summary>
    ///     BOSS战的战斗信息坐标
    /// </summary>
    Transform bossNumPointTran;

    /// <summary>
    ///     在场景内的普通怪物战斗信息坐标
    /// </summary>
    Transform objFightNumTran;

    /// <summary>
    ///     是否进入怪物的Update方法中
    /// </summary>
    bool isUpdate;

    /// <summary>
    ///     怪物返回的速度
    /// </summary>
    float backSpeed = 1f;

    /// <summary>
    ///     基础的速度
    /// </summary>
    float basicSpeed = 1f;

    /// <summary>
    ///     怪物是否被打了子弹
    /// </summary>
    public bool isBeAtk;

    /// <summary>
    ///     小怪当前的状态
    /// </summary>
    public MonsterState monsterState;


    /// <summary>
    ///     类型ID
    /// </summary>
    public int TypeID
    {
        get
        {
            return typeId;
        }
        set
        {
            typeId = value;
        }
    }

    /// <summary>
    ///     唯一ID
    /// </summary>
    public int ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    /// <summary>
    /// The handler is registered here and removed in OnDestroy through a new delegate on the same
    /// method. Removal works because delegates with the same target and method compare equal.
    /// </summary>
    void Awake()
    {
        // 英雄攻击消息
        MessageController.Instance.AddNotification(LocalMessageType.HeroAtk.ToString(), new ControllerHandler(BeAttacked));
    }

    void Start()
    {
        // This child transform must be found before MakeFSM runs, because MakeFSM builds no states
        // when it is null.
        myTransform = transform.FindChild("pos").transform;
        moveTransform = transform;
        uiCamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
        bossNumPointTran = UIManager.Instance.GetUIObject(EnumUIType.ui_main).transform.FindChild("AttackNumPoint").transform;
        objFightNumTran = GameObject.FindGameObjectWithTag("LifeBarFather").transform;

        // MakeFSM runs before the effect dictionaries are replaced. The initial empty dictionaries
        // are swapped for the ones MonsterModule holds.
        MakeFSM();

        // 获取被攻击效果
        effectDic = ModuleManager.Instance.GetModule<MonsterModule>().MonsterBeAttackedEffectDic;
        effectData = ModuleManager.Instance.GetModule<MonsterModule>().MonsterBeAttedData;


        // 怪物刚出来的动作（跑步）
        PlayAnimation(0, "run", true);

        bloodTransform = transform.Find("bloodPoint");
        fightNum = transform.Find("FightNum");

        // Boss-tagged monsters get no life bar here. Every other monster takes one from the
        // "Blood" pool.
        if (this.gameObject.CompareTag("Boss"))
        {
            isUpdate = false;
        }
        else
        {
            isUpdate = true;
            Transform lifeBarPrefab = PathologicalGames.PoolManager.Pools["Blood"].prefabs["life_bar"];
            Transform objInstance = PathologicalGames.PoolManager.Pools["Blood"].Spawn(lifeBarPrefab);
            if (objInstance!=null)
            {
                this.LifeBar = objInstance.GetComponent<LifeBar>();
                // A pooled instance may lack a LifeBar component, so one is added.
                if (this.LifeBar == null)
                {
                    this.LifeBar = objInstance.gameObject.AddComponent<LifeBar>();
                }
                // Target is set before StartSet, so the bar is bound to this monster when it
                // initialises.
                this.LifeBar.Target = this.gameObject;
                this.LifeBar.StartSet();
            }
        }
    }

    /// <summary>
    ///     移动速度改变
    /// </summary>
    /// <param name="type"></param>
    public void ChangeSpeed(string type)
    {
        // The base speed is re-read from HeroModule on each call. For example, with a hero speed
        // of 3, "xiachuo" and "yxsj" set backSpeed to 4, while "huidao" and "cisha" set it to 3.
        // Any other string leaves backSpeed unchanged.
        basicSpeed = ModuleManager.Instance.GetModule<HeroModule>().HeroSpeed;
        switch (type)
        {
            case "huidao":
                backSpeed = basicSpeed;
                break;
            case "cisha":
                backSpeed = basicSpeed;
                break;
            case "xiachuo":
                backSpeed = basicSpeed + 1f;
                break;
            case "yxsj":
                backSpeed = basicSpeed + 1f;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// CurrentState is read twice. If Reason performs a transition that changes the current state,
    /// Act runs on the new state in the same step.
    /// </summary>
    public void FixedUpdate()
    {
        fsm.CurrentState.Reason(this);
        fsm.CurrentState.Act(this);
    }

    /// <summary>
    /// States pass this controller to Reason and Act and can move the machine through this call.
    /// </summary>
    public void SetTransition(Transition t)
    {
        fsm.PerformTransition(t);
    }

    /// <summary>
    /// 有限状态机
    /// </summary>
    private void MakeFSM()
    {
        // Prepare is the only state built here with more than two transitions. The die state is
        // added with none, so none of these transitions lead out of it.
        if (myTransform != null)
        {
            PrepareState prepare = new PrepareState(this, myTransform);
            prepare.AddTransition(Transition.BossWaiting, StateID.Idle);
            prepare.AddTransition(Transition.MeetHero, StateID.BeAttacked);
            prepare.AddTransition(Transition.FightFailure, StateID.Dead);

            IdleState idle = new IdleState(this, myTransform);
            idle.AddTransition(Transition.SearchHero, StateID.Run);

            AttackState attack = new AttackState(this, myTransform);
            attack.AddTransition(Transition.SearchHero, StateID.Run);
            attack.AddTransition(Transition.FightFailure, StateID.Dead);

            // 死亡
            DieState dieState = new DieState(this, myTransform);

            fsm = new FSMSystem();
            fsm.AddState(prepare);
            fsm.AddState(idle);
            fsm.AddState(attack);
            fsm.AddState(dieState);
        }
    }

    /// <summary>
    /// 怪物被英雄攻击
    /// </summary>
    void BeAttacked(Notification notify)
    {
        // Only the notification content string picks the reaction, and only while isBeAtk is true.
        // "huidao_shaguai" maps to "behit" and effect 1, "cisha_shaguai" to "behit" and effect 0,
        // and "xiachuo_shaguai" to "bigbehit" and effect 2. The hit animation plays on track 1, so
        // it layers over the run loop on track 0. Null or unknown content does nothing.
        if (isBeAtk)
        {
            if (notify.Content != null)
            {
                switch (notify.Content.ToString())
                {
                    case "huidao_shaguai":
                        // 被攻击动作 
                        PlayAnimation(1, "behit", false);

                        // 怪物受击
                        MessageController.Instance.SendNotification(LocalMessageType.Game_FightScene_MonsterBAttacked.ToString(), this, id);
                        // 显示被攻击时的效果
                        ShowBeAttackedEffect(1);
                        // 改变速度
                        ChangeSpeed("huidao");

                        break;
                    case "cisha_shaguai":
                        // 被攻击动作 
                        PlayAnimation(1, "behit", false);
                        // 怪物受击
                        MessageController.Instance.SendNotification(LocalMessageType.Game_FightScene_MonsterBAttacked.ToString(), this, id);
                        // 显示被攻击时的效果
                        ShowBeAttackedEffect(0);
                        // 改变速度
                        ChangeSpeed("cisha");

                        break;
                    case "xiachuo_shaguai":
                        // 被攻击动作 
                        PlayAnimation(1, "bigbehit", false);
                        // 怪物受击
                        MessageController.Instance.SendNotification(LocalMessageType.Game_FightScene_MonsterBAttacked.ToString(), this, id);
                        // 显示被攻击时的效果
                        ShowBeAttackedEffect(2);
                        // 改变速度
                        ChangeSpeed("xiachuo");

                        break;
                    default:
                        break;
                }
            }
        }
    }


    void OnDestroy()
    {
        // 从怪物管理器移除当前怪物
        MonsterModule monsterModule = ModuleManager.Instance.GetModule<MonsterModule>();
        // The module can be absent, for example while the scene tears down, so removal by id is
        // skipped in that case.
        if (monsterModule != null)
        {
            monsterModule.RemoveMonsterObj(id);
        }

        // 移除对应的消息对应关系
        MessageController.Instance.RemoveNotification(LocalMessageType.HeroAtk.ToString(), new ControllerHandler(BeAttacked));
    }

    /// <summary>
    /// 怪物死亡
    /// </summary>
    public void OnDead()
    {
        // 如果是宝箱怪
        if (transform.name.Contains("baoxiang_monster"))
        {
            // 生成宝箱
            ModuleManager.Instance.GetModule<MonsterModule>().ChestMonsterDead(gameObject);
        }

        // On the big map a replacement monster is requested. In every other transcript state the
        // guard transcript is reported as over.
        if (GlobalManager.currentTranscriptState == TranscriptState.BigMapMonster)
        {
            // 通知补充怪物
            MessageController.Instance.SendNotification(LocalMessageType.SupplementMonster.ToString(), this, null);
        }
        else
        {
            // 通知守护都怪物死亡
            ModuleManager.Instance.GetModule<GuardModule>().GardTranscriptOver(true);
        }

        // 删除怪物
        StartCoroutine(destroyMonster(this.gameObject));
    }

    /// <summary>
    /// Destruction waits one frame so the rest of the current frame's work on this object can
    /// finish first.
    /// </summary>
    IEnumerator destroyMonster(GameObject go)
    {
        yield return null;

        Destroy(go);
    }

    /// <summary>
    /// 创建一个攻击后的效果
    /// </summary>
    public void ShowBeAttackedEffect(int effectType)
    {
        // effectType must be a key in both effectDic and effectData. Dictionary indexers throw on
        // a missing key.
        GameObject go = effectDic[effectType];
        if (go != null)
        {
            // 停留效果
            GameObject effectGo = Instantiate(go) as GameObject;

            // Only effect type 1 also plays a sound.
            if (effectType == 1)
            {
                AudioManager.Instance.PlayAudioEffect("s45a_monster_got_hit_slash", false);
            }

            // Types 0 and 1 are parented to an anchor child, BeAttackPoint on bosses or TxPoint
            // otherwise. Type 2 is parented to the monster root. Setting localPosition to zero
            // afterwards places the effect exactly on that parent.
            if (effectType != 2)
            {
                if (transform.CompareTag("Boss"))
                {
                    effectGo.transform.parent = transform.FindChild("BeAttackPoint");
                }
                else
                {
                    effectGo.transform.parent = transform.FindChild("TxPoint");
                }
            }
            else
            {
                effectGo.transform.parent = transform;
            }

            effectGo.transform.localPosition = new Vector3(0f, 0f, 0f);

            // The effect's lifetime in seconds comes from the matching MonsterRffectData entry.
            // Destroy removes the instance once that time has passed.
            float time = effectData[effectType].Time;

            // 开始计时，在时间结束的时候，销毁
            Destroy(effectGo, time);

        }
    }

    /// <summary>
    /// 创建怪物受到攻击后的数值
    /// </summary>
    public void AttackfightNum(string attackNum, string path, bool isCritAtk)
    {
        // 数值预设
        Transform prefab = PathologicalGames.PoolManager.Pools["Blood"].prefabs[path];
        // 实例化对象
        Transform objInstance = PathologicalGames.PoolManager.Pools["Blood"].Spawn(prefab);

        // In a boss fight the number is parented under the main UI's AttackNumPoint at its origin.
        // Otherwise it is placed over the bloodPoint child instead.
        if (GlobalManager.currentFightState == FightState.FightingBoss)
        {
            if (bossNumPointTran == null)
            {
                bossNumPointTran = UIManager.Instance.GetUIObject(EnumUIType.ui_main).transform.FindChild("AttackNumPoint").transform;
            }
            objInstance.transform.parent = bossNumPointTran;
            objInstance.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            if (objFightNumTran == null)
            {
                objFightNumTran = GameObject.FindGameObjectWithTag("LifeBarFather").transform;
            }
            if (uiCamera != null)
            {
                // This converts a world position into UI space. bloodPoint goes to screen
                // coordinates through the main camera, then back to world coordinates through the
                // UI camera. z is flattened to 0 so the number sits on the UI plane.
                Vector3 vectorPos = uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(bloodTransform.position));
                objInstance.transform.position = new Vector3(vectorPos.x, vectorPos.y, 0f);
            }
        }

        // Critical hits show at full scale, and normal hits at 0.8 in x and y.
        if (isCritAtk)
        {
            objInstance.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            objInstance.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }

        UILabel label = objInstance.GetComponent<UILabel>();
        // The raw number string is formatted by LanguageManager, which also receives the label.
        label.text = Singleton<LanguageManager>.Instance.GetNumberValue(attackNum, label);

        // 播放漂浮动作
        objInstance.GetComponent<BloodFloatEffect>().StartMove();
    }

    /// <summary>
    ///     开始播放动画
    /// </summary>
    /// <param name="index"></param>
    /// <param name="animationName"></param>
    /// <param name="loop"></param>
    public void PlayAnimation(int index, string animationName, bool loop)
    {
        // index is the Spine track. Setting a track replaces whatever that track was playing.
        enemyAnimation.state.SetAnimation(index, animationName, loop);
    }


    /// <summary>
    ///     开始播放动画
    /// </summary>
    /// <param name="index"></param>
    /// <param name="animationName"></param>
    /// <param name="loop"></param>
    /// <param name="e"></param>
    public void PlayAnimation(int index, string animationName, bool loop, Spine.AnimationState.CompleteDelegate e)
    {
        // The callback is attached to this entry only, so it fires when this particular animation
        // completes.
        Spine.TrackEntry entry = enemyAnimation.state.SetAnimation(index, animationName, loop);
        entry.Complete += e;
    }

    /// <summary>
    ///     怪物在前奔跑
    /// </summary>
    public void OnRun()
    {
        // Forward movement stops entirely while GlobalManager forbids monster movement.
        if (!GlobalManager.CanMonsterMove)
        {
            return;
        }

        // The monster moves left in world space at 2 units per second. With a deltaTime of 0.02
        // that is 0.04 units per call.
        transform.Translate(Vector3.left * Time.deltaTime * 2f, Space.World);
    }

    /// <summary>
    ///     怪物返回
    /// </summary>
    public void OnBackRun()
    {
        // backSpeed is recomputed here on every call, so any value ChangeSpeed set is overwritten.
        // With a hero speed of 3, the monster moves right at 4 units per second.
        backSpeed = ModuleManager.Instance.GetModule<HeroModule>().HeroSpeed + 1f;
        moveTransform.Translate(Vector3.right * Time.deltaTime * backSpeed, Space.World);
    }
}
