/*
 * Tutorial overlay panels for the NGUI interface, each a BaseUI subclass that lines up its own
 * copy of a real button over the live one and passes clicks on its "mask" object through to the
 * real panel. OnLoad finds the mask child and hooks OnClick. OnSetTargetPos finds the live button
 * from the NGUI camera by a fixed hierarchy path and copies its world position onto the overlay
 * child of the same name. OnClick retries that lookup if nothing was found, then calls the real
 * handler and may close itself, open the next step or clear Game.Instance.IsGuideState.
 * GuideModule opens the first main-UI guide when the user's flag asks for it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




/// <summary>
/// 伥鬼将军引导
/// </summary>
public class GuideMiracle_5 : BaseUI
{
    //预测新旧button的路径
    private const string oldBtnPath = "ui_main(Clone)/ui_miracle_panel(Clone)/checkbox";
    /// <summary>
    /// The old path is searched under the NGUI camera's transform, while the new path is relative
    /// to this overlay's own transform. The "(Clone)" segments match the names Unity gives to
    /// instantiated prefabs, so renaming a prefab breaks the lookup without any error.
    /// </summary>
    private const string newBtnPath = "checkbox";

    /// <summary>
    /// Tip sprite that fades in from alpha 0 to 1 after the panel loads.
    /// </summary>
    private UISprite spriteTip;
    private UILabel labelTip;
    private GameObject btnObj;
    /// <summary>
    /// The live button found in the real UI; it stays null when the path does not resolve.
    /// </summary>
    private Transform oldTarget;
    /// <summary>
    /// The overlay's own copy, moved on top of oldTarget.
    /// </summary>
    private Transform newTarget;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_miracle_5;
    }

    protected override void OnLoad()
    {
        base.OnLoad();



        // FindChild returns null when a child is missing, so a prefab without checkbox/tip or its
        // Label throws NullReferenceException here.
        spriteTip = transform.FindChild("checkbox/tip").GetComponent<UISprite>();
        labelTip = spriteTip.transform.FindChild("Label").GetComponent<UILabel>();

        // Passes the label's authored text and the label itself to LanguageManager, and the
        // returned string replaces the text.
        labelTip.text = Singleton<LanguageManager>.Instance.GetValue(labelTip.text, labelTip);



        //tip显示为0
        spriteTip.alpha = 0;
        // The alpha is set to 0 first so the tip stays hidden until the tween in showTips starts
        // raising it.
        StartCoroutine(showTips());


        btnObj = transform.FindChild("mask").gameObject;
        UIEventListener.Get(btnObj).onClick = OnClick;
    }

    /// <summary>
    /// Waits one frame, then has iTween drive a value from 0 to 1 over 1 second and call fadeTip by
    /// name on this object on each update. The final one-second wait only keeps the coroutine alive
    /// for the length of the tween; nothing runs after it.
    /// </summary>
    IEnumerator showTips()
    {
        yield return null;

        Hashtable ht = new Hashtable();
        ht.Add("from", 0);
        ht.Add("to", 1);
        ht.Add("onupdate", "fadeTip");
        ht.Add("onupdatetarget", this.gameObject);
        ht.Add("time", 1);

        iTween.ValueTo(gameObject, ht);

        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Receives the tweened value; 0.5 halfway through means a half-transparent tip. Renaming this
    /// method breaks the "onupdate" string silently.
    /// </summary>
    private void fadeTip(float val)
    {
        spriteTip.alpha = val;

    }



    /// <summary>
    /// Copies world position only, so the overlay sits over the live button whatever the two
    /// parents are. If either transform is missing, nothing moves and oldTarget may stay null.
    /// </summary>
    protected override void OnSetTargetPos()
    {
        oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        newTarget = transform.FindChild(newBtnPath);

        if (oldTarget != null && newTarget != null)
        {
            newTarget.position = oldTarget.position;


            return;
        }

    }



    /// <summary>
    /// Calls UIMiracle.ChangeToggleValue directly without using oldTarget, and neither closes this
    /// panel nor clears the guide state here.
    /// </summary>
    void OnClick(GameObject go)
    {
        //直接调用原代码
        UIManager.Instance.GetUI<UIMiracle>(EnumUIType.ui_miracle_panel).ChangeToggleValue();

    }

}







/// <summary>
/// Miracle guide step over the miracle panel's close button; a successful click here ends the
/// guide.
/// </summary>
public class GuideMiracle_6 : BaseUI
{
    //预测新旧button的路径
    private const string oldBtnPath = "ui_main(Clone)/ui_miracle_panel(Clone)/close_btn";
    private const string newBtnPath = "close_btn";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_miracle_6;
    }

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


            return;
        }

    }



    void OnClick(GameObject go)
    {
        // Retries the lookup when OnSetTargetPos found nothing before, because the live button may
        // exist only after the real panel has been built.
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        if (oldTarget != null)
        {
            //直接调用原代码
            UIManager.Instance.GetUI<UIMiracle>(EnumUIType.ui_miracle_panel).OnClickCloseBtn(oldTarget.gameObject);
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_miracle_6);


            Game.Instance.IsGuideState = false;
        }



    }

}



/// <summary>
/// 转生引导
/// </summary>
public class GuideReincarn : BaseUI
{
    //预测新旧button的路径
    private const string oldBtnPath = "ui_main(Clone)/Panel_Bottom/btnGroup/heroBtn";
    /// <summary>
    /// Same main-menu hero button path as in GuideSkill; the two guides differ only in the steps
    /// that follow.
    /// </summary>
    private const string newBtnPath = "heroBtn";


    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_reincarn;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        // Called at the start of OnLoad, before the mask is hooked, as GuideSignup and GuideSkill
        // also do.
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


            return;
        }

    }



    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        // Passes the live button to UIMain.OnClick, so UIMain handles it as if that button had
        // been pressed. This panel neither closes itself nor opens a next step here.
        if (oldTarget != null)
        {
            //模拟触发按钮
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(oldTarget.gameObject);
        }
    }

}



/// <summary>
/// Reincarnation step over the hero skill panel; it fades in two tips one after the other and then
/// hands over to GuideReincarn_2.
/// </summary>
public class GuideReincarn_1 : BaseUI
{
    #region Override

    private const string oldBtnPath = "ui_main(Clone)/ui_hero_skill(Clone)/Close_UI";
    private const string newBtnPath = "Close_UI";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;
    private UISprite sureBtnTip;
    private UISprite closeBtnTip;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_reincarn_1;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        // GetUI's result is dereferenced, so ui_hero_skill must already be open when this panel
        // loads.
        UIManager.Instance.GetUI<UIHeroSkill>(EnumUIType.ui_hero_skill).SetUIPosByReincarnGuide();





        sureBtnTip = transform.FindChild("surebtn").GetComponent<UISprite>();
        sureBtnTip.alpha = 0;

        // The tip is looked up by newBtnPath, so the same Close_UI object is both the faded tip
        // and the overlay that OnSetTargetPos moves.
        closeBtnTip = transform.FindChild(newBtnPath).GetComponent<UISprite>();
        closeBtnTip.alpha = 0;




        btnObj = transform.FindChild("mask").gameObject;
        UIEventListener.Get(btnObj).onClick = OnClick;




        StartCoroutine(showTips());
    }

    /// <summary>
    /// Two tweens run one after the other, each 1 second long. At about t=0 the surebtn tip fades
    /// in; after the one-second wait, at about t=1, the close tip fades in, so both are fully shown
    /// at about t=2.
    /// </summary>
    IEnumerator showTips()
    {
        yield return null;

        // iTween calls these by name through "onupdate", so they must match fadeTip_1 and
        // fadeTip_2 exactly.
        string[] methodArr = new string[] { "fadeTip_1", "fadeTip_2" };

        for (int i = 0; i < methodArr.Length; i++)
        {
            Hashtable ht = new Hashtable();
            ht.Add("from", 0);
            ht.Add("to", 1);
            ht.Add("onupdate", methodArr[i]);
            ht.Add("onupdatetarget", this.gameObject);
            ht.Add("time", 1);

            iTween.ValueTo(gameObject, ht);

            yield return new WaitForSeconds(1);
        }
    }

    private void fadeTip_1(float val)
    {
        sureBtnTip.alpha = val;
    }

    private void fadeTip_2(float val)
    {
        closeBtnTip.alpha = val;
    }

    protected override void OnSetTargetPos()
    {
        oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        newTarget = transform.FindChild(newBtnPath);

        // Logs the found button's name; it does not affect the placement below.
        if (oldTarget != null)
            Debug.Log(oldTarget.name);


        if (oldTarget != null && newTarget != null)
        {
            newTarget.position = oldTarget.position;


            return;
        }

    }



    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        if (oldTarget != null)
        {
            //直接调用原代码
            UIManager.Instance.GetUI<UIHeroSkill>(EnumUIType.ui_hero_skill).OnClickClose(oldTarget.gameObject);
            // Closes this panel before opening step 2, passing the GuideReincarn_2 type used to
            // create it.
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_reincarn_1);


            //打开第2步
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_reincarn_2, typeof(GuideReincarn_2));
        }
    }

    #endregion
}

/// <summary>
/// Final reincarnation step, over the ranking-game button on the main UI.
/// </summary>
public class GuideReincarn_2 : BaseUI
{
    #region Override

    private const string oldBtnPath = "ui_main(Clone)/Grid1/RankGameBtn";
    private const string newBtnPath = "RankGameBtn";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_reincarn_2;
    }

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

        if (oldTarget != null)
            Debug.Log(oldTarget.name);


        if (oldTarget != null && newTarget != null)
        {
            newTarget.position = oldTarget.position;


            return;
        }

    }



    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        if (oldTarget != null)
        {
            //直接调用原代码
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(oldTarget.gameObject);

            //引导结束
            Game.Instance.IsGuideState = false;
            // Clears the user's reincarnation flag along with the global guide state, before this
            // panel closes.
            Singleton<UserData>.Instance.NeedReincarnGuide = false;
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_reincarn_2);
        }

       

       

    }

    #endregion
}





/// <summary>
/// 七日签到引导
/// </summary>
public class GuideSignup : BaseUI
{
    //预测新旧button的路径
    private const string oldBtnPath = "ui_main(Clone)/Grid1/signup_btn";
    /// <summary>
    /// Relative path to the overlay's copy of the main UI's sign-up button.
    /// </summary>
    private const string newBtnPath = "signup_btn";


    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_signup;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        // Runs before the mask is hooked, as in the other entry steps.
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


            return;
        }

    }



    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        // Opens the sign-up panel through UIMain's handler; what comes next is not set here.
        if (oldTarget != null)
        {
            //直接调用原代码
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(oldTarget.gameObject);
        }



    }

}



/// <summary>
/// Sign-up step over the claim button of the sign-up panel.
/// </summary>
public class GuideSignup_1 : BaseUI
{
    //预测新旧button的路径
    private const string oldBtnPath = "ui_main(Clone)/ui_signup_panel(Clone)/getbtn";
    private const string newBtnPath = "getbtn";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_signup_1;
    }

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


            return;
        }

    }



    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        // Calls UISignUp.GetSignUpReward with the live claim button, and leaves this guide panel
        // open.
        if (oldTarget != null)
        {
            //直接调用原代码
            UIManager.Instance.GetUI<UISignUp>(EnumUIType.ui_signup_panel).GetSignUpReward(oldTarget.gameObject);
        }



    }

}



/// <summary>
/// Last sign-up step, over the confirm button of the award panel.
/// </summary>
public class GuideSignup_2 : BaseUI
{
    //预测新旧button的路径
    private const string oldBtnPath = "ui_main(Clone)/ui_signupaward_panel(Clone)/surebtn";
    private const string newBtnPath = "surebtn";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_signup_2;
    }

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


            return;
        }

    }



    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        if (oldTarget != null)
        {
            // Here the guide state is cleared before the real handler runs, the reverse of the
            // order in GuideMiracle_6. This panel is not closed here.
            Game.Instance.IsGuideState = false;
            //直接调用原代码
            UIManager.Instance.GetUI<UISignUpReward>(EnumUIType.ui_signupaward_panel).GetReward(oldTarget.gameObject);
        }



    }

}


/// <summary>
/// 技能引导
/// </summary>
public class GuideSkill : BaseUI
{
    //预测新旧button的路径
    private const string oldBtnPath = "ui_main(Clone)/Panel_Bottom/btnGroup/heroBtn";
    /// <summary>
    /// Same hero button as GuideReincarn, reached after the same mutex close in OnLoad.
    /// </summary>
    private const string newBtnPath = "heroBtn";


    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_skill;
    }

    protected override void OnLoad()
    {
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


            return;
        }

    }



    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        if (oldTarget != null)
        {
            //直接调用原代码
            UIManager.Instance.GetUI<UIMain>(EnumUIType.ui_main).OnClick(oldTarget.gameObject);

        }

        

    }

}



public class GuideSkill_1 : BaseUI
{
    #region Override

    /// <summary>
    /// Goes through an instantiated skill item in the hero skill panel's grid; the final segment is
    /// used as given.
    /// </summary>
    private const string oldBtnPath = "ui_main(Clone)/ui_hero_skill(Clone)/Panel/UIGrid/skill_item_initiative_ui(Clone)/2001";
    private const string newBtnPath = "2001";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_skill_1;
    }

    protected override void OnLoad()
    {
        base.OnLoad();


        btnObj = transform.FindChild("mask").gameObject;
        UIEventListener.Get(btnObj).onClick = OnClick;
    }

    /// <summary>
    /// Only the position is copied; this step never calls into the skill item itself.
    /// </summary>
    protected override void OnSetTargetPos()
    {
        oldTarget = Game.Instance.NguiCamera.gameObject.transform.FindChild(oldBtnPath);
        newTarget = transform.FindChild(newBtnPath);

        if (oldTarget != null && newTarget != null)
        {
            newTarget.position = oldTarget.position;
            return;
        }

    }


    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        // A click only moves the guide on: it closes step 1 and opens step 2, without forwarding
        // anything to the live skill item.
        if (oldTarget != null)
        {
            UIManager.Instance.CloseUI(EnumUIType.panel_guide_skill_1);
            UIManager.Instance.OpenUI(EnumUIType.panel_guide_skill_2, typeof(GuideSkill_2));
        }

    }

    #endregion
}



/// <summary>
/// Final skill step, over the hero skill panel's close button.
/// </summary>
public class GuideSkill_2 : BaseUI
{
    #region Override

    private const string oldBtnPath = "ui_main(Clone)/ui_hero_skill(Clone)/Close_UI";
    private const string newBtnPath = "Close_UI";

    private GameObject btnObj;
    private Transform oldTarget;
    private Transform newTarget;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.panel_guide_skill_2;
    }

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
            return;
        }

    }


    void OnClick(GameObject go)
    {
        if (oldTarget == null)
        {
            OnSetTargetPos();
        }

        if (oldTarget != null)
        {
            // Clears the guide state, then closes the hero skill panel through its own handler
            // with the live button. This guide panel is not closed by name here.
            Game.Instance.IsGuideState = false;
            UIManager.Instance.GetUI<UIHeroSkill>(EnumUIType.ui_hero_skill).OnClickClose(oldTarget.gameObject);
        }

    }

    #endregion
}










/// <summary>
/// Module object that registers itself with the module manager and opens the main-UI guide when
/// asked; its update hooks are empty.
/// </summary>
public class GuideModule : BaseObject, IUpdate
{
    public GuideModule()
    {
        // Set in the constructor so the base class can register the module when it is created.
        AutoRegisterToModuleManager = true;
    }



    public EnumUpdateOrder Order
    {
        get
        {
            // Returns First, the update order this module reports.
            return EnumUpdateOrder.First;
        }
    }

    protected override void OnLoad()
    {

    }

    public void ShowMainUIGuide()
    {
        // Returns early unless the user's main-UI guide flag is set; otherwise it logs a trace and
        // opens the first main-UI guide panel.
        if (!Singleton<UserData>.Instance.NeedMainUIGuide) return;
        Debug.Log("2");
        UIManager.Instance.OpenUI(EnumUIType.panel_guide_main_ui_1, typeof(GuideMainUI_1));
    }


    /// <summary>
    /// The per-frame, fixed and late update hooks take part in IUpdate but do no work.
    /// </summary>
    public void OnUpdate(float ElapsedSeconds)
    {
    }




    public void OnFixedUpdate(float ElapsedSeconds)
    {
    }

    public void OnLateUpdate(float ElapsedSeconds)
    {
    }
}
