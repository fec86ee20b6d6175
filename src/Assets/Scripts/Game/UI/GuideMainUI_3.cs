/*
 * Last page of the main UI guide. It localizes and fades in a single tip and uses the tip_2 object
 * as its finish button. Clicking that button closes the page, turns guide mode off and notifies
 * HeroController that the main UI guide is over.
 */
using UnityEngine;
using System.Collections;

public class GuideMainUI_3 : BaseUI {

    UISprite spriteTip_1;
    UISprite spriteTip_2;
    UISprite spriteTip_3;
    UISprite spriteOK;

    UILabel labelTip_1;
    UILabel labelTip_2;
    UILabel labelTip_3;
    UILabel labelTipOK;

    UIButton okBtn;

    public override EnumUIType GetUIType() { return EnumUIType.panel_guide_main_ui_3;}
    protected override void OnLoad()
    {
        base.OnLoad();

        spriteTip_1 = this.transform.FindChild("tip_1").GetComponent<UISprite>();
        labelTip_1 = spriteTip_1.transform.FindChild("Label").GetComponent<UILabel>();
        labelTip_1.text = LanguageManager.Instance.GetValue(labelTip_1.text, labelTip_1);
        spriteTip_1.alpha = 0f;

        // The tip_2 object serves as the finish button here. Its alpha is not reset, so it shows
        // at its prefab alpha from the start.
        spriteOK = this.transform.FindChild("tip_2").GetComponent<UISprite>();

        okBtn = spriteOK.transform.GetComponent<UIButton>();
        UIEventListener.Get(okBtn.gameObject).onClick = OnClick;

        StartCoroutine(showTips());
    }

    private IEnumerator showTips()
    {
        // One frame after load, tip_1 fades from 0 to 1 over one second. Only tip_1 is tweened.
        yield return null;

        Hashtable ht = new Hashtable();
        ht.Add("from", 0);
        ht.Add("to", 1);
        ht.Add("onupdate", "fadeTip_1");
        ht.Add("onupdatetarget", this.gameObject);
        ht.Add("time", 1);
        iTween.ValueTo(this.gameObject, ht);
        yield return new WaitForSeconds(1);
    }

    private void fadeTip_1(float val)
    {
        spriteTip_1.alpha = val;
    }

    private void fadeTip_2(float val)
    {
        spriteTip_2.alpha = val;
    }

    private void fadeTip_3(float val)
    {
        spriteTip_3.alpha = val;
    }

    private void fadeTipOK(float val)
    {
        spriteOK.alpha = val;
        okBtn.defaultColor = spriteOK.color;
    }

    private void OnClick(GameObject go)
    {
        // Order on finish: the page closes, guide mode is cleared, then HeroController is told the
        // guide is over.
        UIManager.Instance.CloseUI(EnumUIType.panel_guide_main_ui_3);
        Game.Instance.IsGuideState = false;
        HeroController.Instance.MainUIGuideOver();
    }
}
