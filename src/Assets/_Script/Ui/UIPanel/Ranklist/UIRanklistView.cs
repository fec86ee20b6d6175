/*
 * Shows the general leaderboard: each time it is shown it asks RanklistModule for the ranking, and
 * the "rank" reply is parsed into rankDatas. The player's own entry goes first in that list and
 * ranked rows follow. A coroutine then builds or refills one grid row per ranked entry. Clicking a
 * row stores that player's uid on the module, sends a player_info request and shows the player
 * info panel. A language change only swaps the localized title sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

public class UIRanklistView : BaseUI
{
    #region Instance Fields
    private RanklistModule ranklistmodule;

    /// <summary>
    /// Rebuilt on every reply. Index 0 is read as the player's own entry, and rows start at index
    /// 1.
    /// </summary>
    private List<RankData> rankDatas;

    private UIGrid mygrid;

    private GameObject CloseBtn;

    private UILabel myrank;

    /// <summary>
    /// Grid rows in display order; object i shows rankDatas[i + 1].
    /// </summary>
    private List<GameObject> rankitems = new List<GameObject>();

    string titleName = string.Empty;

    private string playeruid;

    private UISprite spriteTitle;
    #endregion

    #region Public Methods
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_rank_panel;
    }
    #endregion

    #region Methods
    protected override void OnLoad()
    {
        base.OnLoad();
        MainPanel = this.gameObject.GetComponent<UIPanel>();
        isTweenScal = true;
        // Both handlers are registered once on load; the rank request itself goes out from
        // OnEnable.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), OnLanguageChanged);
        MessageController.Instance.AddNotification("rank", onRank);
        ranklistmodule = ModuleManager.Instance.GetModule<RanklistModule>();
        mygrid = this.transform.FindChild("Scroll View").transform.FindChild("Grid").GetComponent<UIGrid>();
        myrank = this.transform.FindChild("myranklabel").GetComponent<UILabel>();
        CloseBtn = this.transform.FindChild("closeBtn").gameObject;
        spriteTitle = this.transform.FindChild("Texture/toubu/sprite_title").GetComponent<UISprite>();
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_rank_title");
        UIEventListener.Get(CloseBtn).onClick = OnClickClosePanel;
    }

    /// <summary>
    /// Each time the panel shows, the rank list is asked anew.
    /// </summary>
    void OnEnable()
    {
        ModuleManager.Instance.GetModule<RanklistModule>().GetRank();
    }

    private void OnLanguageChanged(Notification notify)
    {
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_rank_title");
    }

    private void onRank(Notification notify)
    {
        JsonData jd = null;
        if (notify == null)
        {
            return;
        }
        // A new list replaces the old one, so the coroutine started below reads only this reply.
        rankDatas = new List<RankData>();
        jd = notify.Content as JsonData;

        //my_rank
        if (jd.Keys.Contains("my_rank"))
        {
            JsonData my_rank = jd["my_rank"];
            RankData RD = new RankData();
            if (my_rank.Keys.Contains("uid"))
            {
                RD.Myuid = my_rank["uid"].ToString();
            }
            if (my_rank.Keys.Contains("nick_name"))
            {
                RD.Mynickname = my_rank["nick_name"].ToString();
            }
            if (my_rank.Keys.Contains("rank"))
            {
                RD.Myrank = int.Parse(my_rank["rank"].ToString());
            }
            if (my_rank.Keys.Contains("max_round"))
            {
                RD.Mymax_round = int.Parse(my_rank["max_round"].ToString());
            }
            // my_rank is added first so it lands at index 0, which Initdata relies on. Without
            // that key, the first kept row takes index 0 instead.
            rankDatas.Add(RD);
        }

        //rank_list
        if (jd.Keys.Contains("rank_list"))
        {
            JsonData rank_lists = jd["rank_list"];
            {
                for (int i = 0; i < rank_lists.Count; i++)
                {
                    JsonData rank_list = rank_lists[i];
                    RankData RD = new RankData();
                    if (rank_list.Keys.Contains("uid"))
                    {
                        RD.Uid = rank_list["uid"].ToString();
                    }
                    if (rank_list.Keys.Contains("nick_name"))
                    {
                        if (rank_list["nick_name"] != null)
                        {
                            RD.Nickname = (rank_list["nick_name"].ToString());
                        }
                        else
                        {
                            // A null nick_name becomes an empty string.
                            RD.Nickname = (string.Empty);
                        }
                    }
                    if (rank_list.Keys.Contains("rank"))
                    {
                        RD.Rank = int.Parse(rank_list["rank"].ToString());
                    }
                    if (rank_list.Keys.Contains("max_round"))
                    {
                        RD.Max_round = int.Parse(rank_list["max_round"].ToString());
                    }

                    // Rows whose rank is 0 or below are dropped, and so are rows with no rank key,
                    // since Rank then stays 0.
                    if (RD.Rank > 0)
                    {
                        rankDatas.Add(RD);
                    }
                }
            }
        }
        StartCoroutine(Initdata());
    }

    private void OnClickClosePanel(GameObject closebtn)
    {
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
        UIManager.Instance.GetUIObject(EnumUIType.ui_rank_panel).SetActive(false);
		AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common,false);
    }

    /// <summary>
    /// my_rank
    /// </summary>
    private IEnumerator Initdata()
    {
        myrank.text = Singleton<LanguageManager>.Instance.GetValue("我的排行：{0}", myrank, rankDatas[0].Myrank);
        // The grid is rebuilt when its child count differs from the number of ranked entries: 21
        // entries in rankDatas need 20 rows. Otherwise the existing row objects are refilled in
        // place.
        if (mygrid.transform.childCount != rankDatas.Count - 1)
        {
            NGUITools.DestroyChildren(mygrid.transform);
            rankitems.Clear();
            for (int i = 1; i < rankDatas.Count; i++)
            {
                GameObject ranklist = UnityEngine.Object.Instantiate(ranklistmodule.Ranklistitem);
                ranklist.transform.parent = mygrid.transform;
                ranklist.transform.localScale = new Vector3(1, 1, 1);
                ranklist.transform.localPosition = new Vector3(0, (i - 1) * -145, 0);
                Show(ranklist, i);
                rankitems.Add(ranklist);
                // Yielding after each row spreads the creation over frames, one row per frame.
                yield return null;
            }
        }
        else
        {
            for (int i = 0; i < rankitems.Count; i++)
            {
                // i + 1 skips the player's own entry at index 0.
                Show(rankitems[i], i + 1);
            }
        }
    }

    void OnClick(GameObject go)
    {
        // The row's name holds the uid set in Show. It has to be stored on the module before
        // SendMessage builds the request from it.
        ranklistmodule.Uid = go.name;
        SendMessage();
        GameObject playerInfoPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_playerinfo_panel);
        // The player info panel is created and placed beside this panel only on the first click,
        // but it is activated on every click.
        if (playerInfoPanel == null)
        {
            Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.PlayerInfo;
            UIManager.Instance.OpenUI(EnumUIType.ui_playerinfo_panel, typeof(PlayerInfo));
            playerInfoPanel = UIManager.Instance.GetUIObject(EnumUIType.ui_playerinfo_panel);
            playerInfoPanel.transform.parent = this.transform.parent;
        }
        else
        {
            if (Game.Instance.CurrentOpenedPanel == EnumOpenedPanel.PlayerInfo)
            {
                Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.PlayerInfo;
            }
            else
            {
                Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.PlayerInfo;
            }
        }
        playerInfoPanel.SetActive(true);
    }

    private void Show(GameObject ranklistitem, int index)
    {
        UILabel ranklabel = ranklistitem.transform.FindChild("titlesprite").FindChild("ranklabel").GetComponent<UILabel>();
        UILabel playnamelabel = ranklistitem.transform.FindChild("playnamelabel").GetComponent<UILabel>();
        UILabel checkpointLabel = ranklistitem.transform.FindChild("checkpointLabel").GetComponent<UILabel>();
        UILabel entitle = ranklistitem.transform.FindChild("title").GetComponent<UILabel>();
        GameObject sprite_title = ranklistitem.transform.FindChild("titlesprite").FindChild("title").gameObject;
        // Naming the row after the uid is how OnClick learns which player was picked.
        ranklistitem.name = rankDatas[index].Uid.ToString();
        UIEventListener.Get(ranklistitem).onClick = OnClick;
        sprite_title.gameObject.SetActive(false);
        playnamelabel.text = rankDatas[index].Nickname;
        checkpointLabel.text = ("最高关卡" + rankDatas[index].Max_round);
        titleName = ModuleManager.Instance.GetModule<TitleModule>().GetPlayerTitleName(rankDatas[index].Max_round);

        // The title is wrapped in parentheses only when TitleModule returns a name; otherwise the
        // label is set to null.
        if (titleName != null)
        {
            entitle.text = "(" + titleName + ")";
        }
        else
        {
            entitle.text = titleName;
        }

        ranklabel.text = (rankDatas[index].Rank.ToString());
        sprite_title.gameObject.SetActive(false);
    }

    private void SendMessage()
    {
        JsonData requestData = makePlayerRequestData();
        string requestType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
        string act = NetDefine.GetRoleAction(EnumRoleAction.PLAYER_INFO);
        NetMessageBuilder builder = new NetMessageBuilder(requestType, act, requestData);
        string json = builder.ToJson();

        Notification notify = new Notification("player_info", this, json, "tcp");
        notify.Send(true);
    }

    private JsonData makePlayerRequestData()
    {
        var buffer = new System.Text.StringBuilder();
        var writer = new LitJson.JsonWriter(buffer);
        writer.WriteObjectStart();
        writer.WritePropertyName("uid");
        // Reads the uid stored by OnClick, so this must run after OnClick has set it.
        writer.Write(ranklistmodule.Uid);
        writer.WriteObjectEnd();
        return LitJson.JsonMapper.ToObject(buffer.ToString());
    }
    #endregion
}
