/*
 * Builds and runs the hero skill list panel. It holds one active-skill row, one row per auxiliary
 * skill from SkillModule, and a final reincarnation row, added to a UIGrid in that order. OnLoad
 * finds the layout, InitSkillList creates and fills the rows, and only then can RegisterBtnEvent
 * attach clicks to them. The first child of each skill row is its upgrade button, renamed to the
 * skill ID, and that name is parsed back whenever a row is refreshed, unlocked or clicked. The
 * shared multipleNum sets how many levels a click buys and which price each row shows, while gold,
 * round and language notifications re-run the mask, unlock and text updates.
 */
using System.Security.Cryptography;
using System.Xml.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class UIHeroSkill : BaseUI
{
    /// <summary>
    /// Prefab for auxiliary skill rows; the reincarnation row is also built from this prefab and
    /// then relabelled.
    /// </summary>
    private const string skillItemPath = "ui_prefab/skill_item_des_ui";
    private const string skillItemName = "skill_item_des_ui.prefab";
    /// <summary>
    /// 主动技能
    /// </summary>
    private const string iskillItemPath = "ui_prefab/skill_item_initiative_ui";
    private const string iskillItemName = "skill_item_initiative_ui.prefab";
    /// <summary>
    /// 转生
    /// </summary>
    private const string reincarnItemName = "skill_item_reincarn_ui.prefab";
    //辅助技能格子
    UIGrid grid;
    //辅助技能信息
    List<AuxSkillData> skillList = new List<AuxSkillData>();
    //主动技能信息
    InitiativeSkillData initiativeSkill = new InitiativeSkillData();
    //缓存技能
    List<GameObject> auxSkillObj = new List<GameObject>();


    //关闭按钮
    GameObject closeUI;
    //多倍按钮
    GameObject multiple;
    //记录点击倍数
    int multipleNum = 1;

    //主动技能显示
    GameObject iniskillitemObj;
    //转生
    GameObject reincarnitemObj;

    UILabel Atklabel;//英雄攻击力
    /// <summary>
    /// Shows the current multiplier as "X1", "X25" or "X100".
    /// </summary>
    UILabel multipleNumlb;


    UILabel ClickAtklabel;//点击攻击

    //指引中
    bool IsGuide = false;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_hero_skill;
    }
    /// <summary>
    /// Order matters: InitSkillList must create iniskillitemObj and auxSkillObj before
    /// RegisterBtnEvent reads them, or RegisterBtnEvent fails on a null row.
    /// </summary>
    protected override void OnLoad()
    {
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.GoldUIAdd.ToString(), UpdateUI);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.OnRoundIdChanged.ToString(), OnRoundChanged);
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), OnLanguageChanged);
        grid = this.transform.FindChild("Panel").gameObject.transform.FindChild("UIGrid").gameObject.GetComponent<UIGrid>();
        closeUI = this.transform.FindChild("Close_UI").gameObject;
        multiple = this.transform.FindChild("Multiple").gameObject;
        multipleNumlb = multiple.transform.FindChild("Label").GetComponent<UILabel>();
        Atklabel = transform.FindChild("Attack").FindChild("AttackLabel").GetComponent<UILabel>();
        ClickAtklabel = transform.FindChild("MagicAttack").FindChild("MagicAttackLabel").GetComponent<UILabel>();
        // These starting texts come straight from the modules; UIAddAtk and UIAddClickAtk
        // overwrite them when called.
        Atklabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<HeroModule>().HeroAttack);
        ClickAtklabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().TapAtk);
        multipleNumlb.text = "X" + multipleNum;
        AddBtnListener();
        InitSkillList();
        RegisterBtnEvent();
    }
    private void AddBtnListener()
    {
        UIEventListener.Get(closeUI).onClick = this.OnClickClose;
        UIEventListener.Get(multiple).onClick = this.OnClickBeishu;
    }
    /// <summary>
    /// On auxiliary rows the first child (the upgrade button) upgrades the skill, and a click on
    /// the row root opens the info panel; the active row only gets the upgrade handler.
    /// </summary>
    private void RegisterBtnEvent()
    {
        // 注册主动技能事件
        UIEventListener.Get(iniskillitemObj.transform.GetChild(0).gameObject).onClick = this.OnClick;
        //注册辅助技能事件
        for (int i = 0; i < auxSkillObj.Count; i++)
        {
            UIEventListener.Get(auxSkillObj[i].transform.GetChild(0).gameObject).onClick = this.OnClick;
            UIEventListener.Get(auxSkillObj[i].gameObject).onClick = this.ShowInfoPanel;
        }   
    }
    /// <summary>
    /// 初始化技能列表
    /// </summary>
    private void InitSkillList()
    {
        //加载技能列表
        initiativeSkill = ModuleManager.Instance.GetModule<SkillModule>().InitiativeSkill;
        // skillList and auxSkillObj are filled in the same order, so index i in one matches index
        // i in the other; OnLanguageChanged relies on this.
        skillList = ModuleManager.Instance.GetModule<SkillModule>().AuxSkillList;


        //初始化主动技能
        GameObject initemobj = Resources.Load(iskillItemPath) as GameObject;
        // The active row goes into the grid first, and SetInitiativeItemInfo renames its button to
        // the skill ID before CheckIsLevelUp parses that name.
        iniskillitemObj = NGUITools.AddChild(this.gameObject, initemobj);
        grid.AddChild(iniskillitemObj.transform);
        SetInitiativeItemInfo(iniskillitemObj, initiativeSkill);
        CheckIsLevelUp(iniskillitemObj);

        //初始化辅助技能
        if (skillList != null)
        {
            for (int i = 0; i < skillList.Count; i++)
            {
                GameObject itemobj = Resources.Load(skillItemPath) as GameObject;
                // 笔记： AddChild的最后一个参数true表示如果有重名的会把名称修改为name2这种形式，这样会导致序列号和技能ID不匹配，判断是否解锁的时候会出现问题
                GameObject goAuxSkillItem = NGUITools.AddChild(this.gameObject, itemobj);
                grid.AddChild(goAuxSkillItem.transform);
                auxSkillObj.Add(goAuxSkillItem);
                // SetAuxItemInfo renames the upgrade button to the skill ID, so it has to run
                // before CheckIsUnlockAuxSkill, which parses that name with int.Parse.
                SetAuxItemInfo(goAuxSkillItem, skillList[i]);
                CheckIsUnlockAuxSkill(goAuxSkillItem);
            }
        }

        //初始化转生
        GameObject ReincarnItemobj = Resources.Load(skillItemPath) as GameObject;
        // This row's button keeps the name UpgradeBtn, so the lookup below finds it; the row is
        // not passed to CheckIsLevelUp, whose int.Parse of that name would throw.
        reincarnitemObj = NGUITools.AddChild(this.gameObject, ReincarnItemobj);
        grid.AddChild(reincarnitemObj.transform);
        SetReincarnItemInfo(reincarnitemObj);
        CheckCanUnlockReincarn(reincarnitemObj);
        GameObject go = reincarnitemObj.transform.FindChild("UpgradeBtn").gameObject;
        UIEventListener.Get(go).onClick = this.OnClickReincarn;
    }

    /// <summary>
    /// A round change can raise CurrentPoint_Id past the unlock round, so the reincarnation row is
    /// checked again.
    /// </summary>
    private void OnRoundChanged(Notification notify)
    {
        CheckCanUnlockReincarn(reincarnitemObj);
    }

    /// <summary>
    /// Re-runs the unlock check, which can hide the Mask and Lock that OnClickReincarn turned on.
    /// </summary>
    public void OnReincarnCanceled()
    {
        CheckCanUnlockReincarn(reincarnitemObj);
    }


    /// <summary>
    /// Turns Mask and Lock on first; they stay on until CheckCanUnlockReincarn clears them, which
    /// it only does while DayReincarnCount is above zero.
    /// </summary>
    private void OnClickReincarn(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        go.transform.parent.FindChild("Mask").gameObject.SetActive(true);
        go.transform.parent.FindChild("Lock").gameObject.SetActive(true);
        // 如果当前转生次数是0则不做任何事情并返回 
        if (NetMessageStation.Instance.RoleDataTable.DayReincarnCount <= 0)
        {
            return;
        }

        // Opens the reward panel and records Reincarn as the open panel in Game.
        UIManager.Instance.OpenUI(EnumUIType.ui_reincarn_reward_panel, typeof(UIReincarnInfo));
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.Reincarn;
    }

    /// <summary>
    /// Only ever hides the overlays, never shows them. Example: if GetReincarnRound returns 50 and
    /// CurrentPoint_Id is 49, it returns at once and the label keeps the unlock-round text. At 50
    /// with DayReincarnCount 0, the label shows 0 left and the overlays stay. With a count of 2,
    /// the overlays are removed.
    /// </summary>
    private void CheckCanUnlockReincarn(GameObject go)
    {
        int UnlockIdNeed = ModuleManager.Instance.GetModule<ReincarnModule>().GetReincarnRound();

        if (go == null || ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id < UnlockIdNeed)
        {
            //未达到开放关卡，不解锁
            return;
        }
        UILabel levelLabel = go.transform.FindChild("SkillLvLabel").GetComponent<UILabel>();
        levelLabel.text = Singleton<LanguageManager>.Instance.GetValue("剩余转生次数:{0}", levelLabel, NetMessageStation.Instance.RoleDataTable.DayReincarnCount);
        if (NetMessageStation.Instance.RoleDataTable.DayReincarnCount <= 0)
        {
            return;
        }
        GameObject upgradeBtn = go.transform.FindChild("UpgradeBtn").gameObject;
        // 可以转生，移除遮盖等物
        go.transform.FindChild("Lock").gameObject.SetActive(false);
        go.transform.FindChild("Mask").gameObject.SetActive(false);
    }

    /// <summary>
    /// Rewrites every text through LanguageManager; the reincarnation row's level label goes back
    /// to the unlock-round text until CheckCanUnlockReincarn runs again.
    /// </summary>
    private void OnLanguageChanged(Notification notify)
    {
        SetInitiativeItemInfo(iniskillitemObj, initiativeSkill);
        // Loops over skillList's count while indexing auxSkillObj, assuming both still have the
        // same length and order as in InitSkillList.
        for (int i = 0; i < skillList.Count; i++)
        {
            SetAuxItemInfo(auxSkillObj[i], skillList[i]);
        }

        //初始化转生
        SetReincarnItemInfo(reincarnitemObj);
    }


    #region 界面数据表现

    /// <summary>
    /// Sets the scroll bar to 1, the end of its range; the reincarnation row was added to the grid
    /// last.
    /// </summary>
    public void SetUIPosByReincarnGuide()
    {
        this.transform.FindChild("scrollbar").GetComponent<UIScrollBar>().value = 1;
    }

    /// <summary>
    /// Refreshes the active row with isCalculatePrice false, so its price shows IniSkillPrice
    /// rather than the multiplied price.
    /// </summary>
    public void UIAddClickAtk(BigIntegerLibrary.BigInteger ClickAtk)
    {
        ClickAtklabel.text = SpecialNumber.ToScientificNotation(ClickAtk);
        RefreshInitiativeUI(iniskillitemObj, initiativeSkill, false);
    }

    public void UIAddAtk(BigIntegerLibrary.BigInteger Atk)
    {
        Atklabel.text = SpecialNumber.ToScientificNotation(Atk);
    }

    /// <summary>
    /// 设置子物体中的内容
    /// </summary>
    /// <param name="go"></param>
    /// <param name="skill"></param>
    private void SetAuxItemInfo(GameObject go, AuxSkillData skill)
    {
        if (go != null && skill != null)
        {
            GameObject upgradeBtn = null;
            // After the first call the button carries the skill ID as its name, so on later calls
            // this lookup returns null and the rename below is skipped.
            Transform childgo = go.transform.FindChild("UpgradeBtn");
            if (childgo)
            {
                upgradeBtn = childgo.gameObject;
            }

            UISprite SkillIcon = go.transform.FindChild("SkillSprite").GetComponent<UISprite>();
            UILabel SkillNameLabel = go.transform.FindChild("SkillNameLabel").GetComponent<UILabel>();
            UILabel SkillDesLabel = go.transform.FindChild("SkillDesLabel").GetComponent<UILabel>();
            UILabel SkillLvLabel = go.transform.FindChild("SkillLvLabel").GetComponent<UILabel>();
            UILabel GoldLabel = go.transform.FindChild("GoldLabel").GetComponent<UILabel>();
            UILabel unlock_lv = go.transform.FindChild("Lock/unlock_lv").GetComponent<UILabel>();

            if (upgradeBtn != null)
            {
                upgradeBtn.name = skill.SkillId.ToString();
            }
            SkillIcon.spriteName = skill.SkillIcon;
            SkillNameLabel.text = Singleton<LanguageManager>.Instance.GetValue(skill.SkillName, SkillNameLabel);

            float effectValue = 0;
            // 如果是水晶或者魔力这种增幅类技能，则将改技能的数值 减去1 显示，增幅类技能从1开始
            if (skill.SkillId == 4003 || skill.SkillId == 4005)
            {
                // Example: a base value of 1.25 is shown as 0.25, which becomes "25" in a percent
                // template.
                float BaseEffectValue = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(skill.SkillId);
                effectValue = BaseEffectValue - 1;
            }
            else
            {
                effectValue = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(skill.SkillId);
            }

            // The '%' test reads SkillDescribe02, while the text comes from SkillDescribe.
            // Example: effectValue 0.3 gives "30" in a percent template and "0" otherwise, because
            // "f0" rounds to a whole number.
            if (skill.SkillDescribe02.Contains("%"))
            {
                SkillDesLabel.text = Singleton<LanguageManager>.Instance.GetValue(skill.SkillDescribe, SkillDesLabel, (effectValue * 100f).ToString("f0"));
            }
            else
            {
                SkillDesLabel.text = Singleton<LanguageManager>.Instance.GetValue(skill.SkillDescribe, SkillDesLabel, effectValue.ToString("f0"));
            }

            SkillLvLabel.text = "Lv " + skill.Lv;

            // The price covers multipleNum levels, so it changes when the multiplier button is
            // pressed.
            GoldLabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillLUPrice(skill.SkillId, multipleNum));
            // Shows the active-skill level that GetAuxSkillUnlockLv returns for this skill.
            unlock_lv.text = Singleton<LanguageManager>.Instance.GetValue("主动技能{0}级\n解锁", unlock_lv, ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillUnlockLv(skill.SkillId));
        }

    }

    /// <summary>
    /// 设置转生子物体中的内容
    /// </summary>
    /// <param name="go"></param>
    private void SetReincarnItemInfo(GameObject go)
    {
        // Reuses the auxiliary row layout with a fixed icon and fixed texts. The level label shows
        // the round needed to unlock, the gold label becomes a centred caption at x=330, and the
        // gold sprite is hidden.
        GameObject upgradeBtn = go.transform.FindChild("UpgradeBtn").gameObject;
        UISprite SkillIcon = go.transform.FindChild("SkillSprite").GetComponent<UISprite>();
        UILabel SkillNameLabel = go.transform.FindChild("SkillNameLabel").GetComponent<UILabel>();
        UILabel SkillDesLabel = go.transform.FindChild("SkillDesLabel").GetComponent<UILabel>();
        UILabel SkillLvLabel = go.transform.FindChild("SkillLvLabel").GetComponent<UILabel>();
        UILabel GoldLabel = go.transform.FindChild("GoldLabel").GetComponent<UILabel>();
        UILabel unlock_lv = go.transform.FindChild("Lock/unlock_lv").GetComponent<UILabel>();

        GameObject GoldSprite = go.transform.FindChild("GoldSprite").gameObject;


        SkillIcon.spriteName = "zhujineng_zhuansheng";
        SkillNameLabel.text = Singleton<LanguageManager>.Instance.GetValue("转生", SkillNameLabel);
        SkillDesLabel.text = Singleton<LanguageManager>.Instance.GetValue("开启转生,清除关卡数据,重新开始闯关,将英雄的战斗积累转化为力量结晶,奇迹和公主将会保留.", SkillDesLabel);
        SkillLvLabel.text = Singleton<LanguageManager>.Instance.GetValue("解锁关卡数:{0}", SkillLvLabel, ModuleManager.Instance.GetModule<ReincarnModule>().GetReincarnRound());
        SkillLvLabel.fontSize = 30;
        GoldLabel.text = Singleton<LanguageManager>.Instance.GetValue("转生", GoldLabel);
        GoldLabel.alignment = NGUIText.Alignment.Center;
        GoldLabel.transform.localPosition = new Vector3(330f, 0, 0);
        unlock_lv.text = Singleton<LanguageManager>.Instance.GetValue("转生", unlock_lv);
        GoldSprite.SetActive(false);

    }


    /// <summary>
    /// 检查是否解锁
    /// </summary>
    /// <param name="skill"></param>
    private void CheckIsUnlockAuxSkill(GameObject skill)
    {
        if (skill != null)
        {
            // Reads the skill ID from the first child's name; if that child is not the renamed
            // upgrade button, int.Parse throws.
            int skillId = int.Parse(skill.transform.GetChild(0).name);
            bool isExist = ModuleManager.Instance.GetModule<SkillModule>().JudgeAuxSkillUnlock(skillId);
            // Only unlocked rows get an affordability check; a locked row keeps whatever Mask
            // state it had.
            if (isExist)
            {
                skill.transform.FindChild("Lock").gameObject.SetActive(false);
                CheckIsLevelUp(skill);
            }
            else
            {
                skill.transform.FindChild("Lock").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 刷新辅助技能界面
    /// </summary>
    /// <param name="go"></param>
    /// <param name="skill"></param>
    private void RefreshAuxSkillUI(GameObject go, AuxSkillData skill)
    {
        // Updates only what a level or multiplier change affects: the description value, the level
        // and the price. Icon, name and unlock text stay as SetAuxItemInfo set them.
        if (go != null && skill != null)
        {
            UILabel SkillDesLabel = go.transform.FindChild("SkillDesLabel").GetComponent<UILabel>();
            UILabel SkillLvLabel = go.transform.FindChild("SkillLvLabel").GetComponent<UILabel>();
            UILabel GoldLabel = go.transform.FindChild("GoldLabel").GetComponent<UILabel>();

            float effectValue = 0;
            // 如果是水晶或者魔力这种增幅类技能，则将改技能的数值 减去1 显示，增幅类技能从1开始
            if (skill.SkillId == 4003 || skill.SkillId == 4005)
            {
                float BaseEffectValue = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(skill.SkillId);
                effectValue = BaseEffectValue - 1;
            }
            else
            {
                effectValue = ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillEffectValue(skill.SkillId);
            }

            if (skill.SkillDescribe02.Contains("%"))
            {
                SkillDesLabel.text = Singleton<LanguageManager>.Instance.GetValue(skill.SkillDescribe, SkillDesLabel, (effectValue * 100f).ToString("f0"));
            }
            else
            {
                SkillDesLabel.text = Singleton<LanguageManager>.Instance.GetValue(skill.SkillDescribe, SkillDesLabel, effectValue.ToString("f0"));
            }


            SkillLvLabel.text = "Lv " + skill.Lv;

            GoldLabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().GetAuxSkillLUPrice(skill.SkillId, multipleNum));
        }
    }

    /// <summary>
    /// 设置主动技能
    /// </summary>
    /// <param name="go"></param>
    /// <param name="skill"></param>
    private void SetInitiativeItemInfo(GameObject go, InitiativeSkillData skill)
    {
        if (go != null && skill != null)
        {
            // Uses the same rename-once scheme as SetAuxItemInfo: the button takes the active
            // skill's ID so OnClick and CheckIsLevelUp can parse it.
            GameObject upgradeBtn = null;
            Transform childgo = go.transform.FindChild("UpgradeBtn");
            if (childgo)
            {
                upgradeBtn = childgo.gameObject;
            }
            //可以提升点击攻击技能
            UISprite SkillIcon = go.transform.FindChild("SkillSprite").GetComponent<UISprite>();
            UILabel SkillNameLabel = go.transform.FindChild("SkillNameLabel").GetComponent<UILabel>();
            UILabel SkillLvLabel = go.transform.FindChild("SkillLvLabel").GetComponent<UILabel>();
            UILabel SkillDesLabel = go.transform.FindChild("SkillDesLabel").GetComponent<UILabel>();
            UILabel AtkLabel = go.transform.FindChild("AtkLabel").GetComponent<UILabel>();
            UILabel SkillNeedGold = go.transform.FindChild("SkillNeedGold").GetComponent<UILabel>();

            if (upgradeBtn != null)
            {
                upgradeBtn.name = skill.SkillId.ToString();
            }
            SkillIcon.spriteName = skill.SkillIcon;
            SkillNameLabel.text = Singleton<LanguageManager>.Instance.GetValue(skill.SkillName, SkillNameLabel);
            SkillLvLabel.text = Singleton<LanguageManager>.Instance.GetValue("Lv {0}", SkillLvLabel, skill.SkillLv);
            SkillDesLabel.text = Singleton<LanguageManager>.Instance.GetValue(skill.SkillDescripition, SkillDesLabel);
            AtkLabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().TapAtk);
            // The price shown covers multipleNum levels at once.
            SkillNeedGold.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().GetISkillLUPrice(multipleNum));
        }

    }

    /// <summary>
    /// 提升主动技能界面
    /// </summary>
    /// <param name="go"></param>
    /// <param name="skill"></param>
    private void RefreshInitiativeUI(GameObject go, InitiativeSkillData skill, bool isCalculatePrice)
    {
        if (go != null && skill != null)
        {
            UILabel SkillLvLabel = go.transform.FindChild("SkillLvLabel").GetComponent<UILabel>();
            UILabel AtkLabel = go.transform.FindChild("AtkLabel").GetComponent<UILabel>();
            UILabel SkillNeedGold = go.transform.FindChild("SkillNeedGold").GetComponent<UILabel>();

            SkillLvLabel.text = "Lv " + skill.SkillLv;
            AtkLabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().TapAtk);
            // true gives the price for multipleNum levels from GetISkillLUPrice; false gives the
            // module's IniSkillPrice, as UIAddClickAtk uses.
            if (isCalculatePrice)
            {
                SkillNeedGold.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().GetISkillLUPrice(multipleNum));
            }
            else
            {
                SkillNeedGold.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<SkillModule>().IniSkillPrice);
            }
        }
    }
    #endregion


    /// <summary>
    /// 技能升级
    /// 主动技能：执行点击攻击力的提升
    /// 辅助技能：执行辅助ID的提升
    /// </summary>
    /// <param name="upgradebtn"></param>
    public void OnClick(GameObject upgradebtn)
    {
        //整体技能提升音效
        AudioManager.Instance.PlayAudioEffect("skill_upgrade", AudioEffectType.Common, false);

        if (upgradebtn != null)
        {
            // The button's name is the skill ID set by SetAuxItemInfo or SetInitiativeItemInfo.
            // UpgradeSkillLv raises the level by multipleNum before any label is refreshed, so the
            // rows show the new level.
            int SkillId = int.Parse(upgradebtn.name);

            ModuleManager.Instance.GetModule<SkillModule>().UpgradeSkillLv(SkillId, multipleNum);
            // 主动技能
            if (upgradebtn.transform.parent.CompareTag("InitiativeSkillUI"))
            {
                initiativeSkill = ModuleManager.Instance.GetModule<SkillModule>().InitiativeSkill;
                RefreshInitiativeUI(iniskillitemObj, initiativeSkill, true);
                // An active-skill level-up can reach an auxiliary unlock level, so UnlockAuxSkill
                // runs first and then every auxiliary row checks its Lock again.
                ModuleManager.Instance.GetModule<SkillModule>().UnlockAuxSkill();
                UpdateAuxSkillUI();
            }
            // 辅助技能
            else if (upgradebtn.transform.parent.CompareTag("AuxSkillUI"))
            {
                skillList = ModuleManager.Instance.GetModule<SkillModule>().AuxSkillList;
                RefreshAuxSkillUI(upgradebtn.transform.parent.gameObject, ModuleManager.Instance.GetModule<SkillModule>().GetSkill(SkillId));
            }
            // Gold has just been spent, so the clicked row's Mask is recomputed.
            CheckIsLevelUp(upgradebtn.transform.parent.gameObject);
        }
    }

    private void ShowInfoPanel(GameObject btn)
    {
        try
        {
            // The first child's name is the skill ID string, which UIHeroSkillInfo receives as
            // uiParams[0].
            string SkillId = btn.transform.GetChild(0).name;
            UIManager.Instance.OpenUI(EnumUIType.ui_auxskill_info, typeof(UIHeroSkillInfo), SkillId);
        }
        catch (Exception e)
        {
            // Any failure, such as a row without children, is rethrown as
            // ArgumentOutOfRangeException with the original exception's text in the message.
            throw new ArgumentOutOfRangeException("显示辅助技能二级面板错误： " + e.ToString());
        }
    }


    /// <summary>
    /// Handles GoldUIAdd and is also called with null by OnClickBeishu. Both branches do the same
    /// thing: check the active row's Mask again, then every auxiliary row's Lock and Mask.
    /// </summary>
    private void UpdateUI(Notification notify)
    {
        if (notify != null)
        {
            CheckIsLevelUp(iniskillitemObj);
        }
        else
        {
            CheckIsLevelUp(iniskillitemObj);
        }
        UpdateAuxSkillUI();
    }


    private void UpdateAuxSkillUI()
    {
        for (int i = 0; i < auxSkillObj.Count; i++)
        {
            CheckIsUnlockAuxSkill(auxSkillObj[i]);
        }
    }

    //检查当前金币是否可以提升技能
    private void CheckIsLevelUp(GameObject skill)
    {
        SkillModule skillModule = ModuleManager.Instance.GetModule<SkillModule>();
        if (skill != null)
        {
            int SkillId = int.Parse(skill.transform.GetChild(0).name);

            BigIntegerLibrary.BigInteger gold = ModuleManager.Instance.GetModule<HeroModule>().HeroGold;
            SkillType type = skillModule.JudgeSkillType(SkillId);
            // The active skill is compared with IniSkillPrice and auxiliary skills with
            // GetExistAuxPrice, not with the multipleNum price shown on the row. Example: 100 gold
            // against a required 120 shows the Mask, and 120 or more hides it.
            if (type == SkillType.Intiative)
            {
                BigIntegerLibrary.BigInteger needGold = skillModule.IniSkillPrice;
                if (gold >= needGold)
                {
                    skill.transform.FindChild("Mask").gameObject.SetActive(false);
                }
                else
                {
                    skill.transform.FindChild("Mask").gameObject.SetActive(true);
                }
            }
            else
            {
                BigIntegerLibrary.BigInteger needGold = skillModule.GetExistAuxPrice(SkillId);
                if (gold >= needGold)
                {
                    skill.transform.FindChild("Mask").gameObject.SetActive(false);
                }
                else
                {
                    skill.transform.FindChild("Mask").gameObject.SetActive(true);
                }
            }

        }

    }

    /// <summary>
    /// Waits one frame, then keeps yielding each frame while Game.Instance.IsGuideState is true,
    /// and ends without further action.
    /// </summary>
    IEnumerator showIniSkillGuide()
    {
        yield return null;
        while (Game.Instance.IsGuideState)
        {
            yield return null;
        }
    }

    //关闭
    public void OnClickClose(GameObject button)
    {
        // If the skill guide panel is open, closing this screen ends the guide: guide state goes
        // off, monsters may move again and guideShowEquip is set.
        GameObject target = UIManager.Instance.GetUIObject(EnumUIType.panel_guide_skill_2);
        if (target)
        {
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_skill_2);
            Game.Instance.IsGuideState = false;
            //指引完开放怪物移动
            GlobalManager.CanMonsterMove = true;
            //指引完开放装备待显示状态
            ModuleManager.Instance.GetModule<RoleEquipmentModule>().guideShowEquip = true;
        }
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);

        //设置切换按钮的状态
        button = GameObject.Find("Panel_Bottom").gameObject.transform.FindChild("btnGroup/heroBtn").gameObject;
        // The incoming button is replaced by the bottom bar's hero button and handed to
        // UIMain.OnClick, as if that tab had been pressed.
        UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(button);
    }

    public void OnClickBeishu(GameObject button)
    {
        // Cycles the levels bought per click from 1 to 25 to 100 and back to 1.
        if (multipleNum == 1)
        {
            multipleNum = 25;
        }
        else if (multipleNum == 25)
        {
            multipleNum = 100;
        }
        else if (multipleNum == 100)
        {
            multipleNum = 1;
        }

        multipleNumlb.text = "X" + multipleNum;

        // Every price label is recomputed for the new multiplier before UpdateUI(null) re-runs the
        // masks and unlocks.
        RefreshInitiativeUI(iniskillitemObj, initiativeSkill, true);
        for (int i = 0; i < auxSkillObj.Count; i++)
        {
            int SkillId = int.Parse(auxSkillObj[i].transform.GetChild(0).name);
            RefreshAuxSkillUI(auxSkillObj[i], ModuleManager.Instance.GetModule<SkillModule>().GetSkill(SkillId));
        }

        //调用一次这个解锁技能更新刷新
        UpdateUI(null);
    }
}
