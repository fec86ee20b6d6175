using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// Keeps the recent chat lines and the latest broadcast. UIChat reads both lists directly through
/// the properties below.
/// </summary>
public class ChatModule : BaseObject{

	public GameObject ChatItem;

	private List<ChatData> chatDataList = new List<ChatData> ();

	private List<HornData> hornDataList = new List<HornData> ();
	/// <summary>
	/// 喇叭的数据
	/// </summary>
	/// <value>The horn data list.</value>
	public List<HornData> HornDataList
	{
		get { return hornDataList;}
	}


	public List<ChatData> ChatDataList
	{
		get{return chatDataList;}
	}


	public ChatModule()
	{
		AutoRegisterToModuleManager = true;
	}

	protected override void OnLoad ()
	{
		base.OnLoad ();

		MessageController.Instance.AddNotification("on_chat",this.OnChatMsg);
		// Both notification names go to the same parser, so messages under either are stored the
		// same way.
		MessageController.Instance.AddNotification("chat",this.OnChatMsg);
		MessageController.Instance.AddNotification("on_reset_free_chat_times",this.OnResetChatTimes);
		MessageController.Instance.AddNotification("chat_broadcast",this.OnHorn);

		// UIChat instantiates every chat row from this prefab, so it has to be loaded before the
		// panel builds its list.
		ChatItem = Resources.Load("ui_prefab/ui_chat_item") as GameObject;
	}

	/// <summary>
	/// A null entry is ignored. Once the list holds more than chatItemNumMax, the oldest entry is
	/// dropped. With a maximum of 50, the 51st add removes index 0.
	/// </summary>
	void AddChatInfo(ChatData chatdata)
	{
		if(chatdata != null)
		{
			chatDataList.Add(chatdata);
			if(chatDataList.Count > GlobalManager.chatItemNumMax)
			{
				chatDataList.RemoveAt(0);
			}
		}
	}

	//on_chat	聊天
	public void OnChatMsg(Notification notify)
	{
		JsonData msg = null;
		if(notify.Content != null)
		{
			msg = notify.Content as JsonData;
		}

		if(msg == null)
			return;

		Debug.Log("msg is------------------------------------- " + msg.ToJson());


		// A missing key leaves that field at its default. If "max_round" is present but not
		// integer text, int.Parse throws.
		ChatData chatdata = new ChatData();
		if(msg.Keys.Contains("uid"))
		{
			chatdata.PlayerName = msg["uid"].ToString();
		}

		if(msg.Keys.Contains("nick_name"))
		{
			chatdata.Nick_Name = msg["nick_name"].ToString();
		}

		if(msg.Keys.Contains("msg"))
		{
			chatdata.Content = msg["msg"].ToString();
		}

		if(msg.Keys.Contains("max_round"))
		{
			chatdata.MaxRound = int.Parse(msg["max_round"].ToString());
		}

		AddChatInfo (chatdata);

		// The list is rebuilt only while the chat panel is open.
		UIChat chat = UIManager.Instance.GetUI<UIChat> (EnumUIType.ui_chat_panel);
		if (chat) 
		{
			chat.RefreshChatContent ();
		}
	}

	//on_reset_free_chat_times	每天更新免费聊天次数 次数
	private void OnResetChatTimes(Notification notify)
	{
		if(notify.Content != null)
		{
			// Unboxing to int throws if the content is anything other than a boxed int.
			NetMessageStation.Instance.RoleDataTable.FreeChatTimes = (int)notify.Content;
		}

		UIChat uiChat = UIManager.Instance.GetUI<UIChat>(EnumUIType.ui_chat_panel);
		if (uiChat) 
		{
			uiChat.InitChatData ();
		}
	}


	//chat_broadcast

	private void OnHorn(Notification notify)
	{
		JsonData msg = null;
		if(notify.Content != null)
		{
			msg = notify.Content as JsonData;
		}

		if(msg == null)
			return;

		Debug.Log("msg is------------------------------------- " + msg.ToJson());

		// Cleared first, so the list only ever holds the latest broadcast, and index 0 is that
		// entry.
		hornDataList.Clear ();

		HornData hornData = new HornData ();
		if(msg.Keys.Contains("uid"))
		{
			hornData.Uid = msg["uid"].ToString();
		}

		if(msg.Keys.Contains("nick_name"))
		{
			hornData.Nick_name = msg["nick_name"].ToString();
		}

		if(msg.Keys.Contains("msg"))
		{
			hornData.Msg = msg["msg"].ToString();
		}


		hornDataList.Add (hornData);

		//播放喇叭的数据
		ModuleManager.Instance.GetModule<BroadcastModule>().OnLocalMsg( hornDataList[0].Nick_name+ ":" + hornDataList[0].Msg);

		UIChat uiChat = UIManager.Instance.GetUI<UIChat>(EnumUIType.ui_chat_panel);
		if (null != uiChat) 
		{
			// 30 is the diamond cost that UIChat deducts for a broadcast.
			uiChat.CheckBroakcast (30);
		}
	}

}
