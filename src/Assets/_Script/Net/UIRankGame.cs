/*
 * Drives the rank game panel: each time it is shown it asks for the current rank game state, and
 * it parses each reply into one RankGameData kept at index 0 of rankgamedatas before redrawing
 * from it. Replies to get_game_rank, start_game_rank and get_game_rank_award all go through
 * ParserJson, which rebuilds that single entry and calls ReferenceData. ReferenceData sizes the
 * grid rows to the rank list, and UIUpdata fills the labels and rows. The reply's state value
 * decides which of the start button, mask and award button is visible. Start and award requests
 * register the handler for their reply after sending.
 */
using UnityEngine;
using System.Linq;
using System;
using LitJson;
using System.Text;
using System.Collections.Generic;

public class UIRankGame : BaseUI 
{
	private GameObject ScrollView;
	private GameObject startgamebtn;
	private GameObject closerankgamebtn;
	private GameObject receiveawardbtn;
	private GameObject mask;
	private GameObject checkrulebtn;

	private UILabel checkpointlb;
	private UILabel myranklb;
	private UIGrid grid;
	/// <summary>
	/// Holds at most one entry after a parse, and every drawing method reads index 0, so drawing
	/// must wait until ParserJson has filled it.
	/// </summary>
	private List<RankGameData> rankgamedatas = new List<RankGameData>(); //数据表
	/// <summary>
	/// Grid rows in the order they were created; UIUpdata indexes this list in step with Rank_list,
	/// so it must hold at least as many objects as the rank list has entries.
	/// </summary>
	private List<GameObject> rankgameobjlist = new List<GameObject>();
	private string type;
	private RanklistModule ranklistmodule;
	public List<RankGameData> Rankgamedatas
	{
		get
		{
			return rankgamedatas;
		}
		set
		{
			rankgamedatas = value;
		}
	}

	public override EnumUIType GetUIType ()
	{
		return EnumUIType.ui_rankgame_panel;
	}

	protected override void OnLoad ()
	{
		base.OnLoad ();

		// Each FindChild path below must exist in the panel, or the chained call throws. The
		// get_game_rank handler is registered once here, while the request that triggers it goes
		// out from OnEnable.
		ranklistmodule = ModuleManager.Instance.GetModule<RanklistModule>();
		receiveawardbtn = this.transform.FindChild("receiveawardbtn").gameObject;
		startgamebtn = this.transform.FindChild("startgame").gameObject;
		mask = this.transform.FindChild("mask").gameObject;
		closerankgamebtn = this.transform.FindChild("Closebtn").gameObject;
		checkpointlb = this.transform.FindChild("checkpointlb").GetComponent<UILabel>();
		myranklb = this.transform.FindChild("myranklb").GetComponent<UILabel>();
		checkrulebtn = this.transform.FindChild("checkrule").gameObject;
		ScrollView = this.transform.FindChild("bg").FindChild("Scroll View").gameObject;
		grid = ScrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		MessageController.Instance.AddNotification ("get_game_rank",new ControllerHandler(onRankGame));
		AddBtnListener();
	}

	//each time the panel shows, the rank game is asked anew
	void OnEnable()
	{
		ModuleManager.Instance.GetModule<RanklistModule>().GetGameRank();
	}

	private void AddBtnListener()
	{
		// The award button opens the award panel; it does not send the GetRankGameAward request
		// itself.
		UIEventListener.Get(closerankgamebtn).onClick = CloseRankGamePanel;
		UIEventListener.Get(receiveawardbtn).onClick = CheckRankGameAward;
		UIEventListener.Get(startgamebtn).onClick = StartGame;
		UIEventListener.Get(checkrulebtn).onClick = CheckRule;
	}

	private void CheckRule(GameObject go)
	{
		// The first click creates the rule panel, moves it under this panel's parent so it sits
		// beside this one, and tweens it in from y -1890 to 0. Later clicks only reactivate the
		// existing object.
		GameObject rulePanel = UIManager.Instance.GetUIObject(EnumUIType.ui_game_rank_panel);

		if (rulePanel == null)
		{
			UIManager.Instance.OpenUI(EnumUIType.ui_game_rank_panel, typeof(UIChechRule));
			UIManager.Instance.GetUIObject(EnumUIType.ui_game_rank_panel).gameObject.transform.parent = this.transform.parent;
			UIManager.Instance.SetUITweenPos(EnumUIType.ui_game_rank_panel, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), false);
		}else
		{
			rulePanel.SetActive(true);
		}

	}
	//打开领取奖励界面
	private void CheckRankGameAward(GameObject go)
	{
		GameObject awardPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_check_award_panel);
		if (awardPanel == null)
		{
			// The opened-panel marker is set only when the award panel is first created, not when
			// an existing one is shown again.
			Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.Maid;
			UIManager.Instance.OpenUI(EnumUIType.ui_check_award_panel, typeof(UICheckAward));
			UIManager.Instance.GetUIObject(EnumUIType.ui_check_award_panel).gameObject.transform.parent = this.transform.parent;
			UIManager.Instance.SetUITweenPos(EnumUIType.ui_check_award_panel, new Vector3(0, -1890, 0), new Vector3(0, 0, 0), false);
		}else
		{
			awardPanel.SetActive(true);
		}
	}

	private void onRankGame(Notification notify)
	{
		ParserJson(notify,rankgamedatas);
	}

	private void StartGame(GameObject go)
	{
		Debug.Log("开始游戏");
		// The reincarnation module is notified before the start request is built and sent.
		ModuleManager.Instance.GetModule<ReincarnModule>().RankGameOnReincarnStart();
		JsonData requestData = startRankGameRequestData ();
		string requestType = NetDefine.GetRequestType (EnumNetRequstType.ROLE);
		string act = NetDefine.GetRoleAction (EnumRoleAction.START_GAME_RANK);
		NetMessageBuilder builder = new NetMessageBuilder (requestType, act, requestData);
		string json = builder.ToJson ();
		
		// The reply comes back as a start_game_rank notification and is parsed in the same way as
		// get_game_rank.
		Notification notify = new Notification ("start_game_rank", this, json, "tcp");
		notify.Send (true);
		MessageController.Instance.AddNotification ("start_game_rank",new ControllerHandler(onStartRankGame));
	}

	private void ParserJson(Notification notify, List<RankGameData> rgds)
	{
		JsonData jd = null;
		// A null notification returns before the clear, so the previous data and display stay as
		// they were.
		if (notify == null)
		{
			return;
		}
		rgds.Clear();
		// A new RankGameData starts with an empty My_rank object and empty lists, so any key
		// missing from the reply leaves zero, a null string or an empty collection.
		RankGameData r = new RankGameData();
		jd = notify.Content as JsonData;
		Debug.Log ("************" + jd.ToJson ());
		/// 当前回合组
		if (jd.Keys.Contains ("round_group"))
		{
			// int.Parse throws on text that is not an integer, which stops the parse before the
			// entry is added and before any redraw.
			r.Round_group = int.Parse(jd["round_group"].ToString());
		}

		/// 游戏排名状态 0 为打开游戏 1 为游戏中，不能打开游戏，2为游戏结束，可领取排名奖励
		if (jd.Keys.Contains ("game_rank_state"))
		{
			r.Game_rank_state = int.Parse(jd["game_rank_state"].ToString());
		}

		///  我的排名
		if (jd.Keys.Contains ("my_rank"))
		{
			JsonData my_rank = jd["my_rank"];
			if(my_rank != null)
			{
				if (my_rank.Keys.Contains ("uid"))
				{
					r.My_rank.Uid = my_rank["uid"].ToString();
				}
				
				if (my_rank.Keys.Contains ("nick_name"))
				{
					r.My_rank.Nick_name = my_rank["nick_name"].ToString();
				}
				
				if (my_rank.Keys.Contains ("rank"))
				{
					r.My_rank.Rank = int.Parse(my_rank["rank"].ToString());
				}
				
				if (my_rank.Keys.Contains ("max_round"))
				{
					r.My_rank.Max_round = int.Parse(my_rank["max_round"].ToString());
				}
			}
		}

		///  排名列表
		if (jd.Keys.Contains ("rank_list"))
		{
			JsonData rank_list = jd["rank_list"];
			r.Rank_list.Clear();
			for (int i = 0; i < rank_list.Count; i ++)
			{
				JsonData row = rank_list[i];
				GroupRankData data = new GroupRankData();

				if (row.Keys.Contains ("uid"))
				{
					data.Uid = row["uid"].ToString();
				}
				
				if (row.Keys.Contains ("nick_name"))
				{
					// A null nick_name gets a fixed placeholder name, while a missing key leaves
					// Nick_name unset.
					if( row["nick_name"]!=null)
					{
						data.Nick_name = row["nick_name"].ToString();
					}else
					{
						data.Nick_name = ("未命名");
					}
				}
				
				if (row.Keys.Contains ("rank"))
				{
					data.Rank = int.Parse(row["rank"].ToString());
				}
				
				if (row.Keys.Contains ("max_round"))
				{
					data.Max_round = int.Parse(row["max_round"].ToString());
				}

				r.Rank_list.Add(data);
			}
		}
		if (jd.Keys.Contains ("award"))
		{
			JsonData award = jd["award"];
			if(award != null)
			{
				for(int i = 0; i < award.Count; i++)
				{
					JsonData item = award[i];
					AwardData tdata = new AwardData();
					
					
					if (item.Keys.Contains ("type"))
					{
						tdata.Type = item["type"].ToString();
					}
					
					if (item.Keys.Contains ("count"))
					{
						tdata.Count = int.Parse(item["count"].ToString());
					}

					r.Award.Add(tdata);
				}
			}
		}
		// The single entry is added and the panel redrawn right away, so every reply path ends in
		// a redraw.
		rgds.Add(r);
		ReferenceData();
	}



	private void onStartRankGame(Notification notify)
	{
		ParserJson(notify,rankgamedatas);
	}

	private JsonData startRankGameRequestData()
	{
		// Writes {"uid": role UID, "count": 100} as text and parses it back into a JsonData for
		// NetMessageBuilder.
		StringBuilder buffer = new StringBuilder ();
		LitJson.JsonWriter writer = new LitJson.JsonWriter (buffer);
		writer.WriteObjectStart ();
		writer.WritePropertyName ("uid");
		writer.Write (NetMessageStation.Instance.RoleDataTable.UID);
		writer.WritePropertyName ("count");
		writer.Write (100);
		writer.WriteObjectEnd ();
		return LitJson.JsonMapper.ToObject (buffer.ToString ());
	}



	////玩家领取铠甲排名奖励
	public void GetRankGameAward(GameObject go)
	{
		JsonData requestData = getRankGameAwardRequestData ();
		string requestType = NetDefine.GetRequestType (EnumNetRequstType.ROLE);
		string act = NetDefine.GetRoleAction (EnumRoleAction.GET_GAME_RANK_AWARD);
		NetMessageBuilder builder = new NetMessageBuilder (requestType, act, requestData);
		string json = builder.ToJson ();
		
		Notification notify = new Notification ("get_game_rank_award", this, json, "tcp");
		notify.Send (true);
		MessageController.Instance.AddNotification ("get_game_rank_award",new ControllerHandler(onGetRankGameAward));
		// GetAward runs right after sending, so it applies the award list from the most recent
		// reply already parsed, not from this request's reply.
		GetAward();
	}
	
	private JsonData getRankGameAwardRequestData()
	{
		StringBuilder buffer = new StringBuilder ();
		LitJson.JsonWriter writer = new LitJson.JsonWriter (buffer);
		writer.WriteObjectStart ();
		/// 角色id
		writer.WritePropertyName ("uid");
		writer.Write (NetMessageStation.Instance.RoleDataTable.UID);
		writer.WritePropertyName ("count");
		writer.Write (100);
		writer.WriteObjectEnd ();
		return LitJson.JsonMapper.ToObject (buffer.ToString ());
	}
	
	private void onGetRankGameAward(Notification notify)
	{
		ParserJson(notify,rankgamedatas);
	}
	//玩家当前回合
	private string GetCurrentRound(int myround)
	{
		// Integer division groups rounds in steps of 500. Values 0 to 999 give the first label,
		// 1200 gives tier 2, and 3000 or more all end on the last label through case 6 or default.
		int tier = myround / 500;
		string rankinfo = string.Empty;
		switch (tier)
		{
		case 0:
		case 1:
			rankinfo = ("初出茅庐");
			break;
		case 2:
			rankinfo = ("小有成就");
			break;
		case 3:
			rankinfo = ("游刃有余");
			break;
		case 4:
			rankinfo = ("大显身手");
			break;
		case 5:
			rankinfo = ("万夫莫敌");
			break;
		case 6:
			rankinfo = ("功成名就");
			break;
		default:
			rankinfo = ("功成名就");
			break;
		}
		return rankinfo;
	}

	private void ReferenceData()
	{
		// The list shows only once PassRoundId reaches 99, since PassRoundId + 1 must be at least
		// 100. Below that the scroll view is hidden and the weikaiqizheban object is shown, but
		// the rows are still built and filled.
		if(NetMessageStation.Instance.StatisticsDataTable.PassRoundId + 1 < 100)
		{
			ScrollView.SetActive(false);
			this.transform.FindChild("weikaiqizheban").gameObject.SetActive(true);
		}else
		{
			ScrollView.SetActive(true);
			this.transform.FindChild("weikaiqizheban").gameObject.SetActive(false);

		}
		int rankcount = rankgamedatas[0].Rank_list.Count;
		int count = grid.transform.childCount;
		// Example: 10 rank entries and 6 grid children create 4 new rows; 5 entries and 8 children
		// hide the last 3; equal counts only refresh the labels.
		if(rankcount != count)
		{
			if(rankcount > count)
			{
				rankcount -=  count;
				for (int i = 0; i < rankcount; i++)
				{
					GameObject rankitem = UnityEngine.Object.Instantiate(ranklistmodule.rankgameitem);
					rankitem.transform.parent = grid.transform;
					rankitem.transform.localScale = new Vector3(1,1,1);
					// This position counts from 0 for the new rows only; the grid.Reposition call
					// below lays out all children afterwards.
					rankitem.transform.localPosition = new Vector3(0, i * -145, 0);
					rankgameobjlist.Add(rankitem);
				}
				grid.Reposition();
				UIUpdata();
			}
			else
			{
				UIUpdateReferData();
				UIUpdata();
			}
		}else
		{
			UIUpdata();
		}

	}

	private void ReferenceInitData(GameObject go, int index)
	{
		UILabel ranklabel = go.transform.FindChild("title").FindChild("ranklb").GetComponent<UILabel>();
		UILabel namelb = go.transform.FindChild("namelb").GetComponent<UILabel>();
		UILabel maxroundlb = go.transform.FindChild("maxroundlb").GetComponent<UILabel>();
		// The same index selects the Rank_list entry and the row object, so row i always shows
		// entry i.
		ranklabel.text = rankgamedatas[0].Rank_list[index].Rank.ToString();
		namelb.text = rankgamedatas[0].Rank_list[index].Nick_name;
		maxroundlb.text = rankgamedatas[0].Rank_list[index].Max_round.ToString();
	}



	private void UIUpdateReferData()
	{
		int count = grid.transform.childCount;
		// Walks down from the last child. With 8 children and 5 entries, i runs 8, 7 and 6 and
		// hides children 7, 6 and 5.
		for (int i = count; i > rankgamedatas[0].Rank_list.Count; i--)
		{
			grid.transform.GetChild(i - 1).gameObject.SetActive(false);
		}
		grid.Reposition();
	}

	private void UIUpdata()
	{
		// The Rankgamedatas property returns the same list as the rankgamedatas field.
		CheckState(Rankgamedatas[0].Game_rank_state);
		checkpointlb.text = GetCurrentRound(Rankgamedatas[0].Round_group);
		// The localized format receives the player's rank, or a fixed text when My_rank is null.
		myranklb.text = Singleton<LanguageManager>.Instance.GetValue("我的排名：{0}", myranklb, rankgamedatas[0].My_rank == null ? "未参加游戏" : rankgamedatas[0].My_rank.Rank.ToString());
		for (int i = 0; i < rankgamedatas[0].Rank_list.Count; i++)
		{
			// Each row in use is reactivated before it is filled, which undoes earlier hiding by
			// UIUpdateReferData.
			rankgameobjlist[i].SetActive(true);
			ReferenceInitData(rankgameobjlist[i], i);
		}
	}

	private void CheckState(int index)
	{
		// Values other than 0, 1 and 2 leave the three controls as they were.
		switch (index)
		{
		case 0:
			startgamebtn.SetActive(true);
			mask.SetActive(false);
			receiveawardbtn.SetActive(false);
			break;
		case 1:
			startgamebtn.SetActive(false);
			mask.SetActive(true);
			receiveawardbtn.SetActive(false);
			break;
		case 2:
			startgamebtn.SetActive(false);
			mask.SetActive(false);
			receiveawardbtn.SetActive(true);
			break;
		default:
			break;
		}
	}

	private void CloseRankGamePanel(GameObject go)
	{		
		Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
		UIManager.Instance.GetUIObject(EnumUIType.ui_rankgame_panel).SetActive (false);
	}


	public void GetAward()
	{
		// Applies each award entry that has a non-null Type to the local counters; entries parsed
		// without a type key are skipped.
		for (int i = 0; i < rankgamedatas[0].Award.Count; i ++)
		{
			if(rankgamedatas[0].Award != null && rankgamedatas[0].Award[i].Type !=null)
			{
				GetAwardData(rankgamedatas[0].Award[i].Type, rankgamedatas[0].Award[i].Count);
			}
		}
	}
	
	private string GetAwardData(string atype, int count)
	{
		string awardName = string.Empty;
		// Each known type string adds count to one local counter and sets a display name. An
		// unknown type only logs, and the method returns an empty string.
		switch (atype)
		{
		case "golb":		/// 金币
			NetMessageStation.Instance.RoleDataTable.Gold += count;
			awardName = ("金币");
			break;
		case "diamond":		/// 钻石
			ModuleManager.Instance.GetModule<HeroModule>().Diamond += count;
			awardName = ("魔晶");
			break;
		case "debris_thunder":		/// 雷电碎片
			NetMessageStation.Instance.RoleDataTable.DebrisThunder += count;
			awardName = ("雷电碎片");
			break;
		case "debris_earth":		/// 地面碎片
			NetMessageStation.Instance.RoleDataTable.DebrisEarth += count; 
			awardName = ("大地碎片");
			break;
		case "debris_flame":		/// 火焰碎片
			NetMessageStation.Instance.RoleDataTable.DebrisFlame += count; 
			awardName = ("火焰碎片");
			break;
		case "debris_life":		/// 生命碎片
			NetMessageStation.Instance.RoleDataTable.DebrisLife += count; 
			awardName = ("生命碎片");
			break;
		case "debris_ice":		/// 冰雪碎片
			NetMessageStation.Instance.RoleDataTable.DebrisIce += count; 
			awardName = ("冰雪碎片");
			break;
		case "power_crystal":		/// 力量结晶
			ModuleManager.Instance.GetModule<HeroModule>().PowerCrystal += count;
			awardName = ("力量结晶");
			break;
		case "reset_skill":		/// 重置技能
			NetMessageStation.Instance.RoleDataTable.ResetSkillCount += count; 
			awardName = ("技能重置");
			break;
		case "sec_kill":		/// 秒杀
			NetMessageStation.Instance.RoleDataTable.SecKillCount += count; 
			awardName = ("秒杀");
			break;
		case "add_fight_boss_time":		/// 增加挑战boss时间
			NetMessageStation.Instance.RoleDataTable.FightBossLengthenTimeCount += count; 
			awardName = ("增加挑战boss时间");
			break;
		default:
			Debug.Log ("没有这个类型的道具");
			break;
		}
		return awardName;
	}

}
