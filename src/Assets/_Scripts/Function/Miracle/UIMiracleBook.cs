/*
 * Shows a read-only catalogue of miracles. On load it finds its NGUI widgets and reads the book
 * entries from MiracleBookModule. It instantiates one prefab item per entry under the grid, fills
 * each item's icon, name and description, and marks an item as summoned when its ID is in the
 * owned list. A LanguageChanged notification refills each stored item by position, so item i in
 * maracleBookItems must match entry i in miracleBookDataList. Closing plays the scale tween in
 * reverse, waits 0.2 s, then asks UIManager to close the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIMiracleBook : BaseUI
{

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private UISprite closeBtn;

    /// <summary>
    /// 弹出的缩放动画
    /// </summary>
    private TweenScale miraclebookPanelTween;

    /// <summary>
    /// 实例化的小物体
    /// </summary>
    private GameObject miracleBookItem;

	/// <summary>
	/// 布局
	/// </summary>
	private UIGrid miracleBookGrid;

    /// <summary>
    /// 图片文字
    /// </summary>
    private UISprite spriteTitle;

    /// <summary>
    /// 存储每个item，以便刷新文字
    /// </summary>
    List<GameObject> maracleBookItems = new List<GameObject>();

	/// <summary>
	/// 神迹数据集合
	/// </summary>
	List<MiracleBookData> miracleBookDataList;

    /// <summary>
    /// 构造方法
    /// </summary>
    public UIMiracleBook()
    {
    }

    /// <summary>
    /// 得到UI的类型
    /// </summary>
    /// <returns></returns>
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_miracle_book_panel;
    }

    /// <summary>
    /// LOAD顶级入口
    /// </summary>
    protected override void OnLoad()
    {
        base.OnLoad();

        // The language handler redraws only items already in maracleBookItems, so a notification
        // that arrives before OnLoadMriacleBook runs updates just the title sprite.
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), new ControllerHandler(this.OnLanguageChanged));
        
        #region 查找UI组件
        closeBtn = base.transform.Find("bg/close_btn").GetComponent<UISprite>();
		miracleBookGrid = base.transform.Find("bg/Scroll View/Grid").GetComponent<UIGrid>();
        spriteTitle = base.transform.FindChild("bg/texture_title/title").GetComponent<UISprite>();
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_miracle");
        miraclebookPanelTween = base.transform.GetComponent<TweenScale>();
        #endregion

        //绑定按钮事件
        AddBtnListener();
        // Must run after miracleBookGrid is found, because each new item is parented to the grid's
        // transform.
        OnLoadMriacleBook();
    }

    #region UI界面上按钮事件
    private void AddBtnListener()
    {
        //关闭神迹界面按钮
        UIEventListener.Get(closeBtn.gameObject).onClick = OnClickCloseBtn;
    }

    /// <summary>
    /// 点击关闭UI按钮
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickCloseBtn(GameObject obj)
    {
        AudioManager.Instance.PlayAudioEffect("button", AudioEffectType.Common);
        this.StartCoroutine(this.CloseThisPanel());
    }

    /// <summary>
    /// 关闭当前面板
    /// </summary>
    private IEnumerator CloseThisPanel()
    {
        this.miraclebookPanelTween.PlayReverse();
        // The delay gives the reverse scale tween time to run before UIManager removes the panel.
        yield return new WaitForSeconds(0.2f);
        UIManager.Instance.CloseUI(EnumUIType.ui_miracle_book_panel);
    }
	#endregion

	#region 

	/// <summary>
	/// 加载神迹书中的物体
	/// </summary>
	public void  OnLoadMriacleBook()
	{
		
		miracleBookDataList = ModuleManager.Instance.GetModule<MiracleBookModule> ().MiracleBookDataList;
		for (int i = 0; i < miracleBookDataList.Count; i++) 
		{
			// The prefab is loaded and cloned once per entry. If the loaded asset is not a
			// GameObject, the "as" cast yields null and the next line throws.
			miracleBookItem = UnityEngine.Object.Instantiate (Resources.Load("ui_prefab/ui_miracle_book")) as GameObject;
			// Assigning parent keeps the item's world transform. The local scale is then reset to
			// one so the item matches the grid's scale instead of keeping a compensating scale.
			miracleBookItem.transform.parent = miracleBookGrid.transform;
			miracleBookItem.transform.localScale = new Vector3 (1, 1, 1);
            maracleBookItems.Add(miracleBookItem);
			RefreshData (miracleBookItem, i);
            // The ID is read back from the item's name, which RefreshData has just set to
            // MiracleBookID. With the order reversed, the name would still be the clone name and
            // int.Parse would throw.
            CheckMiracleIsSummon(miracleBookItem, int.Parse(maracleBookItems[i].name));

		}
	}

	/// <summary>
	/// 刷新神迹数据
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="index">Index.</param>
	public void RefreshData(GameObject obj,int index)
	{
		UISprite miraclebookIcon = obj.transform.FindChild ("miraclebookIcon").GetComponent<UISprite> ();
		 UILabel miraclebookName= obj.transform.FindChild ("miraclebookName").GetComponent<UILabel> ();
		 UILabel miraclebookDes = obj.transform.FindChild ("miraclebookDes").GetComponent<UILabel> ();
        // The GameObject name carries the ID as text, for example "3", so CheckMiracleIsSummon can
        // recover it with int.Parse.
        obj.name = miracleBookDataList[index].MiracleBookID.ToString();
        miraclebookIcon.spriteName = miracleBookDataList [index].MiracleBookSpriteName;
        miraclebookName.text = Singleton<LanguageManager>.Instance.GetValue(miracleBookDataList[index].MiracleBookName, miraclebookName);
		miraclebookDes.text = Singleton<LanguageManager>.Instance.GetValue(miracleBookDataList [index].MiracleBookDes, miraclebookDes);


	}

    private void OnLanguageChanged(Notification notify)
    {
        for(int i=0;i<maracleBookItems.Count;i++)
        {
            // Index i is valid for miracleBookDataList because both lists were filled in the same
            // loop, in the same order.
            RefreshData(maracleBookItems[i], i);
        }
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_miracle");
    }

    private void CheckMiracleIsSummon(GameObject miracle,int miracleID)
    {
        int[] ownMids = NetMessageStation.Instance.MiracleDataTable.GetOwnedMids();
        // The marker is only switched on here. An item whose ID is not owned keeps whatever state
        // the prefab gives summonedSp.
        if (miracle!=null&&ownMids.Length>0&&ownMids.Contains(miracleID))
        {
            miracle.transform.FindChild("summonedSp").gameObject.SetActive(true);
        }
    }

    #endregion

}
