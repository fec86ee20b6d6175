/*
 * Scrolls queued broadcast messages across the screen one at a time. OnMessage appends to a list.
 * Every two seconds a coroutine checks whether a message is still moving; if none is, it animates
 * the oldest from right to left. showDone reopens the gate and hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBroadcast : BaseUI
{
    List<string> broadcastMsgList = new List<string>();
    GameObject textObj;
    UILabel textLabel;
    bool showNext = true;
    float initPosY = 450.0f;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_broadcast_panel;
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        textObj = transform.FindChild("text").gameObject;
        textLabel = textObj.GetComponent<UILabel>();
        if(broadcastMsgList.Count == 0)
        {
            gameObject.SetActive(false);
        }
        // The coroutine runs on Game.Instance because one owned by this object would stop whenever
        // the panel is deactivated.
        Game.Instance.StartCoroutine(showBroadcastMsg());
    }

    public void OnMessage(string msg)
    {
        broadcastMsgList.Add(msg);
    }

    IEnumerator showBroadcastMsg()
    {
        while(true)
        {
            yield return new WaitForSeconds(2f);
            if(broadcastMsgList.Count > 0 && showNext)
            {
                showNext = false;
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                }
                string msg = broadcastMsgList[0];
                broadcastMsgList.RemoveAt(0);
                show(msg);
            }
        }
    }

    void show(string msg)
    {
        msg = msg.Replace("\n", " ");
        textLabel.text = msg;
        // Start x is half the label width plus half the screen width, floored at 1080. A 720-wide
        // screen and a 400-wide label give 200 + 540 = 740, ending at -740.
        float xInitPos = textLabel.width / 2 + (Screen.width >= 1080 ? Screen.width/2 : 1080/2);
        Vector3 initPos = new Vector3(xInitPos, initPosY, 0);
        textObj.transform.localPosition = initPos;
        // Local points become world points by setting localPosition and reading position, because
        // MoveTo is given a world position.
        initPos = textObj.transform.position;

        float xEndPos =  -1 * xInitPos;
        Vector3 endPos = new Vector3(xEndPos, initPosY, 0);
        textObj.transform.localPosition = endPos;
        endPos = textObj.transform.position;

        textObj.transform.position = initPos;

        Hashtable ht = new Hashtable();
        ht.Add("position", endPos);
        ht.Add("speed", 0.2f);
        ht.Add("easetype", iTween.EaseType.linear);
        ht.Add("oncomplete", "showDone");
        ht.Add("oncompletetarget", gameObject);
        iTween.MoveTo(textObj, ht);
    }

    void showDone()
    {
        showNext = true;
        gameObject.SetActive(false);
    }
}
