/*
 * Runs the altar-close step of the castle guide. On load it hides a level label, four tip sprites
 * and the close-button sprite. A coroutine then fades these six in through the fadeTip_ callbacks,
 * starting one per second. The highlight is aligned to the altar panel's close button. A mask
 * click passes that button to the altar panel's OnClosePanel, closes this step and opens
 * GuideCastle_3.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//神龛的引导
public class GuideCastle_2 : BaseUI
{
    private const string oldBtnPath = "ui_main(Clone)/ui_castle_panel(Clone)/ui_fortune_altar_panel(Clone)/closebtn";
    private const string newBtnPath = "closebtn";

    //关闭神龛的引导 其他的提示
    private UISprite spriteTip_2;
    private UISprite spriteTip_3;
    private UISprite spriteTip_4;
    private UISprite spriteTip_5;
    private UISprite spriteTip_close;
    private UILabel labelTip_1;

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_castle_2;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        //关闭神龛的引导 其他的提示
        labelTip_1 = transform.FindChild("level").GetComponent<UILabel>();
        labelTip_1.alpha = 0;
        spriteTip_2 = transform.FindChild("upgread").GetComponent<UISprite>();
        spriteTip_2.alpha = 0;
        spriteTip_3 = transform.FindChild("getres").GetComponent<UISprite>();
        spriteTip_3.alpha = 0;
        spriteTip_4 = transform.FindChild("bg4").GetComponent<UISprite>();
        spriteTip_4.alpha = 0;
        spriteTip_5 = transform.FindChild("setguardcast").GetComponent<UISprite>();
        spriteTip_5.alpha = 0;
        // The close-button sprite is found by the same child name used as the highlight target. So
        // it is both faded in last and moved by OnSetTargetPos.
        spriteTip_close = transform.FindChild(newBtnPath).GetComponent<UISprite>();
        spriteTip_close.alpha = 0;

        btnObj = transform.FindChild("mask").gameObject;
        UIEventListener.Get(btnObj).onClick = OnClick;
        StartCoroutine(showTips());
    }

    //设置引导圈的新坐标
    protected override void OnSetTargetPos()
    {
        oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        newTarget = transform.FindChild(newBtnPath);
        if (oldTarget != null && newTarget != null)
            newTarget.position = oldTarget.position;
    }

    //引导提示开始显示
    IEnumerator showTips()
    {
        yield return null;
        // Array order sets the fade order: fadeTip_1 drives the level label and fadeTip_6 the
        // close button. Each entry gets a one-second tween and a one-second wait. The sixth
        // therefore starts about five seconds after the first, and the close button appears last.
        string[] methodArr = new string[6] { "fadeTip_1", "fadeTip_2", "fadeTip_3", "fadeTip_4", "fadeTip_5", "fadeTip_6", };
        for (int i = 0; i < methodArr.Length; i++)
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", 0);
            ht.Add("to", 1);
            ht.Add("onupdate", methodArr[i]);
            ht.Add("onupdatetarget", gameObject);
            ht.Add("time", 1);
            iTween.ValueTo(this.gameObject, ht);

            yield return new WaitForSeconds(1);
        }
    }

    //关闭神龛的引导 其他的提示
    void fadeTip_1(float val)
    {
        labelTip_1.alpha = val;
    }
    void fadeTip_2(float val)
    {
        spriteTip_2.alpha = val;
    }
    void fadeTip_3(float val)
    {
        spriteTip_3.alpha = val;
    }
    void fadeTip_4(float val)
    {
        spriteTip_4.alpha = val;
    }
    void fadeTip_5(float val)
    {
        spriteTip_5.alpha = val;
    }
    void fadeTip_6(float val)
    {	   
        spriteTip_close.alpha = val;
    }

    //---------------------和神龛关闭按钮绑定 手动触发按钮 关闭自己 打开新ui-----------------------
    void OnClick(GameObject go)
    {
        if (oldTarget == null)//防止上一个ui还未加载出来 让oldtarget为null 尝试绑定一次
            OnSetTargetPos();

        // Runs only once the altar panel's close button exists under the NGUI camera. The altar
        // panel is closed before the next guide step opens.
        if (oldTarget != null)
        {
            UIManager.Instance.GetUI<UIFortuneAlatr>(EnumUIType.ui_fortune_altar_panel).OnClosePanel(oldTarget.gameObject);
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_castle_2);
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_castle_3, typeof(GuideCastle_3));
        }

    }

}
