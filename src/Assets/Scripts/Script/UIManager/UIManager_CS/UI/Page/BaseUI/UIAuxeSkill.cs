/*
 * Runs a panel of auxiliary-skill buttons and a scrollable grid of ability items drawn from shop
 * data. On load it subscribes to a refresh message, finds one button per entry in the skill
 * module's list by the child whose name is the skill id, and clears lock overlays. It then builds
 * one grid item for each shop entry whose type is not "diamond", "golb" or "monthcard". Clicks on
 * skill buttons go to the skill module; the timing methods find a button by name again and drive
 * the AuxSkillTiming on its first child. updataui recomputes each ability item's overlay from its
 * count and the current game state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIAuxeSkill : BaseUI
{
    private GameObject yxwd; 
    private GameObject xdll;
    private GameObject xyzs;
    private GameObject mlft;
    private GameObject yxsj;
    private GameObject jbsb;
    /// <summary>
    /// Filled in the order of the skill list during InitAuxSkillBtn. Every timing method searches
    /// it by name, so a skill missing from that list at load gets no timer, effect or overlay.
    /// </summary>
    private List<GameObject> btnList = new List<GameObject>();

    /// <summary>
    /// Keyed by shop entry id. updataui indexes it with the same type filter used when it was
    /// filled, so the two filters must stay identical or the lookup throws KeyNotFoundException.
    /// </summary>
    public Dictionary<int ,GameObject> AbilitiesList;

    /// <summary>
    /// Resolved when the component instance is constructed, before OnLoad, so ShopModule must
    /// already be registered by then.
    /// </summary>
    ShopModule shopModule = ModuleManager.Instance.GetModule<ShopModule>();

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_main_auxskill;
    }

    protected override void OnLoad()
    {
        // Paired with the RemoveNotification in OnDestroy so the handler does not outlive this
        // panel.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.AuxSkillUI_Refresh.ToString(), RefreshAuxSkillUI);
        InitAuxSkillBtn();
        InitAbilities();
    }
    /// <summary>
    /// 初始化辅助技能按钮
    /// </summary>

    private void InitAuxSkillBtn()
    {
        List<AuxSkillData> list = ModuleManager.Instance.GetModule<SkillModule>().AuxSkillList;

        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Each skill id must match the name of a direct child of this panel, since the
                // button is located by that name.
                FindAuxSkillBtn(list[i].SkillId.ToString());
                UnlockAuxSkill(list[i].SkillId.ToString());
            }
        }
        // Runs after the loop so every button found above gets the handler.
        AddButtonOnClick();
    }


    private GameObject FindAuxSkillBtn(string name)
    {
        GameObject btn = transform.FindChild(name).gameObject;
        btnList.Add(btn);
        return btn;
    }

    private void AddButtonOnClick()
    {
        for(int i = 0; i < btnList.Count; i++)
        {
            UIEventListener.Get(btnList[i]).onClick = OnClick;
        }
    }

    public void OnClick(GameObject btn)
    {
        // The button's name is the skill id it was looked up by, so it must parse as an integer.
        int skillId = int.Parse(btn.name);
        switch(skillId)
        {
            case (int)SkillId_Aux.YXSJ:
                AudioManager.Instance.PlayAudioEffect("s20_speed_up",false);
                break;
            case (int)SkillId_Aux.XDLL:
                AudioManager.Instance.PlayAudioEffect("s21_bear_power", false);
                break;
            case (int)SkillId_Aux.YXWD:
                AudioManager.Instance.PlayAudioEffect("s22_lucky_gold", false);
                break;
            case (int)SkillId_Aux.MLFT:
                AudioManager.Instance.PlayAudioEffect("s23_ ghost", false);
                break;
            case (int)SkillId_Aux.JBSB:
                AudioManager.Instance.PlayAudioEffect("s26_gold_double", false);
                break;
            case (int)SkillId_Aux.XYZS:
                AudioManager.Instance.PlayAudioEffect("s27_super_slash", false);
                break;
            default:
                break;
        }
        
        // The sound plays first; ids outside the six cases play nothing but are still passed to
        // JudgeAuxSkill.
        ModuleManager.Instance.GetModule<SkillModule>().JudgeAuxSkill(skillId);
    }

    private void RefreshAuxSkillUI(Notification notify)
    {
        if (notify.Content != null)
        {
            // Content is turned into a string and must be a skill id that names a child button.
            UnlockAuxSkill(notify.Content.ToString());
        }
    }

    /// <summary>
    /// 解锁技能按钮
    /// </summary>
    private void UnlockAuxSkill(string name)
    {
        // Any failure here, such as a missing child, a non-numeric name or no "Lock" child, is
        // rethrown as ArgumentOutOfRangeException carrying the original exception text.
        try
        {
            GameObject btn = transform.FindChild(name).gameObject;
            int skillId = int.Parse(btn.name);
            bool isSkillUnlock = ModuleManager.Instance.GetModule<SkillModule>().JudgeAuxSkillUnlock(skillId);
            int lv = ModuleManager.Instance.GetModule<SkillModule>().GetSkill(skillId).Lv;
            // Both an unlocked state and a level above zero are required; otherwise the lock is
            // left as it was, and nothing here turns it back on.
            if (isSkillUnlock && lv > 0)
            {
                btn.transform.FindChild("Lock").gameObject.SetActive(false);
            }
        }
        catch (Exception e)
        {
            throw new ArgumentOutOfRangeException(e.ToString());
        }
    }

    /// <summary>
    /// 设置有效时间
    /// </summary>
    public void SetValidTime(string name, float time)
    {
        for (int i = 0; i < btnList.Count; i++)
        {
            if (btnList[i].name == name)
            {
                // Child index 0 is taken as the timing overlay, so the button hierarchy order
                // matters.
                GameObject go = btnList[i].transform.GetChild(0).gameObject;
                go.SetActive(true);

                //实例化光效
                if (name == ((int)SkillId_Aux.YXSJ).ToString())
                {
                     ModuleManager.Instance.GetModule<SkillModule>().AddRoleBuffTx("skill/rolebuff/role_buff1", time);
                }

                if (name == ((int)SkillId_Aux.XDLL).ToString())
                {
                    ModuleManager.Instance.GetModule<SkillModule>().AddRoleBuffTx_Xiong("skill/rolebuff/role_buff_xiong", time);
                }

                if (name == ((int)SkillId_Aux.YXWD).ToString())
                {
                    ModuleManager.Instance.GetModule<SkillModule>().AddRoleBuffTx("skill/rolebuff/role_buff2", time);
                }

                // The glow effect is parented to the button and destroyed after the same duration
                // as the buff.
                InitializeTx("ui_prefab/auxskill_tx", btnList[i], time);

                AuxSkillTiming ast = go.GetComponent<AuxSkillTiming>();
                if (ast != null)
                {
                    ast.ValidTiming(time);
                }
            }
        }
    }

    /// <summary>
    /// 设置cd时间
    /// </summary>
    public void SetCdTime(string name, float cdtime, float validtime)
    {
        for (int i = 0; i < btnList.Count; i++)
        {
            if (btnList[i].name == name)
            {
                GameObject go = btnList[i].transform.GetChild(0).gameObject;
                go.SetActive(true);
                AuxSkillTiming ast = go.GetComponent<AuxSkillTiming>();
                if (ast != null)
                {
                    // The cooldown starts from the full cdtime.
                    ast.CdTiming(cdtime, validtime);
                }
            }
        }
    }

    /// <summary>
    /// 设置cd时间
    /// </summary>
    public void ContinueSetCdTime(string name, float cdtime, float validtime)
    {
        for (int i = 0; i < btnList.Count; i++)
        {
            if (btnList[i].name == name)
            {
                GameObject go = btnList[i].transform.GetChild(0).gameObject;
                go.SetActive(true);
                AuxSkillTiming ast = go.GetComponent<AuxSkillTiming>();
                if (ast != null)
                {
                    // The total passed is cooldown plus valid time, e.g. cdtime 30 and validtime
                    // 10 give CdTiming(40, 10).
                    ast.CdTiming(cdtime+validtime, validtime);
                }
            }
        }
    }

    /// <summary>
    /// 还原技能
    /// </summary>
    public void RestoreSkill(string name)
    {
        for (int i = 0; i < btnList.Count; i++)
        {
            if (btnList[i].name == name)
            {
                GameObject go = btnList[i].transform.GetChild(0).gameObject;
                AuxSkillTiming ast = go.GetComponent<AuxSkillTiming>();
                if (ast != null)
                {
                    // The timer is reset before the overlay is hidden.
                    ast.ResetTiming();
                }
                go.SetActive(false);
            }
        }

        // The ability items are refreshed through the UIManager's instance of this panel, so the
        // RESTORATION overlay reflects the updated skill states.
        UIManager.Instance.GetUIObject(EnumUIType.ui_main_auxskill).GetComponent<UIAuxeSkill>().updataui();
    }

    /// <summary>
    /// 实例化按钮发光特效
    /// </summary>
    private void InitializeTx(string path,GameObject btn,float time)
    {
        // The prefab must exist under a Resources folder at this path.
        GameObject effect = UnityEngine.Object.Instantiate(Resources.Load(path) as GameObject);

        effect.transform.parent = btn.transform;

        effect.transform.localPosition = new Vector3(0, 0, 0);

        // Scaled 3 by 3 in X and Y relative to the button.
        effect.transform.localScale = new Vector3(3, 3, 1);

        // The coroutine runs on Game.Instance, so the timed destroy is tied to that object rather
        // than to this panel.
        Game.Instance.StartCoroutine(DestroyObj(effect,time));
    }

    IEnumerator DestroyObj(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        UnityEngine.Object.Destroy(obj);
    }

    private void OnDestroy()
    {
        MessageController.Instance.RemoveNotification(MessageTypes.LocalMessageType.AuxSkillUI_Refresh.ToString(), RefreshAuxSkillUI);
    }

    private void InitAbilities()
    {
        AbilitiesList = new Dictionary<int, GameObject>();
        int i;

        UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
        foreach (KeyValuePair<int, ShopData> tempValue in shopModule.Shopdatalist)
        {
            i = tempValue.Key;
            // Currency and month-card entries get no grid item; updataui applies the same test.
            if (shopModule.Shopdatalist[i].Shoptype == "diamond" || shopModule.Shopdatalist[i].Shoptype == "golb" || shopModule.Shopdatalist[i].Shoptype == "monthcard")
            { continue; }
            GameObject abilityItem = Instantiate(ModuleManager.Instance.GetModule<SkillModule>().Abilities);

            abilityItem.transform.parent = grid.transform;
            abilityItem.transform.localScale = new Vector3(1, 1, 1);

            // The "hideitem" overlay starts visible, so each item looks unavailable until updataui
            // runs.
            GameObject OffButton = abilityItem.transform.FindChild("hideitem").gameObject;
            OffButton.SetActive(true);

            GameObject OnButton = abilityItem.transform.FindChild("showitem").gameObject;
            // The click target is renamed to the shop id; OnClickAbilities parses the id back from
            // it, and RefreshData looks it up by it.
            OnButton.name = i.ToString();

            UIEventListener.Get(OnButton).onClick = OnClickAbilities;

            AbilitiesList.Add(i, abilityItem);
        }
    }

    private void OnClickAbilities(GameObject go)
    {
        int i = int.Parse(go.name);
        // The id is passed to ShopModule.ReleaseSkill.
        ModuleManager.Instance.GetModule<ShopModule>().ReleaseSkill(i);
    }

    private void RefreshData(GameObject go,int id)
    {
        // "showitem" has already been renamed to the id, so it is found by that name.
        UISprite showSprite = go.transform.FindChild(id.ToString()).GetComponent<UISprite>();
        UISprite hideSprite = go.transform.FindChild("hideitem").GetComponent<UISprite>();
        showSprite.spriteName = shopModule.Shopdatalist[id].Spritename1;
        hideSprite.spriteName = shopModule.Shopdatalist[id].Spritename2;
        UILabel countLabel = go.transform.FindChild("CountLB").GetComponent<UILabel>();
        countLabel.text = shopModule.GetAbilitiesCount(id).ToString();
        // Overlay visibility is set after the sprites and count are updated.
        SelectSkill(go,id);
    }

    public void updataui()
    {
        int i;  
        foreach (KeyValuePair<int, ShopData> tempValue in shopModule.Shopdatalist)
        {
            i = tempValue.Key;
            if (shopModule.Shopdatalist[i].Shoptype == "diamond" || shopModule.Shopdatalist[i].Shoptype == "golb" || shopModule.Shopdatalist[i].Shoptype == "monthcard")
            { continue; }
            RefreshData(AbilitiesList[i],i);
        }
    }

    public void CheckSkillTime(GameObject go, int id)
    {
    }

    public void SelectSkill(GameObject go, int id)
    {
        // A count of zero or less always shows the overlay, whatever the ability.
        if(shopModule.GetAbilitiesCount(id)>0)
        {
            switch (id)
            {
                case (int)AbilitiesID.ACEKEY:
                    // ACEKEY is usable only at a Boss point and outside the GardTranscript state.
                    if (ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Type == PointType.Boss && GlobalManager.currentTranscriptState != TranscriptState.GardTranscript)
                    {
                        go.transform.FindChild("hideitem").gameObject.SetActive(false);
                    }
                    else
                    {
                        go.transform.FindChild("hideitem").gameObject.SetActive(true);
                    }
                    break;
                case (int)AbilitiesID.RESTORATION:
                    // RESTORATION becomes usable as soon as any aux skill is cooling down. For
                    // example, states [ready, cooling] set the overlay on and then off, and the
                    // loop stops at the cooling skill. An empty list leaves the overlay unchanged.
                    List<AuxSkillData> list = ModuleManager.Instance.GetModule<SkillModule>().AuxSkillList;
                    foreach (AuxSkillData tempValue in list)
                    {
                        if (tempValue.AuxSkillState != SkillState.Skill_Cding)
                        {
                            go.transform.FindChild("hideitem").gameObject.SetActive(true);
                        }
                        else
                        {
                            go.transform.FindChild("hideitem").gameObject.SetActive(false);
                            break;
                        }
                    }
                    break;
                default:
                    // Every other ability is usable whenever its count is above zero.
                    go.transform.FindChild("hideitem").gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            go.transform.FindChild("hideitem").gameObject.SetActive(true);
        }

    }
}
