/*
 * Fills one chat row from a ChatData and resizes it: Awake caches the labels and bubble sprite,
 * SetChatData writes the nickname (prefixed by a bracketed title when one exists for MaxRound) and
 * the message, then recaculateHeight fits the layout around them.
 */
using UnityEngine;

public class ChatItemInfo : MonoBehaviour
{
	private UILabel nameLabel;
	private UILabel chatLabel;
	private UISprite chatBg;

	private ChatData chatData;

	void Awake()
	{
		nameLabel = transform.FindChild ("nameLable").GetComponent<UILabel> ();
		chatLabel = transform.Find ("nameLable/chatLable").GetComponent<UILabel> ();
		chatBg = transform.Find ("nameLable/chatBg").GetComponent<UISprite> ();
	}

	public void SetChatData(ChatData chatDT)
	{
		chatData = chatDT;
		//获取称号字符串
		string titleStr = ModuleManager.Instance.GetModule<TitleModule>().GetPlayerTitleName(chatData.MaxRound);
		if(titleStr != string.Empty)
		{
			nameLabel.text = "(" + titleStr + ")" + chatData.Nick_Name + ":";
		}
		else
		{
			nameLabel.text = chatData.Nick_Name + ":";
		}

		chatLabel.text = chatData.Content;

		recaculateHeight ();
	}

	void recaculateHeight()
	{
		// Integer halves centre the message below the name; e.g. name height 30 and message height
		// 40 give y = -35, bubble height 60, row height 90 and collider height 130.
		chatLabel.transform.localPosition = new Vector3 (chatLabel.transform.localPosition.x, -(nameLabel.height/2 + chatLabel.height/2), 0);

		chatBg.height = chatLabel.height;
		chatBg.height += 20;
		chatBg.width += 20;

		chatBg.transform.localPosition = new Vector3 (chatBg.transform.localPosition.x, chatLabel.transform.localPosition.y, 0);

		transform.GetComponent<UIWidget>().height = nameLabel.height + chatBg.height;

		Vector3 colliderSize = transform.GetComponent<BoxCollider> ().size;
		colliderSize.y = nameLabel.height + chatBg.height;
		colliderSize.y += 40;
		transform.GetComponent<BoxCollider> ().size = colliderSize;
	}
}
