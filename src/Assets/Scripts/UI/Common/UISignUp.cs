/*
 * Runs the weekly sign-in panel. On load it sets the localized title and tips, wires the close and
 * claim buttons, and collects the day slots under "daygroup", keyed by their numeric child names.
 * It fills each slot's reward label and icon from the sign-up module's reward table, then marks
 * claimed days and the claim button's mask from the module's sign-up state. Claiming calls the
 * module, ticks the day, masks the button and, if the first sign-up guide panel is open, swaps it
 * for the second. Every loop indexes slots from 1 to Count, so the slot keys must be contiguous
 * from 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISignUp : BaseUI
{
    Transform closeBtn;
    Transform getBtn;
    UILabel goldLabel;
    UILabel diamondLabel;
    UILabel stren_crystal_lable;
    UILabel tiplabel01;
    UILabel tiplabel02;
    UILabel getLabel;
    UISprite spriteTitle;
    /// <summary>
    /// Filled once by GetDayObj; a gap in the numbering makes the 1..Count loops throw
    /// KeyNotFoundException.
    /// </summary>
    Dictionary <int, GameObject> dayObj = new Dictionary<int, GameObject>();
    /// <summary>
    /// Replaced by the module's dictionary in initUiInfo; it needs an entry for every slot key, or
    /// the fill loop throws.
    /// </summary>
    Dictionary<int, SignUpReward> dayReward = new Dictionary<int, SignUpReward>();
    /// <summary>
    /// Holds a default instance until CheckSignUpState pulls the module's table, and
    /// GetSignUpReward reads TodayCanSignUp from this cached copy.
    /// </summary>
    SignUpDataTable signupData = new SignUpDataTable();
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_signup_panel;
    }
    /// <summary>
    /// GetDayObj must run before initUiInfo, because the fill loop and CheckSignUpState both index
    /// dayObj.
    /// </summary>
    protected override void OnLoad()
    {
        spriteTitle = transform.FindChild("title/Sprite").GetComponent<UISprite>();
        spriteTitle.spriteName = LanguageManager.Instance.GetSpriteNameValue("sprite_title_signup");
        AddBtnListener();
        GetDayObj();
        initUiInfo();
    }
    void AddBtnListener()
    {
        closeBtn = transform.FindChild("closebtn");
        getBtn = transform.FindChild("getbtn");
        // The click handlers are attached only if both buttons are found; if either is missing,
        // neither button responds.
        if(closeBtn != null && getBtn != null)
        {
           UIEventListener.Get(closeBtn.gameObject).onClick = OnClickClose;
           UIEventListener.Get(getBtn.gameObject).onClick = GetSignUpReward;    
        }   
    }
    /// <summary>
    /// 获取day物体
    /// </summary>
    void GetDayObj()
    {
        GameObject dayGroup = transform.FindChild("daygroup").gameObject;
        if(dayGroup != null)
        {
        	foreach(Transform item in dayGroup.transform)
        	{
         		// A child name that is not an integer makes int.Parse throw, and two children with
         		// the same number make Add throw.
         		int index = int.Parse(item.name);
          		dayObj.Add(index, item.gameObject);
          	}
        }
    }
    void initUiInfo()
    {
        dayReward = ModuleManager.Instance.GetModule<SignUpModule>().SignUpReward;
        tiplabel01 = transform.FindChild("tiplabel").GetComponent<UILabel>();
        tiplabel02 = transform.FindChild("tiplabel2").GetComponent<UILabel>();
        tiplabel01.text = LanguageManager.Instance.GetValue("累计登陆即可获取相应奖励", tiplabel01);
        tiplabel02.text = LanguageManager.Instance.GetValue("每周会重置哦，抓紧时间", tiplabel02);
        getLabel = transform.FindChild("getbtn/label").GetComponent<UILabel>();
        getLabel.text = LanguageManager.Instance.GetValue("领取", getLabel);
        for (int i = 1; i <= dayObj.Count; i ++ )
        {
            GameObject goldObj = dayObj[i].transform.FindChild("rewardsprite/rewardlabel").gameObject;
            UISprite sprite = dayObj[i].transform.FindChild("rewardsprite").GetComponent<UISprite>();
            if(goldObj != null)
            {
                goldLabel = goldObj.GetComponent<UILabel>();
                // The checks run in sequence and each overwrites the label, so a day with several
                // reward kinds shows the last one that is positive. For example, Gold 2 and
                // Diamond 5 displays "5".
                if (dayReward[i].Gold > 0 )
                {
                   // Gold is not shown as a plain count; it is passed as the argument of an
                   // hours-style localized template.
                   goldLabel.text = LanguageManager.Instance.GetValue("{0}小时", goldLabel, dayReward[i].Gold.ToString());
                }
                if (dayReward[i].Diamond > 0)
                {
                    goldLabel.text = dayReward[i].Diamond.ToString();
                }
                if (dayReward[i].PieceselEments > 0)
                {
                    goldLabel.text = LanguageManager.Instance.GetValue("随机奖励{0}枚元素碎片", goldLabel, dayReward[i].PieceselEments.ToString());
                }
                if (dayReward[i].StrengthCrystallization > 0)
                {
                    goldLabel.text = dayReward[i].StrengthCrystallization.ToString();
                }
                sprite.spriteName = dayReward[i].RewardSpriteName;
                // The icon is forced to 72x54 whatever the sprite's native size.
                sprite.width = 72;
                sprite.height = 54;
            }
        }
        
        CheckSignUpState();
    }
    /// <summary>
    /// Rebuilds the day states from the module's current table. For example, SignUpTotalDay 3 with
    /// TodayCanSignUp 1 ticks days 1 to 3, highlights day 4 and unmasks the claim button. When
    /// TodayCanSignUp is 1 there must be a slot for SignUpTotalDay + 1.
    /// </summary>
    void CheckSignUpState()
    {
        // Clearing every slot first keeps marks from an earlier state from surviving when the
        // count is lower.
        RestUI();
        signupData = ModuleManager.Instance.GetModule<SignUpModule>().SignupDataTable;
        for (int i = 1 ; i <= signupData.SignUpTotalDay; i ++ )
        {
            dayObj[i].GetComponent<UISprite>().spriteName = "qiandao_beiban2";
            dayObj[i].transform.FindChild("getsprite").gameObject.SetActive(true);
        }
        if ( signupData.TodayCanSignUp == 1)
        {
             dayObj[signupData.SignUpTotalDay + 1].GetComponent<UISprite>().spriteName = "qiandao_beiban2";
             if (getBtn != null)
             {
                 getBtn.transform.FindChild("mask").gameObject.SetActive(false);
             }

        }
        else
        {
            if (getBtn != null)
            {
                getBtn.transform.FindChild("mask").gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Puts every slot back to the unclaimed look and masks the claim button; null slots and slots
    /// without a "getsprite" child are skipped.
    /// </summary>
    void RestUI()
    {
         if (getBtn != null)
         {
             getBtn.transform.FindChild("mask").gameObject.SetActive(true);
         }
         for (int i = 1; i <= dayObj.Count; i++)
         {
             if (dayObj[i] != null)
             {
                 dayObj[i].GetComponent<UISprite>().spriteName = "qiandao_beiban2_wx";
                 Transform getSprite = dayObj[i].transform.FindChild("getsprite");
                 if (getSprite != null)
                 {
                     getSprite.gameObject.SetActive(false);
                 }
             }
         }
    }
    /// <summary>
    /// The claim goes ahead only while the cached table says today can be claimed. The guide swap
    /// below runs on every click.
    /// </summary>
    public void GetSignUpReward(GameObject btn)
    {
        if (signupData.TodayCanSignUp == 1)
        {
            ModuleManager.Instance.GetModule<SignUpModule>().GetSignUpReward();
            // The slot index is read after the module call, from the cached signupData.
            dayObj[signupData.SignUpTotalDay].transform.FindChild("getsprite").gameObject.SetActive(true);
	        if(getBtn != null)
	        {
	            getBtn.transform.FindChild("mask").gameObject.SetActive(true);
	        }
        }
        GameObject guidePanel =  UIManager.Instance.GetUIObject(EnumUIType.panel_guide_signup_1);
        // A Unity object tests false when it is null or destroyed, so the swap happens only while
        // the first guide panel exists.
        if( guidePanel )
        {
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_signup_1);
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_signup_2, typeof(GuideSignup_2));
        }
    }
    void OnClickClose(GameObject btn)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common);
        // The opened-panel marker is cleared before the close call.
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        UIManager.Instance.CloseUI(EnumUIType.ui_signup_panel);
    }

}
