/*
 * Shows the boss-fight guide step. On load it closes guide-mutex UI, localizes a tip sprite and an
 * OK sprite and hides both, then a coroutine fades them in one after the other. A click on the
 * mask child closes the panel, clears the game's guide state and the user's boss-guide flag, and
 * tells the hero controller the guide is over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuideBossPoint : BaseUI 
{
    private UISprite spriteTip;
    private UISprite spriteOK;
    private UILabel labelTip;
    private UILabel labelTipOK;
    private GameObject btnObj;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_boss_point;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        UIManager.Instance.CloseGuideMutexUI();
        spriteTip = transform.FindChild("tip").GetComponent<UISprite>();
        labelTip = spriteTip.transform.FindChild("Label").GetComponent<UILabel>();
        // The label's prefab text is the lookup key, and whatever the language manager returns
        // replaces it.
        labelTip.text = Singleton<LanguageManager>.Instance.GetValue(labelTip.text, labelTip);
        // Starts fully transparent; fadeTip raises it to 1.
        spriteTip.alpha = 0;

        spriteOK = transform.FindChild("ok_btn").GetComponent<UISprite>();
        labelTipOK = spriteOK.transform.FindChild("Label").GetComponent<UILabel>();
        labelTipOK.text = Singleton<LanguageManager>.Instance.GetValue(labelTipOK.text, labelTipOK);
        spriteOK.alpha = 0;

        btnObj = transform.FindChild("mask").gameObject;
        UIEventListener.Get(btnObj).onClick = OnClick;

        StartCoroutine(showTips());
    }

    //引导提示开始显示
    IEnumerator showTips()
    {
        // Waits one frame, so the first tween starts only after OnLoad has returned.
        yield return null;
        // These are the update callbacks below. iTween calls each one by name on this object with
        // values from 0 to 1 over one second. The one-second wait staggers them, so the tip fades
        // in first and the OK sprite follows.
        string[] methodArr = new string[2] { "fadeTip", "fadeTipOK" };
        for (int i = 0; i < methodArr.Length;i++ )
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", 0);
            ht.Add("to", 1);
            ht.Add("onupdate", methodArr[i]);
            ht.Add("onupdatetarget", gameObject);
            ht.Add("time", 1);
            iTween.ValueTo(this.gameObject, ht);

            yield return new WaitForSeconds(1);
        }
    }

    void fadeTip(float val)
    {
        spriteTip.alpha = val;
    }
    void fadeTipOK(float val)
    {
        spriteOK.alpha = val;
    }

    void OnClick(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.panel_guide_boss_point);

        Game.Instance.IsGuideState = false;
        Singleton<UserData>.Instance.NeedFightBossGuide = false;
        HeroController.Instance.FightBossGuideOver();
    }

}
