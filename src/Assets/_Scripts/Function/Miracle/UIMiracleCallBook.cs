/*
 * Lists up to four miracles the player can summon and offers a paid reroll of that list. On load
 * it caches the module's MiracleDataDic and MiraclePropList. GetMriacleIndex then decides the ID
 * list and stores it in MiracleDataTable. OnLoadMriacleBook reads the stored list back and builds
 * one item per ID, and RegisteredEvents turns each item's first child into a summon button. A
 * summon click stores the ID in MiracleModule.onclickMiracleID and opens the summon detail panel.
 * Both refresh buttons destroy the items, draw a new random set of unowned IDs, rebuild and rebind
 * the items, deduct the cost, and report it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMiracleCallBook : BaseUI
{
    #region param


	/// <summary>
	/// 关闭按钮
	/// </summary>
	private UISprite closeBtn;
    /// <summary>
    /// 力量结晶刷新按钮
    /// </summary>
    private UISprite useStoneBtn;
    /// <summary>
    /// 钻石
    /// </summary>
    private UISprite useCrystalBtn;
    /// <summary>
    /// 提示面具
    /// </summary>
    private UISprite hintMask;
    /// <summary>
    ///提示文字 
    /// </summary>
    private UILabel hintisAllLable;

    /// <summary>
    /// 华丽纹
    /// </summary>
    private UISprite huawen_1;

    /// <summary>
    /// 华丽纹
    /// </summary>
    private UISprite huawen_2;

    /// <summary>
    /// 显示纹理图片
    /// </summary>
    private UITexture bgTexture;
    /// <summary>
    ///刷新奇迹所用的能量 
    /// </summary>
    private UILabel refreshUsedCrystal;
    /// <summary>
    /// 刷新奇迹所用的钻石
    /// </summary>
    private UILabel refreshUsedDiamond;
    /// <summary>
    /// 力量结晶不足标识
    /// </summary>
    private UISprite useCrystalBg;
    /// <summary>
    /// 钻石不足标识
    /// </summary>
    private UISprite useDiamondBg;

	/// <summary>
	/// 弹出的缩放动画
	/// </summary>
	private TweenScale miracleCallbookPanelTween;

	/// <summary>
	/// 布局
	/// </summary>
	private UIGrid miracleGrid;

	/// <summary>
	/// 实例化的小物体
	/// </summary>
	private GameObject miracleItem;

	/// <summary>
	/// 携带神迹召唤数据的集合
	/// </summary>
	Dictionary<int, MiracleData> miracleDataDic;

	/// <summary>
	/// 携带神迹属性数据的集合
	/// </summary>
	List<MiraclePropData> miraclePropData;

	/// <summary>
	/// 存储每个item，以便刷新文字
	/// </summary>
	List<GameObject> maracleItems = new List<GameObject>();

	/// <summary>
	/// Holds the IDs currently displayed. OnLanguageChanged pairs entry i with maracleItems[i], so
	/// both lists must be rebuilt together.
	/// </summary>
	List<int> mircaleIndex=new List<int>();
	#endregion

	#region 生命周期
	
	/// <summary>
	/// 构造方法
	/// </summary>
	public UIMiracleCallBook()
	{
	}
	
	/// <summary>
	/// 得到UI的类型
	/// </summary>
	/// <returns></returns>
	public override EnumUIType GetUIType()
	{
		return EnumUIType.ui_miracle_callnew_panel;
	}
	
	/// <summary>
	/// LOAD顶级入口
	/// </summary>
	protected override void OnLoad()
	{
		base.OnLoad();

        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), new ControllerHandler(this.OnLanguageChanged));
        // Both collections are cached by reference. RefreshData looks each displayed ID up in
        // miracleDataDic, and a missing key throws.
        miracleDataDic = ModuleManager.Instance.GetModule<MiracleModule> ().MiracleDataDic;
		miraclePropData = ModuleManager.Instance.GetModule<MiracleModule> ().MiraclePropList;

		#region 查找UI组件
		
		closeBtn = base.transform.Find("bg/close_btn").GetComponent<UISprite>();
		useStoneBtn = base.transform.Find("bg/useStoneBtn").GetComponent<UISprite>();
		useCrystalBtn = base.transform.Find ("bg/useCrystalBtn").GetComponent<UISprite> ();
		hintMask = base.transform.Find ("bg/hintMask").GetComponent<UISprite> ();
		hintisAllLable = base.transform.Find ("bg/hintisAll").GetComponent<UILabel> ();
		huawen_1 = base.transform.Find ("bg/huawen_1").GetComponent<UISprite> ();
		huawen_2 = base.transform.Find ("bg/huawen_2").GetComponent<UISprite> ();
		bgTexture=	base.transform.Find ("bg/backgroundBg").GetComponent<UITexture> ();
		miracleGrid = base.transform.Find ("bg/Grid").GetComponent<UIGrid>();
		miracleCallbookPanelTween = base.transform.GetComponent<TweenScale> ();
		refreshUsedCrystal = base.transform.Find ("bg/useStoneBtn/useStoneNum").GetComponent<UILabel>();
		refreshUsedDiamond = base.transform.Find ("bg/useCrystalBtn/usecrystalNum").GetComponent<UILabel>();
		useCrystalBg = base.transform.Find ("bg/useStoneBtn/useStoneBg").GetComponent<UISprite> ();
		useDiamondBg = base.transform.Find ("bg/useCrystalBtn/useCrystalBg").GetComponent<UISprite> ();
        #endregion
        UILabel btnLable= base.transform.FindChild("bg/useStoneBtn/Label").GetComponent<UILabel>();
        btnLable.text = Singleton<LanguageManager>.Instance.GetValue("刷新列表",btnLable);
		//绑定按钮事件
		AddBtnListener();
		//神迹ID初始化和显示到面板上
		GetMriacleIndex ();
		OnLoadMriacleBook ();
		RegisteredEvents ();

	}
	#endregion
	
	#region UI界面上按钮事件
	private void AddBtnListener()
	{
		//关闭神迹界面按钮
		UIEventListener.Get(closeBtn.gameObject).onClick = OnClickCloseBtn;
        //点击使用按钮
        UIEventListener.Get(useStoneBtn.gameObject).onClick=OnClickUseStoneBtn;
        //点击钻石刷新按钮
        UIEventListener.Get(useCrystalBtn.gameObject).onClick=OnClickUseCrystalBtn;
		
	}
	
	/// <summary>
	/// 点击关闭UI按钮
	/// </summary>
	/// <param name="obj"></param>
	private void OnClickCloseBtn(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common);
		this.StartCoroutine(this.CloseThisPanel());
	}
	
	/// <summary>
	/// 关闭当前面板
	/// </summary>
	private IEnumerator CloseThisPanel()
	{
		this.miracleCallbookPanelTween.PlayReverse();
		yield return new WaitForSeconds (0.2f);
		UIManager.Instance.CloseUI(EnumUIType.ui_miracle_callnew_panel);
	}
	#endregion


	#region 神器召唤刷新
	/// <summary>
	/// 获取需要显示的神迹的ID
	/// </summary>
	private void GetMriacleIndex()
	{


		// When the owned count equals the number of known miracles, nothing is left to summon and
		// the list is emptied.
		if(NetMessageStation.Instance.MiracleDataTable.GetOwnedMids().Length==miracleDataDic.Count)
		{
			mircaleIndex.Clear();

		}
		else
		{
			// A stored summon list from an earlier visit is reused, so reopening the panel shows
			// the same IDs until a refresh.
			mircaleIndex=NetMessageStation.Instance.MiracleDataTable.GetSummonList();
			//如果mircaleIndex没有值,刷新出4个不一样的神迹ID到面板上
			if(mircaleIndex.Count==0)
			{
				//第一次打开神迹召唤界面，从id为1~4开始

				for (int i = 1; i < 5; i++)
				{

					// With no stored list, IDs 1 through 4 are shown. These are later used
					// directly as keys into miracleDataDic.
					mircaleIndex.Add(i);

				}
			}
		}

		// Written back in every branch so that GetSummonList, called in OnLoadMriacleBook, returns
		// this same list.
		NetMessageStation.Instance.MiracleDataTable.UpdateSummonList (mircaleIndex);

	}

	/// <summary>
	/// 刷新神迹ID
	/// </summary>
	public void RefreshMriacleIDs()
	{
		mircaleIndex=NetMessageStation.Instance.MiracleDataTable.GetSummonList();
		int[] hasGetIds = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
		//已拥有所有神迹
		if(miracleDataDic.Count - hasGetIds.Length==0)
		{
			// Everything is owned, so both the local list and the stored list are emptied.
			// OnLoadMriacleBook then returns early after hiding the buttons.
			mircaleIndex.Clear();
			NetMessageStation.Instance.MiracleDataTable.UpdateSummonList(new List<int>());
	
		}
		else if(miracleDataDic.Count - hasGetIds.Length <= 4)
		{
			// With four or fewer unowned miracles, all of them are listed in random order. For
			// example, with 10 known and 7 owned, the loop keeps drawing random keys, skipping
			// owned IDs and repeats, until it holds 3 IDs. Random.Range with int arguments
			// excludes its upper bound, so each index lies in 0..Length-1.
			int[] miracleIds = new int[miracleDataDic.Count];
			miracleDataDic.Keys.CopyTo(miracleIds, 0);
			
			mircaleIndex.Clear ();
			while(true)
			{
				//随机获取ID
				int id = miracleIds[UnityEngine.Random.Range(0,miracleIds.Length)];
				
				if(!mircaleIndex.Contains(id)&&!hasGetIds.Contains(id))
				{
					mircaleIndex.Add(id);
					//达到个数退出循环
					if(mircaleIndex.Count==miracleDataDic.Count- hasGetIds.Length)
					{
						break;
					}
				}				
			}
			NetMessageStation.Instance.MiracleDataTable.UpdateSummonList (mircaleIndex);

		}
		else
		{
			// With more than four unowned miracles, the loop draws random keys until it holds 4
			// distinct IDs, none of them owned.
			int[] miracleIds = new int[miracleDataDic.Count];
			miracleDataDic.Keys.CopyTo(miracleIds, 0);
			
			mircaleIndex.Clear ();
			while(true)
			{
				//随机获取ID
				int id = miracleIds[UnityEngine.Random.Range(0,miracleIds.Length)];
				
				if(!mircaleIndex.Contains(id)&&! hasGetIds.Contains(id))
				{
					mircaleIndex.Add(id);
					//达到4个退出循环
					if(mircaleIndex.Count==4)
					{
						break;
					}
				}				
			}
			NetMessageStation.Instance.MiracleDataTable.UpdateSummonList (mircaleIndex);

		}
		

	}

	/// <summary>
	/// 关闭刷新按钮
	/// </summary>
	private void CloseRefreshBtn()
	{
		// Both checks can apply at once. With 10 known and 10 owned, the difference 0 satisfies
		// both, so the all-owned label and the hint mask both appear. With 7 owned, only the
		// second branch runs.
		int[] hasGetIds =  NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
		if(miracleDataDic.Count - hasGetIds.Length == 0)
		{
			//关闭两个召唤按钮
			useStoneBtn.gameObject.SetActive(false);
			useCrystalBtn.gameObject.SetActive(false);
			huawen_1.gameObject.SetActive(false);
			huawen_2.gameObject.SetActive(false);
			bgTexture.gameObject.SetActive(true);
			hintisAllLable.gameObject.SetActive(true);
		}
		//未拥有的神迹不超过4个
		if(miracleDataDic.Count- hasGetIds.Length <= 4)
		{
			//关闭刷新按钮，提醒可以去神迹书查看
			useStoneBtn.gameObject.SetActive(false);
			useCrystalBtn.gameObject.SetActive(false);
			hintMask.gameObject.SetActive(true);
		}
		
	}

	/// <summary>
	/// 将神迹召唤数据加载到面板上
	/// </summary>
	public void  OnLoadMriacleBook()
	{
		
		// Runs before the empty-list return, so the refresh buttons are hidden even when no items
		// are built.
		CloseRefreshBtn ();
		List<int> summonList = NetMessageStation.Instance.MiracleDataTable.GetSummonList ();
		int[] hasGetIds = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
		
		if(summonList.Count==0)
		{
			// Returning here also skips the cost labels and the shortage checks.
			return;
		}

		
		//将刷新出的神迹召唤目录加载到面板上
		for (int i = 0; i < summonList.Count; i++) 
		{
			miracleItem = UnityEngine.Object.Instantiate (Resources.Load("ui_prefab/ui_callnewmiracale_item")) as GameObject;
			miracleItem.transform.parent = miracleGrid.transform;
			miracleItem.transform.localScale = new Vector3 (1, 1, 1);
			maracleItems.Add (miracleItem);
			// The value passed as "index" is a miracle ID, not a position, and RefreshData uses it
			// as a dictionary key.
			RefreshData (miracleItem, summonList[i]);
			
		}	
		//显示神迹刷新所消耗的能量
		refreshUsedCrystal.text = "-"+ModuleManager.Instance.GetModule<MiracleModule> ().RefreshUsedCrystal ();
		//显示神迹刷新所消耗的钻石
		refreshUsedDiamond.text = "-"+ModuleManager.Instance.GetModule<MiracleModule> ().RefreshUsedDiamond ();
		//判断能量和钻石是否够这次神迹刷新消耗
		CheckCrystalRefresh ();
		CheckDiamondRefresh ();
	}

    /// <summary>
    /// 刷新神迹数据
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="index">Index.</param>
    public void RefreshData(GameObject obj, int index)
    {
        // Child 0 of the item prefab is its summon button. RegisteredEvents binds the same child.
        GameObject callMiracleObj = obj.transform.GetChild(0).gameObject;
        UISprite miracleSprite = obj.transform.FindChild("miracleSprite").GetComponent<UISprite>();
        UILabel miracleName = obj.transform.FindChild("miracleName").GetComponent<UILabel>();
        UILabel miracleDes = obj.transform.FindChild("miracleDes").GetComponent<UILabel>();

        UILabel btnLableText = callMiracleObj.transform.FindChild("Label").GetComponent<UILabel>();
        btnLableText.text = Singleton<LanguageManager>.Instance.GetValue("召唤", btnLableText);
        // The button is named with the miracle ID so OnClickMiracleCallBtn can recover the ID with
        // int.Parse.
        callMiracleObj.name = miracleDataDic[index].MiracleID.ToString();
        miracleSprite.spriteName = miracleDataDic[index].MiracleIconName;
        miracleName.text = Singleton<LanguageManager>.Instance.GetValue(miracleDataDic[index].MiracleName, miracleName);
        miracleDes.text = Singleton<LanguageManager>.Instance.GetValue(miracleDataDic[index].MiracleDe, miracleDes,miracleDataDic[index].MiracleOrigionAddition);
    }

    private void OnLanguageChanged(Notification notify)
    {
        for (int i = 0; i < maracleItems.Count; i++)
        {
            // mircaleIndex and the stored summon list hold the same IDs in the same order, so item
            // i is relabelled with the ID it was built from.
            RefreshData(maracleItems[i], mircaleIndex[i]);
        }
    }

	/// <summary>
	/// 注册可触发事件
	/// </summary>
	private void RegisteredEvents()
	{
		for(int i=0;i<maracleItems.Count;i++)
		{
			if(maracleItems[i].transform.GetChild(0).gameObject != null)
			{
				// Assigning onClick replaces any handler already on the button rather than adding
				// another.
				UIEventListener.Get(maracleItems[i].transform.GetChild(0).gameObject).onClick = OnClickMiracleCallBtn;
			}
		}
	}

	/// <summary>
	/// 点击神迹召唤按钮
	/// </summary>
	public void OnClickMiracleCallBtn(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common);
		if (obj!=null) 
		{
			// The name is the ID text set in RefreshData, for example "12", which parses to 12.
			int miracleID = int.Parse (obj.name);
			//将召唤的神迹ID，传递到神迹召唤详情面板
			ModuleManager.Instance.GetModule<MiracleModule> ().onclickMiracleID = miracleID;
			//点击神迹召唤按钮后，弹出神迹召唤面板
			UIManager.Instance.OpenUI (EnumUIType.ui_miracle_call_panel,typeof(UIMiracleCall));

		}



		//引导召唤神迹判断
		GameObject guide = UIManager.Instance.GetUIObject (EnumUIType.panel_guide_miracle_2);
		// The guide check runs even if obj is null. If the second miracle guide panel is open, it
		// is closed and the third guide step is opened.
		if (guide) {
			//关闭第二次召唤神迹引导
			UIManager.Instance.CloseUI (EnumUIType.panel_guide_miracle_2);
			//打开第三次召唤神迹引导
			UIManager.Instance.OpenUI (EnumUIType.panel_guide_miracle_3,typeof(GuideMiracle_3));
		}

	}
	#endregion

	#region 点击刷新按钮后相关效果
	/// <summary>
	/// 点击刷新按钮
	/// </summary>
	private void OnClickUseStoneBtn(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common);;
		Debug.Log ("力量结晶刷新！！！");
		//将MaracleItems数据清除
		maracleItems.Clear ();
		//销毁所有的神迹物体
		NGUITools.DestroyChildren (miracleGrid.transform);
		miracleGrid.enabled = true;
		//刷新神迹目录内容
		RefreshMriacleIDs ();
        // The order follows the load path: new IDs are stored first, then the items are built from
        // the stored list, then their buttons are bound.
        OnLoadMriacleBook();
        RegisteredEvents();

		// The crystals are deducted only after the rebuild, and OnLoadMriacleBook has already run
		// CheckCrystalRefresh. That is why the marker is checked again below.
		ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal -= ModuleManager.Instance.GetModule<MiracleModule>().RefreshUsedCrystal();
		//判断是能量是否够神迹刷新消耗
		CheckCrystalRefresh ();
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("Type", "刷新奇迹");
		// The logged cost calls RefreshUsedCrystal() again after the refresh and deduction.
		dic.Add("CostPowerCrystal",ModuleManager.Instance.GetModule<MiracleModule> ().RefreshUsedCrystal().ToString ());
		TalkingDataSDK.OnEvent("ConsumePowerCrystal", dic);
	}
	/// <summary>
	/// 点击钻石刷新按钮
	/// </summary>
	private void OnClickUseCrystalBtn(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common);
		//将MaracleItems数据清除
		maracleItems.Clear ();
		//销毁所有的神迹物体
		NGUITools.DestroyChildren (miracleGrid.transform);
		miracleGrid.enabled = true;
		//刷新神迹目录内容
		RefreshMriacleIDs ();
        // Rebuilding runs before the diamond deduction, so the shortage check inside
        // OnLoadMriacleBook sees the old balance. The diamond marker is checked again at the end
        // of this method.
        OnLoadMriacleBook();
        RegisteredEvents();

		//扣除钻石
		ModuleManager.Instance.GetModule<HeroModule> ().ReduceHeroDiamond (ModuleManager.Instance.GetModule<MiracleModule>().RefreshUsedDiamond());
		//扣除钻石统计
		TalkingDataSDK.OnPurchase ("刷新奇迹列表奇迹", 1, ModuleManager.Instance.GetModule<MiracleModule>().RefreshUsedDiamond());
		//判断是否钻石够神迹刷新消耗
		CheckDiamondRefresh ();
	}

	/// <summary>
	/// 检查能量值刷新消耗
	/// </summary>
	private void CheckCrystalRefresh()
	{
		// The comparison is strict: a refresh cost equal to the RoleDataTable crystal balance
		// keeps the marker hidden.
		if (ModuleManager.Instance.GetModule<MiracleModule>().RefreshUsedCrystal()>NetMessageStation.Instance.RoleDataTable.PowerCrystal) 
		{
			useCrystalBg.gameObject.SetActive(true);
		}
		else
		{
			useCrystalBg.gameObject.SetActive(false);

		}

	}

	/// <summary>
	/// 检查钻石刷新消耗
	/// </summary>
	private void CheckDiamondRefresh()
	{
		// The strict rule also applies to diamonds: a cost of 20 against a balance of 20 hides the
		// marker, and a balance of 19 shows it.
		if (ModuleManager.Instance.GetModule<MiracleModule>().RefreshUsedDiamond()>NetMessageStation.Instance.RoleDataTable.Diamond) 
		{
			useDiamondBg.gameObject.SetActive(true);
		}
		else
		{
			useDiamondBg.gameObject.SetActive(false);

		}
	}

	#endregion
	
}
