/*
 * Guide page that moves its "1" button over an item in the miracle panel grid. A mask click passes
 * nothing to the real panel; once the real button is found, it only closes this page and opens
 * GuideMiracle_5.
 */
using UnityEngine;

public class GuideMiracle_4 : BaseUI {

    private const string oldBtnPath = "ui_main(Clone)/ui_miracle_panel(Clone)/Panel/Grid/1/1";
    private const string newBtnPath = "1";

    private GameObject btnObj;

    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType() { return EnumUIType.panel_guide_miracle_4;}
    protected override void OnLoad()
    {
        base.OnLoad();

        btnObj = transform.FindChild("mask").gameObject;
        UIEventListener.Get(btnObj).onClick = OnClick;
    }

    protected override void OnSetTargetPos()
    {
        oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        newTarget = transform.FindChild("1");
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
        // The real target only gates the page change. If it is still missing after the retry, the
        // click is ignored.
        if (oldTarget != null)
        {
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_miracle_4);
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_miracle_5, typeof(GuideMiracle_5));            
        }
    }
}
