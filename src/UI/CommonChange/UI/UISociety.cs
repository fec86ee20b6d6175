/*
 * Society panel that, on load, finds its child objects and shows either the create/join section or
 * the info section depending on sstate, then wires the declare and close buttons. The declare,
 * create and join buttons each open a further panel through UIManager only when one of that type
 * is not already open. Each new panel is placed under this panel's parent, so it becomes a sibling
 * rather than a child.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 工会公会
/// </summary>
enum SocietyState
{
    NO_SOCIETY,
    YES_SOCIETY
}
public class UISociety : BaseUI
{
    private GameObject joinsociety;
    private GameObject creatsociety;
    private GameObject societycreatp;
    private GameObject societyinfo;
    private GameObject societydeclare;
    private GameObject closebtn;
    private SocietyState sstate;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_society_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        societydeclare = transform.FindChild("societydeclare").gameObject;
        closebtn = transform.FindChild("closebtn").gameObject;
        societycreatp = transform.FindChild("societycreatp").gameObject;
        societyinfo = transform.FindChild("societyinfo").gameObject;
        // sstate defaults to NO_SOCIETY, the enum's first member, so by default this branch shows
        // the create/join section and wires its buttons.
        if (sstate == SocietyState.NO_SOCIETY)
        {
            societyinfo.SetActive(false);
            societycreatp.SetActive(true);
            SocietyCreat();
        }
        else
        {
            societyinfo.SetActive(true);
            societycreatp.SetActive(false);
            SocietyInfo();
        }
        RegisteredEvents();
    }
    private void RegisteredEvents()
    {
        UIEventListener.Get(societydeclare).onClick = SocietyDeclare;
        UIEventListener.Get(closebtn).onClick = ClosethisPanel;
    }
    private void ClosethisPanel(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_society_panel);
    }

    private void SocietyDeclare(GameObject go)
    {
        // A non-null result means the declare panel is already open, so a second click does
        // nothing.
        GameObject declarepanel = UIManager.Instance.GetUIObject(EnumUIType.ui_declare_panel);
        if (declarepanel == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_declare_panel, typeof(UIDeclare));
            // Re-parenting the newly opened panel to this panel's parent places it alongside this
            // panel.
            UIManager.Instance.GetUIObject(EnumUIType.ui_declare_panel).gameObject.transform.parent = transform.parent;
        }
    }

    private void SocietyCreat()
    {
        // These two children are looked up only in the NO_SOCIETY branch; the info branch never
        // touches them.
        joinsociety = societycreatp.transform.FindChild("joinsociety").gameObject;
        creatsociety = societycreatp.transform.FindChild("creatsociety").gameObject;
        UIEventListener.Get(joinsociety).onClick = JoinSociety;
        UIEventListener.Get(creatsociety).onClick = CreatSociety;
    }

    private void CreatSociety(GameObject go)
    {
        Debug.Log("创建公会");
        GameObject creatsocietypanel = UIManager.Instance.GetUIObject(EnumUIType.ui_creatsociety_panel);
        if (creatsocietypanel == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_creatsociety_panel, typeof(UICreatSociety));
            UIManager.Instance.GetUIObject(EnumUIType.ui_creatsociety_panel).gameObject.transform.parent = transform.parent;
        }
    }

    private void JoinSociety(GameObject go)
    {
        Debug.Log("加入公会");
        GameObject joinsocietypanel = UIManager.Instance.GetUIObject(EnumUIType.ui_joinsociety_panel);
        if (joinsocietypanel == null)
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_joinsociety_panel, typeof(UIJoinSociety));
            UIManager.Instance.GetUIObject(EnumUIType.ui_joinsociety_panel).gameObject.transform.parent = transform.parent;
        }
    }

    private void SocietyInfo()
    {

    }

}
