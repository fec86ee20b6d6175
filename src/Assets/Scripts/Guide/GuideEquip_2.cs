/*
 * Runs the final equipment guide step. It aligns its highlight with the role-equipment panel's
 * close button. A mask click clears the game's guide state, sets GlobalManager.CanMonsterMove to
 * true, and closes the equipment panel through its OnClickClose_ handler.
 */
using UnityEngine;

//装备的引导
public class GuideEquip_2 : BaseUI
{
    private const string oldBtnPath = "ui_main(Clone)/ui_role_equipment(Clone)/Close_UIRoleEquipment";
    private const string newBtnPath = "Close_UIRoleEquipment";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_equip_2;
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


    //---------------------和装备关闭按钮绑定 手动触发按钮-----------------------
    void OnClick(GameObject go)
    {
        if (oldTarget == null)//防止上一个ui还未加载出来 让oldtarget为null 尝试绑定一次
            OnSetTargetPos();

        // The flags change before the panel closes, and only when the close button was found.
        // Otherwise the guide state and CanMonsterMove keep their values.
        if (oldTarget != null)
        {
            Game.Instance.IsGuideState = false;
            GlobalManager.CanMonsterMove = true;

            UIManager.Instance.GetUI<UIRoleEquipment>(EnumUIType.ui_role_equipment).OnClickClose_(oldTarget.gameObject);
        }

    }
}
