/*
 * Runs the maid guide step. After closing guide-mutex UI, it aligns its highlight with the maid
 * button in the main UI's bottom bar. A mask click forwards that button to the main UI's OnClick,
 * without closing this step or opening another.
 */
using UnityEngine;

//女仆的引导
public class GuideMaid : BaseUI
{
    private const string oldBtnPath = "ui_main(Clone)/Panel_Bottom/btnGroup/maidBtn";
    private const string newBtnPath = "maidBtn";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_maid;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        UIManager.Instance.CloseGuideMutexUI();
        //找到按钮 存储
        btnObj = transform.FindChild("mask").gameObject;

        UIEventListener.Get(btnObj).onClick = OnClick;

    }

    //设置引导圈的新坐标
    protected override void OnSetTargetPos()
    {
        oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        newTarget = transform.FindChild(newBtnPath);
        // The highlight is moved in world space, so it lines up with the real button whichever
        // parent each one has.
        if (oldTarget != null && newTarget != null)
            newTarget.position = oldTarget.position;
    }


    //---------------------和女仆按钮绑定 手动触发按钮-----------------------
    void OnClick(GameObject go)
    {
        if (oldTarget == null)//防止上一个ui还未加载出来 让oldtarget为null 尝试绑定一次
            OnSetTargetPos();

        if (oldTarget != null)
        {
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(oldTarget.gameObject);
        }
       
    }
}
