/*
 * Runs an equipment guide step that points at slot "1" of a fixed item row in the role-equipment
 * panel. Its click does not touch that panel. Once the slot is found, the click opens GuideEquip_2
 * and then closes this step.
 */
using UnityEngine;

//装备的引导
public class GuideEquip_1 : BaseUI
{
    private const string oldBtnPath = "ui_main(Clone)/ui_role_equipment(Clone)/Panel/Grid/石中之剑/1";
    private const string newBtnPath = "1";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_equip_1;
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
        // Uses the literal child name "1", which is the same value as newBtnPath.
        newTarget = transform.FindChild("1");
        if (oldTarget != null && newTarget != null)
            newTarget.position = oldTarget.position;
    }


    //---------------------关闭自己 打开新ui-----------------------
    void OnClick(GameObject go)
    {
        if (oldTarget == null)//防止上一个ui还未加载出来 让oldtarget为null 尝试绑定一次
            OnSetTargetPos();

        // Both panel calls happen only after the slot exists; otherwise the click is ignored.
        if (oldTarget != null)
        {
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_equip_2, typeof(GuideEquip_2));
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_equip_1);
        }
       
    }
}
