/*
 * Guide page that places its button copy over button "1" in the first item of the miracle call-new
 * list. A mask click becomes UIMiracleCallBook.OnClickMiracleCallBtn with that real button. If the
 * target was not resolved earlier, the lookup is retried on click, and the click is ignored if it
 * still fails.
 */
using UnityEngine;

public class GuideMiracle_2 : BaseUI {

    private const string oldBtnPath = "ui_main(Clone)/ui_miracle_callnew_panel(Clone)/bg/Grid/ui_callnewmiracale_item(Clone)/1";
    private const string newBtnPath = "GameObject/1";

    private GameObject btnObj;

    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType() { return EnumUIType.panel_guide_miracle_2;}
    protected override void OnLoad()
    {
        base.OnLoad();

        btnObj = transform.FindChild("mask").gameObject;
        UIEventListener.Get(btnObj).onClick = OnClick;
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
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }
        if (oldTarget != null)
        {
            UIManager.Instance.GetUI<UIMiracleCallBook>(EnumUIType.ui_miracle_callnew_panel).OnClickMiracleCallBtn(oldTarget.gameObject);
        }
    }
}
