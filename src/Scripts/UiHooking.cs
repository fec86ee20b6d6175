/*
 * Runs the panel for an ongoing idle ("hook") session. OnLoad reads the remaining time and the
 * length of one round from HookModule, caches the panel's widgets, fills them, wires the two
 * buttons and starts a one-second UpdateTimeUI tick. Every frame, OnUpdate counts remainTime down
 * and fills the progress slider over each round, asking HookModule to load the next round when a
 * round's time is used up. The tick writes the shrinking time back to HookModule and calls
 * HookComplete once it goes negative. Both buttons open the same confirmation panel, and
 * setBuyUIData fills it for stopping or for instant completion depending on which button was
 * clicked.
 */
using UnityEngine;

public class UiHooking : BaseUI
{
    UILabel desLabel;
    UILabel timeLabel;
    UILabel time;
    UILabel roundLabel;
    UILabel round;
    UILabel cancelLabel;
    UILabel completeLabel;
    UISlider prograss;
 
    GameObject cancelBtn;
    GameObject completeBtn;
    /// <summary>
    /// Seconds left in the whole session; counted down per frame in OnUpdate.
    /// </summary>
    float remainTime;
    /// <summary>
    /// Length of one round in seconds, read once in OnLoad.
    /// </summary>
    float onceRoundTime;
    /// <summary>
    /// Seconds spent in the current round; set back to zero each time a round finishes.
    /// </summary>
    float onceConsumeTime;
    public override EnumUIType GetUIType()

    {
        return EnumUIType.ui_hooking_panel;
    }
    protected override void OnLoad()
    {
        // remainTime must be read before InitUIData, which formats it into the time label.
        remainTime = ModuleManager.Instance.GetModule<HookModule>().HookRemainTime;
        UnityEngine.Debug.Log("UI挂机ing界面获得的剩余时间  :" + remainTime);
        onceRoundTime = ModuleManager.Instance.GetModule<HookModule>().OnceRoundTime;
        UnityEngine.Debug.Log("onceRoundTime  :" + onceRoundTime);
        // GetUIObject runs first because InitUIData and AddBtnListener use the fields it fills.
        GetUIObject();
        InitUIData();
        AddBtnListener();
        // Starts at once and repeats every second, so the label and HookModule update once a
        // second while OnUpdate runs every frame.
        InvokeRepeating("UpdateTimeUI", 0, 1f);
 
    }
  
 
    protected override void OnUpdate(float deltaTime)
    {
        // Once remainTime is below zero, the countdown, the round switching and the slider all
        // stop changing.
        if (remainTime >= 0)
        {
            remainTime -= deltaTime;
            onceConsumeTime += deltaTime;

            // The overshoot past onceRoundTime is dropped rather than carried into the next round,
            // because the counter is set to zero.
            if (onceConsumeTime >= onceRoundTime)
            {
                onceConsumeTime = 0;
                ModuleManager.Instance.GetModule<HookModule>().LoadNextHookRound();
                UpdateRoundUI();
            }

            if (prograss != null)
            {
                // Fraction of the current round done, e.g. 12 of 30 seconds gives 0.4.
                prograss.value = onceConsumeTime / onceRoundTime;
            }
        }
    }

    void GetUIObject()
    {
        desLabel = transform.FindChild("bg/des_label").GetComponent<UILabel>();
        timeLabel = transform.FindChild("bg/sprite/timelabel").GetComponent<UILabel>();
        time = transform.FindChild("bg/sprite/time").GetComponent<UILabel>();
        roundLabel = transform.FindChild("bg/sprite/roundlabel").GetComponent<UILabel>();
        round = transform.FindChild("bg/sprite/roundid").GetComponent<UILabel>();
        cancelLabel = transform.FindChild("bg/sprite/cancelbtn/Label").GetComponent<UILabel>();
        completeLabel = transform.FindChild("bg/sprite/completebtn/Label").GetComponent<UILabel>();
        cancelBtn = transform.FindChild("bg/sprite/cancelbtn").gameObject;
        completeBtn = transform.FindChild("bg/sprite/completebtn").gameObject;
        prograss = transform.FindChild("prograsssprite").GetComponent<UISlider>();
        
    }

    void InitUIData()
    {
        desLabel.text = Singleton<LanguageManager>.Instance.GetValue("退出游戏挂机不中断 停止挂机后领取收益", desLabel);
        timeLabel.text = Singleton<LanguageManager>.Instance.GetValue("剩余时间", timeLabel);
        time.text = TranTimeFormat(remainTime);
        roundLabel.text = Singleton<LanguageManager>.Instance.GetValue("到达关卡", roundLabel);
       // Current round over target round, e.g. "3/10".
       round.text = ModuleManager.Instance.GetModule<HookModule>().CurrentHookId.ToString()+"/"+ModuleManager.Instance.GetModule<HookModule>().HookArriveId.ToString();
        cancelLabel.text = Singleton<LanguageManager>.Instance.GetValue("取消挂机", cancelLabel);
        completeLabel.text = Singleton<LanguageManager>.Instance.GetValue("立即完成", completeLabel);
        prograss.value = 0;
    }
     void AddBtnListener()
     {
    
         UIEventListener.Get(cancelBtn).onClick = CloseUI;
         UIEventListener.Get(completeBtn).onClick = CompleteNow;
     }
     public void UpdateRoundUI()
     {
         // Read from RoundModule, not HookModule, after LoadNextHookRound has run.
         int currentRoundId = ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id;
         UnityEngine.Debug.Log("当前关卡id：   " + currentRoundId);
         int arriveRoundId = ModuleManager.Instance.GetModule<HookModule>().HookArriveId;

         // The label is left unchanged once the current round passes the target, so it never shows
         // e.g. "11/10".
         if (currentRoundId <= arriveRoundId)
         {
             round.text = currentRoundId.ToString() + "/" + arriveRoundId.ToString();  
         }
     }
    
     //每秒更新时间
     void UpdateTimeUI()
     {
         if (remainTime >= 0)
         {
             time.text = TranTimeFormat(remainTime);
             // Truncated to whole seconds so HookModule keeps the latest remaining time, e.g.
             // 125.7 is stored as 125.
             ModuleManager.Instance.GetModule<HookModule>().HookRemainTime = (int)remainTime;
         }
       
         // A separate check, not an else: while remainTime stays negative, every tick calls
         // HookComplete.
         if ( remainTime < 0 )
         {
             ModuleManager.Instance.GetModule<HookModule>().HookComplete();
         }
         
     }
     void CompleteNow(GameObject btn)
     {
         UIManager.Instance.OpenUI(EnumUIType.ui_hookbuy_panel);
         // The clicked button's name, "completebtn" here, selects the instant-complete content in
         // setBuyUIData.
         setBuyUIData(btn.name);
     }
     /// <summary>
     /// Opens the confirmation panel too; the name "cancelbtn" selects the stop-hooking content.
     /// </summary>
     void CloseUI(GameObject btn)
     {
         UIManager.Instance.OpenUI(EnumUIType.ui_hookbuy_panel);
         setBuyUIData(btn.name);         
     }
     void setBuyUIData(string msg)
     {
         // If the panel object is not found, nothing is filled.
         GameObject tipsObj = UIManager.Instance.GetUIObject(EnumUIType.ui_hookbuy_panel);

         if (tipsObj != null)
         {
             UILabel showDes = tipsObj.transform.FindChild("deslabel").GetComponent<UILabel>();
             GameObject cancelBiutton = tipsObj.transform.FindChild("cancelbtn").gameObject;
             UILabel cancelLabel = cancelBiutton.transform.FindChild("Label").GetComponent<UILabel>();
             GameObject sureBiutton = tipsObj.transform.FindChild("surebtn").gameObject;
             UILabel sureLabel = sureBiutton.transform.FindChild("Label").GetComponent<UILabel>();
             // Matches because the hooking panel's cancel button and the confirmation panel's
             // cancel button are both named "cancelbtn"; any other name gets the instant-complete
             // content.
             if (msg == cancelBiutton.name)
             {
                 showDes.text = Singleton<LanguageManager>.Instance.GetValue("您确定要就此中断挂机？", showDes);
                                  sureLabel.text =Singleton<LanguageManager>.Instance.GetValue("果断停止",sureLabel);
                  // The sure button's listener is replaced each time, so it runs only the handler
                  // for the mode opened last.
                  UIEventListener.Get(sureBiutton).onClick = uiBuyStop;
             }
             else
             {
                 // {0} is filled with the diamond cost reported by HookModule.
                 showDes.text = Singleton<LanguageManager>.Instance.GetValue("是否花费{0}魔晶立即完成挂机", showDes,ModuleManager.Instance.GetModule<HookModule>().GetCompleteNeedDiamond());
                 sureLabel.text = Singleton<LanguageManager>.Instance.GetValue("立即完成", sureLabel);
                 UIEventListener.Get(sureBiutton).onClick = uiBuyComplete;
             }
             cancelLabel.text = Singleton<LanguageManager>.Instance.GetValue("我再想想", cancelLabel);
             UIEventListener.Get(cancelBiutton).onClick = uiBuyCancel;
         }
     }
     void uiBuyCancel(GameObject btn)
     {
         // Only closes the confirmation panel; the session keeps running.
         UIManager.Instance.CloseUI(EnumUIType.ui_hookbuy_panel);
     }
     void uiBuyComplete(GameObject btn)
     {
         ModuleManager.Instance.GetModule<HookModule>().HookCompleteImmediately();
     }
     void uiBuyStop(GameObject btn)
     {
         ModuleManager.Instance.GetModule<HookModule>().HookStop();
     }
     
     string TranTimeFormat(float time)
     {
	// Example: 3725 seconds gives Hours 1, Minutes floor(125 / 60) = 2 and Seconds floor(125 % 60)
	// = 5, so "01:02:05"; fractions of a second are dropped.
	int Hours = Mathf.FloorToInt(time / 3600.0f);
	int Minutes = Mathf.FloorToInt( (time - 3600 * Hours) / 60.0f );
	int Seconds = Mathf.FloorToInt((time - 3600 * Hours) % 60.0f);
    return Hours.ToString("00") + ":" + Minutes.ToString("00") + ":" + Seconds.ToString("00");
     }
}
