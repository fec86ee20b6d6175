/*
 * Guide page over the miracle panel. It fades in two tips under callnewbookbtn and places its
 * close_btn copy over the panel's real close button. A mask click forwards to
 * UIMiracle.OnClickCloseBtn with that real button and then ends guide mode.
 */
using UnityEngine;
using System.Collections;

public class GuideMiracle_1 : BaseUI {

    private const string oldBtnPath = "ui_main(Clone)/ui_miracle_panel(Clone)/close_btn";
    private const string newBtnPath = "close_btn";

    private UISprite spriteTip_1;
    private UISprite spriteTip_2;

    private UILabel labelTip_1;
    private UILabel labelTip_2;

    private GameObject btnObj;

    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType() { return EnumUIType.panel_guide_miracle_1;}
    protected override void OnLoad()
    {
        base.OnLoad();

        // Each label is localized from its authored text, and each tip is hidden at alpha 0 until
        // showTips fades it in.
        spriteTip_1 = transform.FindChild("callnewbookbtn/tip_1").GetComponent<UISprite>();
        labelTip_1 = spriteTip_1.transform.FindChild("Label").GetComponent<UILabel>();
        labelTip_1.text = LanguageManager.Instance.GetValue(labelTip_1.text, labelTip_1);
        spriteTip_1.alpha = 0f;

        spriteTip_2 = transform.FindChild("callnewbookbtn/tip_2").GetComponent<UISprite>();
        labelTip_2 = spriteTip_2.transform.FindChild("Label").GetComponent<UILabel>();
        labelTip_2.text = LanguageManager.Instance.GetValue(labelTip_2.text, labelTip_2);
        spriteTip_2.alpha = 0f;

        // The fade starts before the mask handler is wired, and both happen within OnLoad.
        StartCoroutine(showTips());

        btnObj = transform.FindChild("mask").gameObject;
        UIEventListener.Get(btnObj).onClick = OnClick;
    }

    /// <summary>
    /// After one frame, tip_1 fades in over 0–1 s and tip_2 over 1–2 s. The coroutine then waits
    /// one more second before ending.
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
            ht.Add("onupdate", methodArr[i]);
            ht.Add("onupdatetarget", this.gameObject);
            ht.Add("time", 1);
            iTween.ValueTo(this.gameObject, ht);
            yield return new WaitForSeconds(1);
        }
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

    protected override void OnSetTargetPos()
    {
        oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        newTarget = transform.FindChild(newBtnPath);
        if (oldTarget != null && newTarget != null)
        {
            newTarget.position = oldTarget.position;
        }
    }

    private void OnClick(GameObject go)
    {
        // Retries the lookup if it is unresolved. Guide mode is cleared only when the real close
        // button was found, and only after its handler has run.
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }
        if (oldTarget != null)
        {
            UIManager.Instance.GetUI<UIMiracle>(EnumUIType.ui_miracle_panel).OnClickCloseBtn(oldTarget.gameObject);
            Game.Instance.IsGuideState = false;
        }
    }
}
