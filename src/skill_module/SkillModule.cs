/*
 * Loads the tap skill and the auxiliary skills from the JSON resource data/skill_list and overlays
 * the levels and remaining cooldowns saved in SkillDataTable. It decides which auxiliary skills
 * are unlocked by comparing the tap skill's level with its unlock list. It prices upgrades with
 * BigInteger and caches the auxiliary prices for UpgradeSkillLv to charge. It runs each auxiliary
 * skill through unused, using, cooling and unused again with coroutines on Game.Instance, updating
 * UIAuxeSkill along the way. Tap and crit damage are recomputed after changes and broadcast as the
 * Tapatk message, which this module also listens for and forwards to UIHeroSkill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using BigIntegerLibrary;

/// <summary>
/// 技能模块
/// </summary>
public class SkillModule : BaseObject {

	//存储辅助技能的配置数据的路径
	const string skillDataPath = "auxkill_list.txt";

	float iSkillEffectIncrease = 0;//刷新面板显示
	
	//御魂里有魔力吸收技能
	bool isSkillOfML = false;
	
	//技能 仙气 控制器对象
	public GameObject Abilities;
	
	/// <summary>
	/// 辅助技能的列表
	/// </summary>
	List<AuxSkillData> auxSkillList = new List<AuxSkillData> ();
	
	//已解锁的辅助技能列表
	public List<int> UnlockedAuxSkillIds;

	//未解锁的辅助技能
	List<int> notUnlockSkillID = new List<int>();

	//主动技能结构
	InitiativeSkillData initiativeSkill = new InitiativeSkillData();

	//显示在主界面的值
	BigInteger tapAtk = 0;

	//初始暴击率
	float iniSkillCritP = 0;  

	//装备增暴对象
	float equipAddCritP = 0;

	//仙境增暴对象
	float miracleAddCritp = 0;
	
	//初始暴击伤害倍数
	BigInteger critAtk = 0;  
	
	//暴击伤害倍数系数
	float critAtkP = 1;

	//装备暴击伤害增加
	float equipCritAtkp = 0;

	//仙境暴击伤害增加
	float miracleCritAtkp = 0;

	//待重新刷新CD时间的技能列表
	List<AuxSkillData> refershCdList = new List<AuxSkillData>();

	//所有技能的价格
	Dictionary<int,BigInteger> auxPriceList = new Dictionary<int, BigInteger> ();
	
	//uiheroskill对象
	UIHeroSkill uiheroskill;
	
	public SkillModule()
	{
		// Flag inherited from BaseObject, set in the constructor so it is already in place before
		// OnLoad runs.
		AutoRegisterToModuleManager = true;
	}
	
	/// <summary>
	/// Not cached: each access reads NetMessageStation.Instance, so it always reflects whichever
	/// table the station holds at that moment.
	/// </summary>
	public SkillDataTable SkillDataTable
	{
		get
		{
			return NetMessageStation.Instance.SkillDataTable;
		}
	}
	
	public bool IsSkillOfML
	{
		get
		{
			return isSkillOfML;
		}
	}
	
	/// <summary>
	/// Written only by GetISkillLUPrice. UpgradeSkillLv charges this value, so the price must be
	/// computed with the same multiple just before an upgrade of the tap skill.
	/// </summary>
	public BigInteger IniSkillPrice
	{
		get;
		private set;
	}
	
	public BigInteger TapAtk
	{
		get
		{
			return tapAtk;
		}
	}
	
	public float IniSkillCritP
	{
		get
		{
			return iniSkillCritP;	
		}
	}
	
	public float EquipAddCritP
	{
		get
		{
			return equipAddCritP;	
		}
		
		set
		{
			equipAddCritP = value;	
		}
	}
	
	public float MiracleAddCritp
	{
		get
		{
			return miracleAddCritp;	
		}
		set
		{
			miracleAddCritp = value;	
		}
	}
	
	public BigInteger CritAtk
	{
		get{return critAtk;}
	}
	
	
	public float CritAtkP
	{
		// Starts at 1. initInitiativeSkill replaces it with the configured CritAtkMul, and
		// ChangeSkillCritAtkP later replaces it with the sum of base, equipment and miracle parts.
		get
		{
			return critAtkP;
		}
	}
	
	public float EquipCritAtkp
	{
		get
		{
			return equipCritAtkp;	
		}
		set
		{
			equipCritAtkp = value;	
		}
	}
	
	public float MiracleCritAtkp
	{
		get
		{
			return miracleCritAtkp;	
		}
		set
		{
			miracleCritAtkp = value;	
		}
	}
	
	public InitiativeSkillData InitiativeSkill
	{
		get
		{
			return initiativeSkill;
		}
	}
	
	public List<AuxSkillData> AuxSkillList
	{
		get
		{
			return auxSkillList;	
		}
	}
	
	//时间的魔力数
	public int MagicNumber
	{
		get
		{
			// Added to every configured ValidTime at load and subtracted again wherever a duration
			// is timed. For example, ValidTime 30 is stored as 141 but counted down as 30.
			return 111;	
		}
	}
	protected override void OnLoad()
	{
		base.OnLoad ();
		

		//监听技能系统值更改的通知
		MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Tapatk.ToString(), UIAddClickAtk);
		// Both handlers only forward values to UIHeroSkill. The Tapatk handler also overwrites
		// tapAtk with the message content.
		MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.AtkuiAdd.ToString(), UIAddAtk);
		
		//初始化已解锁的技能ID
		UnlockedAuxSkillIds = new List<int> ();
		
		//技能表
		initInitiativeSkill ();
		// Must run after initInitiativeSkill, because the unlock check inside reads
		// initiativeSkill.SkillLv and UnlockList, which are filled there.
		initLocalAuxSkillList ();
	}
	
	private void uiHeroskillTo()
	{
		// Looked up on every message rather than kept, and callers skip the UI update when the
		// lookup yields null.
		uiheroskill = UIManager.Instance.GetUI<UIHeroSkill> (EnumUIType.ui_hero_skill) as UIHeroSkill;
		
	}
	//UI通知相关
	private void UIAddClickAtk(Notification noti)
	{
		if(noti != null)
		{
			// CaculateTapAtk posts this same message type with tapAtk as content. The cast
			// requires the content to be a BigInteger.
			tapAtk = (BigInteger)noti.Content;
			uiHeroskillTo();
			if(null != uiheroskill)
			{
				uiheroskill.UIAddClickAtk(tapAtk);
			}
		}
		
	}
	private void UIAddAtk(Notification notify)
	{
		if (notify != null) 
		{
			// The content must be a BigInteger, or the cast throws InvalidCastException.
			BigInteger atk = (BigInteger)notify.Content;
			uiHeroskillTo();
			if(null != uiheroskill)
			{
				uiheroskill.UIAddAtk(atk);
			}
			
		}
	}
	
	//主动技能初始化
	private void initInitiativeSkill()
	{
		// Both init methods load and parse this resource separately. If the asset is missing or
		// not a TextAsset, data is null and the next line throws.
		TextAsset data = Resources.Load("data/skill_list") as TextAsset;
		
		string leveldata = data.text;
		
		LitJson.JsonData jd = LitJson.JsonMapper.ToObject(leveldata);
		
		// Every key is optional. A missing key leaves the default that InitiativeSkillData already
		// holds.
		if (jd.Keys.Contains("InitiativeSkill")) 
		{
			LitJson.JsonData subJd = jd["InitiativeSkill"];
			
			if (subJd.Keys.Contains("SkillId"))
			{
				initiativeSkill.SkillId = int.Parse(subJd["SkillId"].ToString());
			}
			if(subJd.Keys.Contains("SkillType"))
			{
				initiativeSkill.SkiType = (SkillType)(int.Parse(subJd["SkillType"].ToString()));
			}
			if(subJd.Keys.Contains("BasicAttack"))
			{
				initiativeSkill.BasicAtk = float.Parse(subJd["BasicAttack"].ToString());
			}
			if(subJd.Keys.Contains("BasicCoin"))
			{
				initiativeSkill.BasicCoin = int.Parse(subJd["BasicCoin"].ToString());
			}
			if(subJd.Keys.Contains("Descripition"))
			{
				 initiativeSkill.SkillDescripition = subJd["Descripition"].ToString();
			}
			if(subJd.Keys.Contains("SkillName"))
			{
				initiativeSkill.SkillName = subJd["SkillName"].ToString();
			}
			
			if(subJd.Keys.Contains("SkillIcon"))
			{
				initiativeSkill.SkillIcon = subJd["SkillIcon"].ToString();
			}
			if(subJd.Keys.Contains("PerLevelIncreaseAtk"))
			{
				initiativeSkill.PreLevelIncreaseAtk = float.Parse(subJd["PerLevelIncreaseAtk"].ToString());
			}
			
			if(subJd.Keys.Contains("CritProbability"))
			{
				// Stored in units of 1/10000. For example, 500 becomes 0.05. The working value
				// iniSkillCritP starts from this base.
				initiativeSkill.CritProbability = float.Parse(subJd["CritProbability"].ToString())/10000.0f;
				iniSkillCritP = initiativeSkill.CritProbability;
			}
			
			if(subJd.Keys.Contains("CritAtkMul"))
			{
				// Same scaling: 25000 becomes a multiplier of 2.5, which also seeds critAtkP.
				initiativeSkill.CritAtkMul = float.Parse(subJd["CritAtkMul"].ToString())/10000.0f;
				critAtkP = initiativeSkill.CritAtkMul;
			}
			
			// 辅助技能解锁数据表
			if(subJd.Keys.Contains("UnlockList"))
			{
				LitJson.JsonData auxUnJson = subJd["UnlockList"];
				for(int i = 0;i < auxUnJson.Count;i++)
				{
					// Each entry gives an auxiliary skill id and the tap-skill level that unlocks
					// it. SortAuxSkillByLockState and GetAuxSkillUnlockLv read this list.
					IntiiativeUnlockData unlockData = new IntiiativeUnlockData();
					LitJson.JsonData subauxUnlockJson = auxUnJson[i];
					if(subauxUnlockJson.Keys.Contains("skillid"))
					{
						unlockData.SkillId = int.Parse(subauxUnlockJson["skillid"].ToString());
					}
					if(subauxUnlockJson.Keys.Contains("unlocklv"))
					{
						unlockData.UnlockLv = int.Parse(subauxUnlockJson["unlocklv"].ToString());
					}
					
					initiativeSkill.UnlockList.Add(unlockData);
					
				}
			}
			// 技能等级效果表
			if(subJd.Keys.Contains("EffectList"))
			{
				LitJson.JsonData iniEjson = subJd["EffectList"];
				for(int i = 0;i < iniEjson.Count;i++)
				{
					IntiiativeEffectData effectData = new IntiiativeEffectData();
					LitJson.JsonData subiniEJson = iniEjson[i];
					if(subiniEJson.Keys.Contains("lv"))
					{
						effectData.Lv = int.Parse(subiniEJson["lv"].ToString());
					}
					if(subiniEJson.Keys.Contains("effectValue"))
					{
						// Parsed as an int, then scaled. For example, 20000 becomes 2.0.
						// GetIniSkillAtk later keeps only one decimal of it, or only the integer
						// part for the level 200 and 1000 entries.
						effectData.EffectValue = int.Parse(subiniEJson["effectValue"].ToString())/10000.0f;
					}
					
					initiativeSkill.EffectList.Add(effectData);
					
				}
			}
			
		}
		
		//主动技能更新数据
		SkillInfo skillInfo = null;
		// The saved level overrides the configured data. With no saved entry, SkillLv keeps its
		// default from InitiativeSkillData.
		if ((skillInfo = SkillDataTable.GetSkillInfo(initiativeSkill.SkillId)) != null) {
			initiativeSkill.SkillId = skillInfo.Sid;
			initiativeSkill.SkillLv = skillInfo.Lv;
		}
	}
	
	
	
	//辅助技能解析
	private void initLocalAuxSkillList()
	{
		TextAsset data = Resources.Load("data/skill_list") as TextAsset;
		
		string leveldata = data.text;
		
		LitJson.JsonData jd = LitJson.JsonMapper.ToObject(leveldata);
		
		//辅助技能解析
		if (jd.Keys.Contains("AuxSkill")) 
		{
			LitJson.JsonData auxjson = jd["AuxSkill"];
			
			// Each array element becomes one AuxSkillData. Keys missing from an element leave that
			// field at its default.
			for ( int i = 0 ; i < auxjson.Count; i++)
			{
				AuxSkillData auxsd = new AuxSkillData();
				LitJson.JsonData subauxjson =  auxjson[i];
				
				//辅助技能的Id
				if(subauxjson.Keys.Contains("SkillId"))
				{
					auxsd.SkillId = int.Parse(subauxjson["SkillId"].ToString());
				}
				
				//狩猎技能的基础价格
				if(subauxjson.Keys.Contains("BasicCoin"))
				{
					
					auxsd.BasicGold = int.Parse(subauxjson["BasicCoin"].ToString());
				}
				//技能图标
				if(subauxjson.Keys.Contains("SkillIcon"))
				{
					// The explicit string cast needs the JSON value to be a string, while numeric
					// fields go through ToString and Parse.
					auxsd.SkillIcon = (string)subauxjson["SkillIcon"];
				}
				//辅助技能的类型
				if(subauxjson.Keys.Contains("SkillType"))
				{
					auxsd.SkiType = (SkillType)(int.Parse(subauxjson["SkillType"].ToString()));
				}
				
				//辅助技能的使用类型（自身增益，BOSS攻击，生命守卫炸弹）
				if(subauxjson.Keys.Contains("Type"))
				{
					auxsd.Type = (SkillUseType)(int.Parse(subauxjson["Type"].ToString()));
				}
				
				//技能效果值
				if(subauxjson.Keys.Contains("EffectValue"))
				{
					// Effect values use the same 1/10000 scale. For example, 1500 becomes 0.15.
					auxsd.EffectValue = float.Parse(subauxjson["EffectValue"].ToString())/10000.0f;
				}
				
				//技能每级的提升
				if(subauxjson.Keys.Contains("PerLevelIncrease"))
				{
					auxsd.PreLevelIncrease = float.Parse(subauxjson["PerLevelIncrease"].ToString())/10000.0f;
				}
				
				//技能名称
				if(subauxjson.Keys.Contains("SkillName"))
				{
					auxsd.SkillName = (string)subauxjson["SkillName"];
				}
				
				//技能描述
				if(subauxjson.Keys.Contains("SkillDescripition"))
				{
					auxsd.SkillDescribe = (string)subauxjson["SkillDescripition"];
				}
				//技能描述 02
				if(subauxjson.Keys.Contains("SkillDescripition02"))
				{
					auxsd.SkillDescribe02 = (string)subauxjson["SkillDescripition02"];
				}
				
				//技能生效时间
				if(subauxjson.Keys.Contains("ValidTime"))
				{
					// For example, a configured 60 is stored as 171. The timing methods subtract
					// MagicNumber again before counting down.
					auxsd.SkillValidTime = int.Parse(subauxjson["ValidTime"].ToString());
					//服务器到客户端的戒指生效有111s的差值计算
					auxsd.SkillValidTime += MagicNumber;
				}
				
				//技能Cd时间
				if(subauxjson.Keys.Contains("CDTime"))
				{
					auxsd.SkillCdTime = int.Parse(subauxjson["CDTime"].ToString());
				}
				//默认技能状态为未激活
				auxsd.AuxSkillState = SkillState.Skill_Unuse;
				
				
				
				
				//根据解锁逻辑，将未解锁的技能Id 添加到未解锁数组中
				notUnlockSkillID.Add(auxsd.SkillId);
				
				//检查是否可解锁
				SortAuxSkillByLockState(auxsd.SkillId);
				
				// Added after the unlock check. That check only touches the id lists and
				// SkillDataTable, so the order does not matter to it.
				auxSkillList.Add(auxsd);
			}	
		}
		
		//本地数据与服务端已保存的数据进行交叉，添加服务端保存的等级数据
		this.MergeAuxSkillData();
		
		//初始化技能界面
		Abilities = Resources.Load("ui_prefab/ui_abilities_item") as GameObject;
		
		
	}
	/// <summary>
	/// 本地数据与服务端已保存的数据进行交叉，添加服务端保存的等级数据
	/// </summary>
	private void MergeAuxSkillData()
	{
		// Runs after the unlock checks, so ids that were just added to SkillDataTable are looked
		// up too. Entries the table does not know keep their configured defaults.
		for(int i = 0; i < auxSkillList.Count; i++)
		{
			SkillInfo skillInfo = null;
			if((skillInfo = this.SkillDataTable.GetSkillInfo(AuxSkillList[i].SkillId)) != null)
			{
				//添加数据至本地辅助技能对象缓存中
				auxSkillList[i].Lv = skillInfo.Lv;
				auxSkillList[i].RemainCdTime = skillInfo.RemainCDTime;
			}
		}
	}

	//上线时检查各辅助技能是否继续cd
	public void JudgeAuxSkillContinueCd()
	{
		// Only entries with a positive remaining cooldown restart their countdown. Entries at zero
		// or below stay in Skill_Unuse.
		for(int i=0;i<auxSkillList.Count;i++)
		{
			if(auxSkillList[i].RemainCdTime>0)
				ContinueCdTime(auxSkillList[i]);
		}
	}

	//获取某项技能数值
	public float GetAuxSkillEffectValue(int skillId)
	{
		// Returns 0 for an unknown id. Level 0 and level 1 give the same value. Example:
		// EffectValue 0.1, PreLevelIncrease 0.02, Lv 5 and a miracle bonus of 0.5 give
		// (0.1+0.02*4)*1.5 = 0.27.
		float v = 0;

		AuxSkillData skillData = GetSkill (skillId);
		if (skillData != null)
		{
			if (skillData.Lv == 0)
			{
				v = skillData.EffectValue*(1+ModuleManager.Instance.GetModule<MiracleModule>().GetAuxSkillAddBudfferValue(skillId));
			}
			else
				v = (skillData.EffectValue + skillData.PreLevelIncrease * (skillData.Lv - 1))*(1+ModuleManager.Instance.GetModule<MiracleModule>().GetAuxSkillAddBudfferValue(skillId));
		}
		return v;
	}

	//激活辅助技能
	public void JudgeAuxSkill(int skillId)
	{
	
		// An unknown id does nothing. Otherwise the start message goes out, the use request is
		// sent, and the local timer starts without waiting for any reply.
		AuxSkillData skillData = GetSkill (skillId);
		if (skillData != null) 
		{
			UnityEngine.Debug.Log (skillData.SkillName);
			//技能启动消息
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.AuxSkill_Start.ToString(),this, skillData.SkillId);
			LitJson.JsonData jd = makeReleaseSkillRequestData (skillData);
			string requestType = NetDefine.GetRequestType (EnumNetRequstType.ROLE);
			string action = NetDefine.GetRoleAction (EnumRoleAction.USE_SKILL);
			
			NetMessageBuilder builder = new NetMessageBuilder (requestType, action, jd);
			
			string jsonData = builder.ToJson ();
			
			Notification noti = new Notification("use_skill",this,jsonData,"tcp");
			noti.Send(true);
				
			SkillTimeBegin(skillData);
		}
	}
	
	
	private void onErrorOccur()
	{
		//退出系统
		Application.Quit ();
	}
	
	//构造改变技能状态请求数据
	private LitJson.JsonData makeReleaseSkillRequestData(AuxSkillData asd)
	{
		// cd_time uses the same reduction as SkillCdTimeBegin, so the server and the local
		// countdown get the same value. Example: CD 600, maid 0.1, miracle 0.2 gives 600*0.9*0.8 =
		// 432.
		string uid = ModuleManager.Instance.GetModule<HeroModule>().UID;
		
		StringBuilder builder = new StringBuilder();
		
		LitJson.JsonWriter writer = new LitJson.JsonWriter(builder);
		writer.WriteObjectStart();
		writer.WritePropertyName("uid");
		writer.Write(uid);
		writer.WritePropertyName("sid");
		writer.Write(asd.SkillId);
		writer.WritePropertyName("cd_time");
		float AddCD = ModuleManager.Instance.GetModule<MaidModule>().RevertSkillCD();
		writer.Write(asd.SkillCdTime*(1-AddCD)*(1-ModuleManager.Instance.GetModule<MiracleModule>().ReturnAuxSkillNeedValue(asd.SkillId)));
		writer.WriteObjectEnd();
		
		// Written as text with JsonWriter, then parsed back into JsonData because
		// NetMessageBuilder takes JsonData.
		return LitJson.JsonMapper.ToObject(builder.ToString());
	}
	
	//构造重置技能cd的请求数据
	private LitJson.JsonData makeRestSkillCdData()
	{
		// The reset request carries only the uid and covers all skills at once.
		string uid = ModuleManager.Instance.GetModule<HeroModule>().UID;
		
		StringBuilder builder = new StringBuilder();
		
		LitJson.JsonWriter writer = new LitJson.JsonWriter(builder);
		writer.WriteObjectStart();
		writer.WritePropertyName("uid");
		writer.Write(uid);
		writer.WriteObjectEnd();
		
		LitJson.JsonData tmpJd = LitJson.JsonMapper.ToObject(builder.ToString());
		UnityEngine.Debug.Log ("makeRestSkillCdData tmpJd is " + tmpJd.ToJson());
		return tmpJd;
	}
	
	//升级技能
	public void UpgradeSkillLv(int skillId,int multiple)
	{
		//判断请求技能Id的类型
		SkillType skillType = JudgeSkillType( skillId);
		// Any id other than the tap skill's id is handled as an auxiliary skill.
		if( skillType == SkillType.Intiative)
		{
			
			// Charges whatever the last GetISkillLUPrice call computed. Call it with the same
			// multiple first, or the charge matches an older computation.
			BigInteger price = IniSkillPrice;
			ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroGold(price);
			//初始技能升级
			initiativeSkill.SkillLv += multiple;
			// Written back because CaculateTapAtk reads the tap level from SkillDataTable, not
			// from initiativeSkill.
			this.SkillDataTable.SetSkillLv(skillId, initiativeSkill.SkillLv);

			Dictionary<string,object> dict = new Dictionary<string,object> ();
			dict.Add("消耗类型","提升主动技能");
			dict.Add("技能类型","主动技能");
			dict.Add("技能Id",skillId.ToString());
			dict.Add("提升技能等级量级",multiple.ToString());
			dict.Add("升级后技能等级",initiativeSkill.SkillLv.ToString());
			dict.Add("消耗的金币数",(SpecialNumber.ToScientificNotation(price)));
			// Analytics event. The keys and the event name form the reported schema, so changing
			// them changes the reported data.
			TalkingDataSDK.OnEvent("消耗金币",dict);
		}
		else
		{
			//如果当前技能为未激活，则只能提升一级
			//辅助等级升级
			if(GetSkill(skillId).Lv == 0)
			{
				// A skill at level 0 can only rise by one level. This matches GetAuxSkillLUPrice,
				// which prices a level-0 skill as a single level.
				multiple = 1;	
			}
			
			// Reads the price cached by the last GetAuxSkillLUPrice call for this id. With nothing
			// cached it yields null, so that call must come first.
			BigInteger price = GetExistAuxPrice(skillId);
			ModuleManager.Instance.GetModule<HeroModule>().ReduceHeroGold(price);
			//通知技能等级到本地享元辅助技能对象缓存
			ChangeAuxSkillLv(skillId,multiple);

			Dictionary<string,object> dict = new Dictionary<string,object> ();
			dict.Add("消耗类型","提升辅助技能");
			dict.Add("技能类型","辅助技能");
			dict.Add("技能Id",skillId.ToString());
			dict.Add("提升技能等级量级",multiple.ToString());
			dict.Add("升级后技能等级",GetSkill(skillId).Lv.ToString());
			dict.Add("消耗的金币数",(SpecialNumber.ToScientificNotation(price)));
			TalkingDataSDK.OnEvent("消耗金币",dict);
		}
		//刷新显示数据
		CaculateTapAtk ();
	}
	
	//添加解锁过的ID
	private void addUnlockedAuxSkillId(int id)
	{
		// Keeps the list free of duplicates. GetAuxSkillTotalLv would otherwise count a skill
		// twice.
		if(!this.UnlockedAuxSkillIds.Contains(id))
		{
			this.UnlockedAuxSkillIds.Add(id);
		}
	}
	
	//解锁技能
	private void SortAuxSkillByLockState(int skillId)
	{
		// Scans the whole unlock list. A skill unlocks once the tap level is at or above its
		// UnlockLv. The UI refresh is sent only when the table already holds a level above 0 for
		// it.
		for(int i=0;i<initiativeSkill.UnlockList.Count;i++)
		{
			if(this.initiativeSkill.UnlockList[i].SkillId == skillId
				&& this.initiativeSkill.SkillLv >= this.initiativeSkill.UnlockList[i].UnlockLv)
			{
				//技能解锁
				this.notUnlockSkillID.Remove(skillId);
				this.SkillDataTable.Add(skillId);
				//添加解锁过的Id
				addUnlockedAuxSkillId(skillId);
				
				//技能解锁时通知刷新UI
				SkillInfo skillInfo = this.SkillDataTable.GetSkillInfo(skillId);
				if( skillInfo!= null && skillInfo.Lv > 0)
				{
					MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.AuxSkillUI_Refresh.ToString(),this,skillId);
				}
			}
		}
	}
	
	//获取 辅助技能的总等级
	public int GetAuxSkillTotalLv()
	{
		// Sums the levels of unlocked skills only. Locked skills add nothing even if their level
		// is nonzero.
		int lv = 0;
		for (int i = 0; i < this.UnlockedAuxSkillIds.Count; i++)
		{
			lv += this.GetSkill(UnlockedAuxSkillIds[i]).Lv;
		}
		return lv;
	}
	
	//获取技能解锁条件
	public int GetAuxSkillUnlockLv(int skillId)
	{
		// The last matching entry wins. An id with no entry returns 0.
		int unLockLv = 0;
		for(int i=0;i<initiativeSkill.UnlockList.Count;i++)
		{
			if(this.initiativeSkill.UnlockList[i].SkillId == skillId)
			{
				unLockLv = this.initiativeSkill.UnlockList[i].UnlockLv;
			}
		}
		return unLockLv;
	}
	//初始化时解锁技能
	public void UnlockAuxSkill()
	{
		//遍历未解锁的技能ID
		for (int i = this.notUnlockSkillID.Count-1; i >= 0; i--) {
			// Walks backwards because SortAuxSkillByLockState can remove the current id from
			// notUnlockSkillID. Walking forwards would skip the element after each removal.
			SortAuxSkillByLockState(notUnlockSkillID[i]);
		}
	}





	
	//判断辅助技能是否解锁
	public bool JudgeAuxSkillUnlock(int skillId)
	{
		return  UnlockedAuxSkillIds.Contains(skillId);
	}
	
	//获取本地存储的辅助技能列表中对应ID的技能数据
	public AuxSkillData GetSkill(int skillId)
	{
		// Linear search that returns the first match, or null when the id is not in auxSkillList.
		AuxSkillData data = null;
		
		for(int i = 0; i < auxSkillList.Count;i++)
		{
			if(auxSkillList[i].SkillId == skillId)
			{
				data = auxSkillList[i];
				break;
			}
		}
		return data;
	}
	
	//改变辅助技能等级
	private void ChangeAuxSkillLv(int skillId,int multiple)
	{
		// Every entry with this id is raised, written to SkillDataTable, and announced to the UI.
		for(int i = 0;i < auxSkillList.Count;i++)
		{
			if(auxSkillList[i].SkillId == skillId)
			{
				this.auxSkillList[i].Lv += multiple;
				this.SkillDataTable.SetSkillLv(auxSkillList[i].SkillId, auxSkillList[i].Lv);
				//发送通知技能等级变更
				MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.AuxSkillUI_Refresh.ToString(),this,skillId);
			}
			
		}
	}

	//增加增益持续效果时间
	public void ChangeAuxSkillValidTime(int skillId,int addTime)
	{
		for(int i = 0;i < auxSkillList.Count;i++)
		{
			if(auxSkillList[i].SkillId == skillId)
			{
				// Affects the next activation only, since SkillTimeBegin reads SkillValidTime at
				// start.
				this.auxSkillList[i].SkillValidTime += addTime;	
			}
			
		}
	}
	
	/// <summary>
	/// 判断请求过来的技能类型
	/// </summary>
	public SkillType JudgeSkillType(int skillId)
	{
		//主动技能
		if(skillId==InitiativeSkill.SkillId)
		{
			return SkillType.Intiative;	
		}
		else
			return SkillType.Aux;
	}
	
	// ===========技能开启逻辑监控===========
	// 1.技能处于激活时间时，技能开始生效
	// 2.技能处于关闭时间时，技能开始进入cd冷却
	// 3.技能在cd冷却过后，重置为未激活状态
	
	//技能时间生效
	private void SkillTimeBegin(AuxSkillData skill)
	{
		// Marks the skill as active, shows its countdown, and schedules ChangeSkillState to end it
		// after the raw duration.
		skill.AuxSkillState = SkillState.Skill_Using;
		
		//用来激活自己和界面图标
		//激活时间要减掉一个magic才是有效时间
		float validTimes = skill.SkillValidTime-MagicNumber;
		float cdTime = skill.SkillCdTime;
		string skillId = skill.SkillId.ToString();
		
		//改变UIauxSkill,用于显示倒计时
		UIAuxeSkill uiAuxskill = UIManager.Instance.GetUI<UIAuxeSkill>(EnumUIType.ui_main_auxskill);
		uiAuxskill.SetValidTime(skillId,validTimes);
		//技能激活
		Game.Instance.StartCoroutine(ChangeSkillState(validTimes,skill));
		
		
	}
	
	//技能进入cd状态
	private void SkillCdTimeBegin(AuxSkillData skill)
	{
		skill.AuxSkillState = SkillState.Skill_Cding;
		//享元辅助技能cd时间
		float cdTimes;

		//这里根据勇气娃娃的cd系数做改变
		float luckyAddCD = ModuleManager.Instance.GetModule<MaidModule>().RevertSkillCD();
		// The cooldown is counted from activation. RestoreSkillState waits only cdTimes minus the
		// active time. For example, CD 600 with 60 seconds active leaves 540 more seconds of
		// waiting.
		cdTimes = skill.SkillCdTime*(1-luckyAddCD)*(1-ModuleManager.Instance.GetModule<MiracleModule>().ReturnAuxSkillNeedValue(skill.SkillId));
		UnityEngine.Debug.Log("技能的cd时间   "+cdTimes);
		float validTimes = skill.SkillValidTime-MagicNumber;
		string skillId = skill.SkillId.ToString();
		
		//改变UIauxSkill,用于显示倒计时
		UIAuxeSkill uiAuxskill = UIManager.Instance.GetUI<UIAuxeSkill>(EnumUIType.ui_main_auxskill);
		uiAuxskill.SetCdTime(skillId,cdTimes,validTimes);
		Game.Instance.StartCoroutine(RestoreSkillState(cdTimes,validTimes,skill));
		
	}
	//开始执行cd时间计算
	private void ContinueCdTime(AuxSkillData skill)
	{
		skill.AuxSkillState = SkillState.Skill_Cding;
		//享元辅助技能cd时间
		float RemainCdTime = skill.RemainCdTime;
		// Used at login to resume a saved cooldown. No active period is running at that point.
		float validTimes = skill.SkillValidTime-MagicNumber;
		string skillId = skill.SkillId.ToString();
		
		//改变UIauxSkill,用于显示倒计时
		UIAuxeSkill uiAuxskill = UIManager.Instance.GetUI<UIAuxeSkill>(EnumUIType.ui_main_auxskill);
		uiAuxskill.ContinueSetCdTime(skillId,RemainCdTime,validTimes);

		//cd总时间=剩余CD时间+持续时间
		Game.Instance.StartCoroutine(RestoreSkillState(RemainCdTime+validTimes,validTimes,skill));
	}
	
	//技能冷却时间完毕，技能恢复可用状态
	private void RestoreSkillAvailability(AuxSkillData skill)
	{
		// Final state of the cycle. The skill can be activated again by JudgeAuxSkill.
		skill.AuxSkillState = SkillState.Skill_Unuse;
		string skillId = skill.SkillId.ToString();
		
		//改变UIauxSkill,用于显示倒计时
		UIAuxeSkill uiAuxskill = UIManager.Instance.GetUI<UIAuxeSkill>(EnumUIType.ui_main_auxskill);
		uiAuxskill.RestoreSkill(skillId);
		
	}
	/// <summary>
	/// 当转生细节状态被更改时,技能列表需要做特殊处理
	/// 当为完整转生状态时,技能信息初始化
	/// </summary>
	public void OnReincarn()
	{
		//当洗完转生状态时，技能等级清零
		if(GlobalManager.currentReincarnState == ReincarnState.Normal)
		{
			//重置主动技能为1级
			this.initiativeSkill.SkillLv = 1;
			// Level 1 is also written to the table, because CaculateTapAtk below reads the tap
			// level from there.
			this.SkillDataTable.SetSkillLv(this.initiativeSkill.SkillId, this.initiativeSkill.SkillLv);
			
			//清空全部解锁数据
			this.UnlockedAuxSkillIds.Clear();
			
			//清空本地缓存数据,技能等级清零
			AuxSkillData skillData = null;
			//清除未解锁技能表
			this.notUnlockSkillID.Clear();
			// Each skill gets AuxSkill_Over, level 0 and a fresh place in notUnlockSkillID. It is
			// then rechecked against tap level 1, so skills with UnlockLv 1 or lower unlock again
			// at once.
			for(int i = 0; i < auxSkillList.Count; i++)
			{
				skillData = auxSkillList[i];
				
				//发送技能结束通知
				MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.AuxSkill_Over.ToString(),this, skillData.SkillId);
				
				//技能等级清零
				skillData.Lv = 0;
				this.SkillDataTable.SetSkillLv(skillData.SkillId,skillData.Lv);
				
				//重新添加至未解锁表中
				this.notUnlockSkillID.Add(skillData.SkillId);
				this.SortAuxSkillByLockState(skillData.SkillId);
			}
			
		}
		
		// Runs for every reincarnation state, not only Normal, and the two skill panels are closed
		// afterwards.
		this.CaculateTapAtk();
		
		//关闭技能面板UI
		UIManager.Instance.CloseUI(EnumUIType.ui_hero_skill);
		UIManager.Instance.CloseUI(EnumUIType.ui_main_auxskill);
	}
	
	//重新刷新技能cd时间(月卡技能需求)
	public void RefreshSkillCdTime()
	{
		//加入需要重新计算cd的技能队列
		for(int i = 0; i < UnlockedAuxSkillIds.Count;i++)
		{
			// A skill that is cooling becomes ready at once. A skill that is active is queued so
			// that RestoreSkillState skips its wait once the active period ends. An unused skill
			// is left as it is.
			AuxSkillData skillData = this.GetSkill(this.UnlockedAuxSkillIds[i]);
			if(skillData != null)
			{
				//技能恢复可用状态
				if(skillData.AuxSkillState == SkillState.Skill_Cding)
				{
					//技能可用
					this.RestoreSkillAvailability(skillData);
				}
				//技能进行重新刷新CD时间
				else if(skillData.AuxSkillState == SkillState.Skill_Using)
				{
					//加入需要重新刷新cd的技能列表
					if(!this.refershCdList.Contains(skillData))
					{
						this.refershCdList.Add(skillData);
					}
				}
			}
		}
		
		LitJson.JsonData jd = makeRestSkillCdData ();
		string requestType = NetDefine.GetRequestType (EnumNetRequstType.ROLE);
		string action = NetDefine.GetRoleAction (EnumRoleAction.RESET_SKILL_CD);
		
		NetMessageBuilder builder = new NetMessageBuilder (requestType, action, jd);
		
		string jsonData = builder.ToJson ();
		
		Notification noti = new Notification("reset_skill_cd",this,jsonData,"tcp");
		noti.Send(true);
	}
	
	//技能生效
	private IEnumerator ChangeSkillState(float validtime,AuxSkillData skill)
	{
		// Waits out the active period. If the level has dropped to 0 in the meantime, for example
		// after OnReincarn, this coroutine sends no AuxSkill_Over and starts no cooldown.
		yield return new WaitForSeconds(validtime);
		//辅助技能等级为0，不允许启用
		if(skill.Lv == 0)
		{
			yield break;	
		}
		//技能生效结束
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.AuxSkill_Over.ToString(),this, skill.SkillId);
		SkillCdTimeBegin(skill);
	}
	
	//技能恢复
	private IEnumerator RestoreSkillState(float cdtime,float validtime,AuxSkillData skill)
	{
		// At most one entry matches, because RefreshSkillCdTime adds each skill only once. A match
		// is consumed here, so later cooldowns wait normally.
		bool isRestore = false;
		for(int i = 0; i < refershCdList.Count; i++)
		{
			if(refershCdList[i] == skill)
			{
				isRestore = true;
				this.refershCdList.Remove(skill);
			}
		}
		//恢复cd为0
		if(isRestore)
		{
			// A refreshed skill skips its remaining cooldown and becomes available after a single
			// yield.
			yield return new WaitForSeconds(0);
		}
		else
		{
			//等待时间间隔,
			float inteval = cdtime - validtime;
			if( inteval > 0)
			{
				yield return new WaitForSeconds(inteval);
			}else
			{
				yield return new WaitForSeconds(0);
			}
		}
		
		RestoreSkillAvailability(skill);
	}
	
	//请求改变技能暴击率
	public void ChangeISkillCritP( int skillId,bool isOpenSkill)
	{
		// Opening multiplies by 1+effect and closing divides by it. Example: 0.05 with effect 0.5
		// gives 0.075, then back to 0.05, as long as the effect value is unchanged between the two
		// calls.
		iniSkillCritP = (isOpenSkill)? iniSkillCritP*(1.0f+this.GetAuxSkillEffectValue(skillId)):
								iniSkillCritP*(1.0f/(1.0f+this.GetAuxSkillEffectValue(skillId)));
	}
	
	//改变技能暴击率
	public void ChangeISkillCritP( )
	{
		// Rebuilds the rate from its base parts. Any multiplier applied by the overload above is
		// discarded.
		iniSkillCritP = initiativeSkill.CritProbability + equipAddCritP + miracleAddCritp;
	
	}
	
	//改变技能暴击倍数
	public void ChangeSkillCritAtkP()
	{
		// Recomputed as a sum of parts, and critAtk is then refreshed from the current tapAtk.
		critAtkP = initiativeSkill.CritAtkMul + equipCritAtkp + miracleCritAtkp;
		
		//改变点击伤害计算值
		CaculateCritTapAtk ();
	}
	
	
	
	
	
	//获取技能效果值
	public float GetEffectValue(AuxSkillData skill)
	{
		
		// Raw configured value, without the level growth or miracle bonus that
		// GetAuxSkillEffectValue applies.
		return skill.EffectValue;
	}
	
	//获取 主动技能升级价格
	public BigInteger GetISkillLUPrice(int multipe)
	{
		// One level costs BasicCoin*11^L shifted right by L bits, which is about BasicCoin*5.5^L.
		// Example: BasicCoin 5, L 2 gives 605>>2 = 151, and a 10% discount gives 151*90/100 = 135.
		BigInteger tmpValue = BigInteger.Pow( 11, initiativeSkill.SkillLv);
		//默认技能的升级价格
		IniSkillPrice =  initiativeSkill.BasicCoin*tmpValue;
		if(multipe == 1)
		{
			BigInteger price = BigInteger.ShiftRight(IniSkillPrice,initiativeSkill.SkillLv);

			price = price 
				*((int)((1.0f - ModuleManager.Instance.GetModule<MiracleModule>().LinSeMiracleAddValue()) *100.0f))/100;
			IniSkillPrice = price;
				
			
		}
		else
		{
			BigInteger tempr = BigInteger.Pow( 11, multipe);
			BigInteger tmpr1 = BigInteger.E(multipe);
			BigInteger tmpr2 = tempr - tmpr1;
			IniSkillPrice*=tmpr2;
		
			// For several levels, the product is shifted right by m+L-1 bits, then discounted the
			// same way as a single level.
			BigInteger price = BigInteger.ShiftRight(IniSkillPrice,multipe + initiativeSkill.SkillLv - 1);
			price = price 
				*((int)((1.0f - ModuleManager.Instance.GetModule<MiracleModule>().LinSeMiracleAddValue()) *100.0f))/100;
			IniSkillPrice = price;
		}
		// The result never drops below 1, even when shifting or discounting rounds it down to 0.
		if(IniSkillPrice == 0)
		{
			IniSkillPrice = 1;	
		}
		return IniSkillPrice;
	}
	
	//设置所有技能的LU价格列表
	private void SetAuxPrice(int id,BigInteger price)
	{
		// Insert or overwrite, so only the most recent price for each id is kept.
		if(auxPriceList.ContainsKey(id))
		{
			auxPriceList[id] = price;
		}
		else
		{
			auxPriceList.Add(id,price);
		}
	}
	//获取已知的技能LU价格
	public BigInteger GetExistAuxPrice(int id)
	{
		// Returns null when no price has been cached for this id yet.
		BigInteger retPrice;
		if(auxPriceList.ContainsKey(id))
		{
			retPrice = auxPriceList[id];
		}
		else
		{
			retPrice = null;
		}
		return retPrice ;
	}
	//获取 除主动技能之外的辅助技能升级价格
	public BigInteger GetAuxSkillLUPrice(int skillId,int multipe)
	{
		//根据数据服务器返回的skillId获取到对应的技能数据
		BigInteger price = null;
		// For an unknown id, price stays null.
		AuxSkillData skillData = this.GetSkill(skillId);
		if(skillData != null)
		{
			//当多级技能处于未开启状态时，其技能的升级价格为1级的等级价格
			if(skillData.Lv == 0)
			{
				multipe = 1;	
			}
			// One level costs BasicGold*160^Lv, then the discount. Example: BasicGold 10 costs 10
			// at Lv 0 and 256000 at Lv 2, with no discount.
			if( multipe == 1)
			{
				//单级升级
				BigInteger tmpValue = BigInteger.Pow( 160, skillData.Lv );

				
				price =  (BigInteger)skillData.BasicGold*tmpValue
					* ((int)((1.0f - ModuleManager.Instance.GetModule<MiracleModule>().LinSeMiracleAddValue()) *100.0f))/ 100;
			}
			else
			{
				//多级升级
				BigInteger tempr = BigInteger.Pow(160,skillData.Lv-1);
				
				BigInteger tmpr2 = BigInteger.Pow( 160, multipe );
				
				// Several levels cost BasicGold*(160^m-1)*160^(Lv-1). Example: BasicGold 10, Lv 2,
				// m 2 gives 10*25599*160 = 40958400 before the discount.
				price =  (BigInteger)skillData.BasicGold*(tmpr2-1);
							   
				price*=tempr*((int)((1.0f - ModuleManager.Instance.GetModule<MiracleModule>().LinSeMiracleAddValue()) *100.0f));
				price =  price/100;
				
			}
		}
		//价格为0的特殊处理
		if(price == 0)
		{
			price = 1;
		}
		//缓存技能对应售价
		SetAuxPrice(skillId,price);
		// The returned price is also what UpgradeSkillLv will charge for this id.
		return price;
	}
	
	
	//点击技能伤害
	public void CaculateTapAtk()
	{
		// Requires SkillDataTable to hold an entry for the tap skill id. The base attack is raised
		// by the equipment buff, then scaled by 100 plus the achievement and maid percents.
		// Example: (100+20)*(100+30+10)/100 = 168.
		tapAtk = GetIniSkillAtk(NetMessageStation.Instance.SkillDataTable.GetSkillInfo(initiativeSkill.SkillId).Lv);
		
		tapAtk += ModuleManager.Instance.GetModule<RoleEquipmentModule>().GetAttackBuff(EquipmentEffect.TapAtk);
		int atkPercent =ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllAchAddition()+100
					+ ModuleManager.Instance.GetModule<MaidModule>().ComputeAllMaidAddition();
		
		tapAtk = (tapAtk * atkPercent) / 100;
		
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Tapatk.ToString(),this, tapAtk);
		
		CaculateCritTapAtk ();
	}
	
	//点击暴击后伤害变化
	public void CaculateCritTapAtk()
	{
		// The multiplier keeps two decimals. Example: tapAtk 168 with critAtkP 2.5 gives
		// 168*250/100 = 420.
		critAtk = tapAtk * ((int)(critAtkP*100.0f))/100;
	}
	 
	//获取 初始技能点击伤害
	private BigInteger GetIniSkillAtk(int lv)
	{
		// The base and per-level values are truncated to ints. Each effect entry below the level
		// multiplies with one-decimal precision. The entries at levels 200 and 1000 also set
		// integer factors that are raised to powers below.
		BigInteger basicAkt = (int)initiativeSkill.BasicAtk ;
		BigInteger preLvAtk = (int)initiativeSkill.PreLevelIncreaseAtk ;
		BigInteger tmpvalue = basicAkt + preLvAtk * (lv - 1);
		int levelEffect_200 = 0;
		int levelEffect_1000 = 0;
		foreach( IntiiativeEffectData effectData in initiativeSkill.EffectList)
		{
			if(lv > effectData.Lv)
			{
				BigInteger temp = tmpvalue;
				temp *= (int)(effectData.EffectValue * 10) ;
				tmpvalue =temp/ 10;
				
			}
			if(effectData.Lv == 200)
			{
				levelEffect_200 = (int)effectData.EffectValue;
			}
			if(effectData.Lv == 1000)
			{
				levelEffect_1000 = (int)effectData.EffectValue;
			}
		}
		// Example: level 300 gives (100/25)=4 and 0, so the level-200 factor is applied 4-0-1 = 3
		// extra times. Level 2000 gives 72 and 2, so it is applied 69 times and the level-1000
		// factor once.
		int tempnum1 = (lv-200)/25;
		int tempnum2 = lv/1000;
		if(tempnum1 > 0)
		{
			tempnum1 = tempnum1 - tempnum2-1 ;
			tmpvalue *= BigInteger.Pow(levelEffect_200,tempnum1);
		}
		if(tempnum2 > 0)
		{
			tempnum2 --;
			tmpvalue *= BigInteger.Pow(levelEffect_1000,tempnum2);
		}
		
		return tmpvalue;
	}
	
	//召唤灰机魔导师
	public void SummonMerlin(bool isSummon, int skillid)
	{
		// The flag is read through IsSkillOfML. The click effect module starts or stops the
		// matching effect for this skill id.
		if(isSummon)
		{
			isSkillOfML = true;
			ModuleManager.Instance.GetModule<ClickSEffectModule>().InitializeMerlinTx(skillid);
		}else
		{
			isSkillOfML = false;
			ModuleManager.Instance.GetModule<ClickSEffectModule>().StopMerlinTx();
		}
	}
	
	
	//添加背后buff动画效果
	public void AddRoleBuffTx(string path,float time)
	{
		// The effect is parented under the skill_buff child of the object tagged PlayerRole at
		// double scale, then destroyed after time seconds.
		GameObject buffobj = GameObject.Instantiate(Resources.Load(path) as GameObject) as GameObject;
		GameObject role = GameObject.FindWithTag("PlayerRole");
		if(buffobj != null && role != null)
		{
			//父节点
			buffobj.transform.parent = role.transform.FindChild("skill_buff");
			//坐标
			buffobj.transform.localPosition = new Vector3(0, 0, 0);
			//大小
			buffobj.transform.localScale = new Vector3(2, 2, 1);
			
			Game.Instance.StartCoroutine(DestoryRoleBuffObj(buffobj,time));
		}
	}
	
	//添加背后buff动画效果----修熊使用
	public void AddRoleBuffTx_Xiong(string path,float time)
	{
		// Same as AddRoleBuffTx, but placed under the xiong_pos child at unit scale.
		GameObject buffobj = GameObject.Instantiate(Resources.Load(path) as GameObject) as GameObject;
		GameObject role = GameObject.FindWithTag("PlayerRole");
		if(buffobj != null && role != null)
		{
			//父节点
			buffobj.transform.parent = role.transform.FindChild("xiong_pos");
			//坐标
			buffobj.transform.localPosition = new Vector3(0, 0, 0);
			//大小
			buffobj.transform.localScale = new Vector3(1, 1,1);
			
			Game.Instance.StartCoroutine(DestoryRoleBuffObj(buffobj,time));
		}
	}
	
	
	//销毁角色效果
	private IEnumerator DestoryRoleBuffObj(GameObject obj,float time)
	{
		// Runs on Game.Instance, so the delay continues independently of this module.
		yield return new WaitForSeconds(time);
		UnityEngine.Object.Destroy(obj); 
	}
}
