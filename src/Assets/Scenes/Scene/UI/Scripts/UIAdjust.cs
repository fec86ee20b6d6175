/*
 * Lets the player edit one of several guard lineups, picked by an integer type, against the guards
 * they own, and shows the lineup's combined stats. SetType loads the stored lineup and builds two
 * grids: one with the lineup and one with every owned guard, where a mask marks guards already in
 * the lineup. Press handlers share a timer that Update advances. A short press adds or removes a
 * guard and rebuilds the lineup grid, and a long press opens a guard info panel. Confirming saves
 * the edited lineup; closing writes back the lineup captured when the panel was filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAdjust : BaseUI {
	public int type;
	private GuardModule guardmodule;
	private AltarModule altarmodule;
	private GameObject closebtn;
	private GameObject bg;
	private GameObject des;
	private GameObject surebtn;
	private bool isInLineup;
	/// <summary>
	/// Id parsed from the last tapped item's name; each tap handler overwrites it.
	/// </summary>
	private int CurrentId;
	private List<int> ownedGuardIds = new List<int>();
	public List<int> selectguardidlist = new List<int>();
	/// <summary>
	/// Lineup ids as they stood when IntiData ran, and later list edits leave them unchanged;
	/// OnClosePanel writes this list back.
	/// </summary>
	private List<int> guardidlist = new List<int>();
	private UILabel lifelb;
	private UILabel attacklb;
	private UILabel critatk;
	private UILabel tenacitylb;
	private UILabel agilitylb;
	private UILabel powerlb;
	private UIGrid grid1;
	private UIGrid grid2;
	/// <summary>
	/// Maps each owned guard id to its item in the owned grid, so a removal from the lineup grid
	/// can find and clear that guard's mask.
	/// </summary>
	private Dictionary<int,GameObject> dicselectObj = new Dictionary<int, GameObject>();
	private List<GameObject> selectedObj = new List<GameObject>();
	/// <summary>
	/// Seconds the current press has lasted; Update adds to it while isPressing is true, and each
	/// release resets it to 0.
	/// </summary>
	private float time = 0.0f;
	private bool isPressing=false;
	private List<GuardBgIcon> gardBgIconList = new List<GuardBgIcon>();
	
	public UIAdjust()
	{
	}
	
	public override EnumUIType GetUIType() {
		return EnumUIType.ui_adjust_panel;
	}
	
	protected override void OnLoad() {
		base.OnLoad();
		guardmodule = ModuleManager.Instance.GetModule<GuardModule>();
		altarmodule = ModuleManager.Instance.GetModule<AltarModule>();
		gardBgIconList = guardmodule.GardBgIconList;
		closebtn = transform.FindChild("closebtn").gameObject;
		bg = transform.FindChild("bg").gameObject;
		grid1 = bg.transform.FindChild("bg1/Grid1").GetComponent<UIGrid>();
		des = bg.transform.FindChild("des").gameObject;
		lifelb = des.transform.FindChild("life").GetComponent<UILabel>();
		attacklb = des.transform.FindChild("attack").GetComponent<UILabel>();
		critatk=des.transform.FindChild("thump").GetComponent<UILabel>();
		tenacitylb = des.transform.FindChild("tough").GetComponent<UILabel>();
		agilitylb = des.transform.FindChild("agility").GetComponent<UILabel>();
		powerlb = des.transform.FindChild("power").GetComponent<UILabel>();
		grid2 = bg.transform.FindChild("bg2/Scroll View/Grid2").GetComponent<UIGrid>();
		surebtn = bg.transform.FindChild("surebtn").gameObject;
		AddBtnListener();
	}
	
	/// <summary>
	/// Entry point after OnLoad, which must run first because it sets guardmodule and the labels.
	/// GetArrayOurData is given the loaded lineup before RefershData reads guardmodule's stat
	/// totals into the labels.
	/// </summary>
	public void SetType(int typ)
	{
		type = typ;
		ownedGuardIds = NetMessageStation.Instance.GuardDataTable.OwnedGuardIds;
		selectguardidlist = guardmodule.GetGuardCastIds(type);
		guardmodule.GetArrayOurData(selectguardidlist);
		RefershData();
		IntiData();

	}
	
	private void RefershData()
	{
		lifelb.text = "生命:" + guardmodule.Life.ToString();
		attacklb.text = "攻击:" + guardmodule.Atk.ToString();
		critatk.text="重击:"+guardmodule.Critatk.ToString();
		tenacitylb.text = "坚韧:" + guardmodule.Tenacity.ToString();
		agilitylb.text = "敏捷:" + guardmodule.Agility.ToString();
		powerlb.text = "战力:" + guardmodule.Capacity.ToString();
	}
	
	private void IntiData()
	{
		// Fresh containers each time, so calling SetType again doesn't add to the previous grids.
		guardidlist = new List<int>();
		dicselectObj = new Dictionary<int, GameObject>();
		NGUITools.DestroyChildren (grid1.transform);//清空已选护卫列表
		NGUITools.DestroyChildren (grid2.transform);//清空可选护卫列表
		
		for(int i = 0;i<selectguardidlist.Count;i++)
		{
			GameObject selected = Instantiate(guardmodule.selecteditem);
			selected.transform.parent = grid1.transform;
			selected.transform.localScale = new Vector3(1,1,0);
			selected.transform.localPosition = new Vector3(0,0,0);
			// Each item is named by its guard id, and the press handlers parse the name back with
			// int.Parse to recover the id.
			selected.name = selectguardidlist[i].ToString();
			guardidlist.Add(selectguardidlist[i]);
			SelectedRefershData(i,selected);
		}

		for(int i =0 ;i <ownedGuardIds.Count;i++)//可选护卫列表
		{
				GameObject item = Instantiate(guardmodule.waitselectitem);
				item.transform.parent = grid2.transform;
				item.transform.localScale = new Vector3(1,1,0);
				item.transform.localPosition = new Vector3(0,0,0);
				// Dictionary.Add throws if ownedGuardIds holds the same id twice.
				dicselectObj.Add(ownedGuardIds[i],item);
				item.name =ownedGuardIds[i].ToString();
				SelectRefershData(i,item);
		}
		grid1.Reposition();
		grid2.Reposition();
	}
	
	#region 可选护卫列表,刷新每个单元数据
	/// <summary>
	/// index is the position in ownedGuardIds, and the name was set from the same entry, so quality
	/// and id describe the same guard.
	/// </summary>
	private void SelectRefershData(int index,GameObject go)
	{
		int id = int.Parse(go.name);
		UILabel quality= go.transform.FindChild("quality").GetComponent<UILabel>();
		UILabel lb_id= go.transform.FindChild("id").GetComponent<UILabel>();
		UISprite icon = go.transform.FindChild("icon").GetComponent<UISprite>();
		UISprite sp_bg=go.GetComponent<UISprite>();
		UILabel lb_name=go.transform.FindChild("name").GetComponent<UILabel>();
		GameObject statemask = go.transform.FindChild("statemask").gameObject;
		icon.spriteName = guardmodule.GuardDic[id].IconName;
		quality.text = GetQuality(ownedGuardIds[index]);
		lb_name.text=guardmodule.GuardDic[id].Name;
		sp_bg.spriteName=getBgSpritePath(guardmodule.GetGuardLv(id));
		lb_id.text=id.ToString();
		UIEventListener.Get(go).onPress = OnPressItem;
		// Guards already in the lineup start with their mask on.
		if(selectguardidlist.Contains(id))//是否已上阵--隐藏已上阵区
		{
			statemask.SetActive(true);
		}
		else
		{
			statemask.SetActive(false);
		}
	}

	//返回背景图片路径
	string getBgSpritePath(int gardLv)
	{
		string bgSpritePath = string.Empty;
		for(int i=0;i<gardBgIconList.Count;i++)
		{
			int min=gardBgIconList[i].MinLv;
			int max=gardBgIconList[i].MaxLv;
			if(gardLv>=min && gardLv <=max)
			{
				bgSpritePath=gardBgIconList[i].BgSpritePath;
			}
		}
		return bgSpritePath;
	}
	#endregion
	#region 已选护卫列表，刷新每个单元数据
	//从新创建已选护卫列表
	private void CreatSelectedGuard()
	{
		NGUITools.DestroyChildren (grid1.transform);
		
		for(int i = 0;i<selectguardidlist.Count;i++)
		{
			GameObject selected = Instantiate(guardmodule.selecteditem);
			selected.transform.parent = grid1.transform;
			selected.transform.localScale = new Vector3(1,1,0);
			selected.transform.localPosition = new Vector3(0,0,0);
			selected.name = selectguardidlist[i].ToString();
			SelectedRefershData(i,selected);
		}
		grid1.Reposition();
	}
	
	//刷新已选护卫列表中每个单元的数据
	private void SelectedRefershData(int index , GameObject selected)
	{
		int id = int.Parse(selected.name);
		UILabel lb= selected.transform.FindChild("quality").GetComponent<UILabel>();
		UILabel lb_id=selected.transform.FindChild("id").GetComponent<UILabel>();
		UILabel lb_lv=selected.transform.FindChild("lv").GetComponent<UILabel>();//文本等级
		UISprite icon = selected.transform.FindChild("icon").GetComponent<UISprite>();
		UISprite sp=selected.GetComponent<UISprite>();
		lb.text = GetQuality(selectguardidlist[index]);
		lb_id.text=id.ToString();
		lb_lv.text=guardmodule.GetGuardLv(id).ToString();
		icon.spriteName = guardmodule.GuardDic[id].IconName;
		sp.spriteName=getBgSpritePath(guardmodule.GetGuardLv(id));
		UIEventListener.Get(selected).onPress = OnPressSelectItem;
	}
	//点击已选护卫列表
	private void OnMoveClickItem(GameObject go)
	{
		CurrentId= int.Parse(go.name);
		selectguardidlist.Remove(CurrentId);
		guardmodule.ReduceSelectData(CurrentId);
		RefershData();
		CreatSelectedGuard();
		
		if(ownedGuardIds.Contains (CurrentId))
		{
			GameObject mask = dicselectObj[CurrentId].transform.FindChild("statemask").gameObject;
			mask.SetActive(false);
		}
	}
	
	//点击可选护卫列表
	private void OnClickItem(GameObject go)
	{
		CurrentId= int.Parse(go.name);
		if(selectguardidlist.Contains(CurrentId))
		{
			isInLineup = true;
		}
		else
		{
			isInLineup = false;
		}
		
		if(isInLineup)
		{
			selectguardidlist.Remove(CurrentId);
			GameObject mask = go.transform.FindChild("statemask").gameObject;
			mask.SetActive(false);
			guardmodule.ReduceSelectData(CurrentId);
		}
		else
		{
			// The lineup holds at most 5 guards. When it is full, the method returns before
			// changing the mask, the stats or the grid.
			if(selectguardidlist.Count>= 5)
			{
				return;
			}
			selectguardidlist.Insert (selectguardidlist.Count,CurrentId);
			GameObject mask = go.transform.FindChild("statemask").gameObject;
			guardmodule.AddSelectData(CurrentId);
			mask.SetActive(true);

		}
		RefershData();
		CreatSelectedGuard();
	}
	#endregion
	//按钮事件
	private void AddBtnListener()
	{
		UIEventListener.Get(closebtn).onClick = OnClosePanel;
		UIEventListener.Get(surebtn).onClick = OnSure;
	}
	
	//确定按钮--
	private void OnSure(GameObject go)
	{
		if(selectguardidlist.Count <=0)
		{
			UIManager.Instance.OpenUI(EnumUIType.ui_altar_cast_list, typeof(UIAltarCastList));
			return;
		}
		else
		{
			// Saves the lineup and recomputes the totals that the following type branches read.
			guardmodule.SetGuardCastIds(type, selectguardidlist);
			guardmodule.GetArrayOurData(selectguardidlist);
			switch (type) 
			{
			case 0:							//抢夺
				UIManager.Instance.CloseUI(EnumUIType.ui_altar_plunder_panel);
				OpenAltarPlunder();

				break;
			case 1:							//运财
				// Type 1 passes the recomputed Capacity and Resource to the altar module for slot
				// 1.
				altarmodule.SetAltarAttack(1, guardmodule.Capacity);
				altarmodule.SetMinuteOutput(1, guardmodule.Resource);
				OpenFortuneAlatr();

				break;
			case 2:							//无
				
				break;
			default:
				break;
			}

			// Reached for every non-empty lineup, whatever the type.
			UIManager.Instance.CloseUI(EnumUIType.ui_adjust_panel);	
		}

	}
	//打开抢夺界面
	private void OpenAltarPlunder()
	{
		altarmodule.GetAltarPlunderData();
	}
	
	//打开运财界面
	private void OpenFortuneAlatr()
	{
		// Reuses an existing fortune panel. A new one is parented to this panel's parent rather
		// than to this panel, which is closed next.
		GameObject go = UIManager.Instance.GetUIObject(EnumUIType.ui_fortune_altar_panel);
		if(go == null)
		{
			UIManager.Instance.OpenUI(EnumUIType.ui_fortune_altar_panel, typeof(UIFortuneAlatr));
			UIManager.Instance.GetUIObject(EnumUIType.ui_fortune_altar_panel).gameObject.transform.parent = this.gameObject.transform.parent;
		}
		else
		{
			go.SetActive(true);
		}
	}
	 
	//可选护卫列表，长按打开护卫介绍界面
	private void OnPressItem(GameObject item, bool pressed)
	{
		int id = int.Parse(item.name);
		isPressing = pressed;
		if (!pressed)
		{
			if(time>0.3)//计时长按＞0.3s
			{
				GameObject infoPanel=UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_cast_panel);
				if(infoPanel==null)
				{
					UIManager.Instance.OpenUI(EnumUIType.ui_guard_info_cast_panel,typeof(UIGuardInfoCast));
					UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_cast_panel).gameObject.transform.parent = this.gameObject.transform.parent;
					UIManager.Instance.GetUI<UIGuardInfoCast>(EnumUIType.ui_guard_info_cast_panel).InitData(id);
				}
				else
				{
					infoPanel.SetActive(true);
					infoPanel.GetComponent<UIGuardInfoCast>().InitData(id);
				}
				time = 0;
			}
			else
			{
				OnClickItem(item);
				time=0;
			}
		}
	}
	//已选护卫列表护卫单元按压打开护卫介绍
	private void OnPressSelectItem(GameObject item,bool pressed)
	{
		int id = int.Parse(item.name);
		isPressing = pressed;
		if(!pressed)
		{
			if(time>0.3)
			{
				GameObject infoPanel=UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_cast_panel);
				if(infoPanel==null)
				{
					UIManager.Instance.OpenUI(EnumUIType.ui_guard_info_cast_panel,typeof(UIGuardInfoCast));
					UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_cast_panel).gameObject.transform.parent = this.gameObject.transform.parent;
					UIManager.Instance.GetUI<UIGuardInfoCast>(EnumUIType.ui_guard_info_cast_panel).InitData(id);
				}
				else
				{
					infoPanel.SetActive(true);
					infoPanel.GetComponent<UIGuardInfoCast>().InitData(id);
				}
				time = 0;
			}
			else
			{
				OnMoveClickItem(item);
				time=0;
			}
		}
	}
	private void Update()
	{
		if (isPressing)
		{
			time += Time.deltaTime;
		}
	}
	
	
	//根据品质id显示品质
	private string GetQuality(int id)
	{
		string quality = string.Empty;
		switch (guardmodule.GuardDic[id].Rank) 
		{
		case 1:
			quality = "C";
			break;
		case 2:
			quality = "B";
			break;
		case 3:
			quality = "A";
			break;
		case 4:
			quality = "S";
			break;
		default:
			break;
		}
		return quality;
	}
	
	//关闭按钮
	private void OnClosePanel(GameObject go)
	{
		
		// Discards edits by restoring the lineup captured in IntiData, then reopens the screen
		// that matches type.
		guardmodule.SetGuardCastIds(type, guardidlist);
		if(type == 1 )
		{
			OpenFortuneAlatr();
		}
		if(type==0)
		{
			OpenAltarPlunder();
		}
		
		UIManager.Instance.CloseUI(EnumUIType.ui_adjust_panel);
	}
}
