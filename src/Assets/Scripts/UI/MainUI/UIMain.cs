using UnityEngine;
using BigIntegerLibrary;

/// <summary>
/// The main screen (ui_main): counters, round, background, bottom bar and hints.
/// </summary>
public class UIMain : BaseUI
{
    /// <summary>
    /// The current maid's element icon.
    /// </summary>
    public UISprite ElementSprite { get; set; }

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_main;
    }

    /// <summary>
    /// A click on a bottom-bar button: opens or closes its panel.
    /// </summary>
    public void OnClick(GameObject go)
    {
    }

    public void UIAddGold(BigInteger gold)
    {
    }

    public void UIAddAtk(BigInteger atk)
    {
    }

    public void UIAddTapAtk(BigInteger tapAtk)
    {
    }

    public void UIAddDiamond(int diamond)
    {
    }

    public void UIAddPowerCrystal(int crystal)
    {
    }

    public void UpdatePointui(int pointId)
    {
    }

    public void UpdateMonsterCountUI()
    {
    }

    public void UpdateBgFirstIDUI(int bgId)
    {
    }

    public void UpdateBgAfterIDUI(int bgId)
    {
    }

    /// <summary>
    /// The background changes with the round.
    /// </summary>
    public void change_Test(bool b, int a, int c)
    {
    }

    public void ChangeUIByTranscript()
    {
    }

    public void ShowChallengeBtn()
    {
    }

    public void CheckMonthCUpData()
    {
    }

    public void CheckIsShowPopList()
    {
    }

    public void CheckIsCaslebtn()
    {
    }

    public void CheckIsRankGamebtn()
    {
    }

    public void CheckJinDuIsShow()
    {
    }

    public void CheckEquipmentNew(bool isNew)
    {
    }

    /// <summary>
    /// Shows or hides the mail hint.
    /// </summary>
    public void MailTX(bool show)
    {
    }

    /// <summary>
    /// Refreshes the achievement hint.
    /// </summary>
    public void DesTx()
    {
    }

    public void HideSignUpTip()
    {
    }
}
