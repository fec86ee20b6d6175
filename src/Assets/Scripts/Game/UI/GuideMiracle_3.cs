/*
 * Guide page that moves its "1" button over button "1" of the miracle call panel, which is looked
 * up directly under the NGUI camera rather than under ui_main. A mask click calls
 * UIMiracleCall.OnClickCallStoneBtn with the real button, then swaps this page for GuideMiracle_4.
 */
using UnityEngine;

public class GuideMiracle_3 : BaseUI {

    private const string oldBtnPath = "ui_miracle_call_panel(Clone)/bg/1";
    private const string newBtnPath = "1";

    private GameObject btnObj;

    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType() { return EnumUIType.panel_guide_miracle_3;}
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
        // While the real button cannot be found, the click does nothing and this page stays open.
        if (oldTarget != null)
        {
            UIManager.Instance.GetUI<UIMiracleCall>(EnumUIType.ui_miracle_call_panel).OnClickCallStoneBtn(oldTarget.gameObject);
            // The call handler runs before this page closes and the next guide page opens.
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_miracle_3);
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_miracle_4, typeof(GuideMiracle_4));
            
        }
    }
}
