/*
 * Shows the popup that confirms a claimed sign-in reward. Each time it opens, the first UI
 * parameter becomes the reward text, and the icon is taken from the reward table entry at the
 * current SignUpTotalDay. Confirming clears a pending sign-up guide, hides the main UI's sign-up
 * tip and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 签到领取的界面
/// </summary>
public class UISignUpReward : BaseUI {
    GameObject sureBtn;
    UILabel rewardLabel;
    UILabel describelabel;
    UILabel surelabel;
    UISprite rewardSprite;
    /// <summary>
    /// Keeps the previous text when the popup is reopened without parameters.
    /// </summary>
    string reward = string.Empty;
    Dictionary<int, SignUpReward> dayReward = new Dictionary<int,SignUpReward>();
    SignUpDataTable signupData = new SignUpDataTable();

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_signupaward_panel;
    }
    protected override void OnLoad()
    {
        AddBtnListener();
    }
    /// <summary>
    /// 每次打开界面都会调用
    /// </summary>
    protected override void OnLoadData(params object[] uiParams)
    {
        base.OnLoadData(uiParams);
        if (uiParams.Length > 0)
        {
            // Only the first parameter is used, converted with ToString.
            reward = uiParams[0].ToString();
        }
        Debug.Log("获得数据 ，奖励为：" + reward);
        InitUiInfo();
        
    }
    void AddBtnListener()
    {
        sureBtn = transform.FindChild("surebtn").gameObject;
        if(sureBtn != null)
        {
          UIEventListener.Get(sureBtn).onClick = GetReward;      
        }
    }
    void InitUiInfo()
    {
        dayReward = ModuleManager.Instance.GetModule<SignUpModule>().SignUpReward;
        signupData = ModuleManager.Instance.GetModule<SignUpModule>().SignupDataTable;
        // Used as the key into dayReward for the icon; there must be an entry for it.
        int index = signupData.SignUpTotalDay;
        if (dayReward != null && signupData != null)
        {
            // The child lookups run on every open, because OnLoadData calls this method each time.
            rewardLabel = transform.FindChild("awardLabel").GetComponent<UILabel>();
            describelabel = transform.FindChild("desride").GetComponent<UILabel>();
            rewardSprite = transform.FindChild("bg/Sprite").GetComponent<UISprite>();
            surelabel = transform.FindChild("surebtn/label").GetComponent<UILabel>();
            if (surelabel != null)
            {
                surelabel.text = LanguageManager.Instance.GetValue("确定", surelabel);
            }
            if(rewardLabel != null)
            {
                rewardLabel.text = reward;
            }
            if (describelabel != null)
            {
                describelabel.text = LanguageManager.Instance.GetValue("签到获得奖励", describelabel);
            }
            if (rewardSprite != null)
            {
                rewardSprite.spriteName = dayReward[index].RewardSpriteName;
            }                              
        }
    }
    /// <summary>
    /// Ending the guide sets the flag to false first, so a later confirm skips the guide branch.
    /// The main UI's sign-up tip is hidden on every confirm.
    /// </summary>
    public void GetReward(GameObject btn)
    {
        if (Singleton<UserData>.Instance.NeedSignUpGuide)
        {
            Debug.Log("签到新手引导完成");
            Singleton<UserData>.Instance.NeedSignUpGuide = false;
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_signup_2);
        }
             UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).HideSignUpTip(); 
        UIManager.Instance.CloseUI(EnumUIType.ui_signupaward_panel);
    }
}
