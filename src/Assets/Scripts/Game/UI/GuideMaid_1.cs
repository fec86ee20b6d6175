/*
 * Runs a four-step guide over the maid skill panel, with one step child shown at a time. OnLoad
 * hides steps 2 to 4, wires each step's mask click to the next transition, localizes the tips and
 * starts their fade-in. OnSetTargetPos moves each overlay button onto the real button it mirrors.
 * Each mask click passes that real button to a MaidDesUI handler and then swaps steps; the last
 * click ends guide mode and closes the maid panel.
 */
using UnityEngine;
using System.Collections;

public class GuideMaid_1 : BaseUI {

    /// <summary>
    /// Each old path names a real button under the NGUI camera, and the paired new path names the
    /// overlay child that OnSetTargetPos moves onto it. Steps 1 and 3 target two children of the
    /// same grid item.
    /// </summary>
    private const string oldBtnPath_step1 = "ui_main(Clone)/maid_skill_panel(Clone)/MaidItemBg/MaidSelectScroll View/Grid/6/6_dia";
    private const string newBtnPath_step1 = "step1/upChipBtn";

    private const string oldBtnPath_step2 = "ui_main(Clone)/maid_skill_panel(Clone)/UIMaidEquipment/checkbox";
    private const string newBtnPath_step2 = "step2/checkbox";

    private const string oldBtnPath_step3 = "ui_main(Clone)/maid_skill_panel(Clone)/MaidItemBg/MaidSelectScroll View/Grid/6/6";
    private const string newBtnPath_step3 = "step3/SelectBtn";

    private const string oldBtnPath_step4 = "ui_main(Clone)/maid_skill_panel(Clone)/UIMaidEquipment/CloseButton";
    private const string newBtnPath_step4 = "step4/CloseButton";

    UISprite spriteTip_1;
    UISprite spriteTip_2;
    UISprite spriteTip_3;

    UILabel labelTip_1;
    UILabel labelTip_2;
    UILabel labelTip_3;

    GameObject objStep1;
    GameObject objStep2;
    GameObject objStep3;
    GameObject objStep4;

    GameObject step1Btn;
    GameObject step2Btn;
    GameObject step3Btn;
    GameObject step4Btn;

    /// <summary>
    /// GoToStep2 sets this flag. showTips polls it every frame, so tip_3, which sits under step2,
    /// fades in only after step2 is shown.
    /// </summary>
    bool continueStep2 = false;

    /// <summary>
    /// OnSetTargetPos fills these fields, and the click handlers hand them to MaidDesUI. They stay
    /// null while the lookup fails.
    /// </summary>
    Transform oldTarget_step1;
    Transform oldTarget_step2;
    Transform oldTarget_step3;
    Transform oldTarget_step4;

    Transform newTarget_step1;
    Transform newTarget_step2;
    Transform newTarget_step3;
    Transform newTarget_step4;

    public override EnumUIType GetUIType() { return EnumUIType.panel_guide_maid_1;}
    protected override void OnLoad()
    {
        base.OnLoad();

        objStep1 = transform.FindChild("step1").gameObject;

        objStep2 = transform.FindChild("step2").gameObject;
        objStep3 = transform.FindChild("step3").gameObject;
        objStep4 = transform.FindChild("step4").gameObject;

        // Only step1 starts active, and each handler deactivates its own step before activating
        // the next.
        objStep2.SetActive(false);
        objStep3.SetActive(false);
        objStep4.SetActive(false);

        step1Btn = objStep1.transform.FindChild("mask").gameObject;
        step2Btn = objStep2.transform.FindChild("mask").gameObject;
        step3Btn = objStep3.transform.FindChild("mask").gameObject;
        step4Btn = objStep4.transform.FindChild("mask").gameObject;

        // A click on step N's mask runs the handler named for step N+1, so the chain runs step1,
        // step2, step3, step4, then CloseBtn.
        UIEventListener.Get(step1Btn).onClick = GoToStep2;
        UIEventListener.Get(step2Btn).onClick = GoToStep3;
        UIEventListener.Get(step3Btn).onClick = GoToStep4;
        UIEventListener.Get(step4Btn).onClick = CloseBtn;

        spriteTip_1 = this.transform.FindChild("step1/golden_sprite_1/tip_1").GetComponent<UISprite>();
        labelTip_1 = spriteTip_1.transform.FindChild("Label").GetComponent<UILabel>();
        // The label's authored text serves as the lookup key and is replaced by the returned
        // value. Alpha starts at 0 so showTips can fade the tip in.
        labelTip_1.text = LanguageManager.Instance.GetValue(labelTip_1.text, labelTip_1);
        spriteTip_1.alpha = 0f;

        spriteTip_2 = this.transform.FindChild("step1/upChipBtn/tip_2").GetComponent<UISprite>();
        labelTip_2 = spriteTip_2.transform.FindChild("Label").GetComponent<UILabel>();
        labelTip_2.text = LanguageManager.Instance.GetValue(labelTip_2.text, labelTip_2);
        spriteTip_2.alpha = 0f;

        spriteTip_3 = this.transform.FindChild("step2/checkbox/tip_3").GetComponent<UISprite>();
        labelTip_3 = spriteTip_3.transform.FindChild("Label").GetComponent<UILabel>();
        labelTip_3.text = LanguageManager.Instance.GetValue(labelTip_3.text, labelTip_3);
        spriteTip_3.alpha = 0f;

        StartCoroutine(showTips());
    }

    protected override void OnSetTargetPos()
    {
        // Each pair is matched on its own. If either lookup fails, that overlay keeps its prefab
        // position and its old target stays null.
        oldTarget_step1 = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath_step1);
        newTarget_step1 = transform.FindChild(newBtnPath_step1);
        if (oldTarget_step1 != null && newTarget_step1 != null)
        {
            newTarget_step1.position = oldTarget_step1.position;
        }

        oldTarget_step2 = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath_step2);
        newTarget_step2 = transform.FindChild(newBtnPath_step2);
        if (oldTarget_step2 != null && newTarget_step2 != null)
        {
            newTarget_step2.position = oldTarget_step2.position;
        }

        oldTarget_step3 = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath_step3);
        newTarget_step3 = transform.FindChild(newBtnPath_step3);
        if (oldTarget_step3 != null && newTarget_step3 != null)
        {
            newTarget_step3.position = oldTarget_step3.position;
        }

        oldTarget_step4 = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath_step4);
        newTarget_step4 = transform.FindChild(newBtnPath_step4);
        if (oldTarget_step4 != null && newTarget_step4 != null)
        {
            newTarget_step4.position = oldTarget_step4.position;
        }
    }

    private void GoToStep2(GameObject obj)
    {
        // The real panel's handler runs first with the real button, then the overlay advances.
        // Setting continueStep2 releases the waiting tip_3 fade.
        UIManager.Instance.GetUI<MaidDesUI>(EnumUIType.maid_skill_panel).OnClickMaidUpBtn(oldTarget_step1.gameObject);
        objStep1.SetActive(false);
        objStep2.SetActive(true);
        continueStep2 = true;
    }

    private void GoToStep3(GameObject obj)
    {
        UIManager.Instance.GetUI<MaidDesUI>(EnumUIType.maid_skill_panel).CheckIsToggle(oldTarget_step2.gameObject);
        objStep2.SetActive(false);
        objStep3.SetActive(true);
    }

    private void GoToStep4(GameObject obj)
    {
        UIManager.Instance.GetUI<MaidDesUI>(EnumUIType.maid_skill_panel).ChangeMaid(oldTarget_step3.gameObject);
        objStep3.SetActive(false);
        objStep4.SetActive(true);
    }

    private void CloseBtn(GameObject obj)
    {
        // If the step-4 target was never found, the lookup is retried. If it still fails, the
        // click does nothing and guide mode stays on.
        if (oldTarget_step4 == null)
        {
            OnSetTargetPos();
        }
        if (oldTarget_step4 != null)
        {
            // Guide mode is cleared before the maid panel's close handler runs.
            Game.Instance.IsGuideState = false;
            UIManager.Instance.GetUI<MaidDesUI>(EnumUIType.maid_skill_panel).OnClickCloseBtn(oldTarget_step4.gameObject);
        }
    }

    /// <summary>
    /// After one frame, tip_1 fades in over 0–1 s and tip_2 over 1–2 s. The coroutine then waits
    /// for continueStep2 before fading tip_3 over one more second.
    /// </summary>
    private IEnumerator showTips()
    {
        yield return null;

        string[] methodArr = { "fadeTip_1", "fadeTip_2" };

        for (int i = 0; i < methodArr.Length; ++i)
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", 0);
            ht.Add("to", 1);
            // iTween calls the method named here on onupdatetarget with values from 0 to 1. These
            // strings must match the fadeTip method names exactly, because a mismatch is not
            // caught at compile time.
            ht.Add("onupdate", methodArr[i]);
            ht.Add("onupdatetarget", this.gameObject);
            ht.Add("time", 1);
            iTween.ValueTo(this.gameObject, ht);
            yield return new WaitForSeconds(1);
        }

        while (!continueStep2)
        {
            yield return null;
        }

        Hashtable ht2 = new Hashtable();
        ht2.Add("from", 0);
        ht2.Add("to", 1);
        ht2.Add("onupdate", "fadeTip_3");
        ht2.Add("onupdatetarget", this.gameObject);
        ht2.Add("time", 1);
        iTween.ValueTo(this.gameObject, ht2);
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
}
