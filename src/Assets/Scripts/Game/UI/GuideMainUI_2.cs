/*
 * Second page of the main UI guide. It positions its equipmentBtn copy over the real equipment
 * button in the bottom bar and fades in three tips and an OK button in sequence. Clicking OK
 * closes this page and opens GuideMainUI_3.
 */
using UnityEngine;
using System.Collections;

public class GuideMainUI_2 : BaseUI {

    private const string oldBtnPath = "ui_main(Clone)/Panel_Bottom/btnGroup/equipmentBtn";
    private const string newBtnPath = "equipmentBtn";

    UISprite spriteTip_1;
    UISprite spriteTip_2;
    UISprite spriteTip_3;
    UISprite spriteOK;

    UILabel labelTip_1;
    UILabel labelTip_2;
    UILabel labelTip_3;
    UILabel labelTipOK;

    UIButton okBtn;

    public override EnumUIType GetUIType() { return EnumUIType.panel_guide_main_ui_2;}
    protected override void OnLoad()
    {
        base.OnLoad();

        // The authored label text is the localization key. Each tip and the OK sprite start
        // transparent until showTips fades them in.
        spriteTip_1 = this.transform.FindChild("tip_1").GetComponent<UISprite>();
        labelTip_1 = spriteTip_1.transform.FindChild("Label").GetComponent<UILabel>();
        labelTip_1.text = LanguageManager.Instance.GetValue(labelTip_1.text, labelTip_1);
        spriteTip_1.alpha = 0f;

        spriteTip_2 = this.transform.FindChild("tip_2").GetComponent<UISprite>();
        labelTip_2 = spriteTip_2.transform.FindChild("Label").GetComponent<UILabel>();
        labelTip_2.text = LanguageManager.Instance.GetValue(labelTip_2.text, labelTip_2);
        spriteTip_2.alpha = 0f;

        spriteTip_3 = this.transform.FindChild("tip_3").GetComponent<UISprite>();
        labelTip_3 = spriteTip_3.transform.FindChild("Label").GetComponent<UILabel>();
        labelTip_3.text = LanguageManager.Instance.GetValue(labelTip_3.text, labelTip_3);
        spriteTip_3.alpha = 0f;

        spriteOK = this.transform.FindChild("ok_btn").GetComponent<UISprite>();
        labelTipOK = spriteOK.transform.FindChild("Label").GetComponent<UILabel>();
        labelTipOK.text = LanguageManager.Instance.GetValue(labelTipOK.text, labelTipOK);
        spriteOK.alpha = 0f;

        okBtn = spriteOK.transform.GetComponent<UIButton>();
        // The click handler is wired on the OK button's own GameObject, the same object whose
        // alpha fadeTipOK animates.
        UIEventListener.Get(okBtn.gameObject).onClick = OnClick;

        StartCoroutine(showTips());
    }

    protected override void OnSetTargetPos()
    {
        Transform oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        Transform newTarget = transform.FindChild(newBtnPath);
        // The copy moves only when both the real equipment button and the overlay child are found.
        if (oldTarget != null && newTarget != null)
        {
            newTarget.position = oldTarget.position;
        }
    }

    /// <summary>
    /// Waits one frame, then starts one 1 s fade per second: tip_1, tip_2, tip_3, then OK. The
    /// whole sequence finishes about 4 s later.
    /// </summary>
    private IEnumerator showTips()
    {
        yield return null;

        string[] methodArr = { "fadeTip_1", "fadeTip_2", "fadeTip_3", "fadeTipOK" };

        for (int i = 0; i < methodArr.Length; ++i)
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", 0);
            ht.Add("to", 1);
            // iTween resolves these names at run time against methods on this GameObject, so they
            // must match the fade methods below.
            ht.Add("onupdate", methodArr[i]);
            ht.Add("onupdatetarget", this.gameObject);
            ht.Add("time", 1);
            iTween.ValueTo(this.gameObject, ht);
            yield return new WaitForSeconds(1);
        }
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

    /// <summary>
    /// Keeping defaultColor equal to the sprite's current color means the button's state changes
    /// restore the faded alpha.
    /// </summary>
    private void fadeTipOK(float val)
    {
        spriteOK.alpha = val;
        okBtn.defaultColor = spriteOK.color;
    }

    private void OnClick(GameObject go)
    {
        // Closes page 2, then opens page 3 of the guide.
        UIManager.Instance.CloseUI(EnumUIType.panel_guide_main_ui_2);
        UIManager.Instance.OpenUI(EnumUIType.panel_guide_main_ui_3,typeof(GuideMainUI_3));
    }
}
