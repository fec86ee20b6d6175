/*
 * Runs the last castle guide step. It aligns its highlight with the close button of the guard
 * transcript panel. A mask click closes that panel through its own CloseUI, clears the game's
 * guide state and the user's castle-guide flag, and closes this step.
 */
using UnityEngine;

//守卫的关闭的引导  也是最后一步的引导
public class GuideCastle_4 : BaseUI
{
    private const string oldBtnPath = "ui_main(Clone)/ui_castle_panel(Clone)/ui_gard_transcript_panel(Clone)/closeBtn";
    private const string newBtnPath = "closeBtn";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_castle_4;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        //找到按钮 存储
        btnObj = transform.FindChild("mask").gameObject;

        UIEventListener.Get(btnObj).onClick = OnClick;

    }

    //设置引导圈的新坐标
    protected override void OnSetTargetPos()
    {
        oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        newTarget = transform.FindChild(newBtnPath);
        if (oldTarget != null && newTarget != null)
            newTarget.position = oldTarget.position;
    }


    //---------------------和守卫关闭按钮绑定 手动触发按钮 关闭自己-----------------------
    //这里是完结最后一步引导
    void OnClick(GameObject go)
    {
        if (oldTarget == null)//防止上一个ui还未加载出来 让oldtarget为null 尝试绑定一次
            OnSetTargetPos();

        // The flags are cleared only after the transcript panel's button is found and used. If the
        // button is missing, the guide state stays on and this step remains open.
        if (oldTarget != null)
        {
            UIManager.Instance.GetUI<UIGardTranscript>(EnumUIType.ui_gard_transcript_panel).CloseUI(oldTarget.gameObject);
            Game.Instance.IsGuideState = false;
            Singleton<UserData>.Instance.NeedCastleGuide = false;
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_castle_4);
        }


    }
}
