/*
 * Reincarnation confirm dialog under the ui_tip_panel type. On load it shows the localized warning
 * and the number of power crystals the current stage would yield, raised by the miracle bonus. OK
 * closes the dialog and runs the action passed in OnLoadData. Cancel tells UIHeroSkill the
 * reincarnation was dropped and then closes.
 */
using System;
using UnityEngine;

public class UIReincarnTip :BaseUI  
{
    private GameObject okBtn;
    private GameObject cancelBtn;
    private UILabel labelTip;

    private System.Action action;

    //自杀获取力量总值
    private UILabel labelPowerCrystal; 

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_tip_panel;
    }

    public UIReincarnTip()
    {

    }

    protected override void OnLoad()
    {
        base.OnLoad();

        okBtn = transform.FindChild("bg_sprite/ok_btn").gameObject;
        cancelBtn = transform.FindChild("bg_sprite/cancel_btn").gameObject;
        labelTip = transform.FindChild("bg_sprite/tip").GetComponent<UILabel>();

        labelPowerCrystal = transform.FindChild("bg_sprite/label_power_crystal").GetComponent<UILabel>();
        labelPowerCrystal.gameObject.SetActive(true);

        labelTip.text = Singleton<LanguageManager>.Instance.GetValue("开启转生，清除关卡数据，重新开始闯关，将英雄的战斗积累转化为力量结晶，奇迹和公主将会保留。", labelTip);
        labelTip.fontSize = 35;


        RoundModule module = ModuleManager.Instance.GetModule<RoundModule>();
        int p;
        int total = 0;
        // Stages up to 70 give p = 0 and so 0 crystals; above that, p grows by one every five
        // stages, so stage 81 gives (11 / 5) + 1 = 3.
        if (module.CurrentPoint_Id > 70)
        {
            p = ((module.CurrentPoint_Id - 70) / 5) + 1;
        }
        else
        {
            p = 0;
        }

        // For p = 3: 70 * 3 + 5 * 3 * 4 / 2 = 240, times 0.24 is 57.6, rounded up to 58; p(p+1) is
        // always even, so the integer halving is exact.
        double val = (70 * p + 5 * p * (p + 1) / 2) * 0.24f;
        total = (int)System.Math.Ceiling(val);

        // The bonus is added to 1 and the product truncated, so 58 with a bonus of 0.5 gives 87.
        float v = total * (1 + ModuleManager.Instance.GetModule<MiracleModule>().SuicideCrystalAddValue());
        Debug.Log("有奇迹加成后val " + v);
        total = (int)v;

        labelPowerCrystal.text = Singleton<LanguageManager>.Instance.GetValue("本次转生共产生      x{0}", labelPowerCrystal, total); 
        
        AddBtnListener();
    }

    public void AddBtnListener()
    {
        UIEventListener.Get(okBtn).onClick = OnClick;
        UIEventListener.Get(cancelBtn).onClick = OnClick;
    }

    protected override void OnLoadData(params System.Object[] uiParams)
    {
        base.OnLoadData(uiParams);

        if (uiParams.Length > 0)
        {
            // A message passed in replaces the localized warning set in OnLoad.
            labelTip.text = uiParams[0].ToString();
        }

        if ( uiParams.Length >1)
        {
            action = uiParams[1] as Action;
        }
    }

    private void OnClick(GameObject go)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);

        switch (go.name)
        {
            case "ok_btn":

                Debug.Log("reincarn ok btn");
                UIManager.Instance.CloseUI(EnumUIType.ui_tip_panel);
                if (action != null)
                {
                    action();
                }
                break;

            case "cancel_btn":
                // UIHeroSkill is told of the cancel before the dialog closes.
                UIManager.Instance.GetUI<UIHeroSkill>(EnumUIType.ui_hero_skill).OnReincarnCanceled();
                UIManager.Instance.CloseUI(EnumUIType.ui_tip_panel);
                break;
            default:
                break;
        }
    }
}
