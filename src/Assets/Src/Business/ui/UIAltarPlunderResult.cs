/*
 * Shows the outcome of a plunder battle. OnLoad caches the labels, sprite and button, then
 * OnLoadData takes an AltarPlunderResultData from the first UI parameter and fills the panel as a
 * win or a loss. The OK button only closes the panel.
 */
using UnityEngine;

/// <summary> 资源掠夺战斗结果 </summary>
public class UIAltarPlunderResult : BaseUI
{
    private UILabel diffLabel;      //您战胜了xx
    private UILabel desLabel;       //获得xxxx
    private UILabel rewardLaebl;    //获得的资源总额
    private UILabel btnLabel;
    private GameObject btnObj;
    private UILabel des2Label;      //已经转化为经验值
    private UISprite spriteTitle;
    private UILabel enemyNameLabel;  //挑战名称
    /// <summary>
    /// Starts as an empty object, so the field is not null before OnLoadData supplies the real
    /// result.
    /// </summary>
    private AltarPlunderResultData plunderResult = new AltarPlunderResultData();
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_altar_plunder_result;
    }

    override protected void OnLoad()
    {
        getUIObj();
    }

    override protected void OnLoadData(params object[] uiParams)
    {
        base.OnLoadData(uiParams);
        // With no parameters nothing is filled in and the labels keep their prefab text; the cast
        // below throws if the first parameter is of another type.
        if (uiParams.Length > 0)
        {
            plunderResult = (AltarPlunderResultData)uiParams[0];
            // Any result other than Win is shown as a loss.
            if (plunderResult.Result == AltarPlunderResult.Win)
            {
                setUIDataByWin();
            }
            else
            {
                setUIDataByLose();
            }
        }
    }

    private void getUIObj()
    {
        spriteTitle = transform.FindChild("bg_sprite/taitou/sprite_title").GetComponent<UISprite>();
        diffLabel = transform.FindChild("bg_sprite/difftip").GetComponent<UILabel>();
        des2Label = transform.FindChild("bg_sprite/des2Label").GetComponent<UILabel>();
        desLabel = transform.FindChild("bg_sprite/desLabel").GetComponent<UILabel>();
        rewardLaebl = transform.FindChild("bg_sprite/rewardLabel").GetComponent<UILabel>();
        btnLabel = transform.FindChild("bg_sprite/ok_btn/Label").GetComponent<UILabel>();
        btnObj = transform.FindChild("bg_sprite/ok_btn").gameObject;
        enemyNameLabel = transform.FindChild("bg_sprite/enemyName").GetComponent<UILabel>();
        UIEventListener.Get(btnObj).onClick = onClickOk;
    }

    private void setUIDataByWin()
    {
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_guard_win");
        spriteTitle.MakePixelPerfect();
        diffLabel.text = Singleton<LanguageManager>.Instance.GetValue("您战胜了", diffLabel);
        desLabel.text = Singleton<LanguageManager>.Instance.GetValue("获得祭坛产出", desLabel);
        // The plundered amount is shown in SpecialNumber's scientific-notation form, not as a raw
        // number.
        rewardLaebl.text = SpecialNumber.ToScientificNotation(plunderResult.PlunderNumber);
        enemyNameLabel.text = plunderResult.Name;
        des2Label.text = Singleton<LanguageManager>.Instance.GetValue("已经转化为经验值", des2Label);
        btnLabel.text = Singleton<LanguageManager>.Instance.GetValue("确定", btnLabel);
    }

    private void setUIDataByLose()
    {
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_guard_lose");
        spriteTitle.MakePixelPerfect();
        diffLabel.text = Singleton<LanguageManager>.Instance.GetValue("您没有战胜", diffLabel);
        enemyNameLabel.text = plunderResult.Name;
        btnLabel.text = Singleton<LanguageManager>.Instance.GetValue("确定", btnLabel);
        // A loss has no reward, so the reward and conversion labels are hidden instead of filled.
        desLabel.gameObject.SetActive(false);
        des2Label.gameObject.SetActive(false);
        rewardLaebl.gameObject.SetActive(false);
    }

    private void onClickOk(GameObject btn)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_altar_plunder_result);
    }
}
