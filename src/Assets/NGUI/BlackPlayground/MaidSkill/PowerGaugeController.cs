/*
 * Runs the rage and combo gauges for the current maid. Each frame Update decays rage, grows the
 * combo count and redraws both sliders. When rage reaches GlobalManager.rageMaxValue, Update
 * lights the element icon, and with auto-crit on it fires ReleaseRageEffectBtn. That method plays
 * a voice and a cut-in, zeroes rage and schedules the crit effect. A timer started in Start also
 * spawns a tap effect at screen centre every second, but only while a maid with ID 1 to 5 is
 * active in single-game state.
 */
using UnityEngine;
using System.Collections;


//这是一个显示器, 女仆与勇者权能值显示视图展示
public class PowerGaugeController : MonoBehaviour
{
    const string maidTextureCutin = "ui_prefab/ui_maid_cutin";                           //女仆头切入图片
    const string maidTextureCutin_1 = "ui_prefab/ui_maid_xinderuila_cutin";
    const string maidTextureCutin_2 = "ui_prefab/ui_maid_xiaohongmao_cutin";
    const string maidTextureCutin_3 = "ui_prefab/ui_maid_ailisi_cutin";
    const string maidTextureCutin_4 = "ui_prefab/ui_maid_bingxuenvwang_cutin";

    public static PowerGaugeController _instance;           // 状态控制器单例

    UISprite elementSprite;                                 // 女仆属性状态的精灵图片
    bool isRageValueAdd;
    public bool IsRageValueAdd                              // 怒气是否填充
    {
        get { return isRageValueAdd; }
        set { isRageValueAdd = value; }
    }
    UILabel rageLable;                                      // 怒气值数值文本
    UISlider rageSlider;                                    // 怒气值滑动条
    float rageTimer = 0;
    float clickTimer = 0;
    public float RageValue                                  // 怒气值
    {
        get { return rageValue; }
        set { rageValue = value; }
    }
    public int ClickValue                                   // 连击数
    {
        get { return clickValue; }
        set { clickValue = value; }
    }
    UILabel clickLable;                                     // 连击数文本
    UISlider clickSlider;                                   // 连击数滑动条

    bool isAutoAttack;                                      // 判断该角色是否能自动点击
    /// <summary>
    /// Read only when Start schedules InvokeRepeating, so changing it later does not alter the
    /// interval.
    /// </summary>
    float autoAttackCount = 1.0f;                           // 自动点击时间间隔
    bool isAutoPlayCrit = true;                             // 是否每次怒气值满后自动播放暴击动画
    Vector3 tapPos;                                         // 九宫格中点

    UISprite releaseBtn;                                    // 按键精灵

    /// <summary>
    /// Looks up fixed child paths. The prefab must contain elementSprite, rageForground and
    /// clickForground (each with a Label child) and releaseBtn, or these lookups throw.
    /// </summary>
    void Awake()
    {
        _instance = this;
        tapPos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        elementSprite = transform.Find("elementSprite").GetComponent<UISprite>();
        rageLable = transform.Find("rageForground/Label").GetComponent<UILabel>();
        rageSlider = transform.Find("rageForground").GetComponent<UISlider>();
        clickLable = transform.Find("clickForground/Label").GetComponent<UILabel>();
        clickSlider = transform.Find("clickForground").GetComponent<UISlider>();
        releaseBtn = transform.Find("releaseBtn").GetComponent<UISprite>();
    }

    void Start()
    {
        // 显示属性图标
        if (NetMessageStation.Instance.RoleDataTable.CurrentMaidId != 0 && NetMessageStation.Instance.RoleDataTable.CurrentMaidId != 6)
        {

            // IDs 0 and 6 get no element icon. For any other ID the icon starts dimmed at 0.23
            // alpha, and only Update raises it to full once rage is full. An empty name leaves the
            // prefab's sprite unchanged.
            string result = ModuleManager.Instance.GetModule<MaidModule>().GetMaidElementSprite(NetMessageStation.Instance.RoleDataTable.CurrentMaidId);
            if (result != null && result != string.Empty)
            {
                elementSprite.spriteName = result;
            }
            elementSprite.alpha = 0.23f;
        }
        else
        {
             elementSprite.spriteName = null;
        }

        // 注册按键方法
        UIEventListener.Get(releaseBtn.gameObject).onClick = ReleaseRageEffectBtn;

        // 进行自动攻击的判断
        checkIsCanAutoAttack();
        // 定时器
        InvokeRepeating("automaticAttack", 0.0f, autoAttackCount);
    }

    float rageValue = 1f;                                   // 初始怒气值
    int clickValue = 80000;                                 // 初始连击数
    
    void Update()
    {
        // 判断怒气条的显示状态
        if (rageValue >= GlobalManager.rageMaxValue)
        {
            // Clamps any overshoot before the display and the auto-crit check; for example, 103
            // against a max of 100 becomes 100.
            RageValue = GlobalManager.rageMaxValue;
            elementSprite.alpha = 1f;
            releaseBtn.gameObject.SetActive(true);
            IsRageValueAdd = false;    
            
            // 判断是否自动触发暴击动画
            if (isAutoPlayCrit)
            {
                // This call zeroes rage, so the next block runs in the same frame and hides the
                // button again before anything is drawn.
                ReleaseRageEffectBtn(releaseBtn.gameObject);
            }
        }

        if (rageValue < GlobalManager.rageMaxValue)
        {// 怒气值不满的情况
            elementSprite.alpha = 0.23f;
            releaseBtn.gameObject.SetActive(false);
            IsRageValueAdd = true;
        }

        // 怒气值随时间变化
        if (rageValue <= GlobalManager.rageMaxValue && rageValue >= 0)
        {
            // Accumulates frame time and removes 3 rage for each full 20 seconds. Subtracting 20
            // instead of zeroing keeps the leftover, so 20.3 s carries 0.3 s into the next tick.
            // The clamp stops a rage of 2 from reaching -1.
            rageTimer += Time.deltaTime;
            if (rageTimer > 20f)
            {
                RageValue -= 3;
                if (rageValue < 0)
                {
                    rageValue = 0;
                }
                rageTimer -= 20f;
            }
        }

        // The text shows rage truncated to a whole number, so 57.8 shows as 57. The slider gets
        // the 0 to 1 fraction.
        rageLable.text = (int)RageValue + "/" + GlobalManager.rageMaxValue;
        rageSlider.value = RageValue / GlobalManager.rageMaxValue;


        // 连击数随时间变化
        if (clickValue <= GlobalManager.clickMaxValue && clickValue >= 0)
        {
            // While the combo count stays within 0..clickMaxValue, it gains 50 for each 20
            // seconds. Outside that range it snaps back to 80000.
            clickTimer += Time.deltaTime;
            if (clickTimer > 20f)
            {
                ClickValue += 50;
                clickTimer -= 20f;
            }
        }
        else
        {
            clickValue = 80000;
        }

        clickLable.text = ClickValue + "/" + GlobalManager.clickMaxValue;
        clickSlider.value = ClickValue / GlobalManager.clickMaxValue;
    }

    // 女仆怒气暴击
    public void ReleaseRageEffectBtn(GameObject obj)
    {
        // Both the button click and the auto-crit path in Update come through here, so they share
        // the same voice, cut-in and rage reset.
        AudioManager.Instance.PlayAudioEffect("s34_girls_cutin", false);
        MaidTextureCutIn();
        releaseBtn.gameObject.SetActive(false);
        rageValue = 0f;

        // The coroutine is hosted by Game.Instance rather than this component, and it spawns the
        // crit effect 1.2 s later.
        Game.Instance.StartCoroutine(MaidRageEffectShow());
    }

    #region -------------------变换立绘CutIn相关----------------

    /// <summary>
    /// 根据当前女仆播放CutIn立绘，并重新检验自动点击模式
    /// </summary>
    public void MaidTextureCutIn()
    {
        // Auto attack is rechecked here because the current maid ID may have changed since Start.
        ChangeMaidCutInTex(NetMessageStation.Instance.RoleDataTable.CurrentMaidId);
        checkIsCanAutoAttack();
    }

    /// <summary>
    /// 创建一个CutIn女仆立绘
    /// </summary>
    /// <param name="maidCutinStr">目标立绘的图片字符串</param>
	public void InitMaidCutInTex(string maidCutinStr)
	{
        #region 创建和删除女仆立绘
		// Each call creates a new cut-in under this gauge's parent, at the world origin.
		// DestoryMaidTexObj removes it one second later, also running on Game.Instance.
		GameObject go = Instantiate(Resources.Load(maidCutinStr) as GameObject) as GameObject;
		go.transform.parent = transform.parent; 
		go.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		go.transform.localScale = new Vector3(1, 1, 1);
		Game.Instance.StartCoroutine(DestoryMaidTexObj(go));
        #endregion 
	}

    /// <summary>
    /// 根据女仆的ID变换相应的立绘
    /// </summary>
    /// <param name="maidid">女仆ID</param>
    public void ChangeMaidCutInTex(int maidid)
    {
        // IDs 1 to 5 each pair a voice clip with a cut-in prefab, and ID 1 uses the generic cut-in
        // path. Any other ID only logs a message, so no cut-in appears.
        switch (maidid)
        {
            case 1:
                AudioManager.Instance.PlayAudioEffect("vc_01_l12", false);
                InitMaidCutInTex(maidTextureCutin);
                break;
            case 2:
                AudioManager.Instance.PlayAudioEffect("vc_02_l13", false);
                InitMaidCutInTex(maidTextureCutin_1);
                break;
            case 3:
                AudioManager.Instance.PlayAudioEffect("vc_03_l12", false);
                InitMaidCutInTex(maidTextureCutin_2);
                break;
            case 4:
                AudioManager.Instance.PlayAudioEffect("vc_04_l12", false);
                InitMaidCutInTex(maidTextureCutin_3);
                break;
            case 5:
                AudioManager.Instance.PlayAudioEffect("vc_05_l12", false);
                InitMaidCutInTex(maidTextureCutin_4);
                break;
            default:
                Debug.Log("不存在的女仆ID！！！");
                break;
        }
    }
    #endregion

    /// <summary>
    /// 切换了女仆的时候更换属性图片
    /// </summary>
    /// <param name="id"></param>
    public void ChangeElementIcon(int id)
    {
        string result = ModuleManager.Instance.GetModule<MaidModule>().GetMaidElementSprite(id);
        if (result != null && result != string.Empty)
        {
            elementSprite.spriteName = result;
        }
    }

    // 切换女仆后检验是否进入自动点击模式
    void checkIsCanAutoAttack()
    {
        int result = NetMessageStation.Instance.RoleDataTable.CurrentMaidId;
        if (result >= 1 && result <= 5)
        {
            isAutoAttack = true;
        }
        else
        {
            isAutoAttack = false;
        }
    }

    // 自动攻击，定时攻击，每隔autoAttackCount(s)就会触发一次额外的攻击效果
    void automaticAttack()
    {
        // Runs on every repeating tick but acts only when auto attack is on and the hook module is
        // in SingleGame state. The effect is spawned at the screen centre cached in Awake.
        if (isAutoAttack && ModuleManager.Instance.GetModule<HookModule>().CurrentGameState == GameState.SingleGame)
        {
            ModuleManager.Instance.GetModule<ClickSEffectModule>().InitializeTX(tapPos);
        }       
    }

    // 销毁立绘预置体
    IEnumerator DestoryMaidTexObj(GameObject obj)
    {
        yield return new WaitForSeconds(1f);
        Destroy(obj);
    }

    // 女仆怒气值暴击动画
    IEnumerator MaidRageEffectShow()
    {
        yield return new WaitForSeconds(1.2f);
        ModuleManager.Instance.GetModule<ClickSEffectModule>().InitializeCritTx();
    }
}
