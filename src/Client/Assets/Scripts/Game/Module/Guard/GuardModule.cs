/*
 * Loads guard configuration from the JSON text asset "data/gard_list" when the module loads, and
 * keeps it as lookup tables: guard definitions, transcript settings, background icons, rank logos,
 * star levels and drop pools. Per-player guard state (levels, debris, challenge counts, cast
 * lists, transcript power) is not stored here; it is read and written through
 * NetMessageStation.Instance.GuardDataTable and GTDataTable. Guard stats are derived from base
 * values plus type-dependent growth, and running totals for the selected guards are kept in sync
 * through GetArrayOurData, AddSelectData and ReduceSelectData. A transcript challenge goes
 * ChallengeGardTranscript → fight → GardTranscriptOver, which applies the reward or loss and
 * reloads the round. Power changes are sent to the server by changeGTPower, and
 * parsingTranscrptData, registered under the same notification name, copies the returned values.
 */
using System;
using System.Linq;
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using System.Text;
using BigIntegerLibrary;

public class GuardModule : BaseObject {

	private string path = "ui_prefab";
	/// <summary>
	/// Keyed by guard Id from the config; the stat getters index it directly, so an unknown id
	/// throws KeyNotFoundException there.
	/// </summary>
	private Dictionary<int,GuardData> guardDic = new Dictionary<int, GuardData> ();
	private GuardTranscriptData gtData = new GuardTranscriptData();
	private List<GuardBgIcon> gardBgIconList = new List<GuardBgIcon>();
	private List<GuardRankLogo> gardRankList = new List<GuardRankLogo>();
	private List<DropPool> dropPoolList = new List<DropPool>();
	private Dictionary<int, GuardStarLevel> dictGSL = new Dictionary<int, GuardStarLevel>();
	/// <summary>
	/// Passed with Resource and Capacity to AltarModule in InItGuardData.
	/// </summary>
	private int type = 1;

	/// <summary>
	/// Set only from the server reply's change_type field in parsingTranscrptData.
	/// </summary>
	public GTPowerChangeType CurrentPowerChangeType;

	public Dictionary<int,GuardData> GuardDic 
	{
		get { return guardDic; }
	}

	public GuardTranscriptData GTData
	{
		get{ return gtData; }
	}


	public List<GuardBgIcon> GardBgIconList 
	{
		get { return gardBgIconList; }
	}

	public List<GuardRankLogo> GardRankList 
	{
		get { return gardRankList; }
	}

	public List<DropPool> DropPoolList 
	{
		get { return dropPoolList; }
	}

	/// <summary>
	/// Owned guard ids as held by GuardDataTable; CheckIsOwnGard searches this list linearly.
	/// </summary>
	public List<int> OwnGuardDic 
	{
		get { return NetMessageStation.Instance.GuardDataTable.OwnedGuardIds; }
	}

	public Dictionary<int, GuardStarLevel> DicGSL
	{
		get { return dictGSL; }
	}
	/// <summary>
	/// Set when a challenge starts and read by the win path and UI calls after the fight, so it
	/// must not change while a transcript is running.
	/// </summary>
	public int CurrentGuardId
	{
		get;
		private set;
	}

	/// <summary>
	/// Caches the last value computed by GetTranscriptGardBlood.
	/// </summary>
	public BigInteger GuardBlood
	{
		get;
		private set;
	}

	/// <summary>
	/// Backed by GTDataTable; the private setters are used only by parsingTranscrptData, so local
	/// actions never change power until the server replies.
	/// </summary>
	public int GuardTranscriptPower
	{
		get { return NetMessageStation.Instance.GTDataTable.Power; }
		private set { NetMessageStation.Instance.GTDataTable.Power = value; }
	}
	public float GuardTranscriptRemainTime
	{
		get { return NetMessageStation.Instance.GTDataTable.RemainTime; }
		private set { NetMessageStation.Instance.GTDataTable.RemainTime = value; }
	}
	public int GTBuyPowerCount
	{
		get { return NetMessageStation.Instance.GTDataTable.BuyPowerCount; }
		private set { NetMessageStation.Instance.GTDataTable.BuyPowerCount = value; }
	}
	public int Type
	{
		get {return type;}
		set {type = value;}
	}

	/// <summary>
	/// capacity through resource are running totals over the currently selected guards;
	/// GetArrayOurData rebuilds them from scratch and AddSelectData/ReduceSelectData adjust them
	/// one guard at a time.
	/// </summary>
	private int capacity;
	public int Capacity
	{
		get {return capacity;}
	}
	private int life;
	public int Life
	{
		get {return life;}
	}
	private int atk;
	public int Atk
	{
		get {return atk;}
	}
	private int critatk;
	public int Critatk
	{
		get {return critatk;}
	}
	private int tenacity;
	public int Tenacity
	{
		get {return tenacity;}
	}
	private int agility;
	public int Agility
	{
		get {return agility;}
	}
	private int resource;
	public int Resource
	{
		get {return resource;}
	}

	/// <summary>
	/// Prefabs loaded at the end of initLocalData; each stays null if its resource is missing or is
	/// not a GameObject.
	/// </summary>
	public GameObject selecteditem;
	public GameObject waitselectitem;
	public GameObject altarguarditem;
	public GameObject staritem;

	public GuardModule()
	{
		AutoRegisterToModuleManager = true;
	}

	protected override void OnLoad ()
	{
		// Tables must be filled before the handler is registered, because the handler refreshes UI
		// that reads them.
		initLocalData ();
		MessageController.Instance.AddNotification ("change_transcript_power", parsingTranscrptData);
	}

	private void initLocalData()
	{
		// A missing asset leaves file null, and the next line then throws.
		TextAsset file = Resources.Load("data/gard_list") as TextAsset;
		string jsonStr = file.text;
		JsonData dataArray = JsonMapper.ToObject(jsonStr);
		
		// Every section and every field is optional; a missing key leaves the default value, and
		// present values are parsed from their string form, so a non-numeric value throws
		// FormatException.
		if (dataArray.Keys.Contains ("Gard")) {
			JsonData jb = dataArray ["Gard"];
			for(int i=0;i<jb.Count;i++){
				GuardData data = new GuardData ();
				JsonData jd = jb [i] ;
				
				if (jd.Keys.Contains ("Id")) {
					data.Id = int.Parse (jd ["Id"].ToString ());
				}
				if (jd.Keys.Contains ("SortId")) {
					data.SortId = int.Parse (jd ["SortId"].ToString ());
				}
				if (jd.Keys.Contains ("Rank")) {
					data.Rank = int.Parse (jd ["Rank"].ToString ());
				}
				if (jd.Keys.Contains ("Name")) {
					data.Name = jd ["Name"].ToString ();
				}
				if (jd.Keys.Contains ("IconName")) {
					data.IconName = jd ["IconName"].ToString ();
				}
				if (jd.Keys.Contains ("TotalChallengeCount")) {
					data.TotalChallengeCount = int.Parse (jd ["TotalChallengeCount"].ToString ());
				}
				if (jd.Keys.Contains ("Type")) {
					data.Type = int.Parse (jd ["Type"].ToString ());
				}
				if (jd.Keys.Contains ("BasicBloodRound")) {
					data.BasicBloodRound = int.Parse (jd ["BasicBloodRound"].ToString ());
				}
				if (jd.Keys.Contains ("Life")) {
					data.BasicLife = int.Parse (jd ["Life"].ToString ());
				}
				if (jd.Keys.Contains ("Attack")) {
					data.BasicAttack = int.Parse (jd ["Attack"].ToString ());
				}
				if (jd.Keys.Contains ("CritAttack")) {
					data.BasicCritAttack = int.Parse (jd ["CritAttack"].ToString ());
				}
				if (jd.Keys.Contains ("Tenacity")) {
					data.BasicTenacity = int.Parse (jd ["Tenacity"].ToString ());
				}
				if (jd.Keys.Contains ("Agility")) {
					data.BasicAgility = int.Parse (jd ["Agility"].ToString ());
				}
				if (jd.Keys.Contains ("Fighting")) {
					data.BasicFighting = int.Parse (jd ["Fighting"].ToString ());
				}
				if (jd.Keys.Contains ("Fragment")) {
					data.Fragment = int.Parse (jd ["Fragment"].ToString ());
				}
				if (jd.Keys.Contains ("Minutegetres")) {
					data.MinuteGetRes = int.Parse (jd ["Minutegetres"].ToString ());
				}

				// Dictionary.Add throws on a duplicate Id, and an entry with no Id is stored under
				// 0.
				guardDic.Add(data.Id,data);
			}
		}

		if (dataArray.Keys.Contains ("GardTranscript")) {
			JsonData jd = dataArray["GardTranscript"];
			if(jd.Keys.Contains("ConsumePower"))
			{
				GTData.ConsumePower = int.Parse(jd["ConsumePower"].ToString());
			}
			if(jd.Keys.Contains("BasicFragmentC"))
			{
				GTData.BasicFragmentC = int.Parse(jd["BasicFragmentC"].ToString());
			}
			if(jd.Keys.Contains("MaxPowerValue"))
			{
				GTData.MaxPowerValue = int.Parse(jd["MaxPowerValue"].ToString());
			}
			if(jd.Keys.Contains("MaxChallengeCount"))
			{
				GTData.MaxChallengeCount = int.Parse(jd["MaxChallengeCount"].ToString());
			}
			if(jd.Keys.Contains("MaxTranscriptLv"))
			{
				GTData.MaxTranscriptLv = int.Parse(jd["MaxTranscriptLv"].ToString());
			}
			if(jd.Keys.Contains("PowerBasicDiamond"))
			{
				GTData.PowerBasicDiamond = int.Parse(jd["PowerBasicDiamond"].ToString());
			}
			if(jd.Keys.Contains("ChallengeBasicDiamond"))
			{
				GTData.ChallengeBasicDiamond = int.Parse(jd["ChallengeBasicDiamond"].ToString());
			}
			if(jd.Keys.Contains("HardAmplification"))
			{
				// Stored as a fraction of ten thousand, e.g. 1500 in the file becomes 0.15 per
				// transcript level.
				GTData.HardAmplification = float.Parse(jd["HardAmplification"].ToString()) / 10000;
			}
			if(jd.Keys.Contains("SmallHardFragmentA"))
			{
				GTData.SmallHardFragmentA = int.Parse(jd["SmallHardFragmentA"].ToString());
			}
			if(jd.Keys.Contains("GuardDesribeDropRound"))
			{
				GTData.GuardDesribeDropRound = int.Parse(jd["GuardDesribeDropRound"].ToString());
			}
			if(jd.Keys.Contains("Difficulty"))
			{
				JsonData ja = jd["Difficulty"];
				for(int i=0;i<ja.Count;i++)
				{
					JsonData temp = ja[i];
					TranscriptDiffData data = new TranscriptDiffData();
					if(temp.Keys.Contains("Lv"))
					{
						data.Lv = int.Parse(temp["Lv"].ToString());
					}
					if(temp.Keys.Contains("Description"))
					{
						data.HardDes = temp["Description"].ToString();
					}
					// Keyed by Lv, so two entries with the same level, or two without one, throw.
					gtData.TranscriptDiffcultDic.Add(data.Lv, data);
				}
			}
		}

		if (dataArray.Keys.Contains ("GardBgIcon")) {
			JsonData ja = dataArray["GardBgIcon"];
			for(int i=0;i<ja.Count;i++)
			{
				JsonData temp = ja[i];
				GuardBgIcon data = new GuardBgIcon();
				if(temp.Keys.Contains("MinLv"))
				{
					data.MinLv = int.Parse(temp["MinLv"].ToString());
				}
				if(temp.Keys.Contains("MaxLv"))
				{
					data.MaxLv = int.Parse(temp["MaxLv"].ToString());
				}
				if(temp.Keys.Contains("BgSprite"))
				{
					data.BgSpritePath = temp["BgSprite"].ToString();
				}

				gardBgIconList.Add(data);
			}
		}
		if (dataArray.Keys.Contains ("RankLogo")) {
			JsonData ja = dataArray["RankLogo"];
			for(int i=0;i<ja.Count;i++)
			{
				JsonData temp = ja[i];
				GuardRankLogo data = new GuardRankLogo();
				if(temp.Keys.Contains("RankLv"))
				{
					data.RankLv = Int32.Parse(temp["RankLv"].ToString());
				}
				if(temp.Keys.Contains("RankPath"))
				{
					data.RankLogoPath = temp["RankPath"].ToString();
				}

				gardRankList.Add(data);
			}
		}

		if (dataArray.Keys.Contains ("StarLevel")) {
			JsonData ja = dataArray["StarLevel"];
			for(int i=0;i<ja.Count;i++)
			{
				JsonData temp = ja[i];
				GuardStarLevel data = new GuardStarLevel();
				if(temp.Keys.Contains("starlv"))
				{
					data.lv = Int32.Parse(temp["starlv"].ToString());
				}
				if(temp.Keys.Contains("des"))
				{
					data.des = temp["des"].ToString();
				}
				if(temp.Keys.Contains("debriscount"))
				{
					data.debriscount = Int32.Parse(temp["debriscount"].ToString());
				}
				if(temp.Keys.Contains("capacity"))
				{
					data.capacity = Int32.Parse(temp["capacity"].ToString());
				}

				// Keyed by star level; duplicates throw as above.
				dictGSL.Add(data.lv, data);
			}
		}

		if (dataArray.Keys.Contains ("DropPool")) {
			JsonData ja = dataArray["DropPool"];
			for(int i=0;i<ja.Count;i++)
			{
				JsonData temp = ja[i];
				DropPool data = new DropPool();
				if(temp.Keys.Contains("ID"))
				{
					data.ID = int.Parse(temp["ID"].ToString());
				}
				if(temp.Keys.Contains("UnlockLv"))
				{
					data.UnlockLv = int.Parse(temp["UnlockLv"].ToString());
				}
				if(temp.Keys.Contains("MaxNum"))
				{
					data.MaxNum = int.Parse(temp["MaxNum"].ToString());
				}
				if(temp.Keys.Contains("Probability"))
				{
					data.Probability = int.Parse(temp["Probability"].ToString());
				}
				// Each DropList entry maps a weight range to a guard rank; the drop methods pick
				// the first range containing the rolled weight, so overlapping ranges favour
				// earlier entries.
				if(temp.Keys.Contains("DropList"))
				{
					JsonData tl = temp["DropList"];
					for(int j=0; j<tl.Count; j++)
					{
						JsonData tj = tl[j];
						DropData d = new DropData();
						if(tj.Keys.Contains("Rank"))
						{
							d.Rank = int.Parse(tj["Rank"].ToString());
						}
						if(tj.Keys.Contains("WeightMin"))
						{
							d.WeightMin = int.Parse(tj["WeightMin"].ToString());
						}
						if(tj.Keys.Contains("WeightMax"))
						{
							d.WeightMax = int.Parse(tj["WeightMax"].ToString());
						}
						data.DropList.Add(d);
					}
				}

				dropPoolList.Add(data);
			}
		}

		selecteditem = Resources.Load ("ui_prefab/ui_selected_item") as GameObject;
		waitselectitem = Resources.Load ("ui_prefab/ui_wait_select_item") as GameObject;
		altarguarditem = Resources.Load ("ui_prefab/ui_altar_guard_item") as GameObject;
		staritem = Resources.Load ("ui_prefab/ui_star_item") as GameObject;
		// Computes the initial totals from cast list 1, so GuardDataTable must already hold levels
		// for those ids.
		GetArrayOurData (GetGuardCastIds (1));
	}

	/// <summary>
	/// Grants guards 1, 2 and 13 and casts them in both lists, then recomputes totals and pushes
	/// output and attack to AltarModule. List 0 gets a copy so the two lists are separate List
	/// instances.
	/// </summary>
	public void InItGuardData()
	{
		List<int> gids = new List<int>();
		gids.Add(1);
		gids.Add(2);
		gids.Add(13);
		for(int i=0; i<gids.Count; i++)
		{
			AddGuard(gids[i]);
		}
		SetGuardCastIds(0, new List<int>(gids));
		SetGuardCastIds(1, gids);
		GetArrayOurData (GetGuardCastIds (1));
		ModuleManager.Instance.GetModule<AltarModule> ().SetMinuteOutput(type, Resource);
		ModuleManager.Instance.GetModule<AltarModule> ().SetAltarAttack(type, Capacity);
	}

	public void AddGuard(int gid)
	{
		NetMessageStation.Instance.GuardDataTable.AddGuard (gid);
	}
	public void SetGuardLv(int gid, int lv)
	{
		NetMessageStation.Instance.GuardDataTable.SetGuardLv (gid, lv);
	}
	public void SetGuardDebrisCount(int gid, int gdc)
	{
		NetMessageStation.Instance.GuardDataTable.SetGuardDebrisCount (gid, gdc);
	}
	/// <summary>
	/// Levels above MaxTranscriptLv are silently ignored; guardTranscriptUp relies on this to stop
	/// at the cap.
	/// </summary>
	public void SetGuardTranscriptLv(int gid, int gtl)
	{
		if(gtl <= gtData.MaxTranscriptLv)
		{
			NetMessageStation.Instance.GuardDataTable.SetGuardTranscriptLv (gid, gtl);
		}
	}
	public void SetGuardDuplicateSurplusNumber(int gid, int gdsn)
	{
		NetMessageStation.Instance.GuardDataTable.SetGuardDuplicateSurplusNumber (gid, gdsn);
	}
	public int GetGuardLv(int gid)
	{
		return NetMessageStation.Instance.GuardDataTable.GetGuardLv(gid);
	}
	public int GetGuardDebrisCount(int gid)
	{
		return NetMessageStation.Instance.GuardDataTable.GetGuardDebrisCount(gid);
	}
	public int GetGuardTranscriptLv(int gid)
	{
		return NetMessageStation.Instance.GuardDataTable.GetGuardTranscriptLv (gid);
	}
	public int GetGuardDuplicateSurplusNumber(int gid)
	{
		return NetMessageStation.Instance.GuardDataTable.GetGuardDuplicateSurplusNumber (gid);
	}
	public int GetGuardBuyChallengeCount(int gid)
	{
		return NetMessageStation.Instance.GuardDataTable.GetGuardBuyChallengeCount ( gid );
	}
	public void SetGuardBuyChallengeCount(int gid, int gdsn)
	{
		NetMessageStation.Instance.GuardDataTable.SetGuardBuyChallengeCount ( gid, gdsn );
	}

	/// <summary>
	/// Returns a new default GuardData for an unknown id instead of null, so callers see an empty
	/// record rather than an exception.
	/// </summary>
	public GuardData GetGardData(int id)
	{
		GuardData gd = new GuardData();
		if(guardDic.ContainsKey(id))
		{
			gd = guardDic[id];
		}
		return gd;
	}

	public void SetGuardCastIds(int type, List<int> list)
	{
		NetMessageStation.Instance.GuardDataTable.SetGuardCastIds(type, list);
	}

	public List<int> GetGuardCastIds(int type)
	{
		return NetMessageStation.Instance.GuardDataTable.GetGuardCastIds(type);
	}

	/// <summary>
	/// For a level above 0 the reward scales linearly, e.g. level 3 with SmallHardFragmentA 10
	/// gives 30; level 0 or below gives the flat BasicFragmentC.
	/// </summary>
	public int CaculateTranscriptFragmentCount(int transcriptLv)
	{
		int count = 0;
		if(transcriptLv > 0)
		{
			count = transcriptLv * gtData.SmallHardFragmentA;
		}
		else
		{
			count = gtData.BasicFragmentC;
		}
		return count;
	}

	public bool CheckIsOwnGard(int gardId)
	{
		bool isOwn = false;
		isOwn = OwnGuardDic.Contains(gardId);
		return isOwn;
	}

	public void ChallengeGardTranscript(int gardID)
	{
		// Requires a remaining challenge, enough power and no other transcript in progress;
		// otherwise the call does nothing.
		if(CheckIsCanChallenge(gardID) && GlobalManager.currentTranscriptState == TranscriptState.None)
		{
			CurrentGuardId = gardID;
			GlobalManager.currentTranscriptState = TranscriptState.GardTranscript;
			GuardData gd = GetGardData(gardID);
			loadGardTranscript(gd);
		}

	}
	/// <summary>
	/// Must run while the current scene is a FightScene; otherwise fightScene stays null and
	/// PreLoadAssets throws. Heroes are reset and monsters cleared before the guard is spawned as
	/// the transcript enemy.
	/// </summary>
	private void loadGardTranscript(GuardData gard)
	{
		FightScene fightScene = null;
		if(Game.Instance.CurrentScene is FightScene)
		{
			fightScene = Game.Instance.CurrentScene as FightScene;
		}
		fightScene.PreLoadAssets(true);
		ModuleManager.Instance.GetModule<HeroModule>().ResetHeroPos();
		ModuleManager.Instance.GetModule<MonsterModule>().ClearAllMonsters();
		// When the current point id is a multiple of 5, the boss is also cleared and its life bar
		// panel closed if it is open.
		if(ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id % 5 == 0)
		{
			ModuleManager.Instance.GetModule<MonsterModule>().ClearBoss();
			GameObject uiBossLifeBar = UIManager.Instance.GetUIObject(EnumUIType.ui_boss_life_bar);
			if(uiBossLifeBar != null)
			{
				UIManager.Instance.CloseUI(EnumUIType.ui_boss_life_bar);
			}
		}
		ModuleManager.Instance.GetModule<MonsterModule> ().InitTranscriptGard (gard.Id);
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_FightScene_UpdateCPoint.ToString(), this, false);
	}
	public BigInteger GetTranscriptGardBlood(int id)
	{
		int guardTL = GetGuardTranscriptLv(id);
		float bloodMul = transcriptBloodMul(guardTL);
		int blood = getGuardTBasicBloodRound (id);
		// The multiplier is truncated to two decimals and applied as an integer ratio on the
		// BigInteger: HardAmplification 0.5 at level 3 gives 2.0, so the boss blood is multiplied
		// by 200 and divided by 100.
		GuardBlood = ModuleManager.Instance.GetModule<RoundModule>().CalculateMonsterBlood(blood, PointType.Boss) * (int)(bloodMul * 100) / 100;
		return GuardBlood;
	}

	/// <summary>
	/// Walks keys 1..Count rather than the stored keys, so it expects guard ids to run contiguously
	/// from 1; a missing key throws, and an id not found returns 0.
	/// </summary>
	private int getGuardTBasicBloodRound(int guardId)
	{
		int basicBlood = 0;
		for(int i=1; i<=guardDic.Count; i++)
		{
			if(guardDic[i].Id == guardId)
			{
				basicBlood = guardDic[i].BasicBloodRound;
				break;
			}
		}
		return basicBlood;
	}
	/// <summary>
	/// Level 1 gives 1.0 and each further level adds HardAmplification; level 0 gives less than 1.
	/// </summary>
	private float transcriptBloodMul(int transcriptLv)
	{
		float bloodMul = 0;
		bloodMul = 1 + (transcriptLv - 1) * gtData.HardAmplification;
		return bloodMul;
	}

	/// <summary>
	/// The win or lose step opens the reward panel, and only then is that panel reparented under
	/// the main UI. Because of this order, GetUIObject finds the panel, and the round reload
	/// happens after the state is reset to None.
	/// </summary>
	public void GardTranscriptOver(bool isWin)
	{
		if(isWin)
		{
			challengeTranscriptWin();
		}
		else
		{
			challengeTranscriptLose();
		}
		GlobalManager.currentTranscriptState = TranscriptState.None;
		GameObject mainObj = UIManager.Instance.GetUIObject (EnumUIType.ui_main);
		GameObject rewardInfo = UIManager.Instance.GetUIObject (EnumUIType.ui_guard_reward_panel);
		rewardInfo.transform.parent = mainObj.transform;
		ModuleManager.Instance.GetModule<RoundModule>().LoadRound(ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id);
	}

	private void challengeTranscriptWin()
	{
		// The debris reward uses the level before guardTranscriptUp raises it, e.g. winning at
		// level 2 pays 2 × SmallHardFragmentA and then moves the guard to level 3.
		getGuardDebrisReward(GetGuardTranscriptLv(CurrentGuardId), CurrentGuardId);
		guardTranscriptUp();
		reduceChallengeCount(CurrentGuardId);
		// Only sends the power request; local power changes when the server reply arrives.
		reducePower();
		GlobalManager.currentTranscriptType = TranscriptType.TranscriptWin;
		UIManager.Instance.OpenUI(EnumUIType.ui_guard_reward_panel, typeof(UIGardRewardInfo), CurrentGuardId);
	}
	private void challengeTranscriptLose()
	{
		GlobalManager.currentTranscriptType = TranscriptType.TranscriptLose;
		UIManager.Instance.OpenUI(EnumUIType.ui_guard_reward_panel, typeof(UIGardRewardInfo), CurrentGuardId);
	}

	private void guardTranscriptUp()
	{
		// The incremented level is dropped by SetGuardTranscriptLv once it would exceed
		// MaxTranscriptLv.
		int tLv = GetGuardTranscriptLv(CurrentGuardId);
		tLv++;
		SetGuardTranscriptLv(CurrentGuardId, tLv);
	}

	private void reduceChallengeCount(int guardId)
	{
		// No lower bound is applied here; the callers check CheckIsCanChallenge first.
		int surplus = GetGuardDuplicateSurplusNumber(guardId);
		surplus--;
		SetGuardDuplicateSurplusNumber(guardId, surplus);
	}
	/// <summary>
	/// Only acts when no challenges remain and the hero has enough diamonds. It then resets the
	/// count to MaxChallengeCount and increments the purchase counter, which raises the next price
	/// in GetResetChallengeCountDiamond.
	/// </summary>
	public void AddTranscriptChallengeCount(int guardID)
	{
		int surplus = GetGuardDuplicateSurplusNumber(guardID);
		if(surplus <= 0)
		{
			int buyDiamond = GetResetChallengeCountDiamond(guardID);
			int currentHas = ModuleManager.Instance.GetModule<HeroModule>().Diamond;
			if(currentHas >= buyDiamond)
			{
				ModuleManager.Instance.GetModule<HeroModule>().Diamond -= buyDiamond;
				SetGuardDuplicateSurplusNumber(guardID, gtData.MaxChallengeCount);
				int bcc = GetGuardBuyChallengeCount(guardID) + 1;
				SetGuardBuyChallengeCount(guardID, bcc);
			}
		}
	}
	/// <summary>
	/// Change type 1; the server decides the new power and returns it through parsingTranscrptData.
	/// </summary>
	public void reducePower()
	{
		changeGTPower(1);
	}
	/// <summary>
	/// Diamonds are deducted locally before the change type 2 request is sent; the purchase count
	/// comes back as buy_power_count in the reply.
	/// </summary>
	public void BuyPower()
	{
		int buyDiamond = GetAddPowerDiamond();
		int currentHas = ModuleManager.Instance.GetModule<HeroModule>().Diamond;
		if(currentHas >= buyDiamond)
		{
			ModuleManager.Instance.GetModule<HeroModule>().Diamond -= buyDiamond;
			changeGTPower(2);
		}
	}
	/// <summary>
	/// Change type 3 only requests the current power values so that the handler can refresh them.
	/// </summary>
	public void GetPowerInfo()
	{
		changeGTPower (3);
	}

	/// <summary>
	/// Level 1 or below returns the configured base value unchanged; higher levels go through
	/// GetValue with the guard type's life growth.
	/// </summary>
	public int GetGuardLife(int id,int lv)
	{
		int life = 0;
		if(lv <= 1)
		{
			return guardDic[id].BasicLife;
		}
		life = GetValue (lv, guardDic [id].BasicLife, LifeType (guardDic [id].Type));
		return life;
	}
	public int GetGuardAttack(int id,int lv)
	{
		if(lv <= 1)
		{
			return guardDic[id].BasicAttack;
		}
		int attack = GetValue (lv, guardDic [id].BasicAttack, AttackType (guardDic [id].Type));
		return attack;
	}
	public int GetFightCapacity(int id,int lv)
	{
		int capacity = 0;
		// Weighted sum truncated to int: life 100, attack 20, crit 10, tenacity 10, agility 10
		// gives 50 + 20 + 20 + 15 + 25 = 130.
		capacity = (int)(GetGuardLife (id, lv) * 0.5f + GetGuardAttack (id, lv) * 1.0f + GetCritAttack (id, lv) * 2.0f + GetTenacity (id, lv) * 1.5f + GetAgility (id, lv) * 2.5f);
		return capacity;
	}

	public void GetArrayOurData(List<int> arrayList)
	{
		// Zeroes all totals first so repeated calls do not accumulate.
		capacity = 0;
		life = 0;
		atk = 0;
		critatk = 0;
		tenacity = 0;
		agility = 0;
		resource = 0;
		for(int i=0;i<arrayList.Count;i++)
		{
			int id = arrayList [i];
			// Each guard's current level is read from GuardDataTable, so the totals reflect levels
			// at call time.
			int lv = GetGuardLv (id);
			capacity += GetFightCapacity (id, lv);
			life += GetGuardLife(id,lv);
			atk += GetGuardAttack(id,lv);
			critatk += GetCritAttack(id,lv);
			tenacity += GetTenacity(id,lv);
			agility += GetAgility(id,lv);
			resource += GetResource(id,lv);
		}
	}
	/// <summary>
	/// Adds one guard at its current level; ReduceSelectData later subtracts at the level then
	/// current, so a level change in between leaves the totals off until GetArrayOurData rebuilds
	/// them.
	/// </summary>
	public void AddSelectData(int id)
	{
		int lv = GetGuardLv (id);
		capacity += GetFightCapacity (id, lv);
		life += GetGuardLife(id,lv);
		atk += GetGuardAttack(id,lv);
		critatk += GetCritAttack(id,lv);
		tenacity += GetTenacity(id,lv);
		agility += GetAgility(id,lv);
		resource += GetResource(id,lv);
	}
	public void ReduceSelectData(int id)
	{
		int lv = GetGuardLv (id);
		capacity -= GetFightCapacity (id, lv);
		life -= GetGuardLife(id,lv);
		atk -= GetGuardAttack(id,lv);
		critatk -= GetCritAttack(id,lv);
		tenacity -= GetTenacity(id,lv);
		agility -= GetAgility(id,lv);
		resource -= GetResource(id,lv);
	}
	public int GetCritAttack(int id,int lv)
	{
		if(lv <= 1)
		{
			return guardDic[id].BasicCritAttack;
		}
		int critattack = GetValue (lv, guardDic [id].BasicCritAttack, CritAttackType (guardDic [id].Type));
		return critattack;
	}
	public int GetTenacity(int id,int lv)
	{
		if(lv <= 1)
		{
			return guardDic[id].BasicTenacity;
		}
		int tenacity = GetValue (lv, guardDic [id].BasicTenacity, TenacityType (guardDic [id].Type));
		return tenacity;
	}
	public int GetAgility(int id,int lv)
	{
		if(lv <= 1)
		{
			return guardDic[id].BasicAgility;
		}
		int agility = GetValue (lv, guardDic [id].BasicAgility, AgilityType (guardDic [id].Type));
		return agility;
	}
	private int GetValue(int lv,int basenum,float types)
	{
		// Integer division makes the last term (lv/2)², computed left to right. With base 100,
		// growth 2.6 and level 4: 100 + 10.4 + 2 × 2 = 114.4, truncated to 114.
		int value = (int)(basenum + (types * lv) + (1 * lv / 2 * (lv / 2)));
		return value;
	}
	public int GetResource(int id, int lv)
	{
		int res = 0;
		if(lv <= 1)
		{
			return guardDic[id].MinuteGetRes;
		}
		// Adds 5 per level above 1, e.g. level 4 gives MinuteGetRes + 15.
		res = guardDic[id].MinuteGetRes + 5 * (lv - 1);
		return res;
	}
	public int GetReduceDebris(int id, int lv)
	{
		int num = 0;
		if(lv <= 1)
		{
			return guardDic[id].Fragment;
		}
		// Above level 1 the cost is 25 per level, plus one-off extras at levels 2, 5 and 9. Every
		// fifth level past 10 adds 2000 per step: level 5 costs 125 + 300 = 425, and level 20
		// costs 500 + 2 × 2000 = 4500.
		num = 25 * lv;
		if(lv == 2)
		{
			num += 100;
		}
		if(lv == 5)
		{
			num += 300;
		}
		if(lv == 9)
		{
			num += 1000;
		}
		if(lv > 10)
		{
			int current = lv - 10;
			if(current % 5 == 0)
			{
				num += (current / 5) * 2000;
			}
		}
		return num;
	}
	/// <summary>
	/// Growth tables per guard type 1–3; any other type yields 0 growth, leaving only the (lv/2)²
	/// term in GetValue.
	/// </summary>
	private float LifeType(int type)
	{
		float life = 0;
		switch(type)
		{
		case 1:
			life = 8.2f;
			break;
		case 2:
			life = 24.6f;
			break;
		case 3:
			life = 16.4f;
			break;
		}
		return life;
	}
	private float AttackType(int type)
	{
		float attack = 0;
		switch(type)
		{
		case 1:
			attack = 3.8f;
			break;
		case 2:
			attack = 1.4f;
			break;
		case 3:
			attack = 2.6f;
			break;
		}
		return attack;
	}
	private float CritAttackType(int type)
	{
		float critattack = 0;
		switch(type)
		{
		case 1:
			critattack = 3.6f;
			break;
		case 2:
			critattack = 1.3f;
			break;
		case 3:
			critattack = 2.3f;
			break;
		}
		return critattack;
	}
	private float TenacityType(int type)
	{
		float tenacity = 0;
		switch(type)
		{
		case 1:
			tenacity = 1.2f;
			break;
		case 2:
			tenacity = 3.6f;
			break;
		case 3:
			tenacity = 1.3f;
			break;
		}
		return tenacity;
	}
	private float AgilityType(int type)
	{
		float agility = 0;
		switch(type)
		{
		case 1:
			agility = 2.2f;
			break;
		case 2:
			agility = 2.1f;
			break;
		case 3:
			agility = 3.4f;
			break;
		}
		return agility;
	}

	//获得指定守关的奖励碎片
	private void getGuardDebrisReward(int transcriptLv, int guardId)
	{
		// Read-modify-write on GuardDataTable, adding the fragment count for the given transcript
		// level.
		int currentDebris = GetGuardDebrisCount(guardId);
		int getNum = CaculateTranscriptFragmentCount(transcriptLv);
		currentDebris += getNum;
		SetGuardDebrisCount(guardId, currentDebris);
	}

	public void SweepTranscript(int guardId)
	{
		// Sweeping needs the same challenge count and power as a real challenge but no fight.
		if(CheckIsCanChallenge(guardId))
		{
			int tLv = GetGuardTranscriptLv(guardId);
			// Only guards with transcript level above 1, meaning at least one win, can be swept.
			// The reward uses level - 1, the highest level already cleared, and the transcript
			// level is not raised.
			if(tLv > 1)
			{
				getGuardDebrisReward(tLv - 1, guardId);
				reduceChallengeCount(guardId);
				reducePower();
				GlobalManager.currentTranscriptType = TranscriptType.Sweep;
				UIManager.Instance.OpenUI(EnumUIType.ui_guard_reward_panel, typeof(UIGardRewardInfo), guardId);
				// Refreshes the transcript panel entry, so that panel must be open or GetUI's
				// result would be used on null.
				UIManager.Instance.GetUI<UIGardTranscript>(EnumUIType.ui_gard_transcript_panel).RefreshGuardItemUIInfo(guardId);
				GameObject mainObj = UIManager.Instance.GetUIObject (EnumUIType.ui_main);
				GameObject rewardInfo = UIManager.Instance.GetUIObject (EnumUIType.ui_guard_reward_panel);
				rewardInfo.transform.parent = mainObj.transform;
				GlobalManager.currentTranscriptState = TranscriptState.None;
			}
		}
	}
	public bool CheckIsCanChallenge(int guardId)
	{
		bool isCan = false;
		int surplus = GetGuardDuplicateSurplusNumber(guardId); //挑战次数
		int currentPower = GuardTranscriptPower - gtData.ConsumePower;//体力
		// Power exactly equal to ConsumePower is enough, e.g. power 5 with cost 5 leaves 0 and
		// passes.
		if(surplus >= 1 && currentPower >= 0)
		{
			isCan = true;
		}
		return isCan;
	}
	public int GetResetChallengeCountDiamond(int guardId)
	{
		int diamond = 0;
		// alreadyBuy - 1 equals the purchases already made, so the price doubles every two
		// purchases: with base 50, purchases 0 and 1 cost 50, 2 and 3 cost 100, and 4 and 5 cost
		// 200.
		int alreadyBuy = GetGuardBuyChallengeCount(guardId) + 1;
		int diamondMul = (alreadyBuy - 1) / 2;
		diamond = gtData.ChallengeBasicDiamond * (int)Mathf.Pow(2, diamondMul);
		return diamond;
	}
	public int GetAddPowerDiamond()
	{
		int diamond = 0;
		int alreadyBuy = GTBuyPowerCount + 1;
		int diamondMul = (alreadyBuy - 1) / 2;
		// The price grows linearly every two purchases: with base 20, purchases 0–1 cost 20, 2–3
		// cost 40, and 4–5 cost 60.
		diamond = gtData.PowerBasicDiamond + (gtData.PowerBasicDiamond * diamondMul);
		return diamond;
	}
	private void changeGTPower(int changeType)
	{
		// Wraps the change type in a ROLE / CHANGE_TRANSCRIPT_POWER request and sends it as the
		// "change_transcript_power" notification over "tcp", the same name OnLoad listens on.
		JsonData requestData = makePowerRequestData (changeType);
		string requestType = NetDefine.GetRequestType (EnumNetRequstType.ROLE);
		string action = NetDefine.GetRoleAction (EnumRoleAction.CHANGE_TRANSCRIPT_POWER);
		NetMessageBuilder builder = new NetMessageBuilder (requestType, action, requestData);
		
		string json = builder.ToJson ();
		
		Notification notify = new Notification ("change_transcript_power", this, json, "tcp");
		
		notify.Send (true);
	}
	private JsonData makePowerRequestData(int changeType)
	{
		// Writes {"change_type": n} with JsonWriter, then parses it back into a JsonData for
		// NetMessageBuilder.
		StringBuilder sb = new StringBuilder ();
		JsonWriter writer = new JsonWriter(sb); 
		writer.WriteObjectStart(); 
		
		writer.WritePropertyName("change_type");
		writer.Write(changeType); 
		
		writer.WriteObjectEnd(); 
		return JsonMapper.ToObject(sb.ToString());
	}

	private void parsingTranscrptData(Notification notify)
	{
		JsonData jd = null;
		// A reply with no content is ignored and leaves every value unchanged.
		if(notify.Content == null)
		{
			return;
		}
		jd = notify.Content as JsonData;
		if(jd.Keys.Contains("power"))
		{
			GuardTranscriptPower = int.Parse(jd["power"].ToString());
		}
		if(jd.Keys.Contains("remain_time"))
		{
			// Parsed as an int, so a fractional remain_time throws, and the result is stored in a
			// float property.
			GuardTranscriptRemainTime = int.Parse(jd["remain_time"].ToString());
		}
		if(jd.Keys.Contains("buy_power_count"))
		{
			GTBuyPowerCount = int.Parse(jd["buy_power_count"].ToString());
		}
		if(jd.Keys.Contains("change_type"))
		{
			CurrentPowerChangeType = (GTPowerChangeType)(int.Parse(jd["change_type"].ToString()));
		}
		// The panel refresh is skipped when the transcript panel is not open.
		UIGardTranscript uiGardTranscript = UIManager.Instance.GetUI<UIGardTranscript>(EnumUIType.ui_gard_transcript_panel);
		if(uiGardTranscript != null)
		{
			uiGardTranscript.RefreshGTUI();
		}
	}

	//***************Boss 掉落守关碎片***************//
	/// <summary>
	/// Guards the debris drop by boss.
	/// </summary>
	public void GuardDebrisDropByBoss(GameObject obj)
	{
		// Makes MaxNum independent attempts. The int overload of Random.Range excludes its upper
		// bound, so each roll is 1–99: an attempt passes when the roll is at most Probability,
		// then a second roll picks the first DropList range containing it, and a roll matching no
		// range drops nothing.
		DropPool pool = getCurrentDropPool();
		if(pool != null && pool.ID > 0)
		{
			for(int i=0; i<pool.MaxNum; i++)
			{
				int randProb = UnityEngine.Random.Range(1, 100);
				if(randProb <= pool.Probability)
				{
					int randWeight = UnityEngine.Random.Range(1, 100);
					for(int j=0; j<pool.DropList.Count; j++)
					{
						DropData d = pool.DropList[j];
						if(randWeight <= d.WeightMax && randWeight >= d.WeightMin)
						{
							addGuardDebris(d.Rank, obj);
							break;
						}
					}
				}
			}
		}
	}

	public void GuardDebrisDropByChest(GameObject obj)
	{
		// Same as the boss drop but with no probability gate, so every one of the MaxNum attempts
		// rolls a weight.
		DropPool pool = getCurrentDropPool();
		if(pool != null && pool.ID > 0)
		{
			for(int i=0; i<pool.MaxNum; i++)
			{
				int randWeight = UnityEngine.Random.Range(1, 100);
				for(int j=0; j<pool.DropList.Count; j++)
				{
					DropData d = pool.DropList[j];
					if(randWeight <= d.WeightMax && randWeight >= d.WeightMin)
					{
						addGuardDebris(d.Rank, obj);
						break;
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Scans pools in list order and keeps the last one unlocked by the player's MaxRound whose
	/// UnlockLv exceeds the previous entry's. With UnlockLv 0, 50 and 100 and max round 70, the
	/// second pool is chosen. If none is unlocked a fresh DropPool is returned, which the drop
	/// methods skip unless its ID is positive.
	/// </summary>
	private DropPool getCurrentDropPool()
	{
		BigInteger mr = NetMessageStation.Instance.RoleDataTable.MaxRound;
		DropPool currentPool = new DropPool();
		for(int i=0; i<dropPoolList.Count; i++)
		{
			if(mr >= dropPoolList[i].UnlockLv)
			{
				if(i >= 1)
				{
					if(dropPoolList[i].UnlockLv > dropPoolList[i - 1].UnlockLv)
					{
						currentPool = dropPoolList[i];
						continue;
					}
					else
					{
						continue;
					}
				}
				else
				{
					currentPool = dropPoolList[i];
				}
			}
		}

		return currentPool;
	}

	/// <summary>
	/// Adds exactly one fragment to a random guard of the rank, then starts a
	/// Utilities.InitializeObj effect from obj's position toward a point 6 units along negative x.
	/// </summary>
	private void addGuardDebris(int rank, GameObject obj)
	{
		int getGId = randomGetGuardByRank(rank);
		int nums = GetGuardDebrisCount(getGId);
		int sum = nums + 1;
		SetGuardDebrisCount(getGId, sum);
		Utilities.InitializeObj(obj.transform.position, obj.transform.position + new Vector3(-6,0,0), 1, 8);
	}
	private int randomGetGuardByRank(int rank)
	{
		int gardId = 0;
		// Filters guards by rank and picks one uniformly. If no guard has that rank,
		// Random.Range(0, 0) returns 0 and keys[0] throws, so every rank used in DropList needs at
		// least one guard.
		Dictionary<int, GuardData> data = guardDic.Where(o => o.Value.Rank == rank).ToDictionary(p => p.Key, o => o.Value);
		int dCount = data.Count;
		List<int> keys = new List<int>(data.Keys);
		int randIdx = UnityEngine.Random.Range(0, dCount);
		gardId = data[keys[randIdx]].Id;
		return gardId;
	}
}
