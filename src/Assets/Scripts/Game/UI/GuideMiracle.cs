/*
 * Guide page that places its miracleBtn copy over the real miracle button in the bottom bar. A
 * click on its mask becomes UIMain.OnClick with that real button. UIManager.CloseGuideMutexUI is
 * called first when the page loads.
 */
using UnityEngine;

public class GuideMiracle : BaseUI {

    private const string oldBtnPath = "ui_main(Clone)/Panel_Bottom/btnGroup/miracleBtn";
    private const string newBtnPath = "miracleBtn";

    private GameObject btnObj;

    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType() { return EnumUIType.panel_guide_miracle;}
    protected override void OnLoad() {
        base.OnLoad();

        UIManager.Instance.CloseGuideMutexUI();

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
        // A null target means the lookup has not run or did not resolve, so it is retried here. If
        // it still fails, the click is ignored.
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }
        if (oldTarget != null)
        {
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(oldTarget.gameObject);
        }
    }
}
