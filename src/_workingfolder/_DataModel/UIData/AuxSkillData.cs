/*
 * Holds an aura skill's configuration, such as id, times, icon, text, use type, level and upgrade
 * values, together with its runtime state: the skill state, remaining cooldown and release time.
 * Every property reads or writes its field directly, with no validation or derived values.
 */
using System;

/// <summary>
/// 光环的数据类
/// </summary>
public class AuxSkillData
{
    int skillId;//光环技能编号（channel键）
    int validTime;//光环有效时间 以秒为单位
    int cdTime;//光环的冷却时间 以秒为单位
    string skillIcon;//光环图标
    string skillName;//光环名称
    string skillDescribe;//光环描述
    SkillUseType type;//光环使用类型的枚举
    SkillType skiType;//技能类型，是BUFF还是其他的
    /// <summary>
    /// Stored separately from cdTime, so the configured cooldown and the time still left can
    /// differ.
    /// </summary>
    int remainCdTime;//剩余的时间
    SkillState auxskillState;//主动技能的状态
    /// <summary>
    /// Stored as a double, unlike the other times, which are whole seconds.
    /// </summary>
    double releasetime;//释放时间
    int lv;//光环等级

    float effectValue;//主动技能所带来的效果值
    float preLevelIncrease;//每级的提升效果
    int basicGold;//升级所需要的金币

    string skillDescribe02;//技能描述的后部分
    /// <summary>
    /// Exposes auxskillState; the property name differs in casing only.
    /// </summary>
    public SkillState AuxSkillState
    {
        get
        {
            return auxskillState;
        }
        set
        {
            auxskillState = value;
        }
    }
    public int RemainCdTime
    {
        get
        {
            return remainCdTime;
        }

        set
        {
            remainCdTime = value;
        }
    }
    public SkillType SkiType
    {
        get
        {
            return skiType;
        }

        set
        {
            skiType = value;
        }
    }
    public double Releasetime
    {
        get
        {
            return releasetime;
        }
        set
        {
            releasetime = value;
        }
    }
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
    public float PreLevelIncrease
    {
        get
        {
            return preLevelIncrease;
        }

        set
        {
            preLevelIncrease = value;
        }
    }
    public int BasicGold
    {
        get
        {
            return basicGold;
        }

        set
        {
            basicGold = value;
        }
    }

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

    /// <summary>
    /// Exposes the validTime field under a different name, in whole seconds.
    /// </summary>
    public int SkillValidTime
    {
        get
        {
            return validTime;
        }

        set
        {
            validTime = value;
        }
    }

    /// <summary>
    /// Exposes the cdTime field under a different name, in whole seconds.
    /// </summary>
    public int SkillCdTime
    {
        get
        {
            return cdTime;
        }

        set
        {
            cdTime = value;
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

    public string SkillDescribe
    {
        get
        {
            return skillDescribe;
        }

        set
        {
            skillDescribe = value;
        }
    }
    /// <summary>
    /// The tail of the description, kept separate from SkillDescribe.
    /// </summary>
    public string SkillDescribe02
    {
        get
        {
            return skillDescribe02;
        }

        set
        {
            skillDescribe02 = value;
        }
    }
    /// <summary>
    /// Exposes the type field, which holds the use type, not the SkillType held in skiType.
    /// </summary>
    public SkillUseType Type
    {
        get
        {
            return type;
        }

        set
        {
            type = value;
        }
    }
}
