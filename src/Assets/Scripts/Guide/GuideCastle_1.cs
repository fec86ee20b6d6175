/*
 * Runs the second castle guide step. It aligns its highlight with the fortune altar button inside
 * the castle panel. On a mask click it passes that button to the castle panel's OnForune handler.
 * This click neither closes this panel nor opens another one.
 */
using UnityEngine;

//神龛的引导
public class GuideCastle_1 : BaseUI
{
    private const string oldBtnPath = "ui_main(Clone)/ui_castle_panel(Clone)/bg/fortunealtar";
    private const string newBtnPath = "fortunealtar";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_castle_1;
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


    //---------------------和神龛按钮绑定 手动触发按钮-----------------------
    void OnClick(GameObject go)
    {
        if (oldTarget == null)//防止上一个ui还未加载出来 让oldtarget为null 尝试绑定一次
            OnSetTargetPos();

        // Does nothing until the altar button under the castle panel can be found.
        if (oldTarget != null)
        {
            UIManager.Instance.GetUI<UICastle>(EnumUIType.ui_castle_panel).OnForune(oldTarget.gameObject);
        }
       
    }
}
