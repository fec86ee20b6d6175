/*
 * Runs the castle menu screen. Refersh decides from the player's cleared-round count whether the
 * guard features are unlocked; when they are, it hides the locked overlay and asks GuardModule to
 * initialise guard data if no guards are owned yet. Button handlers open or reuse the fortune
 * altar, guard transcript and guard info panels, and the close button only hides this panel.
 */
using UnityEngine;

public class UICastle : BaseUI {

	private GameObject closebtn;
	private GameObject guardbtn;
	private GameObject fortunealtar;
	private GameObject guardinfobtn;
	private GameObject weikaiqi;
	public UICastle()
	{
	}
	
	public override EnumUIType GetUIType() {
		return EnumUIType.ui_castle_panel;
	}
	
	protected override void OnLoad() {
		base.OnLoad();
		closebtn = transform.FindChild("closebtn").gameObject;
		guardbtn = transform.FindChild("bg/guard").gameObject;
		fortunealtar = transform.FindChild("bg/fortunealtar").gameObject;
		guardinfobtn = transform.FindChild("bg/guardinfo").gameObject;
		weikaiqi = transform.FindChild("bg/weikaiqi").gameObject;
		AddBtnListener();
		Refersh();//护卫列表，运财按钮是否开放
	}
	
	public void Refersh()
	{
		// Unlock threshold: 150 rounds normally, 10 in debug builds. PassRoundId+1 is compared, so
		// with PassRoundId 149 the features unlock at 150.
		int unlockRound=150;
		if(ChannelSDK.Instance.isDebug)
			unlockRound=10;
		if(NetMessageStation.Instance.StatisticsDataTable.PassRoundId+1>=unlockRound)
		{
			weikaiqi.SetActive(false);
			if(NetMessageStation.Instance.GuardDataTable.OwnedGuardIds.Count<=0)
			{
				ModuleManager.Instance.GetModule<GuardModule>().InItGuardData();
				Debug.Log(NetMessageStation.Instance.GuardDataTable.OwnedGuardIds.Count);
			}
		}
		else
		{
			weikaiqi.SetActive(true);
		}
	}
	
	//增加按扭监听
	private void AddBtnListener()
	{
		UIEventListener.Get(closebtn).onClick = OnClosePanel;
		UIEventListener.Get(guardbtn).onClick = OnGuard;
		UIEventListener.Get(fortunealtar).onClick = OnForune;
		UIEventListener.Get(guardinfobtn).onClick = OnGuardInfo;
	}
	
	//打开运财界面
	public void OnForune(GameObject go)
	{
		GameObject uiobj = UIManager.Instance.GetUIObject(EnumUIType.ui_fortune_altar_panel);
		if(uiobj == null)
		{
			UIManager.Instance.OpenUI(EnumUIType.ui_fortune_altar_panel, typeof(UIFortuneAlatr));
			// Parented under this castle panel, so it is hidden along with it.
			UIManager.Instance.GetUIObject(EnumUIType.ui_fortune_altar_panel).gameObject.transform.parent = this.gameObject.transform;
		}
		else
		{
			uiobj.SetActive(true);
		}
		// When the first castle guide step is showing, it is replaced by the second step.
		GameObject goBase= UIManager.Instance.GetUIObject(EnumUIType.panel_guide_castle_1);

		if(goBase)
		{
			UIManager.Instance.CloseUI(EnumUIType.panel_guide_castle_1);
			UIManager.Instance.OpenUI(EnumUIType.panel_guide_castle_2,typeof(GuideCastle_2));
		}
	}
	
	//打开守卫界面
	public void OnGuard(GameObject go)
	{
		// The transcript panel opens only while no hooktip panel exists.
		GameObject uiobj = UIManager.Instance.GetUIObject(EnumUIType.ui_hooktip_panel);
		if(uiobj == null)
		{
			UIManager.Instance.OpenUI(EnumUIType.ui_gard_transcript_panel, typeof(UIGardTranscript));
			UIManager.Instance.GetUIObject(EnumUIType.ui_gard_transcript_panel).gameObject.transform.parent = this.gameObject.transform;
			Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.GardTranscript;
		}
		
	}
	
	//点击打开护卫信息界面
	public void OnGuardInfo(GameObject btn)
	{
		// The info panel always starts on guard id 1.
		int curId=1;
		GameObject infoPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_panel);
		if(infoPanel == null)
		{
			UIManager.Instance.OpenUI(EnumUIType.ui_guard_info_panel, typeof(UIGuardInfo));
			UIManager.Instance.GetUI<UIGuardInfo>(EnumUIType.ui_guard_info_panel).InitData(curId);
			UIManager.Instance.GetUIObject(EnumUIType.ui_guard_info_panel).transform.parent = transform.parent;
		}
		else
		{
			infoPanel.SetActive(true);
			UIManager.Instance.GetUI<UIGuardInfo>(EnumUIType.ui_guard_info_panel).InitData(curId);
		}
	}
	
	//点击关闭扭
	public void OnClosePanel(GameObject go)
	{
		// Hides rather than closes, so later GetUIObject calls for this panel still find it.
		Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
		GameObject uiobj = UIManager.Instance.GetUIObject(EnumUIType.ui_castle_panel);
		uiobj.SetActive(false);
	}
}
