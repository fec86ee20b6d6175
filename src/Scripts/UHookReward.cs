/*
 * Shows the result of a hook settlement on the reward panel. On load it looks up its labels, then
 * fills them from ReincarnModule's ReincarnHRD when the reincarnation state is Advanced, and from
 * HookModule's HookReward otherwise; both sources expose the same round, gold, crystal and shard
 * fields. Values are copied once at load, so later changes to the reward data do not show until
 * the panel is reopened. The confirm button resets the opened-panel marker and closes the panel.
 */
using UnityEngine;
public class UHookReward : BaseUI
{
    private UILabel roundName;
    private UILabel round;
    private UILabel goldLabel;
    private UILabel iceLabel;
    private UILabel fireLabel;
    private UILabel earthLabel;
    private UILabel lifeLabel;
    private UILabel thunderLabel;
    private UILabel crystalLabel;

    private GameObject sureBtn;
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_hookreward_panel;
    }
    protected override void OnLoad()
    {
        // Labels must be looked up first, because both fill methods write to them directly.
        getUIObj();
        if (GlobalManager.currentReincarnState == ReincarnState.Advanced)
        {
            setUIDataByAR();
        }
        else
        {
            setUIData();
        }
        addBtnListener();
    }

    private void getUIObj()
    {
        // These paths must match the panel's hierarchy: Transform.FindChild returns null for a
        // missing child, and calling GetComponent on that null throws.
        roundName = transform.FindChild("roundLabel").GetComponent<UILabel>();
        round = transform.FindChild("roundLabel/roundId").GetComponent<UILabel>();
        goldLabel = transform.FindChild("goldLabel/gold").GetComponent<UILabel>();
        iceLabel = transform.FindChild("yuansu/sprite_ice/ice").GetComponent<UILabel>();
        fireLabel = transform.FindChild("yuansu/sprite_fire/fire").GetComponent<UILabel>();
        lifeLabel = transform.FindChild("yuansu/sprite_life/life").GetComponent<UILabel>();
        earthLabel = transform.FindChild("yuansu/sprite_earth/earth").GetComponent<UILabel>();
        thunderLabel = transform.FindChild("yuansu/sprite_thunder/thunder").GetComponent<UILabel>();
        crystalLabel = transform.FindChild("jiejingLabel/jiejing").GetComponent<UILabel>();
        sureBtn = transform.FindChild("sureBtn").gameObject;
    }
    private void setUIData()
    {
        roundName.text = "关卡";
        round.text = ModuleManager.Instance.GetModule<HookModule>().HookReward.RoundId.ToString();
        // HookGold is a BigInteger, so it is formatted with SpecialNumber.ToScientificNotation
        // rather than ToString.
        goldLabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<HookModule>().HookReward.HookGold);
        crystalLabel.text = ModuleManager.Instance.GetModule<HookModule>().HookReward.StrengthCrystalCount.ToString();
        iceLabel.text = ModuleManager.Instance.GetModule<HookModule>().HookReward.Element_Ice.ToString();
        fireLabel.text = ModuleManager.Instance.GetModule<HookModule>().HookReward.Element_Fire.ToString();
        lifeLabel.text = ModuleManager.Instance.GetModule<HookModule>().HookReward.Element_Life.ToString();
        earthLabel.text = ModuleManager.Instance.GetModule<HookModule>().HookReward.Element_Earth.ToString();
        thunderLabel.text = ModuleManager.Instance.GetModule<HookModule>().HookReward.Element_Thunder.ToString();
    }

    private void setUIDataByAR()
    {
        roundName.text = "关卡";
        // Same fields as setUIData, but read from the reincarnation reward data instead of the
        // hook reward.
        round.text = ModuleManager.Instance.GetModule<ReincarnModule>().ReincarnHRD.RoundId.ToString();
        goldLabel.text = SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<ReincarnModule>().ReincarnHRD.HookGold);
        crystalLabel.text = ModuleManager.Instance.GetModule<ReincarnModule>().ReincarnHRD.StrengthCrystalCount.ToString();
        iceLabel.text = ModuleManager.Instance.GetModule<ReincarnModule>().ReincarnHRD.Element_Ice.ToString();
        fireLabel.text = ModuleManager.Instance.GetModule<ReincarnModule>().ReincarnHRD.Element_Fire.ToString();
        lifeLabel.text = ModuleManager.Instance.GetModule<ReincarnModule>().ReincarnHRD.Element_Life.ToString();
        earthLabel.text = ModuleManager.Instance.GetModule<ReincarnModule>().ReincarnHRD.Element_Earth.ToString();
        thunderLabel.text = ModuleManager.Instance.GetModule<ReincarnModule>().ReincarnHRD.Element_Thunder.ToString();
    }

    private void addBtnListener()
    {
        UIEventListener.Get(sureBtn).onClick = clickSureBtn;
    }
    private void clickSureBtn(GameObject btn)
    {
        // Resets CurrentOpenedPanel to None; HookModule sets it to Hook when a hook resumes.
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        UIManager.Instance.CloseUI(EnumUIType.ui_hookreward_panel);
    }
}
