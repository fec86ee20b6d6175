/*
 * Shows the offline reward panel. On load it caches the label and confirm button, attaches the
 * click handler and fills the label with the round module's offline reward in scientific notation.
 * Clicking confirm plays a sound and adds that reward to the hero's gold. It then sends the amount
 * as an analytics event, closes the panel, hides the main UI's offline award button and resets the
 * current opened panel to None.
 */
using System.Collections.Generic;
using UnityEngine;

public class OffLineAward : BaseUI {

    private UILabel awardlabel;
    GameObject surebtn;


    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_offlineaward_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        awardlabel = transform.FindChild("awardLabel").GetComponent<UILabel>();
        surebtn = transform.FindChild("surebtn").gameObject;
        UIEventListener.Get(surebtn).onClick = OnClick;
        Initiative();
    }
    void OnClick(GameObject go)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common, false);
        // The reward is read from the round module again here, so the gold added is the value it
        // holds at click time, not the value shown when the panel loaded.
        ModuleManager.Instance.GetModule<HeroModule>().AddHeroGold(ModuleManager.Instance.GetModule<RoundModule>().OfflineReward);
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("离线奖励增加金币", SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<RoundModule>().OfflineReward));
        TalkingDataSDK.OnEvent("增加金币", dic);
        UIManager.Instance.CloseUI(EnumUIType.ui_offlineaward_panel);
        GameObject mainUI = UIManager.Instance.GetUIObject(EnumUIType.ui_main);
        // The main UI object and its Grid1/offlineaward_btn path must exist, or this line throws.
        mainUI.transform.FindChild("Grid1").FindChild("offlineaward_btn").gameObject.SetActive(false);
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
    }

    private void Initiative()
    {
        awardlabel.text = Singleton<LanguageManager>.Instance.GetValue("获得离线奖励：{0}",awardlabel,new object[]{SpecialNumber.ToScientificNotation(ModuleManager.Instance.GetModule<RoundModule>().OfflineReward)});
    }

}
