/*
 * Shows the detail view for summoning one miracle and carries out the summon. ShowMiracleData
 * reads the miracle ID that the list panel stored in MiracleModule.onclickMiracleID and looks it
 * up in the module's MiracleDataDic. It fills the icon, name, level cap, descriptions and both
 * costs. It also writes the ID into the two button names so the click handlers can recover it.
 * Either summon button sends Miracle_Refresh with that ID, deducts the cost through HeroModule,
 * closes this panel and the call-list panel, recalculates attack, and reports the spend to
 * TalkingData. A shortage marker appears on each button when its cost exceeds the balance in
 * RoleDataTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMiracleCall : BaseUI
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UISprite closeBtn;
    /// <summary>
    /// 图标
    /// </summary>
    private UISprite miracleIcon;
    /// <summary>
    /// 名字
    /// </summary>
    private UILabel miracleName;
    /// <summary>
    /// 等级限制
    /// </summary>
    private UILabel miracleLvLimit;
    /// <summary>
    /// 描述文字
    /// </summary>
    private UILabel miracleDes;
    /// <summary>
    /// 原始描述文字
    /// </summary>
    private UILabel miracleOriginDes;
    /// <summary>
    /// 使用结晶召唤按钮
    /// </summary>
    private UISprite stoneBtn;
    /// <summary>
    /// 使用钻石召唤按钮
    /// </summary>
    private UISprite crystalBtn;
    /// <summary>
    /// 结晶不足标识
    /// </summary>
    private UILabel callMiracleUsedCrystal;
    /// <summary>
    /// 钻石不足标识
    /// </summary>
    private UILabel callMiracleUsedDiamond;
    /// <summary>
    /// 使用结晶标识
    /// </summary>
    private UISprite useCrystalBg;
    /// <summary>
    /// 使用钻石标识
    /// </summary>
    private UISprite useDiamondBg;

    /// <summary>
    /// 弹出的缩放动画
    /// </summary>
    private TweenScale miracleCallPanelTween;

    /// <summary>
    /// 存储被召唤的神迹
    /// </summary>
    Dictionary<int, MiracleData> miracleDataDic;
    
    /// <summary>
    /// 构造方法
    /// </summary>
    public UIMiracleCall()
    {
    }

    /// <summary>
    /// 得到UI的类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_miracle_call_panel;
    }

    /// <summary>
    /// LOAD顶级入口
    /// </summary>
    protected override void OnLoad()
    {   
        base.OnLoad();

        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), new ControllerHandler(this.OnLanguageChanged));
        // The dictionary reference is cached once here. ShowMiracleData indexes it by the clicked
        // ID, so a missing ID throws KeyNotFoundException.
        miracleDataDic =ModuleManager.Instance.GetModule<MiracleModule>().MiracleDataDic;
        #region 查找UI组件

        closeBtn = base.transform.Find("bg/close_btn").GetComponent<UISprite>();
        miracleIcon = base.transform.Find("bg/Container/miracleIcon").GetComponent<UISprite>();
        miracleName = base.transform.Find("bg/Container/miracleName").GetComponent<UILabel>();
        miracleLvLimit = base.transform.Find("bg/Container/miracleLvLimit").GetComponent<UILabel>();
        miracleDes = base.transform.Find("bg/Container/miracleDes").GetComponent<UILabel>();
        miracleOriginDes = base.transform.Find("bg/originBg/Label").GetComponent<UILabel>();
        stoneBtn = base.transform.Find("bg/useStoneBtn").GetComponent<UISprite>();
        crystalBtn = base.transform.Find("bg/useCrystalBtn").GetComponent<UISprite>();
        miracleCallPanelTween = base.transform.GetComponent<TweenScale>();
        callMiracleUsedCrystal = base.transform.Find("bg/useStoneBtn/useStoneNum").GetComponent<UILabel>();
        callMiracleUsedDiamond = base.transform.Find("bg/useCrystalBtn/useCrystalNum").GetComponent<UILabel>();
        useCrystalBg = base.transform.Find("bg/useStoneBtn/useStoneBg").GetComponent<UISprite>();
        useDiamondBg = base.transform.Find("bg/useCrystalBtn/useCrystalBg").GetComponent<UISprite>();

        UILabel callSoneBtnText = stoneBtn.transform.FindChild("Label").GetComponent<UILabel>();
        UILabel callCrystalBtnText = crystalBtn.transform.FindChild("Label").GetComponent<UILabel>();
        // Both buttons share the same localization key. Their labels are set only here, while
        // OnLanguageChanged re-runs ShowMiracleData, which does not touch these labels.
        callSoneBtnText.text = Singleton<LanguageManager>.Instance.GetValue("召唤", callSoneBtnText);
        callCrystalBtnText.text = Singleton<LanguageManager>.Instance.GetValue("召唤", callCrystalBtnText);

        UILabel originHintLabel = base.transform.FindChild("bg/miracleOriginDes").GetComponent<UILabel>();
        originHintLabel.text = Singleton<LanguageManager>.Instance.GetValue("召唤奇迹后，奇迹雕像列表将重新刷新", originHintLabel);
        #endregion

        //事件绑定
        AddBtnListener();

        //数据初始化
        ShowMiracleData();
    }

    #region UI界面上按钮事件
    private void AddBtnListener()
    {
        //关闭神迹召唤界面按钮
        UIEventListener.Get(closeBtn.gameObject).onClick = OnClickCloseBtn;

        //点击召唤按钮
        UIEventListener.Get(stoneBtn.gameObject).onClick = OnClickCallStoneBtn;
        //点击使用按钮
        UIEventListener.Get(crystalBtn.gameObject).onClick = OnClickCallCrystalBtn;
    }

    /// <summary>
    /// 点击关闭UI按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickCloseBtn(GameObject obj)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common);
        this.StartCoroutine(this.CloseThisPanel());
    }

    /// <summary>
    /// 关闭当前面板
    /// </summary>
    private IEnumerator CloseThisPanel()
    {
        this.miracleCallPanelTween.PlayReverse();
        yield return new WaitForSeconds(0.2f);
        UIManager.Instance.CloseUI(EnumUIType.ui_miracle_call_panel);
    }
    #endregion

    #region 控件数据显示

    /// <summary>
    /// 显示对应ID神迹的数据
    /// </summary>
    public void ShowMiracleData()
    {
       // onclickMiracleID must be set before this panel opens. The list panel's
       // OnClickMiracleCallBtn stores it immediately before opening this panel.
       int id= ModuleManager.Instance.GetModule<MiracleModule>().onclickMiracleID;
       MiracleData  miracle=miracleDataDic[id];
       miracleIcon.spriteName = miracle.MiracleIconName;
       miracleName.text =  Singleton<LanguageManager>.Instance.GetValue(miracle.MiracleName, miracleName);
       // The localized text carries a {0} placeholder that receives MiracleMaxLv as the extra
       // argument, producing for example "Lv.20".
       miracleLvLimit.text = Singleton<LanguageManager>.Instance.GetValue("等级上限：   Lv.{0}", miracleLvLimit, miracle.MiracleMaxLv);
       // The description is formatted with MiracleOrigionAddition as its argument.
       miracleDes.text= Singleton<LanguageManager>.Instance.GetValue(miracle.MiracleDe, miracleDes, miracle.MiracleOrigionAddition); ;
       miracleOriginDes.text = Singleton<LanguageManager>.Instance.GetValue(miracle.MiracleOriginDes, miracleOriginDes); 
       // The two button names encode the ID: for ID 7 they become "7" and "7_dia". The stone
       // handler sends stoneBtn.name as is, and the diamond handler splits off the "_dia" suffix.
       stoneBtn.name = miracle.MiracleID.ToString();
       crystalBtn.name = miracle.MiracleID.ToString()+"_dia";
       //结晶和钻石召唤神迹所使用的消耗
       callMiracleUsedCrystal.text = "-"+ModuleManager.Instance.GetModule<MiracleModule>().CallMiracleUsedCrystal();
       callMiracleUsedDiamond.text = "-"+ModuleManager.Instance.GetModule<MiracleModule>().CallMiracleUsedDiamond();
       CheckCrystalCall();
       CheckDiamondCall();
    }

    /// <summary>
    /// 语言改变，改变文字
    /// </summary>
    private void OnLanguageChanged(Notification notify)
    {
        // Re-running the whole display also recomputes the cost labels and the shortage markers,
        // not just the translated text.
        ShowMiracleData();
    }

	#endregion

	#region 点击召唤按钮后相关效果
	/// <summary>
	/// 点击召唤按钮
	/// </summary>
	public void OnClickCallStoneBtn(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common);
		Debug.Log ("用力量结晶召唤!!!!!");
		// The cost is read into a local before the notification and the deduction. The amount
		// subtracted is therefore the cost at click time, while the analytics value further down
		// is computed again afterwards.
		int price = ModuleManager.Instance.GetModule<MiracleModule>().CallMiracleUsedCrystal();
		//发送神迹刷新相关通知
		MessageController.Instance.SendNotification (MessageTypes.LocalMessageType.Miracle_Refresh.ToString(),this,stoneBtn.name);
        //召唤奇迹，扣除占神的力量结晶
        ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal -= price;
        //关闭召唤界面
        ClosePanel();
        //刷新奇迹界面上攻击
        UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_panel).GetComponent<UIMiracle>().RefAtkLabel();
        // After the crystal deduction, tap attack is recalculated first and hero attack is updated
        // second.
        ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();
        ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(null);
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("Type", "召唤奇迹");
		dic.Add("MiracleId", stoneBtn.name);
		// The logged cost is the current CallMiracleUsedCrystal() minus the first entry of
		// MiraclePropList's SummonUsedCrystal, evaluated after the summon. For example, 300 minus
		// 100 is logged as "200".
		dic.Add("CostPowerCrystal",( ModuleManager.Instance.GetModule<MiracleModule>().CallMiracleUsedCrystal()-ModuleManager.Instance.GetModule<MiracleModule>().MiraclePropList[0].SummonUsedCrystal).ToString ());
		TalkingDataSDK.OnEvent ("ConsumePowerCrystal", dic);

	}
	/// <summary>
	/// 点击召唤按钮
	/// </summary>
	private void OnClickCallCrystalBtn(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common);
		// The clicked object is crystalBtn, named like "7_dia". Splitting on '_' gives ["7",
		// "dia"], and the first part is the ID.
		char[]spearator={'_'};
		string[] strArr=obj.name.Split(spearator);
		string id=strArr[0];
		Debug.Log ("用钻石召唤!!!!!+ID:"+id);
		// Diamonds go through ReduceHeroDiamond, whereas crystals are subtracted directly from
		// HeroModule.PowerCrystal.
		int price = ModuleManager.Instance.GetModule<MiracleModule>().CallMiracleUsedDiamond();
		//发送神迹刷新相关通知
		MessageController.Instance.SendNotification (MessageTypes.LocalMessageType.Miracle_Refresh.ToString(),this,id);

		//召唤奇迹，扣除占神的钻石
		ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroDiamond(price);
		//关闭召唤界面
		ClosePanel();
		//刷新奇迹界面上攻击
		UIManager.Instance.GetUIObject(EnumUIType.ui_miracle_panel).GetComponent<UIMiracle>().RefAtkLabel();
		ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();
		ModuleManager.Instance.GetModule<HeroModule>().AddheroAtk(null);
		// The amount reported to OnPurchase is CallMiracleUsedDiamond() minus the first prop
		// entry's SummonUsedDiamond, computed after the summon, with a quantity of 1.
		TalkingDataSDK.OnPurchase("召唤奇迹",1,(ModuleManager.Instance.GetModule<MiracleModule>().CallMiracleUsedDiamond()-ModuleManager.Instance.GetModule<MiracleModule>().MiraclePropList[0].SummonUsedDiamond));

	}

    /// <summary>
    /// 关闭召唤界面
    /// </summary>
	private void ClosePanel()
	{
		// The call-list panel closes together with this one, so a summon returns past both panels.
		// Neither close plays the reverse tween.
		UIManager.Instance.CloseUI(EnumUIType.ui_miracle_call_panel);
		UIManager.Instance.CloseUI(EnumUIType.ui_miracle_callnew_panel);
	}
	#endregion
	
	private void CheckCrystalCall()
	{
		// The comparison is strict: a cost of 100 against a balance of 100 hides the marker, and a
		// cost of 101 shows it. The balance comes from RoleDataTable, not HeroModule.
		if (ModuleManager.Instance.GetModule<MiracleModule>().CallMiracleUsedCrystal()>NetMessageStation.Instance.RoleDataTable.PowerCrystal) 
		{
			useCrystalBg.gameObject.SetActive(true);
		}
		else
		{
			useCrystalBg.gameObject.SetActive(false);
		}
		
	}
	
	private void CheckDiamondCall()
	{
		// The strict greater-than rule also applies to diamonds: a cost equal to the Diamond
		// balance leaves the marker hidden.
		if (ModuleManager.Instance.GetModule<MiracleModule>().CallMiracleUsedDiamond()>NetMessageStation.Instance.RoleDataTable.Diamond)
		{
			useDiamondBg.gameObject.SetActive(true);
		}
		else
		{
			useDiamondBg.gameObject.SetActive(false);
			
		}
	}
}
