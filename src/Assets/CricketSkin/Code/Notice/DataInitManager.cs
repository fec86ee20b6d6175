using UnityEngine;
using BigIntegerLibrary;

/// <summary>
/// Runs one fixed sequence of module calculations. Shop setup and the equipment skill buffs, tap
/// attack and miracle skill list come before the hero's real attack is updated; the miracle effect
/// bonuses, equipment total attack, skill crit gains and one more miracle bonus come after it.
/// </summary>
public class DataInitManager : Singleton<DataInitManager>
{
    public void Init() {
        ModuleManager.Instance.GetModule<ShopModule>().Inti();//商店模块初始化
        ModuleManager.Instance.GetModule<RoleEquipmentModule>().EquipAddSkillCritpbuff();//装备模块技能暴击效果加成
         ModuleManager.Instance.GetModule<RoleEquipmentModule>().EquipAddSkillbuff();//装备模块极速效果加成
       ModuleManager.Instance.GetModule<SkillModule>().CaculateTapAtk();//技能模块计算技能知识增加的攻击倍数
	   ModuleManager.Instance.GetModule<MiracleModule>().InitAuxSkillVTimeIncList();
        ModuleManager.Instance.GetModule<HeroModule>().UpdateHeroRealAtk();
        ModuleManager.Instance.GetModule<MiracleModule>().MiracleAddToBaoFeng();//奇迹模块暴风效果加成
          ModuleManager.Instance.GetModule<MiracleModule>().MiracleAddToKuangBao();//奇迹模块狂暴效果加成
        ModuleManager.Instance.GetModule<RoleEquipmentModule>().CaculateEquipToaltAtk();//装备模块进行三段装备加成计算
        ModuleManager.Instance.GetModule<SkillModule>().ChangeISkillCritP();//技能模块极速 暴击 狂暴 暴风增益计算
        ModuleManager.Instance.GetModule<MiracleModule>().LinSeMiracleAddValue();//奇迹模块吝啬效果加成
    }
}
