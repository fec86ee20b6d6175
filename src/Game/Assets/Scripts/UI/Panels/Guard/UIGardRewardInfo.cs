/*
 * Shows the result of a guard dungeon run (a win, a loss or a sweep) for the guard whose id
 * arrives as the first load parameter, choosing the layout from
 * GlobalManager.currentTranscriptType. OnLoad marks the dungeon as the open panel and caches table
 * data and widgets, so they are ready before OnLoadData fills them. The OK button resets the
 * result type to None and closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class UIGardRewardInfo : BaseUI {
	private UISprite spriteTitle = null;

	private UILabel diffLabel = null;

	private UILabel label = null;

	private UILabel rewardLaebl = null;

	private UILabel btnLabel = null;

	private GameObject btnObj = null;

	/// <summary>
	/// Set in OnLoadData; it stays null until then, and every setUIDataBy method reads its Id.
	/// </summary>
	private GuardData guard = null;
	private GuardTranscriptData gtData = new GuardTranscriptData();
	private Dictionary<int, GuardData> gardDic = new Dictionary<int, GuardData>();

	public override EnumUIType GetUIType() {
		return EnumUIType.ui_guard_reward_panel;
	}

	protected override void OnLoad() {
		Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.GardTranscript;
		gtData = ModuleManager.Instance.GetModule<GuardModule>().GTData;
		gardDic = ModuleManager.Instance.GetModule<GuardModule>().GuardDic;
		getUIObj();
	}

	protected override void OnLoadData(params object[] uiParams) {
		base.OnLoadData(uiParams);
		// With no parameters, or a result type other than the three handled, nothing is filled and
		// the prefab text remains.
		if(uiParams.Length > 0) {
			// The id is parsed from ToString, so either an int or a numeric string is accepted.
			int id = int.Parse(uiParams[0].ToString());
			guard = ModuleManager.Instance.GetModule<GuardModule>().GetGardData(id);
			if(GlobalManager.currentTranscriptType == TranscriptType.TranscriptWin) {
				setUIDataByWin();
			}else if(GlobalManager.currentTranscriptType == TranscriptType.TranscriptLose) {
				setUIDataByLose();
			}else if(GlobalManager.currentTranscriptType == TranscriptType.Sweep) {
				setUIDataBySweep();
			}
		}
	}

	private void getUIObj() {
		spriteTitle = transform.FindChild("bg_sprite/taitou/sprite_title").GetComponent<UISprite>();

		diffLabel = transform.FindChild("bg_sprite/difftip").GetComponent<UILabel>();

		label = transform.FindChild("bg_sprite/label").GetComponent<UILabel>();

		rewardLaebl = transform.FindChild("bg_sprite/rewardLabel").GetComponent<UILabel>();

		btnLabel = transform.FindChild("bg_sprite/ok_btn/Label").GetComponent<UILabel>();

		btnObj = transform.FindChild("bg_sprite/ok_btn").gameObject;
		UIEventListener.Get(btnObj).onClick = onClickBtn;
	}

	private void setUIDataByWin() {
		spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_guard_win");
		spriteTitle.MakePixelPerfect();
		// A win reports the level one below the guard's current dungeon level for both difficulty
		// and fragments, e.g. current level 3 shows the text and reward of level 2.
		int guardTransLv = ModuleManager.Instance.GetModule<GuardModule>().GetGuardTranscriptLv(guard.Id) - 1;
		string hardDes = getHardDesStr(guardTransLv)[0];
		string hardLv = getHardDesStr(guardTransLv)[1];
		diffLabel.text = Singleton<LanguageManager>.Instance.GetValue(hardDes, diffLabel) + hardLv + Singleton<LanguageManager>.Instance.GetValue("通关", diffLabel);

		label.text = Singleton<LanguageManager>.Instance.GetValue("获得碎片:", label);

		rewardLaebl.text = Singleton<LanguageManager>.Instance.GetValue("获得{0}碎片*{1}", rewardLaebl, new object[]{getGuardName(guard.Id),ModuleManager.Instance.GetModule<GuardModule>().CaculateTranscriptFragmentCount(guardTransLv)});

		btnLabel.text = Singleton<LanguageManager>.Instance.GetValue("确定", btnLabel);
	}

	private void setUIDataByLose() {
		spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_guard_lose");
		spriteTitle.MakePixelPerfect();
		// A loss uses the current level; the reward labels are filled but hidden at the end, so
		// only the title, difficulty and button are shown.
		int guardTransLv = ModuleManager.Instance.GetModule<GuardModule>().GetGuardTranscriptLv(guard.Id);
		Debug.Log("显示失败UI");
		string hardDes = getHardDesStr(guardTransLv)[0];
		string hardLv = getHardDesStr(guardTransLv)[1];
		string des = Singleton<LanguageManager>.Instance.GetValue(hardDes, diffLabel) + hardLv;
		diffLabel.text = Singleton<LanguageManager>.Instance.GetValue("{0}失败", diffLabel , new object[]{des});

		label.text = Singleton<LanguageManager>.Instance.GetValue("获得碎片:", label);

		rewardLaebl.text = Singleton<LanguageManager>.Instance.GetValue("获得碎片*{0}", rewardLaebl, new object[]{ModuleManager.Instance.GetModule<GuardModule>().CaculateTranscriptFragmentCount(guardTransLv)});

		btnLabel.text = Singleton<LanguageManager>.Instance.GetValue("确定", btnLabel);
		label.gameObject.SetActive(false);
		rewardLaebl.gameObject.SetActive(false);
	}

	private void setUIDataBySweep() {
		spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_guard_sweep");
		spriteTitle.MakePixelPerfect();
		// A sweep builds difficulty text from the current level and then hides it; fragments are
		// counted at level minus 1, matching the sweep line on the dungeon panel's item.
		int guardTransLv = ModuleManager.Instance.GetModule<GuardModule>().GetGuardTranscriptLv(guard.Id);
		string hardDes = getHardDesStr(guardTransLv)[0];
		string hardLv = getHardDesStr(guardTransLv)[1];
		diffLabel.text = Singleton<LanguageManager>.Instance.GetValue(hardDes, diffLabel) + hardLv + Singleton<LanguageManager>.Instance.GetValue("通关", diffLabel);
		label.text = Singleton<LanguageManager>.Instance.GetValue("获得碎片:", label);
		rewardLaebl.text = Singleton<LanguageManager>.Instance.GetValue("获得{0}碎片*{1}", rewardLaebl , new object[]{getGuardName(guard.Id),ModuleManager.Instance.GetModule<GuardModule>().CaculateTranscriptFragmentCount(guardTransLv - 1)});
		btnLabel.text = Singleton<LanguageManager>.Instance.GetValue("确定",btnLabel);
		diffLabel.gameObject.SetActive(false);
	}

	private void onClickBtn(GameObject btn) {
		// The open-panel marker set in OnLoad is cleared only when no hook tip panel exists; the
		// result type is always reset.
		GameObject guardHookTip = UIManager.Instance.GetUIObject(EnumUIType.ui_hooktip_panel);
		if(guardHookTip == null) {
			Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
		}
		GlobalManager.currentTranscriptType = TranscriptType.None;
		UIManager.Instance.CloseUI(EnumUIType.ui_guard_reward_panel);
	}

	/// <summary>
	/// 获取难度文字
	/// </summary>
	/// <returns>The hard des string.</returns>
	/// <param name="hardLv">Hard lv.</param>
	private string[] getHardDesStr(int hardLv) {
		// Same lookup as on the dungeon panel: keys 1 to Count, HardDes split on '-', and two null
		// entries when no level matches.
		string[] hardStr = new string[2];
		for (int i = 1; i <= gtData.TranscriptDiffcultDic.Count; i++) {
			if (hardLv == gtData.TranscriptDiffcultDic[i].Lv) {
				hardStr = gtData.TranscriptDiffcultDic[i].HardDes.Split(new char[]{'-'});
				break;
			}
		}
		return hardStr;
	}
	/// <summary>
	/// 获取守卫名称
	/// </summary>
	private string getGuardName(int guardId) {
		// Returns an empty string for an unknown id; the stored Name is passed into the reward
		// text without localization.
		string guardName = string.Empty;
		if(gardDic.ContainsKey(guardId)) {
			guardName = gardDic[guardId].Name;
		}
		return guardName;
	}

}
