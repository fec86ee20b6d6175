/*
 * Keeps the hero's currencies, counters and combat multipliers in one module, and connects game
 * events to the on-screen hero. The properties keep no copy of the player's values: they read and
 * write the shared NetMessageStation.Instance.RoleDataTable, and each change is announced through
 * MessageController so listeners can refresh. OnLoad fills the animation-name list from a JSON
 * resource and subscribes handlers for round end, challenge start, boss defeat, auxiliary skill
 * start and end, and reincarnation. The skill handlers change the attack and gold multipliers that
 * HeroAttack and AddHeroGold read, and their end handlers reset them. Commands to the hero's
 * model, such as animation, movement and targets, are passed on to the HeroController singleton,
 * so it must exist before those calls are made.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using BigIntegerLibrary;

public class HeroModule : BaseObject
{
	const string heroName = "spine_role.prefab";
	const string heroListName = "hero_list.txt";

	/// <summary>
	/// 转生时根据 数量获得水晶
	/// </summary>
	public  int ObtainPowerCrystalCountByReincarn;
	static HeroModule instance;
	/// <summary>
	/// Extra gold multiplier from equipment, given as a fraction and added to skill_MultipleGold
	/// before AddHeroGold rounds the sum to hundredths.
	/// </summary>
	float equip_Addbuff;
	/// <summary>
	/// Altar gold bonus in hundredths of the base amount, added after rounding in AddHeroGold, so a
	/// value of 10 adds ten percent of the base gold.
	/// </summary>
	int altar_addbuff;

	/// <summary>
	/// Filled by InitLocalData; each call appends, so loading twice would list every name twice.
	/// </summary>
	List<string> animatinNameList = new List<string>();

	public HeroModule()
	{
		// Sets the inherited flag for automatic registration; the code reaches other modules
		// through ModuleManager.GetModule.
		AutoRegisterToModuleManager = true;
	}

	/// <summary>
	/// Attack multiplier read by HeroAttack; the XDLL skill sets it while active and
	/// FinishSkillFunction puts it back to 1.
	/// </summary>
	float skill_MultipleAtk = 1f;
	/// <summary>
	/// Gold multiplier read by AddHeroGold; the JBSB skill sets it while active and its end handler
	/// puts it back to 1.
	/// </summary>
	float skill_MultipleGold = 1f;

	/// <summary>
	/// Written by ChangeAtkSpeed and by the YXWD skill handlers; only the skill handlers pass it on
	/// to HeroController.
	/// </summary>
	float heroAtkSpeed = 1f;

	/// <summary>
	/// 金币翻倍的值
	/// </summary>
	public float Skill_MultipleGold
	{
		get { return skill_MultipleGold; }
	}
	
	
	/// <summary>
	/// 祭坛加成金币
	/// </summary>
	public int Altar_AddBuff
	{
		get{
			return altar_addbuff;
		}
		set{
			altar_addbuff = value;
		}
	}

	/// <summary>
	/// 装备加成金币
	/// </summary>
	public float Equip_Addbuff
	{
		get{
			return equip_Addbuff;
		}
		set{
			equip_Addbuff = value;
		}
	}
	
		
	public int ID
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.ID;
		}
	}

	public string UID
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.UID;
		}
	}

	StatisticsDataTable statisticsDataTable
	{
		get { 
			return NetMessageStation.Instance.StatisticsDataTable;
		}
	}

	public BigInteger HeroGold
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.Gold;
		}

		set { 
			// Negative results are stored as 0, so HeroGold -= x can never leave the stored gold
			// below zero; listeners get the clamped stored value, not the argument.
			NetMessageStation.Instance.RoleDataTable.Gold = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.GoldUIAdd.ToString(), this, NetMessageStation.Instance.RoleDataTable.Gold);
		}
	}

	public int ReincarnCount
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.Reincarn;
		}
		
		set { 
			// Clamped like the other counters, but unlike them it sends no notification.
			NetMessageStation.Instance.RoleDataTable.Reincarn = value >= 0 ? value : 0;
		}

	}

	public int Diamond
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.Diamond;
		}

		set { 
			// Compound updates such as Diamond += count in OnBossDrop also pass through this
			// setter, so they are clamped and announced as well.
			NetMessageStation.Instance.RoleDataTable.Diamond = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Diamond.ToString(), this, NetMessageStation.Instance.RoleDataTable.Diamond);
		}
	}

	public int PowerCrystal
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.PowerCrystal;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.PowerCrystal = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_Refresh_Crystal.ToString(), this, NetMessageStation.Instance.RoleDataTable.PowerCrystal);
		}
	}

	/// <summary>
	/// 雷电碎片
	/// </summary>
	public int DebrisThunder
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.DebrisThunder;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.DebrisThunder = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Maid_DebrisThunder_Change.ToString(), this, NetMessageStation.Instance.RoleDataTable.DebrisThunder);
		}
	}

	/// <summary>
	/// 大地碎片
	/// </summary>
	public int DebrisEarth
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.DebrisEarth;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.DebrisEarth = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Maid_DebrisEarth_Change.ToString(), this, NetMessageStation.Instance.RoleDataTable.DebrisEarth);

		}

	}

	/// <summary>
	/// 火焰碎片
	/// </summary>
	public int DebrisFlame
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.DebrisFlame;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.DebrisFlame = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Maid_DebrisFlame_Change.ToString(), this, NetMessageStation.Instance.RoleDataTable.DebrisFlame);
		}
	}

	/// <summary>
	/// 生命碎片
	/// </summary>
	public int DebrisLife
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.DebrisLife;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.DebrisLife = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Maid_DebrisLife_Change.ToString(), this, NetMessageStation.Instance.RoleDataTable.DebrisLife);
		}
	}

	/// <summary>
	/// 冰雪碎片
	/// </summary>
	public int DebrisIce
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.DebrisIce;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.DebrisIce = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Maid_DebrisIce_Change.ToString(), this, NetMessageStation.Instance.RoleDataTable.DebrisIce);
		}
	}

	public int ResetSkillCount
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.ResetSkillCount;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.ResetSkillCount = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.ResetSkillCount.ToString(), this, NetMessageStation.Instance.RoleDataTable.ResetSkillCount);
		}

	}

	public int SecKillCount
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.SecKillCount;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.SecKillCount = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.SecKillCount.ToString(), this, NetMessageStation.Instance.RoleDataTable.SecKillCount);
		}
	}

	public int FightBossLengthenTimeCount
	{
		get { 
			return NetMessageStation.Instance.RoleDataTable.FightBossLengthenTimeCount;
		}
		
		set { 
			NetMessageStation.Instance.RoleDataTable.FightBossLengthenTimeCount = value >= 0 ? value : 0;
			MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.FightBossLengthenTimeCount.ToString(), this, NetMessageStation.Instance.RoleDataTable.FightBossLengthenTimeCount);
		}
	}

	public List<string> AnimationNameList
	{
		get{
			return animatinNameList;
		}
	}

	public float HeroSpeed
	{
		get{
			return HeroController.Instance.Speed;
		}
	}
	
	public Vector3 CurrentHeroPos
	{
		get{
			return HeroController.Instance.currentPos;
		}
	}
	
	protected override void OnLoad()
	{
		InitLocalData();
		MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_CRoundOver.ToString(), RoundOver);
		MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_ChallengeBtn.ToString(), ChallengeBtn);
		MessageController.Instance.AddNotification (MessageTypes.LocalMessageType.Game_FightScene_ChallengeBossLose.ToString(), ChallengeBossFail);
		MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.AuxSkill_Start.ToString(), RealizeSkillFunction);
		MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.AuxSkill_Over.ToString(), FinishSkillFunction);
		MessageController.Instance.AddNotification (MessageTypes.LocalMessageType.OnReincarn.ToString (), OnReincarn);
	}

	public void InitLocalData()
	{
		// Expects a TextAsset at Resources/data/hero_list holding an object whose "AnimationName"
		// array contains entries with a "Name" field.
		var body  = Resources.Load ("data/hero_list") ;
		TextAsset text = body as TextAsset;
		string json = text.text;
		JsonData jsonObj = JsonMapper.ToObject(json);

		// If the key is missing the list stays empty, and array entries without "Name" are skipped
		// without an error.
		if (jsonObj.Keys.Contains("AnimationName"))
		{
			JsonData AnimationNameObj = jsonObj["AnimationName"];

			for (int i = 0; i < AnimationNameObj.Count; i++)
			{
				JsonData animationsObj = AnimationNameObj[i];
				if (animationsObj.Keys.Contains("Name"))
				{
					string animationName = animationsObj["Name"].ToString();
					animatinNameList.Add(animationName);
				}
			}
		}
	}

	/// <summary>
	/// 初始化英雄模型（如果是转生 需要重置骨骼动画）
	/// </summary>
	public void InitializeHero(Notification notify)
	{
		// The shader is reset on the loaded asset and again on the instance before the hero's
		// components are looked up.
		var body  = Resources.Load ("hero/spine_role_event") ;
		Utilities.ResetShader (body);
		GameObject heroObject = (GameObject)GameObject.Instantiate(body);
		Utilities.ResetShader (heroObject);
		// Adds Generator and HeroController only when the prefab does not already carry them, so
		// the object ends up with exactly one of each.
		Generator heroGenerator = heroObject.GetComponent<Generator>();
		if (null == heroGenerator)
		{
			heroGenerator = heroObject.AddComponent<Generator>();
		}
		
		HeroController heroController = heroObject.GetComponent<HeroController>();
		if (null == heroController)
		{
			heroController = heroObject.AddComponent<HeroController>();
		}

		// Runs after the hero object exists, so round setup and the attack broadcast can reach the
		// hero's controller.
		ModuleManager.Instance.GetModule<RoundModule>().Init();
		AddheroAtk(ModuleManager.Instance.GetModule<RoleEquipmentModule>().EquipTotalAtk);
	}

    /// <summary>
    /// 总攻击力
    /// </summary>
	public BigInteger HeroAttack
	{
		get{

            BigInteger heroAtk = ModuleManager.Instance.GetModule<RoleEquipmentModule>().EquipTotalAtk;
            // The multiplier is scaled by 10 and truncated so the BigInteger math stays whole;
            // with equipment attack 1000 and a multiplier of 1.5 the result is 1000*15/10 = 1500,
            // while 1.25 truncates to 12 and gives 1200.
            return heroAtk*((int)(skill_MultipleAtk * 10f)) / 10;
        }
	}
    public void UpdateHeroRealAtk()
    {
        BigInteger heroAtk = ModuleManager.Instance.GetModule<RoleEquipmentModule>().EquipTotalAtk;
        // Stores the bare equipment attack in the role table, without the skill multiplier that
        // HeroAttack applies.
        NetMessageStation.Instance.RoleDataTable.Atk = heroAtk;
    }
	public void AddheroAtk(BigInteger atk)
	{
        // Broadcasts the value that HeroAttack computes from equipment and skill_MultipleAtk at
        // the time of the call.
        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.AtkuiAdd.ToString(), this, HeroAttack);
	}

	public void ChangeHeroSpeed(float speed)
	{
		HeroController.Instance.changeSpeed(speed);
	}

	public void ChangeAtkSpeed(float value)
	{
		// Stores the speed as one plus the bonus, so a value of 0.5 gives 1.5.
		heroAtkSpeed = 1f + value;
	}

	public void AddDiamond(int diamond)
	{
		// Writes to the table directly instead of through the Diamond property, so no zero clamp
		// is applied here; listeners still get the new total.
		NetMessageStation.Instance.RoleDataTable.Diamond += diamond;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Diamond.ToString(), this, NetMessageStation.Instance.RoleDataTable.Diamond);
	}

	public void ReduceHeroDiamond(int diamond)
	{
		NetMessageStation.Instance.RoleDataTable.Diamond -= diamond;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Diamond.ToString(), this, NetMessageStation.Instance.RoleDataTable.Diamond);
	}

	public void AddHeroGold(BigInteger golds)
	{
        // Multiplier in hundredths: with skill 1, equipment 0.25 and altar 10 it is
        // RoundToInt(125) + 10 = 135, so 200 base gold adds 200*135/100 = 270, the division
        // truncating.
        NetMessageStation.Instance.RoleDataTable.Gold +=golds* (((Mathf.RoundToInt((skill_MultipleGold + Equip_Addbuff) * 100))+altar_addbuff) )/ 100;

        // Records the same boosted amount, computed again by the same formula, in the running gold
        // statistics.
        statisticsDataTable.SetTotalGold(golds * (Mathf.RoundToInt((skill_MultipleGold + Equip_Addbuff) * 100) + altar_addbuff) / 100);


        MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.GoldUIAdd.ToString(), this, NetMessageStation.Instance.RoleDataTable.Gold);
    }

	public void ReduceHeroGold(BigInteger gold)
	{
		// Subtracts without the clamp used by the HeroGold setter, then announces the new total.
		NetMessageStation.Instance.RoleDataTable.Gold -= gold;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.GoldUIAdd.ToString(), this, NetMessageStation.Instance.RoleDataTable.Gold);
	}

	public void AddResetSkillCount(int resetskillcount)
	{
		NetMessageStation.Instance.RoleDataTable.ResetSkillCount += resetskillcount;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.ResetSkillCount.ToString(), this, NetMessageStation.Instance.RoleDataTable.ResetSkillCount);
	}

	public void AddSecKillCount(int seckillcount)
	{
		NetMessageStation.Instance.RoleDataTable.SecKillCount += seckillcount;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.SecKillCount.ToString(), this, NetMessageStation.Instance.RoleDataTable.SecKillCount);
	}

	public void AddFightBossLengthenTimeCount(int fightbosslengthentimecount)
	{
		NetMessageStation.Instance.RoleDataTable.FightBossLengthenTimeCount += fightbosslengthentimecount;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.FightBossLengthenTimeCount.ToString(), this, NetMessageStation.Instance.RoleDataTable.FightBossLengthenTimeCount);
	}

	public void AddMonthCard(float monthcard)
	{
		// Replaces the stored month-card end time rather than adding to it.
		NetMessageStation.Instance.RoleDataTable.MonthCardOverTime = monthcard;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.MonthCard.ToString(), this, NetMessageStation.Instance.RoleDataTable.MonthCardOverTime);
	}

	public void AddPowerCrystal(int powerCrystal)
	{
		NetMessageStation.Instance.RoleDataTable.PowerCrystal += powerCrystal;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_Refresh_Crystal.ToString(), this, NetMessageStation.Instance.RoleDataTable.PowerCrystal);
	}

	public void AddOmnipotent_Debris(int omnipotent_Debris)
	{
		NetMessageStation.Instance.RoleDataTable.Omnipotent_Debris += omnipotent_Debris;
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Omnipotent_Debris.ToString(), this, NetMessageStation.Instance.RoleDataTable.Omnipotent_Debris);
	}

	public void OnBossDrop(int did, int count)
	{
        // The drop id is cast straight to BossDropType; an id matching no handled value reaches
        // the default branch and is only logged.
        BossDropType type = (BossDropType)did;
        switch (type)
        {
            case BossDropType.Diamond:
                // Uses the properties, so the new totals are clamped at zero and a notification is
                // sent; every branch except Diamond also sends a TalkingData analytics event.
                Diamond += count;
                break;
            case BossDropType.PowerCrystal:
                PowerCrystal += count;
                Dictionary<string, object> crystalEvent = new Dictionary<string, object>();
                crystalEvent.Add("Type", "Boss掉落");
                crystalEvent.Add("PowerCrystal", count.ToString());
                TalkingDataSDK.OnEvent("AddPowerCrystal", crystalEvent);
                break;
            case BossDropType.DebrisThunder:
                DebrisThunder += count;
                Dictionary<string, object> thunderEvent = new Dictionary<string, object>();
                thunderEvent.Add("Type", "击杀Boss");
                thunderEvent.Add("雷电碎片", count.ToString());
                TalkingDataSDK.OnEvent("AddDebrisThunder", thunderEvent);
                break;
            case BossDropType.DebrisEarth:
                DebrisEarth += count;
                Dictionary<string, object> earthEvent = new Dictionary<string, object>();
                earthEvent.Add("Type", "击杀Boss");
                earthEvent.Add("大地碎片", count.ToString());
                TalkingDataSDK.OnEvent("AddDebrisEarth", earthEvent);
                break;
            case BossDropType.DebrisFlame:
                DebrisFlame += count;
                Dictionary<string, object> flameEvent = new Dictionary<string, object>();
                flameEvent.Add("Type", "击杀Boss");
                flameEvent.Add("火焰碎片", count.ToString());
                TalkingDataSDK.OnEvent("AddDebrisFlame", flameEvent);
                break;
            case BossDropType.DebrisLife:
                DebrisLife += count;
                Dictionary<string, object> lifeEvent = new Dictionary<string, object>();
                lifeEvent.Add("Type", "击杀Boss");
                lifeEvent.Add("生命碎片", count.ToString());
                TalkingDataSDK.OnEvent("AddDebrisLife", lifeEvent);
                break;
            case BossDropType.DebrisIce:
                DebrisIce += count;
                Dictionary<string, object> iceEvent = new Dictionary<string, object>();
                iceEvent.Add("Type", "击杀Boss");
                iceEvent.Add("冰雪碎片", count.ToString());
                TalkingDataSDK.OnEvent("AddDebrisIce", iceEvent);
                break;
            default:
                Debug.LogError("Unkown boss drop");
                break;
        }
	}

	public void AddAttackEnemy(MonsterController enemy,int currentAT)
	{
		// This and the following animation and target methods only forward their arguments to
		// HeroController.Instance.
		HeroController.Instance.addAttackEnemy(enemy, currentAT);
	}

	public void RemoveAttakcEnemy(MonsterController enemy)
	{
		HeroController.Instance.removeAttackEnemy(enemy);
	}

	public void PlayAnimation(int index, string animationName, bool isTrue)
	{
		HeroController.Instance.playAnimation(index, animationName, isTrue);
	}

	//付技能动画
	public void PlayAnimation (int index,string animationName, bool isTrue,Spine.AnimationState.CompleteDelegate e)
	{
		HeroController.Instance.playAnimation (index, animationName, isTrue,e);
	}
	public void SetAnimation(int index,string animationName, bool isTrue,Spine.AnimationState.CompleteDelegate e)
	{
		HeroController.Instance.SetAnimation(index, animationName, isTrue,e);
	}
	public void SetAnimation(int index,string animationName, bool isTrue)
	{
		HeroController.Instance.SetAnimation(index, animationName, isTrue);
	}

	public void ClearAnimation(int index)
	{
		HeroController.Instance.clearAnimation(index);
	}


	/// <summary>
	/// 清除所有动画  恢复默认
	/// </summary>
	/// <param name="notify">Notify.</param>
	private void ChallengeBtn(Notification notify)
	{
		// Clears with the default animation restored, then moves the hero back to its start
		// position.
		ClearAllAnimation(true);
		ResetHeroPos();//修复timer战斗第一波小怪骨骼动画为空
	}

	private void ChallengeBossFail (Notification Notify)
	{
		// Unlike ChallengeBtn, clears without restoring the default animation before moving the
		// hero back.
		ClearAllAnimation(false);
		ResetHeroPos();
	}
	
	public void ClearAllAnimation(bool isAddDefault)
	{
		HeroController.Instance.clearAllAnimation(isAddDefault);
	}

	public void ResetHeroPos()
	{
		HeroController.Instance.restPos();
	}
	
	private void DestroyHero()
	{
		HeroController.Instance.destroyHero();
	}

	private void RoundOver(Notification notify)
	{
		// Marks the hero as winning, loops "run2" on track 0 with movement stopped, and plays
		// "win" once on track 1; AnimationOver then decides whether another round follows.
		GlobalManager.currentHeroState = HeroState.Win;
		ClearAllAnimation(false);
		PlayAnimation(0, "run2", true);
		ChangeHeroSpeed(0f);
		SetAnimation(1, "win", false, AnimationOver);
	}
	
	/// <summary>
	/// Called by Spine when the one-shot "win" animation on track 1 completes.
	/// </summary>
	private void AnimationOver(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		//如果此时是挑战战斗且挑战成功，则进入下一场战斗，进行中英雄动作不变
		if (ModuleManager.Instance.GetModule<HookModule>().CurrentGameState == GameState.SingleGame)
		{
			ClearAllAnimation(false);
			if (GlobalManager.currentTranscriptState == TranscriptState.Void)
			{
				// The next round is loaded only in single-game mode with no active transcript; in
				// any other state the hero stays idle after the win animation.
				ModuleManager.Instance.GetModule<RoundModule>().LoadNextRound();
			}
		}
	}

	#region 武器技能相关
	private void RealizeSkillFunction(Notification notify)
	{
		if (null != notify)
		{
			// Content must be a boxed int, or the cast throws; an id with no matching Skill case
			// throws ArgumentOutOfRangeException from the default branch.
			int skill_id = (int)notify.Content; // 最大值为5
			Debug.Log("   start skill_id  :" + skill_id);
			switch ((Skill)skill_id)
			{
				case Skill.YXWD:
					//英雄动作变快
					//英雄移动速度不变
					heroAtkSpeed = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(skill_id);
					if(heroAtkSpeed > 3f)
					{
						// Caps the effect value at 3 before it is applied, so an effect of 4.2
						// plays animations at three times speed.
						heroAtkSpeed = 3f;
					}
					Debug.Log("  heroSpeedMultiple  :" + heroAtkSpeed);
					HeroController.Instance.ChangeHeroAnimationSpeed(heroAtkSpeed);
					break;
				case Skill.XDLL:
					//攻击力增加
					//技能值*10取整, 防止frame为小数
					skill_MultipleAtk = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(skill_id);
					// Broadcasts right away so the attack shown reflects the new multiplier while
					// the skill runs.
					MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.AtkuiAdd.ToString(), this, HeroAttack);
					Debug.Log("  skill_MultipleAtk  :" + skill_MultipleAtk);
					break;
				case Skill.XYZS:
					//技能攻击
					//增加特技释放概率

					ModuleManager.Instance.GetModule<SkillModule>().ChangeISkillCritP(skill_id, true);
					break;
				case Skill.MLFT:
					//召唤魔灵
					// 判断秒杀技能是否激活
					//召唤出怪物
					ModuleManager.Instance.GetModule<SkillModule>().SummonMerlin(true, skill_id);
					break;
				case Skill.YXSJ:
					//辅助技能
					//龙的残影时间增加
					ModuleManager.Instance.GetModule<ClickSEffectModule>().InitYXSJ();
					break;
				case Skill.JBSB:
					//金币增加
					skill_MultipleGold = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(skill_id);
					Debug.Log("  skill_MultipleAtk  :" + skill_MultipleGold);
					break;
				default:
					throw new ArgumentOutOfRangeException("不存在的辅助技能");
			}
		}
	}

	private void FinishSkillFunction(Notification notify)
	{
		if (null != notify)
		{
			int skill_id = (int)notify.Content;
			Debug.Log("   end skill_id  :" + skill_id);
			switch ((Skill)skill_id)
			{
				case Skill.YXWD:
					//英雄动作恢复
					heroAtkSpeed = 1.2f;
					HeroController.Instance.ChangeHeroAnimationSpeed(heroAtkSpeed);
					break;
				case Skill.XDLL:
					//技能结束
					//攻击力恢复
					skill_MultipleAtk = 1f;
					// Broadcasts again so the attack shown drops back to the equipment-only value.
					MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.AtkuiAdd.ToString(), this, HeroAttack);
					break;
				case Skill.XYZS:
					//技能攻击
					// 技能时间结束
					//释放特技概率恢复
					ModuleManager.Instance.GetModule<SkillModule>().ChangeISkillCritP(skill_id, false);
					break;
				case Skill.MLFT:
					//移除魔灵
					ModuleManager.Instance.GetModule<SkillModule>().SummonMerlin(false, skill_id);
					break;
				case Skill.YXSJ:
					// Nothing is undone when this skill ends.
					break;
				case Skill.JBSB:
					//增加金币恢复
					skill_MultipleGold = 1f;
					break;
				default:
					throw new ArgumentOutOfRangeException("不存在的辅助技能");
			}
		}
	}
	#endregion

	private void OnReincarn (Notification notify)
	{
		//重置英雄页面的所有金币为0
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.GoldUIAdd.ToString(), this, NetMessageStation.Instance.RoleDataTable.Gold);
		//转生时根据 数量获得水晶
		Debug.Log (" 1原始转生 " +ObtainPowerCrystalCountByReincarn);
		// The base count is scaled by one plus the miracle bonus: 40 crystals with a bonus of 0.25
		// give 40 * 1.25 = 50.
		float val = ObtainPowerCrystalCountByReincarn * (1 + ModuleManager.Instance.GetModule<MiracleModule>().SuicideCrystalAddValue());

		Debug.Log ("有奇迹加成后val "+val);


		// The truncated boosted count overwrites the field, so after this handler it holds the
		// amount actually granted.
		ObtainPowerCrystalCountByReincarn = (int)val;




		// Goes through the PowerCrystal setter, so the total is clamped and Game_Refresh_Crystal
		// is announced before the analytics event is sent.
		PowerCrystal +=  ObtainPowerCrystalCountByReincarn;
		Dictionary<string, object> eventData = new Dictionary<string, object>();
		eventData.Add("Type", "转生增加");
		eventData.Add("PowerCrystal", ObtainPowerCrystalCountByReincarn.ToString());
		TalkingDataSDK.OnEvent("AddPowerCrystal", eventData);
		
		// Restores the default animation, moves the hero back and clears active skill effects,
		// leaving the hero as at a fresh start.
		HeroController.Instance.clearAllAnimation(true);
		ResetHeroPos();
		HeroController.Instance.ClearSkillEffect();
	}
}
