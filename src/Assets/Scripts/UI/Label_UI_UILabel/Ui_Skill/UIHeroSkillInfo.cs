/*
 * Shows a popup that lists every auxiliary skill with its effect, level, duration, cooldown,
 * required active-skill level and a lock Mask, plus a header icon for one chosen skill. OnLoad
 * builds the rows from SkillModule and wires the close button. OnLoadData takes the chosen skill
 * ID, passed as a string by UIHeroSkill.ShowInfoPanel, and looks up its icon in the skillList that
 * LoadAuxSkillItem loaded.
 */
using System.Security.Cryptography;
using System.Xml.Serialization;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIHeroSkillInfo : BaseUI
{
    private const string auxskillinfoitem = "ui_prefab/auxskill_description_item";
    private const string auxskillinfoitemname = "auxskill_description_item.prefab";

    GameObject closeUI;
    //辅助技能格子
    UIGrid grid;
    //主动技能信息
    InitiativeSkillData initiativeSkill;

    List<AuxSkillData> skillList;

    UISprite currentSkillIcon;
    UISprite spriteTitle;
    /// <summary>
    /// Skill ID as text; SetCurrentSkill parses it with int.Parse, which throws on non-numeric
    /// input.
    /// </summary>
    public string skillId;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_auxskill_info;
    }

    protected override void OnLoadData(params object[] uiParams)
    {
        // uiParams must hold at least one element, or this line throws.
        skillId = uiParams[0].ToString();
        SetCurrentSkill();
    }

    protected override void OnLoad()
    {
        closeUI = this.transform.GetChild(0).FindChild("colsebtn").gameObject;
        grid = this.transform.FindChild("bg").gameObject.transform.FindChild("Scroll View").FindChild("Grid").gameObject.GetComponent<UIGrid>();
        // LoadAuxSkillItem fills skillList, which SetCurrentSkill needs in order to find the icon;
        // while skillList is null the icon stays unchanged.
        LoadAuxSkillItem();
        UILabel lb = this.transform.FindChild("bg/DescriptionLabel").GetComponent<UILabel>();
        lb.text = Singleton<LanguageManager>.Instance.GetValue("不断提升主动技能等级,可解锁辅助技能,辅助技能可在主界面手动释放", lb);
        AddBtnListener();
        spriteTitle = this.transform.FindChild("bg/sprite_title").GetComponent<UISprite>();
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_aux_skill_info");
    }
    private void AddBtnListener()
    {
        UIEventListener.Get(this.closeUI).onClick = this.OnClickClose;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="btn"></param>
    private void OnClickClose(GameObject btn)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        UIManager.Instance.CloseUI(EnumUIType.ui_auxskill_info);
    }



    /// <summary>
    /// 加载辅助技能的物体
    /// </summary>
    private void LoadAuxSkillItem()
    {
        //加载技能列表
        initiativeSkill = ModuleManager.Instance.GetModule<SkillModule>().InitiativeSkill;
        // initiativeSkill is kept for GetUnlockLv, which reads its UnlockList.
        skillList = ModuleManager.Instance.GetModule<SkillModule>().AuxSkillList;

        //初始化辅助技能
        if (skillList != null)
        {
            for (int i = 0; i < skillList.Count; i++)
            {
                GameObject itemobj = Resources.Load(auxskillinfoitem) as GameObject;
                // 笔记： AddChild的最后一个参数true表示如果有重名的会把名称修改为name2这种形式，这样会导致序列号和技能ID不匹配，判断是否解锁的时候会出现问题
                GameObject goAuxSkillItem = NGUITools.AddChild(this.gameObject, itemobj);
                grid.AddChild(goAuxSkillItem.transform);
                SetAuxItemInfo(goAuxSkillItem, skillList[i]);
            }
        }
    }

    private void SetCurrentSkill()
    {
        currentSkillIcon = this.transform.FindChild("bg").FindChild("SkillIcon").GetComponent<UISprite>();
        if (currentSkillIcon != null)
        {
            // An ID with no matching skill, or an ID not above 1, gives an empty name, and the
            // icon keeps its current sprite.
            string iconName = GetAuxSkillName(int.Parse(skillId));
            if (iconName != string.Empty && iconName != String.Empty)
            {
                currentSkillIcon.spriteName = iconName;
            }
        }
    }


    /// <summary>
    /// 设置子物体中的内容
    /// </summary>
    /// <param name="go"></param>
    /// <param name="axuskill"></param>
    private void SetAuxItemInfo(GameObject go, AuxSkillData axuskill)
    {
        if (go != null && axuskill != null)
        {
            UISprite SkillIcon = go.transform.FindChild("SkillSprite").GetComponent<UISprite>();
            UILabel SkillNameLabel = go.transform.FindChild("SkillNameLabel").GetComponent<UILabel>();
            UILabel SkillDesLabel = go.transform.FindChild("SkillDesLabel").GetComponent<UILabel>();
            UILabel SkillLvLabel = go.transform.FindChild("SkillLvLabel").GetComponent<UILabel>();
            UILabel VlaidTimeLabel = go.transform.FindChild("VlaidTimeLabel").GetComponent<UILabel>();
            UILabel CdTimeLabel = go.transform.FindChild("CdTimeLabel").GetComponent<UILabel>();
            UILabel UnlockLvLabel = go.transform.FindChild("Mask").FindChild("UnlockLv").GetComponent<UILabel>();

            SkillIcon.spriteName = axuskill.SkillIcon;
            SkillNameLabel.text = Singleton<LanguageManager>.Instance.GetValue(axuskill.SkillName, SkillNameLabel);

            float effectValue = 0;
            // 如果是水晶或者魔力这种增幅类技能，则将改技能的数值 减去1 显示，增幅类技能从1开始
            if (axuskill.SkillId == 4003 || axuskill.SkillId == 4005)
            {
                // 获取持续性辅助技能效果
                float BaseEffectValue = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(axuskill.SkillId);
                effectValue = BaseEffectValue - 1;
            }
            else
            {
                effectValue = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(axuskill.SkillId);
            }

            if (axuskill.SkillDescribe02.Contains("%"))
            {
                SkillDesLabel.text = Singleton<LanguageManager>.Instance.GetValue(axuskill.SkillDescribe, SkillDesLabel, (effectValue * 100f).ToString("f0"));
            }
            else
            {
                SkillDesLabel.text = Singleton<LanguageManager>.Instance.GetValue(axuskill.SkillDescribe, SkillDesLabel, effectValue.ToString("f0"));
            }


            SkillLvLabel.text = "Lv " + axuskill.Lv;
            // The duration shown is SkillValidTime minus SkillModule.MagicNumber; for example, 30
            // and 5 show 25 seconds.
            VlaidTimeLabel.text = Singleton<LanguageManager>.Instance.GetValue("持续：{0}秒", VlaidTimeLabel, axuskill.SkillValidTime - ModuleManager.Instance.GetModule<SkillModule>().MagicNumber);
            CdTimeLabel.text = Singleton<LanguageManager>.Instance.GetValue("冷却：{0}秒", CdTimeLabel, axuskill.SkillCdTime);
            int UnlockLv = GetUnlockLv(axuskill.SkillId);
            // 0 means the skill is not in the active skill's UnlockList, so the label keeps its
            // current text.
            if (UnlockLv != 0)
            {
                UnlockLvLabel.text = Singleton<LanguageManager>.Instance.GetValue("{0}级解锁", UnlockLvLabel, UnlockLv);
            }
            // The Mask is shown on locked skills and hidden on unlocked ones.
            CheckIsUnlock(go, axuskill);
        }
    }

    private void CheckIsUnlock(GameObject go, AuxSkillData axuskill)
    {
        int skillId = axuskill.SkillId;
        bool isExist = ModuleManager.Instance.GetModule<SkillModule>().JudgeAuxSkillUnlock(skillId);
        if (isExist)
        {
            go.transform.FindChild("Mask").gameObject.SetActive(false);
        }
        else
        {
            go.transform.FindChild("Mask").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 获取技能需求的解锁等级
    /// </summary>
    /// <returns></returns>
    private int GetUnlockLv(int skillId)
    {
        // Scans the whole UnlockList, so the last matching entry wins; no match or a null
        // initiativeSkill returns 0.
        int unlocklv = 0;
        if (initiativeSkill != null)
        {
            for (int i = 0; i < initiativeSkill.UnlockList.Count; i++)
            {
                if (initiativeSkill.UnlockList[i].SkillId == skillId)
                {
                    unlocklv = initiativeSkill.UnlockList[i].UnlockLv;
                }
            }
        }

        return unlocklv;
    }
    private string GetAuxSkillName(int skillId)
    {
        // Returns the matching skill's SkillIcon, with the last match winning, or an empty string
        // when nothing matches.
        string iconName = string.Empty;
        if (skillId > 1)
        {
            if (skillList != null)
            {
                for (int i = 0; i < skillList.Count; i++)
                {
                    if (skillList[i].SkillId == skillId)
                    {
                        iconName = skillList[i].SkillIcon;
                    }
                }
            }
        }
        return iconName;
    }

}
