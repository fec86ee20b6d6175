/*
 * Builds and drives the guard dungeon panel, with one list item per guard (owned guards first)
 * showing stamina, remaining attempts, difficulty and reward text read from GuardModule. OnLoad
 * finds the fixed widgets, builds the items, fills the stamina label and asks the module for fresh
 * stamina data. After that, RefreshGTUI and RefreshGuardItemUIInfo update labels and button masks
 * in place, while RefreshUIGridAfterUnlockGuard tears down and rebuilds the whole grid. Each
 * item's buttons are renamed with the guard id, so click handlers and refreshes can recover the id
 * from the object name. A stamina countdown is held in time and ticked by OnUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
public class UIGardTranscript : BaseUI {
	//守卫item路径
	private const string gardItemPath = "ui_prefab/ui_gard_item";
	//title 图标
	private UISprite spriteTitle = null;
	//体力文字
	private UILabel powerLabel = null;

	private UILabel powerValueLabel = null;

	private UILabel timeLabel = null;

	private UILabel desLabel = null;

	private GameObject closeBtn = null;

	private GameObject addPwoerBtn = null;

	private UIGrid grid = null;

	private UIScrollView scrollView = null;

	//守卫等级信息
	private Dictionary<int, GuardData> gardDic= new Dictionary<int, GuardData>();
	//守卫副本表数据
	private GuardTranscriptData gtData = new GuardTranscriptData();
	/// <summary>
	/// Level ranges mapped to item background sprites, searched by getBgSpritePath.
	/// </summary>
	private List<GuardBgIcon> gardBgIconList = new List<GuardBgIcon>();
	/// <summary>
	/// Rank rows searched by getGardRankName to pick the rank text for an item.
	/// </summary>
	private List<GuardRankLogo> gardRankList = new List<GuardRankLogo>();
	/// <summary>
	/// Item object per guard id, filled while the grid is built; RefreshGuardItemUIInfo ignores ids
	/// that are not in it.
	/// </summary>
	private Dictionary<int, GameObject> gardItemObjDic = new Dictionary<int, GameObject>();
	/// <summary>
	/// Both lists are filled in the order gardDic is enumerated; owned guards are laid out first,
	/// and only owned guards are refreshed by RefreshGTUI.
	/// </summary>
	private List<GuardData> ownedGardList = new List<GuardData>();//已解锁的守卫
	private List<GuardData> noOwnGardList = new List<GuardData>();//未解锁尚未守卫
	//剩余时间
	private bool isShowRemainTime = false;
	/// <summary>
	/// Seconds left on the stamina countdown, copied from GuardModule in checkIsShowRemainTime and
	/// reduced every frame in OnUpdate.
	/// </summary>
	private float time = 0;
	public override EnumUIType GetUIType() {
		return EnumUIType.ui_gard_transcript_panel;
	}
	/// <summary>
	/// setUIObjInfo must follow getUIObj, because getUIObj finds the labels and, through
	/// initGardItemObj, loads gtData whose MaxPowerValue the stamina text needs.
	/// </summary>
	protected override void OnLoad() {
		spriteTitle = transform.FindChild("Texture/toubu/sprite_title").GetComponent<UISprite>();
		spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_guard_transcript");
		spriteTitle.MakePixelPerfect();
		getUIObj();
		setUIObjInfo();
		addBtnListener();
		ModuleManager.Instance.GetModule<GuardModule>().GetPowerInfo();
	}
	/// <summary>
	/// 是否显示时间
	/// </summary>
	private void checkIsShowRemainTime() {
		int power = ModuleManager.Instance.GetModule<GuardModule>().GuardTranscriptPower;
		// The countdown is shown only while stamina is below 80 and the module reports positive
		// remaining time; in every other case the label is hidden and OnUpdate stops ticking.
		if(power < 80) {
			time = ModuleManager.Instance.GetModule<GuardModule>().GuardTranscriptRemainTime;
			if(time > 0) {
				timeLabel.gameObject.SetActive(true);
				isShowRemainTime = true;
			}else {
				timeLabel.gameObject.SetActive(false);
				isShowRemainTime = false;
			}
		}else {
			timeLabel.gameObject.SetActive(false);
			isShowRemainTime = false;
		}
	}

	protected override void OnUpdate(float deltaTime) {
		//体力倒计时
		if(isShowRemainTime) {
			time -= deltaTime;
			// Example: time 125.4 gives (int)time 125, min 2, sec (int)(125.4 - 120) = 5, so the
			// label reads "2:5"; seconds are not zero-padded.
			int min = (int)time / 60;
			int sec = (int)(time - 60 * min);
			timeLabel.text = min + ":" + sec;
			// When the countdown runs out it stops ticking and requests stamina data from the
			// module again instead of changing the value locally.
			if(time <= 0) {
				isShowRemainTime = false;
				ModuleManager.Instance.GetModule<GuardModule>().GetPowerInfo();
			}
		}
	}
	/// <summary>
	/// 拿到UI的Obj
	/// </summary>
	private void getUIObj() {
		powerLabel = transform.FindChild("powerlabel").GetComponent<UILabel>();
		powerValueLabel = transform.FindChild("powerlabel/valueLabel").GetComponent<UILabel>();
		closeBtn = transform.FindChild("closeBtn").gameObject;
		addPwoerBtn = transform.FindChild("powerlabel/addBtn").gameObject;
		timeLabel = transform.FindChild("timeLabel").GetComponent<UILabel>();
		desLabel = transform.FindChild("timeLabel/desLabel").GetComponent<UILabel>();
		grid = transform.FindChild("Scroll View/Grid").gameObject.GetComponent<UIGrid>();
		scrollView = transform.FindChild("Scroll View").gameObject.GetComponent<UIScrollView>();
		// Runs only after grid and scrollView have been found above, since building the items uses
		// both.
		initGardItemObj();
	}
	/// <summary>
	/// 初始化守卫副本item
	/// </summary>
	private void initGardItemObj() {
		// Guards are sorted by SortId and split into owned and not-owned lists, so the grid shows
		// every owned guard before any locked one.
		gardDic = ModuleManager.Instance.GetModule<GuardModule>().GuardDic.OrderBy(o=>o.Value.SortId).ToDictionary(p=>p.Key,o=>o.Value);
		gtData = ModuleManager.Instance.GetModule<GuardModule>().GTData;
		gardBgIconList = ModuleManager.Instance.GetModule<GuardModule>().GardBgIconList;
		gardRankList = ModuleManager.Instance.GetModule<GuardModule>().GardRankList;
		if(grid != null) {
			foreach(KeyValuePair<int, GuardData> valuePair in gardDic) {
				bool isOwnGard = ModuleManager.Instance.GetModule<GuardModule>().CheckIsOwnGard(valuePair.Value.Id);
				if(isOwnGard) {
					ownedGardList.Add(valuePair.Value);
				}else {
					noOwnGardList.Add(valuePair.Value);
				}
			}
			for(int i = 0; i < ownedGardList.Count; i++) {
				// Each item is created under this panel and then handed to the grid;
				// gardItemObjDic.Add throws on an id already present, so a rebuild must clear the
				// dictionary first.
				GameObject itemPrefab = Resources.Load(gardItemPath) as GameObject;
				GameObject gardItemObj = NGUITools.AddChild(gameObject,itemPrefab);
				grid.AddChild(gardItemObj.transform);
				gardItemObjDic.Add(ownedGardList[i].Id,gardItemObj);
				setGardItemObjInfo(gardItemObj,ownedGardList[i],true);
			}
			for(int i = 0; i < noOwnGardList.Count; i++) {
				GameObject itemPrefab = Resources.Load(gardItemPath) as GameObject;
				GameObject gardItemObj = NGUITools.AddChild(gameObject,itemPrefab);
				grid.AddChild(gardItemObj.transform);
				gardItemObjDic.Add(noOwnGardList[i].Id,gardItemObj);
				setGardItemObjInfo(gardItemObj,noOwnGardList[i],false);
			}
			// Called once all items are in place so the list starts scrolled to its beginning.
			scrollView.ResetPosition();
		}
	}
	/// <summary>
	/// 设置守卫item的数据
	/// </summary>
	private void setGardItemObjInfo(GameObject go,GuardData data,bool isOwnGard) {
		//Icon
		UISprite gardIcon = go.transform.FindChild("mask").GetComponent<UISprite>();
		UISprite gardSprite = go.transform.FindChild("bg_2/bg/gardSprite").GetComponent<UISprite>();
		UISprite remainSprite = go.transform.FindChild("bg_2/bg/levelLabel").GetComponent<UISprite>();
		UILabel gardName = go.transform.FindChild("bg_2/bg/nameLabel").GetComponent<UILabel>();
		UISprite gardBG = go.transform.FindChild("bg_2").GetComponent<UISprite>();
		UILabel gardDif = go.transform.FindChild("difficultylabel").GetComponent<UILabel>();
		UILabel gardPower = go.transform.FindChild("powerlabel").GetComponent<UILabel>();
		UILabel gardRemainCount = go.transform.FindChild("remainCountLabel").GetComponent<UILabel>();
		UILabel desLabel01 = go.transform.FindChild("desLabel01").GetComponent<UILabel>();
		UILabel desLabel02 = go.transform.FindChild("desLabel02").GetComponent<UILabel>();
		UILabel challengeBtnLabel = go.transform.FindChild("challengeBtn/Label").GetComponent<UILabel>();
		UILabel sweepBtnLabel = go.transform.FindChild("sweepBtn/Label").GetComponent<UILabel>();
		UILabel getInfoBtnLabel = go.transform.FindChild("infoBtn/Label").GetComponent<UILabel>();
		UILabel guardLv;
		GameObject challengeBtn = go.transform.FindChild("challengeBtn").gameObject;
		GameObject sweepBtn = go.transform.FindChild("sweepBtn").gameObject;
		GameObject getInfoBtn = go.transform.FindChild("infoBtn").gameObject;
		GameObject remainCountBtn = go.transform.FindChild("remainCountLabel/addBtn").gameObject;
		guardLv = go.transform.FindChild("bg_2/bg/LevelLabel").GetComponent<UILabel>();

		// Fills one item from guard data and module state, renames its buttons with the guard id
		// and wires their click handlers.
		gardSprite.spriteName = data.IconName;
		// If no rank row matches the guard's Rank, the level label keeps the text it has in the
		// prefab.
		string rankName = getGardRankName(data.Rank);
		if(rankName != string.Empty) { 
			guardLv.text = rankName;
		}
		gardName.text = Singleton<LanguageManager>.Instance.GetValue(data.Name,gardName);
		int curLv = ModuleManager.Instance.GetModule<GuardModule>().GetGuardLv(data.Id);
		// The background is picked by the guard's current level, not its rank; an empty result
		// leaves the prefab sprite.
		string gardBGSPath = getBgSpritePath(curLv);
		if(gardBGSPath != string.Empty) {
			gardBG.spriteName = gardBGSPath;
		}

		int transLv = ModuleManager.Instance.GetModule<GuardModule>().GetGuardTranscriptLv(data.Id);
		// HardDes is split on '-': part 0 is a localization key and part 1 is appended as-is, e.g.
		// "abc-2" gives key "abc" followed by "2".
		string hardStr = getHardDesStr(transLv)[0];
		string hardLv = getHardDesStr(transLv)[1];
		if(hardStr != string.Empty) {
			gardDif.text = Singleton<LanguageManager>.Instance.GetValue(hardStr,gardDif) + hardLv;
		}

		gardPower.text = Singleton<LanguageManager>.Instance.GetValue("(体力-{0})",gardPower, new object[]{gtData.ConsumePower});
		int remainCountNum = ModuleManager.Instance.GetModule<GuardModule>().GetGuardDuplicateSurplusNumber(data.Id);
		gardRemainCount.text = Singleton<LanguageManager>.Instance.GetValue("剩余{0}/{1}次",gardRemainCount, new object[]{remainCountNum, data.TotalChallengeCount});
		int awardCount = ModuleManager.Instance.GetModule<GuardModule>().CaculateTranscriptFragmentCount(transLv);
		// The reward line embeds gardDif.text, so the difficulty label must be set before this
		// line.
		desLabel01.text = Singleton<LanguageManager>.Instance.GetValue("挑战{0}胜利可获得{1}守卫碎片",desLabel01, new object[]{gardDif.text,awardCount});
		desLabel02.gameObject.SetActive(false);
		// The sweep reward line appears only from difficulty 2 up and uses the previous level's
		// fragment count, e.g. transLv 3 shows the count for level 2.
		if(transLv > 1) {
			desLabel02.gameObject.SetActive(true);
			int frontTransAwardCount = ModuleManager.Instance.GetModule<GuardModule>().CaculateTranscriptFragmentCount(transLv - 1);
			desLabel02.text = Singleton<LanguageManager>.Instance.GetValue("扫荡上一难度可获得{0}碎片，一定几率双倍",desLabel02, new object[]{frontTransAwardCount});
		}
		// The "id_" prefix lets getGuardIdFromName recover the id on click and lets
		// RefreshGuardItemUIInfo find "id_challengeBtn" and "id_sweepBtn"; the add-attempts button
		// gets the bare id so addChallengeCount can parse its name directly.
		challengeBtn.name = data.Id+"_"+challengeBtn.name;
		sweepBtn.name = data.Id+"_"+sweepBtn.name;
		getInfoBtn.name = data.Id+"_"+getInfoBtn.name;
		remainCountBtn.name = data.Id.ToString();
		UIEventListener.Get(remainCountBtn).onClick = addChallengeCount;
		challengeBtnLabel.text = Singleton<LanguageManager>.Instance.GetValue("挑战", challengeBtnLabel);
		sweepBtnLabel.text = Singleton<LanguageManager>.Instance.GetValue("扫荡", sweepBtnLabel);
		getInfoBtnLabel.text = Singleton<LanguageManager>.Instance.GetValue("信息", getInfoBtnLabel);
		// Owned guards get a challenge button, plus a sweep button from level 2 up; when
		// CheckIsCanChallenge is false, masks cover both buttons and the add-attempts button
		// appears. Locked guards show the lock overlay and neither button.
		if(isOwnGard) {
			challengeBtn.SetActive(true);
			UIEventListener.Get(challengeBtn).onClick = challengeTranscript;
			if(transLv > 1) {
				sweepBtn.SetActive(true);
				UIEventListener.Get(sweepBtn).onClick = sweepTranscript;
			}else {
				sweepBtn.SetActive(false);
			}
			gardIcon.gameObject.SetActive(false);

			bool isCanChallenge = ModuleManager.Instance.GetModule<GuardModule>().CheckIsCanChallenge(data.Id);
			if(isCanChallenge) {
				sweepBtn.transform.FindChild("mask").gameObject.SetActive(false);
				challengeBtn.transform.FindChild("mask").gameObject.SetActive(false);
				remainCountBtn.SetActive(false);
			}else {
				sweepBtn.transform.FindChild("mask").gameObject.SetActive(true);
				challengeBtn.transform.FindChild("mask").gameObject.SetActive(true);
				remainCountBtn.SetActive(true);
			}
		}else {
			gardIcon.gameObject.SetActive(true);
			challengeBtn.SetActive(false);
			sweepBtn.SetActive(false);
		}
		UIEventListener.Get(getInfoBtn).onClick = getGardInfo;
	}
	/// <summary>
	/// 刷新守卫副本   守卫item上的内容
	/// </summary>
	public void RefreshGuardItemUIInfo(int guardId) {
		// Children are looked up by their renamed names, so this works only on items built by
		// setGardItemObjInfo.
		if(gardItemObjDic.Keys.Contains(guardId)) {
			GameObject itemObj = gardItemObjDic[guardId];
			if(itemObj != null) {
				bool isCanChallenge = ModuleManager.Instance.GetModule<GuardModule>().CheckIsCanChallenge(guardId);

				string challengeBtnStr = guardId + "_challengeBtn";
				string sweepBtnStr = guardId + "_sweepBtn";
				string remainstr = "remainCountLabel/" + guardId;
				GameObject challengeBtn = itemObj.transform.FindChild(challengeBtnStr).gameObject;
				GameObject sweepBtn = itemObj.transform.FindChild(sweepBtnStr).gameObject;
				GameObject remainCountBtn = itemObj.transform.FindChild(remainstr).gameObject;
				UISprite gardBG = itemObj.transform.FindChild("bg_2").GetComponent<UISprite>();
				if(isCanChallenge) {
					sweepBtn.transform.FindChild("mask").gameObject.SetActive(false);
					challengeBtn.transform.FindChild("mask").gameObject.SetActive(false);
					remainCountBtn.SetActive(false);
				}else {
					sweepBtn.transform.FindChild("mask").gameObject.SetActive(true);
					challengeBtn.transform.FindChild("mask").gameObject.SetActive(true);
					remainCountBtn.SetActive(true);
				}
				//剩余次数
				UILabel gardRemainCount = itemObj.transform.FindChild("remainCountLabel").GetComponent<UILabel>();
				int remainCountNum = ModuleManager.Instance.GetModule<GuardModule>().GetGuardDuplicateSurplusNumber(guardId);
				// Here the attempts text is built by concatenation, while setGardItemObjInfo
				// formats the same text through LanguageManager.
				gardRemainCount.text = "剩余" + remainCountNum + "/" + ModuleManager.Instance.GetModule<GuardModule>().GetGardData(guardId).TotalChallengeCount + "次";
				int curLv = ModuleManager.Instance.GetModule<GuardModule>().GetGuardLv(guardId);
				string gardBGSPath = getBgSpritePath(curLv);
				if(gardBGSPath != string.Empty) {
					gardBG.spriteName = gardBGSPath;
				}
			}
		}
	}
	/// <summary>
	/// 守卫解锁后刷新grid
	/// </summary>
	public void RefreshUIGridAfterUnlockGuard() {
		// DestroyImmediate removes the child at once, so childCount drops on each pass; a deferred
		// destroy would leave the count unchanged and the loop would not end.
		while(grid.transform.childCount > 0) {
			DestroyImmediate(grid.transform.GetChild(0).gameObject);
		}
		// Cleared before the rebuild so the lists gain no duplicates and gardItemObjDic.Add hits
		// no existing keys.
		ownedGardList.Clear();
		noOwnGardList.Clear();
		gardItemObjDic.Clear();
		initGardItemObj();
	}
	/// <summary>
	/// 设置体力文字
	/// </summary>
	private void setUIObjInfo() {
		powerLabel.text = Singleton<LanguageManager>.Instance.GetValue("体力",powerLabel);
		int power = ModuleManager.Instance.GetModule<GuardModule>().GuardTranscriptPower;
		powerValueLabel.text = power + "/" + gtData.MaxPowerValue;
	}
	/// <summary>
	/// 刷新守卫副本的面板UI
	/// </summary>
	public void RefreshGTUI() {
		int power = ModuleManager.Instance.GetModule<GuardModule>().GuardTranscriptPower;
		// Refreshes the stamina text, then the countdown, then each owned guard's item; locked
		// items stay as built.
		powerValueLabel.text = power + "/" + gtData.MaxPowerValue;
		checkIsShowRemainTime();
		for(int i = 0; i < ownedGardList.Count; i++) {
			RefreshGuardItemUIInfo(ownedGardList[i].Id);
		}
	}
	/// <summary>
	/// 添加button监听事件
	/// </summary>
	private void addBtnListener() {
		UIEventListener.Get(closeBtn).onClick = CloseUI;
		UIEventListener.Get(addPwoerBtn).onClick = addPower;
	}
	/// <summary>
	/// 守卫副本挑战
	/// </summary>
	private void challengeTranscript(GameObject btn) {
		// The button name has the form "id_challengeBtn", and its first segment is parsed as the
		// guard id.
		int id = int.Parse(getGuardIdFromName(btn.name));
		ModuleManager.Instance.GetModule<GuardModule>().ChallengeGardTranscript(id);
		// After the challenge is started, both this panel and the castle panel are closed, and the
		// open-panel marker is cleared.
		UIManager.Instance.CloseUI(EnumUIType.ui_gard_transcript_panel);
		UICastle castle = UIManager.Instance.GetUI<UICastle>(EnumUIType.ui_castle_panel);
		if(castle != null) {
			castle.OnClosePanel(null);
		}
		Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
	}
	/// <summary>
	/// 守卫副本扫荡
	/// </summary>
	private void sweepTranscript(GameObject btn) {
		int id = int.Parse(getGuardIdFromName(btn.name));
		ModuleManager.Instance.GetModule<GuardModule>().SweepTranscript(id);
	}
	/// <summary>
	/// 获取守卫信息
	/// </summary>
	/// <param name="btn">Button.</param>
	private void getGardInfo(GameObject btn) {
		int id = int.Parse(getGuardIdFromName(btn.name));
		GameObject info = UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_panel);
		// If the info panel is not open, it is opened, initialised and moved under this panel's
		// parent; otherwise it is reactivated and re-initialised with the new id.
		if(info == null) {
			UIManager.Instance.OpenUI(EnumUIType.ui_guard_info_panel, typeof(UIGuardInfo),new object[]{});
			UIManager.Instance.GetUI<UIGuardInfo>(EnumUIType.ui_guard_info_panel).InitData(id);
			UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_panel).transform.parent = transform.parent;
		}else {
			info.SetActive(true);
			UIManager.Instance.GetUI<UIGuardInfo>(EnumUIType.ui_guard_info_panel).InitData(id);
		}
	}
	/// <summary>
	/// 关闭界面
	/// </summary>
	public void CloseUI(GameObject btn) {
		// Closing hands the open-panel marker back to Castle.
		Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.Castle;
		UIManager.Instance.CloseUI(EnumUIType.ui_gard_transcript_panel);
	}
	/// <summary>
	/// 添加守卫副本的体力
	/// </summary>
	/// <param name="btn">Button.</param>
	private void addPower(GameObject btn) {
		UIManager.Instance.OpenUI(EnumUIType.ui_tip_panel,typeof(UIGuardShopInfo), new object[]{"power"});
	}
	/// <summary>
	/// 增加挑战次数
	/// </summary>
	private void addChallengeCount(GameObject btn) {
		int id = int.Parse(btn.name);
		int guardLv = ModuleManager.Instance.GetModule<GuardModule>().GetGuardLv(id);
		// The add-attempts tip opens only for a guard above level 0 that can no longer challenge;
		// any other click does nothing.
		if(guardLv > 0) {
			bool isCanChallenge = ModuleManager.Instance.GetModule<GuardModule>().CheckIsCanChallenge(id);
			if(!isCanChallenge) {
				UIManager.Instance.OpenUI(EnumUIType.ui_tip_panel, typeof(UIGuardShopInfo), new object[]{"challenge", id});
			}
		}
	}

	/// <summary>
	/// 从表中获取名称
	/// </summary>
	private string getGardRankName(int gardRankLv) {
		string path = string.Empty;
		// The loop has no break, so the last matching row wins; an empty string is returned when
		// no row matches.
		for(int i = 0; i < gardRankList.Count; i++) {
			if(gardRankList[i].RankLv == gardRankLv) {
				path = gardRankList[i].RankLogoPath;
			}
		}
		return path;
	}
	/// <summary>
	/// 获取bgSprite的名称
	/// </summary>
	/// <returns>The bg sprite path.</returns>
	/// <param name="gardLv">Gard lv.</param>
	private string getBgSpritePath(int gardLv) {
		string path = string.Empty;
		// Ranges are inclusive at both ends, so level 5 matches a row with MinLv 1 and MaxLv 5;
		// with overlapping rows the last one wins.
		for(int i = 0; i < gardBgIconList.Count; i++) {
			int minLv = gardBgIconList[i].MinLv;
			int maxLv = gardBgIconList[i].MaxLv;
			if(gardLv >= minLv && gardLv <= maxLv) {
				path = gardBgIconList[i].BgSpritePath;
			}
		}
		return path;
	}
	/// <summary>
	/// 获取难度文字
	/// </summary>
	/// <returns>The hard des string.</returns>
	/// <param name="hardLv">Hard lv.</param>
	private string[] getHardDesStr(int hardLv) {
		string[] hardStr = new string[2];
		// Dictionary keys are expected to run from 1 to Count, and a missing key in that range
		// throws KeyNotFoundException. The first row whose Lv matches is used; with no match, both
		// array entries stay null.
		for (int i = 1; i <= gtData.TranscriptDiffcultDic.Count; i++) {
			if (hardLv == gtData.TranscriptDiffcultDic[i].Lv) {
				hardStr = gtData.TranscriptDiffcultDic[i].HardDes.Split(new char[]{'-'});
				break;
			}
		}
		return hardStr;
	}
	/// <summary>
	/// 获取守卫id
	/// </summary>
	/// <returns>The guard identifier from name.</returns>
	private string getGuardIdFromName(string name) {
		// Example: "5_challengeBtn" gives "5"; a name without '_' is returned whole.
		char underline = '_';
		string[] strArray = name.Split(new char[]{underline});
		return strArray[0];
	}
}
