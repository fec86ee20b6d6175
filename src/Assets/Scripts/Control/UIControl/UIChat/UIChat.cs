/*
 * Runs the chat panel: OnLoad caches its widgets, wires the close, free-send, diamond-send and
 * horn buttons, builds the message list from ChatModule.ChatDataList and greys the paid buttons
 * the hero cannot afford. Each send path filters the input with '*', packs uid, nick_name and msg
 * into JSON, wraps it in a ROLE request and posts it as a tcp Notification. The diamond path then
 * deducts 1 diamond and the horn path 30, and each cost is reported to TalkingDataSDK.
 * RefreshChatContent rebuilds the list, and RefershData pushes the first horn entry to the
 * BroadcastModule.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Text;
using System;
using System.Collections.Generic;


public class UIChat : BaseUI {

	private UISprite close_btn;
	private UISprite send_btn;
	private UIInput chatInput;
	private UIGrid chatGrid;

	private UILabel restlable;

	private UISprite usediamond_btn;


	private UISprite horn_btn;
	private UISprite horn_mash;

	private UISprite diamondhui_btn;

	private ChatModule chatmodule;

	public override EnumUIType GetUIType ()
	{
		return EnumUIType.ui_chat_panel;
	}

	protected override void OnLoad ()
	{
		base.OnLoad ();
		chatmodule = ModuleManager.Instance.GetModule<ChatModule> ();

		close_btn = transform.Find ("bg/close_btn").GetComponent<UISprite> ();
		send_btn = transform.Find ("bg/send_btn").GetComponent<UISprite> ();
		chatInput = transform.Find ("bg/input_field").GetComponent<UIInput> ();
		chatGrid = transform.Find ("bg/Scroll View/Grid").GetComponent<UIGrid> ();
		restlable = transform.Find ("bg/restLable").GetComponent<UILabel> ();

		usediamond_btn = transform.Find ("bg/send_usediamond").GetComponent<UISprite> ();

		horn_btn = transform.Find ("bg/horn").GetComponent<UISprite> ();

		horn_mash = transform.Find ("bg/horn/send_hui").GetComponent<UISprite> ();


		diamondhui_btn = transform.Find ("bg/send_usediamond/send_hui").GetComponent<UISprite> ();


		// The widget lookups must come first, since the listeners and the list build below
		// dereference them; 30 is the horn price that OnClickHornSendBtn deducts.
		AddBtnListener ();
		InitChatData ();
		Init ();
		CheckBroakcast (30);
		CheckDiamond ();
	}

	private void AddBtnListener()
	{
		UIEventListener.Get (close_btn.gameObject).onClick = OnClickCloseBtn;
		UIEventListener.Get (send_btn.gameObject).onClick = OnClickSendChatSubmit;
		UIEventListener.Get (usediamond_btn.gameObject).onClick = OnClickDiamondSendBtn;
		UIEventListener.Get (horn_btn.gameObject).onClick = OnClickHornSendBtn;
	}

	//聊天面板关闭按钮
	private void OnClickCloseBtn(GameObject obj)
	{
		Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common, false);
		UIManager.Instance.CloseUI (EnumUIType.ui_chat_panel);
	}

	public void InitChatData()
	{
	}

	//创建聊天列表
	private void Init()
	{
		List<ChatData> chatList = chatmodule.ChatDataList;
		// Old rows are cleared first so a rebuild never doubles them.
		NGUITools.DestroyChildren (chatGrid.transform);


		// Each added row is placed on top and pushes every earlier row down, so walking the list
		// backwards leaves chatList[0] at the top.
		for (int i = chatList.Count - 1; i >=0; i--) 
		{
			GameObject item = NGUITools.AddChild(this.gameObject,chatmodule.ChatItem);
			item.transform.parent = chatGrid.transform;
			ChatItemInfo chatItemInfo = item.AddComponent<ChatItemInfo>();
			chatItemInfo.SetChatData(chatList[i]);

			BoxCollider itembox = item.GetComponent<BoxCollider>();
			// This loop also shifts the new row, which is already parented, but the next
			// assignment overwrites that; e.g. a first row with collider height 130 ends at y 65,
			// and a second with height 100 moves it to -35 and sits at 50.
			for(int j = 0;j < chatGrid.transform.childCount;j++)
			{
				GameObject itemtemp = chatGrid.transform.GetChild(j).gameObject;
				itemtemp.transform.localPosition = new Vector3(itemtemp.transform.localPosition.x,itemtemp.transform.localPosition.y - itembox.size.y,0);
			}
			item.transform.localPosition = new Vector3(item.transform.localPosition.x,itembox.size.y/2,0);

		}

	}
	//目前用来刷新聊天列表
	private void InitChat()
	{
		List<ChatData> chatList =chatmodule.ChatDataList;
		NGUITools.DestroyChildren (chatGrid.transform);
		List<GameObject> itemlist = new List<GameObject> ();

		// Unlike Init this walks forwards, so the last entry of ChatDataList ends on top.
		for (int i = 0; i < chatList.Count; i++) 
		{
			GameObject item = NGUITools.AddChild(this.gameObject,chatmodule.ChatItem);
			item.transform.parent = chatGrid.transform;
			ChatItemInfo chatItemInfo = item.AddComponent<ChatItemInfo>();
			chatItemInfo.SetChatData(chatList[i]);

			BoxCollider itembox = item.GetComponent<BoxCollider>();
			for(int j = 0;j < chatGrid.transform.childCount;j++)
			{
				GameObject itemtemp = chatGrid.transform.GetChild(j).gameObject;
				itemtemp.transform.localPosition = new Vector3(itemtemp.transform.localPosition.x,itemtemp.transform.localPosition.y - itembox.size.y,0);
			}
			item.transform.localPosition = new Vector3(item.transform.localPosition.x,itembox.size.y/2,0);

		}
		// Half a second after the rebuild, waittime sets the scroll bar value to 0.
		StartCoroutine (waittime (0.5f));

	}

	IEnumerator waittime(float waittime)
	{
		yield return new WaitForSeconds (waittime);
		transform.FindChild ("bg").FindChild ("scrollbar").GetComponent<UIScrollBar> ().value = 0;
	}


	//发送聊天信息
	private void OnClickSendChatSubmit(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common, false);
		// Empty input returns after the click sound but before anything is sent or cleared.
		if (string.IsNullOrEmpty (chatInput.value)) 
		{
			return;
		}

		String str = Singleton<BadWordsFilterManager>.Instance.Replace (chatInput.value, '*');
		Debug.Log ("玩家输入的信息 ：" + str);
		JsonData jsonData = makeChatData (str);

		String requestType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
		String action = NetDefine.GetRoleAction(EnumRoleAction.CHAT);
		NetMessageBuilder builder = new NetMessageBuilder(requestType, action, jsonData);
		String json = builder.ToJson();

		Notification notify = new Notification("chat", this, json, "tcp");
		notify.Send (true);

		// The input is cleared only after the message has been handed to Send.
		chatInput.value = string.Empty;
	}

	/// <summary>
	/// Writes the object as text with JsonWriter and parses it back, so callers get a JsonData
	/// holding uid, nick_name and msg.
	/// </summary>
	JsonData makeChatData (string msg)
	{
		StringBuilder jsonBuilder = new StringBuilder ();
		JsonWriter jsonWriter = new JsonWriter (jsonBuilder);

		jsonWriter.WriteObjectStart ();
		jsonWriter.WritePropertyName ("uid");
		jsonWriter.Write (ModuleManager.Instance.GetModule<HeroModule>().UID);

		jsonWriter.WritePropertyName ("nick_name");
		jsonWriter.Write (NetMessageStation.Instance.RoleDataTable.NickName);

		jsonWriter.WritePropertyName ("msg");
		jsonWriter.Write (msg);
		jsonWriter.WriteObjectEnd ();

		return JsonMapper.ToObject (jsonBuilder.ToString ());
	}

	public void RefreshChatContent()
	{
		InitChat ();
	}

	private void CheckTalkNum(int num)
	{
		// With no free messages left, the free send button hides, the diamond button shows, and
		// both price checks run again.
		if(num == 0)
		{
			send_btn.gameObject.SetActive(false);
			usediamond_btn.gameObject.SetActive(true);
			CheckDiamond();
			CheckBroakcast (30);
		}
		else
		{
			send_btn.gameObject.SetActive(true);
		}
	}

	private void CheckDiamond()
	{
		// With a balance of 0 this turns on the grey mask over the diamond button.
		if (ModuleManager.Instance.GetModule<HeroModule>().Diamond< 1)
		{
			diamondhui_btn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 广播检测
	/// </summary>
	public void CheckBroakcast(int num)
	{
		// num is the horn price; e.g. 25 diamonds against 30 shows the mask over the horn button.
		if (ModuleManager.Instance.GetModule<HeroModule>().Diamond < num)
		{
			horn_mash.gameObject.SetActive(true);
		}

	}

	private void OnClickDiamondSendBtn(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common, false);
		if (string.IsNullOrEmpty (chatInput.value)) 
		{
			return;
		}

		String str = Singleton<BadWordsFilterManager>.Instance.Replace (chatInput.value, '*');
		JsonData jsonData = makeChatData (str);

		String requestType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
		String action = NetDefine.GetRoleAction(EnumRoleAction.CHAT);
		NetMessageBuilder builder = new NetMessageBuilder(requestType, action, jsonData);
		String json = builder.ToJson();

		Notification notify = new Notification("chat", this, json, "tcp");
		notify.Send (true);

		chatInput.value = string.Empty;


		// The cost is deducted locally after the send is issued, and CheckDiamond then checks the
		// mask against the new balance.
		ModuleManager.Instance.GetModule<HeroModule> ().ReduceHeroDiamond (1);
		CheckDiamond ();

		TalkingDataSDK.OnPurchase("聊天花费",1,1);


	}

	private void OnClickHornSendBtn(GameObject obj)
	{
		AudioManager.Instance.PlayAudioEffect ("button", AudioEffectType.Common, false);
		if (string.IsNullOrEmpty (chatInput.value)) 
		{
			return;
		}

		String str = Singleton<BadWordsFilterManager>.Instance.Replace (chatInput.value, '*');
		JsonData jsonData = makeChatData (str);

		String requestType = NetDefine.GetRequestType(EnumNetRequstType.ROLE);
		// This differs from the plain send only in this action and the notification name, plus the
		// 30 diamond charge below.
		String action = NetDefine.GetRoleAction(EnumRoleAction.CHAT_BROADCAST);
		NetMessageBuilder builder = new NetMessageBuilder(requestType, action, jsonData);
		String json = builder.ToJson();

		Notification notify = new Notification("chat_broadcast", this, json, "tcp");
		notify.Send (true);

		chatInput.value = string.Empty;

		ModuleManager.Instance.GetModule<HeroModule> ().ReduceHeroDiamond (30);
		CheckBroakcast (30);

		TalkingDataSDK.OnPurchase("聊天花费",1,30);
	}

	public void RefershData()
	{
		List<HornData> tempList = chatmodule.HornDataList;
		// Only the first HornDataList entry is used, formatted as nickname, colon, message.
		ModuleManager.Instance.GetModule<BroadcastModule>().OnLocalMsg( tempList[0].Nick_name+ ":" + tempList[0].Msg);

	}
}
