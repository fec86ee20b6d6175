/*
 * Three plain data holders for an active skill: the skill's identity, display text, attack and
 * crit values and upgrade gold, plus the per-level effect values and unlock levels attached to it.
 * Every property reads or writes its field directly, with no validation.
 */
using System.Collections.Generic;

/// <summary>
/// 主动技能的数据
/// </summary>
public class InitiativeSkillData
{
    int skillId;//技能ID
    SkillType skitype;//技能类型
    string skillIcon = string.Empty;//技能图片
    string skillDescripition = string.Empty;//技能描述
    string skillName = string.Empty;//技能名称

    int skillLv;//主动技能等级
    float basicAtk;//主动技能基础攻击力
    float critProbability;//暴击概率
    /// <summary>
    /// Starts at 1 rather than 0, so an instance whose multiplier is never set still holds 1.
    /// </summary>
    float critAtkMul = 1;//暴击倍率

    /// <summary>
    /// Both lists start empty, so entries can be added without a null check. Their setters replace
    /// the reference, so a list fetched before a set is no longer the one held.
    /// </summary>
    List<IntiiativeEffectData> effectList = new List<IntiiativeEffectData>();//技能效果数据
    List<IntiiativeUnlockData> unlockList = new List<IntiiativeUnlockData>();//技能解锁数据

    int basicCoin;//基础金币
    float preLevelIncreaseAtk;//每级技能使用升级金币
    public int SkillId
    {
        get
        {
            return skillId;
        }
        set
        {
            skillId = value;
        }
    }
    public SkillType SkiType
    {
        get
        {
            return skitype;
        }

        set
        {
            skitype = value;
        }
    }
    public int SkillLv
    {
        get
        {
            return skillLv;
        }

        set
        {
            skillLv = value;
        }
    }
    public float BasicAtk
    {
        get
        {
            return basicAtk;
        }

        set
        {
            basicAtk = value;
        }
    }
    public int BasicCoin
    {
        get
        {
            return basicCoin;
        }

        set
        {
            basicCoin = value;
        }
    }
    public string SkillIcon
    {
        get
        {
            return skillIcon;
        }

        set
        {
            skillIcon = value;
        }
    }
    public string SkillDescripition
    {
        get
        {
            return skillDescripition;
        }

        set
        {
            skillDescripition = value;
        }
    }
    public string SkillName
    {
        get
        {
            return skillName;
        }

        set
        {
            skillName = value;
        }
    }
    public float CritProbability
    {
        get
        {
            return critProbability;
        }

        set
        {
            critProbability = value;
        }
    }
    public float CritAtkMul
    {
        get
        {
            return critAtkMul;
        }
        set
        {
            critAtkMul = value;
        }
    }
    /// <summary>
    /// Returns the live list, so changes made through it change this object.
    /// </summary>
    public List<IntiiativeEffectData> EffectList
    {
        get
        {
            return effectList;
        }

        set
        {
            effectList = value;
        }
    }
    public List<IntiiativeUnlockData> UnlockList
    {
        get
        {
            return unlockList;
        }

        set
        {
            unlockList = value;
        }
    }
    public float PreLevelIncreaseAtk
    {
        get
        {
            return preLevelIncreaseAtk;
        }
        set
        {
            preLevelIncreaseAtk = value;
        }
    }

 }


/// <summary>
/// Pairs a level with the effect value for that level; nothing here enforces unique or ordered
/// levels.
/// </summary>
public class IntiiativeEffectData
{
    int lv;//等级
    float effectValue;//效果值

    public int Lv
    {
        get
        {
            return lv;
        }

        set
        {
            lv = value;
        }
    }

    public float EffectValue
    {
        get
        {
            return effectValue;
        }

        set
        {
            effectValue = value;
        }
    }
}

/// <summary>
/// Pairs a skill id with its unlock level; duplicates are not checked.
/// </summary>
public class IntiiativeUnlockData
{
    int skillId;//技能ID
    int unlockLv;//解锁

    public int SkillId
    {
        get
        {
            return skillId;
        }

        set
        {
            skillId = value;
        }
    }

    public int UnlockLv
    {
        get
        {
            return unlockLv;
        }

        set
        {
            unlockLv = value;
        }
    }
}
