/*
 * Builds and updates the achievements panel from AchieveModule's AchieveDataList, with one grid
 * row per entry. OnLoad caches widgets, fills the summary labels and calls InitAchieveItem, which
 * instantiates the rows and fills each one through RefreshData. RefreshData, and RefreshAchieveUI
 * after a claim, pick a statistic from NetMessageStation by position and cap it at the final stage
 * threshold. They then pass it to Ref or RefAUI, which write the progress text and bar and show
 * the claim button at 100 %. Rows are named by AchID, and the handlers parse that name back, using
 * AchID − 1 as the list index.
 */
using UnityEngine;
using System.Collections.Generic;
using BigIntegerLibrary;

public class UIAchieve : BaseUI
{
    /// <summary>
    /// Set from the module's AchieveDataList in InitAchieveItem; the row code reads entries through
    /// it, while some checks query the module's property again.
    /// </summary>
    private List<AchieveData> achieveDataList;
    /// <summary>
    /// Scratch reference reused by InitAchieveItem; after the loop it points at the last row
    /// created.
    /// </summary>
    private GameObject achieveItem;
    private UIGrid achieveGrid;
    private UISprite close_btn;

    /// <summary>
    /// Every row created in InitAchieveItem, in list order.
    /// </summary>
    List<GameObject> achieveItems = new List<GameObject>();//container of achieveItems.

    UILabel achieveNumLable;
    UILabel addatkLable;
    UISprite titleSprite;

    public UIAchieve() : base() { }

    public override EnumUIType GetUIType()
    {
        // Identifies this panel to UIManager; the close handler passes the same value to CloseUI.
        return EnumUIType.ui_achieve_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        close_btn = transform.FindChild("close_btn").GetComponent<UISprite>();
        // Each child path must exist under the panel, since a missing child makes FindChild or
        // Find return null and the chained GetComponent call throws.
        achieveGrid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
        achieveNumLable= transform.FindChild("achieveNum").GetComponent<UILabel>();
        addatkLable=transform.FindChild("addatkLable").GetComponent<UILabel>();
        titleSprite=transform.FindChild("title/Sprite").GetComponent<UISprite>();
        titleSprite.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_achieve");
        // Fills {0} and {1} with the module's finished and total counts; OnFinishBtnClick rebuilds
        // both summary labels with the same calls.
        achieveNumLable.text = Singleton<LanguageManager>.Instance.GetValue("达成数 {0} / {1} 总成就", achieveNumLable, ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllFinishComplete(), ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllComplete());
        addatkLable.text = Singleton<LanguageManager>.Instance.GetValue("总攻击力 + {0} %", addatkLable, ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllAchAddition());
  
        
        // The widgets are cached above before InitAchieveItem runs, because row setup parents rows
        // under achieveGrid.
        AddBtnListener();
        InitAchieveItem();
    }


    private void AddBtnListener()
    {
        UIEventListener.Get(close_btn.gameObject).onClick = OnAchieveCloseBtn;
    }

    /// <summary>
    /// Besides closing the panel, this resets CurrentOpenedPanel so the game state no longer
    /// records an open panel.
    /// </summary>
    private void OnAchieveCloseBtn(GameObject obj)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_achieve_panel);
        Game.Instance.CurrentOpenedPanel = EnumOpenedPanel.None;
    }


    /// <summary>
    /// 初始化成就信息
    /// </summary>
    private void InitAchieveItem()
    {
        // The list order fixes both the row order in the grid and the 0-based index that
        // RefreshData's switch uses to choose each row's statistic.
        AchieveModule achieveModule = ModuleManager.Instance.GetModule<AchieveModule>();

        this.achieveDataList = achieveModule.AchieveDataList;

        for (int i = 0; i < achieveDataList.Count; i++)
        {
            // The prefab is loaded and instantiated on every pass, so each entry gets its own row
            // object.
            this.achieveItem = GameObject.Instantiate(Resources.Load("ui_prefab/ui_achieve_item")) as GameObject;
            Utilities.ResetShader(achieveItem);
            // Setting transform.parent keeps the world transform, which can change the local scale
            // under the grid, so the scale is reset to 1 straight after.
            this.achieveItem.transform.parent = achieveGrid.transform;
            this.achieveItem.transform.localScale = new Vector3(1, 1, 1);
            // The click arrives with finish_btn itself; OnFinishBtnClick climbs two parents to
            // reach the row and read its id from the row's name.
            UIEventListener.Get(achieveItem.transform.Find("finishBg/finish_btn").gameObject).onClick = OnFinishBtnClick;

            achieveItems.Add(achieveItem);//add achieveItem to set.

            // Passes the list index i, so the row's name, texts and statistic all come from entry
            // i.
            RefreshData(achieveItem, i);

        }

    }

    /// <summary>
    /// 刷新成就信息
    /// </summary>
    /// <param name="obj">Obj.</param>
    /// <param name="maxAtk">Max atk.</param>
    /// <param name="index">Index.</param>
    void Ref(GameObject obj,BigInteger maxAtk,int index)
    {
        // Despite its parameter name, maxAtk carries the already capped progress value of
        // whichever statistic the caller chose, not only attack.
        UILabel achieveDes = obj.transform.FindChild("achieveDes").GetComponent<UILabel>();
        UILabel progresLabel = obj.transform.FindChild("progresLabel").GetComponent<UILabel>();
        UISlider achieveProgress_bar = obj.transform.FindChild("achieveProgress_bar").GetComponent<UISlider>();

        BigInteger bint = 0;

        // While stages remain, the target is the current stage's threshold; once
        // AchCurrentComplete reaches AchMaxComplete, the last threshold at AchCurrentComplete − 1
        // is shown instead, which needs AchMaxComplete of at least 1.
        if (ModuleManager.Instance.GetModule<AchieveModule>().AchieveDataList[index].AchCurrentComplete < ModuleManager.Instance.GetModule<AchieveModule>().AchieveDataList[index].AchMaxComplete)
        {
            achieveDes.text = Singleton<LanguageManager>.Instance.GetValue(this.achieveDataList[index].AchConditionDes, achieveDes,
                                                       SpecialNumber.ToScientificNotation(
                                                       this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchCurrentComplete]));
            progresLabel.text = SpecialNumber.ToScientificNotation(maxAtk) + "/" + SpecialNumber.ToScientificNotation(
                                     this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchCurrentComplete]);
			
			// Integer percentage of the target: value 450 against target 1000 gives 45, and 25000
			// against 1000 gives 2500; the threshold must be nonzero for this division.
			bint = maxAtk * 100 / this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchCurrentComplete];
        }
        else
        {
            achieveDes.text = Singleton<LanguageManager>.Instance.GetValue(this.achieveDataList[index].AchConditionDes, achieveDes,
                                           SpecialNumber.ToScientificNotation(
                                           this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchCurrentComplete-1]));
            progresLabel.text = SpecialNumber.ToScientificNotation(maxAtk) + "/" + SpecialNumber.ToScientificNotation(
                                     this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchCurrentComplete-1]);
			
			bint = maxAtk * 100 / this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchCurrentComplete-1];
        }
       
        // DisposeData maps the percentage to a 0–1 bar value (45 → 0.45, 2500 → 1.0), and
        // CheckFinishBtn shows the claim button only at 1.
        float val = DisposeData(bint);
        achieveProgress_bar.value = val;
        CheckFinishBtn(obj, val);
    }

    /// <summary>
    /// 刷新指定下标的成就
    /// </summary>
    /// <param name="index">Index.下标</param>
    public void RefreshData(GameObject obj,int index)
    {

        // Fills a whole row for the 0-based entry index: name, icon, stage count and reward text,
        // then progress through Ref and the all-finished state.
        UISprite achirveIcon = obj.transform.FindChild("achirveIcon").GetComponent<UISprite>();
        UILabel achieveName = obj.transform.FindChild("achieveName").GetComponent<UILabel>();
        UILabel achComplete = obj.transform.FindChild("achComplete").GetComponent<UILabel>();
        UILabel achieveReward = obj.transform.FindChild("achieveReward").GetComponent<UILabel>();

        // The row is named after AchID so the click handler and CheckAchieveIsAll can find the
        // entry again at AchID − 1; this holds only while entry i has AchID i + 1.
        obj.name = this.achieveDataList[index].AchID.ToString();
        achirveIcon.spriteName = this.achieveDataList[index].AchIconName;

        achieveName.text = Singleton<LanguageManager>.Instance.GetValue(this.achieveDataList[index].AchName,achieveName);
        // Stage count as current/max, e.g. "1/3" when AchCurrentComplete is 1 and AchMaxComplete
        // is 3.
        achComplete.text = this.achieveDataList[index].AchCurrentComplete + "/" + this.achieveDataList[index].AchMaxComplete;

        // Entry 5 fills its reward text with the current stage threshold, or with the last one
        // once every stage is done; every other entry uses its fixed AchRewardNum.
        if (index == 5)
        {
            if (ModuleManager.Instance.GetModule<AchieveModule>().AchieveDataList[index].AchCurrentComplete < ModuleManager.Instance.GetModule<AchieveModule>().AchieveDataList[index].AchMaxComplete)
            {
                achieveReward.text = Singleton<LanguageManager>.Instance.GetValue(this.achieveDataList[index].AchRewardDes,achieveReward,this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchCurrentComplete]);
            }
            else
            {
                achieveReward.text = Singleton<LanguageManager>.Instance.GetValue(this.achieveDataList[index].AchRewardDes, achieveReward, this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchCurrentComplete-1]);
            }
            
        }
        else
        {
            achieveReward.text = Singleton<LanguageManager>.Instance.GetValue(this.achieveDataList[index].AchRewardDes, achieveReward,this.achieveDataList[index].AchRewardNum);
        }
        // The index picks the statistic: 0 Atk/MaxAtk, 1 KillMonsterCount, 2 TapCount, 3
        // TotalGold, 4 BossCount, 5 Reincarn, 6 MaxPerSecondTap, 7 UpgradeEquipCount, 8 and 9 both
        // PassRoundId, 10 KillChestsMCount.
        switch (index)
        {
            case 0:
                BigInteger cur = 0;
                BigInteger mid = 0;
                // Takes the larger of Atk and MaxAtk, then replaces it with the final threshold
                // when Atk alone reaches it; when only MaxAtk passes the threshold the value stays
                // above it, and DisposeData still caps the bar at 1.
                if (NetMessageStation.Instance.RoleDataTable.Atk > NetMessageStation.Instance.RoleDataTable.MaxAtk)
                {
                    cur = NetMessageStation.Instance.RoleDataTable.Atk;
                }
                else
                {
                    cur = NetMessageStation.Instance.RoleDataTable.MaxAtk;
                }
                mid = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.RoleDataTable.Atk >=mid)
                {
                    cur = mid;
                }
                Ref(obj,cur,index);
                break;
            case 1:
                BigInteger temp2 = 0;
                BigInteger max2 = 0;
                // Each remaining case follows one pattern: the statistic is capped at the last
                // stage's threshold, so with thresholds 100, 1000 and 10000 and a count of 25000
                // the value passed on is 10000.
                max2 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.StatisticsDataTable.KillMonsterCount >= max2)
                {
                    temp2 = max2;
                }
                else
                {
                    temp2 = NetMessageStation.Instance.StatisticsDataTable.KillMonsterCount;
                }
                Ref(obj, temp2, index);
                break;
            case 2:
                BigInteger temp3 = 0;

                BigInteger max3 = 0;
                max3 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.StatisticsDataTable.TapCount >= max3)
                {
                    temp3 = max3;
                }
                else
                {
                    temp3 = NetMessageStation.Instance.StatisticsDataTable.TapCount;
                }
                Ref(obj, temp3, index);
                break;
            case 3:
                BigInteger temp4 = 0;
                BigInteger max4 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.StatisticsDataTable.TotalGold >= max4)
                {
                    temp4 = max4;
                }
                else
                {
                    temp4 = NetMessageStation.Instance.StatisticsDataTable.TotalGold;
                }
                Ref(obj, temp4, index);
                break;
            case 4:
                BigInteger temp5 = 0;
                BigInteger max5 = 0;
                max5 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.StatisticsDataTable.BossCount >= max5)
                {
                    temp5 = max5;
                }
                else
                {
                    temp5 = NetMessageStation.Instance.StatisticsDataTable.BossCount;
                }
                Ref(obj, temp5, index);
                break;
            case 5:
                BigInteger temp6 = 0;
                BigInteger max6 = 0;
                max6 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.RoleDataTable.Reincarn >= max6)
                {
                    temp6 = max6;
                }
                else
                {
                    temp6 = NetMessageStation.Instance.RoleDataTable.Reincarn;
                }
                Ref(obj, temp6, index);
                break;

            case 6:
                BigInteger temp7 = 0;
                BigInteger max7 = 0;
                max7 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.StatisticsDataTable.MaxPerSecondTap >= max7)
                {
                    temp7 = max7;
                }
                else
                {
                    temp7 = NetMessageStation.Instance.StatisticsDataTable.MaxPerSecondTap;
                }
                Ref(obj, temp7, index);
                break;
            case 7:
                BigInteger temp8 = 0;
                BigInteger max8 = 0;
                max8 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.StatisticsDataTable.UpgradeEquipCount >= max8)
                {
                    temp8 = max8;
                }
                else
                {
                    temp8 = NetMessageStation.Instance.StatisticsDataTable.UpgradeEquipCount;
                }
                Ref(obj,temp8,index);
                break;
            case 8:
                BigInteger temp9 = 0;
                BigInteger max9 = 0;
                max9 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.StatisticsDataTable.PassRoundId >= max9)
                {
                    temp9 = max9;
                }
                else
                {
                    temp9 = NetMessageStation.Instance.StatisticsDataTable.PassRoundId;
                }
                Ref(obj, temp9, index);

               
                break;
            case 9:
                BigInteger temp10 = 0;
                BigInteger max10 = 0;
                max10 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                // Reads PassRoundId like case 8, but measured against this entry's own thresholds.
                if (NetMessageStation.Instance.StatisticsDataTable.PassRoundId >= max10)
                {
                    temp10 = max10;
                }
                else
                {
                    temp10 = NetMessageStation.Instance.StatisticsDataTable.PassRoundId;
                }
                Ref(obj, temp10, index);
                break;
            case 10:
                BigInteger temp11 = 0;
                BigInteger max11 = 0;
                max11 = this.achieveDataList[index].AchConditionNums[this.achieveDataList[index].AchMaxComplete - 1];
                if (NetMessageStation.Instance.StatisticsDataTable.KillChestsMCount >= max11)
                {
                    temp11 = max11;
                }
                else
                {
                    temp11 = NetMessageStation.Instance.StatisticsDataTable.KillChestsMCount;
                }
                Ref(obj, temp11, index);
                break;

            // Indices past 10 only log; the row keeps its texts but gets no progress bar or button
            // update.
            default:
                Debug.Log("不存在的成就");
                break;
        }
        // Runs after Ref, so for a fully completed entry the hiding of finishBg overrides the
        // claim button that Ref may have just enabled.
        CheckAchieveIsAll(obj);
    }

    private void OnLanguageChanged(Notification notify)
    {


    }


    /// <summary>
    /// 验证完成献否可用
    /// </summary>
    /// <param name="achieve">Achieve.</param>
	private void CheckFinishBtn(GameObject achieve,float progress)
    {
        // A value of 1 comes only from DisposeData's cap, that is, a percentage of 100 or more.
        if (progress >= 1)
        {

            achieve.transform.Find("finishBg/finish_btn").gameObject.SetActive(true);
        }
        else
        {

            achieve.transform.Find("finishBg/finish_btn").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 验证成就是否全部完成
    /// </summary>
    /// <param name="achieve">Achieve.</param>
    private void CheckAchieveIsAll(GameObject achieve)
    {
        // Switches a row to its all-finished look and never switches it back, so a row that is not
        // complete keeps whatever state it already has.
        if (achieve != null)
        {
            // int.Parse throws if the row name is not numeric, so this depends on RefreshData
            // having renamed the row to its AchID first.
            int bid = int.Parse(achieve.name);

            // Example: AchCurrentComplete 3 with AchMaxComplete 3 hides finishBg, and with it the
            // claim button, and shows allfinish.
            if (ModuleManager.Instance.GetModule<AchieveModule>().AchieveDataList[bid - 1].AchCurrentComplete >= ModuleManager.Instance.GetModule<AchieveModule>().AchieveDataList[bid - 1].AchMaxComplete)
            {
                achieve.transform.FindChild("finishBg").gameObject.SetActive(false);
                achieve.transform.FindChild("allfinish").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 成就领取
    /// </summary>
    /// <param name="obj">Object.</param>
    private void OnFinishBtnClick(GameObject obj)
    {
        // obj is finish_btn; its parent is finishBg and its grandparent is the row, whose name
        // holds the AchID.
        Debug.Log("当前点击按钮的成就 ID是 ：" + obj.transform.parent.parent.name);
        if(obj!=null)
        {
            int bid = int.Parse(obj.transform.parent.parent.name);
            // The module is updated with the clicked id first, so the row and summary refreshes
            // below read the state these calls leave behind.
            ModuleManager.Instance.GetModule<AchieveModule>().ChangeAchCurrentComplete(bid);
            ModuleManager.Instance.GetModule<AchieveModule>().CheckRewardsAdd(bid);
            Debug.Log("点击的完成成就按钮的ID" + bid);
            // CheckAchieveIsAll comes before RefreshAchieveUI, which skips progress updates once
            // the entry is complete, so the all-finished look stays in place.
            CheckAchieveIsAll(obj.transform.parent.parent.gameObject);
            RefreshAchieveUI(obj.transform.parent.parent.gameObject, bid);

            // Rebuilt with the same calls as in OnLoad so both summary labels follow the module
            // state after the click.
            achieveNumLable.text= Singleton<LanguageManager>.Instance.GetValue("达成数 {0} / {1} 总成就", achieveNumLable, ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllFinishComplete(), ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllComplete());
            addatkLable.text = Singleton<LanguageManager>.Instance.GetValue("总攻击力 + {0} %", addatkLable, ModuleManager.Instance.GetModule<AchieveModule>().ComputeAllAchAddition());
        }
		
        // These two calls run even when obj is null, and the second needs the ui_main object to be
        // loaded with a UIMain component.
        ModuleManager.Instance.GetModule<AchieveModule>().AchieveIsComplete();
        UIManager.Instance.GetUIObject(EnumUIType.ui_main).GetComponent<UIMain>().DesTx();
    }

    /// <summary>
	/// float 数据处理
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="bValue">Value.</param>
	float DisposeData(BigInteger bValue)
	{
		// Converts an integer percentage into a 0–1 slider value, capped at 1.
		float temp = 0.0f;
		// Integer division: bValue/100 is at least 1 exactly when bValue is 100 or more, so 100
		// and 2500 both give 1.0.
		if((bValue/100) >= 1)
		{
			temp = 1.0f;
		}
		else
		{
            // Below 100 the value goes through its string form into a float, so 45 becomes 0.45.
            temp = float.Parse(bValue.ToString()) / 100;
		}
		return temp;
	}

    /// <summary>
    /// Counterpart of Ref for the refresh after a click: it takes the 1-based achieveId, always
    /// targets the current stage threshold and leaves the description to RefreshAchieveUI. Its only
    /// caller runs it while AchCurrentComplete &lt; AchMaxComplete, which keeps the index in range.
    /// </summary>
    void RefAUI(GameObject achieve,BigInteger maxAtk,int achieveId)
    {
        UISlider achieveProgress_bar = achieve.transform.FindChild("achieveProgress_bar").GetComponent<UISlider>();
        UILabel progresLabel = achieve.transform.FindChild("progresLabel").GetComponent<UILabel>();
        progresLabel.text = SpecialNumber.ToScientificNotation(maxAtk) + "/" + SpecialNumber.ToScientificNotation(
                                   this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchCurrentComplete]);
        // Same percentage as in Ref: value 500 against threshold 1000 gives 50, so the bar shows
        // 0.5 and the claim button is hidden.
        BigInteger bint = maxAtk * 100 / this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchCurrentComplete];
        float val = DisposeData(bint);
        achieveProgress_bar.value = val;
        CheckFinishBtn(achieve, val);
    }

  
    /// <summary>
    /// 刷新成就UI
    /// </summary>
    /// <param name="achieveId">Achieve identifier.</param>
    private void RefreshAchieveUI(GameObject achieve, int achieveId)
    {
        // Refresh after a click for the 1-based achieveId. It always updates the stage count, and
        // updates the description, progress and the entry-6 reward only while stages remain.
        UILabel achComplete = achieve.transform.FindChild("achComplete").GetComponent<UILabel>();
        UILabel achieveDes = achieve.transform.FindChild("achieveDes").GetComponent<UILabel>();
        UILabel achieveReward = achieve.transform.FindChild("achieveReward").GetComponent<UILabel>();
        UISlider achieveProgress_bar = achieve.transform.FindChild("achieveProgress_bar").GetComponent<UISlider>();
        UILabel progresLabel = achieve.transform.FindChild("progresLabel").GetComponent<UILabel>();
        achComplete.text = this.achieveDataList[achieveId - 1].AchCurrentComplete + "/" + this.achieveDataList[achieveId - 1].AchMaxComplete;
        // Once AchCurrentComplete reaches AchMaxComplete nothing below runs, so the description
        // and bar keep their earlier values and the all-finished view from CheckAchieveIsAll
        // stands.
        if (ModuleManager.Instance.GetModule<AchieveModule>().AchieveDataList[achieveId - 1].AchCurrentComplete < ModuleManager.Instance.GetModule<AchieveModule>().AchieveDataList[achieveId - 1].AchMaxComplete)
        {
            achieveDes.text = Singleton<LanguageManager>.Instance.GetValue(this.achieveDataList[achieveId - 1].AchConditionDes, achieveDes,
                                       SpecialNumber.ToScientificNotation(
                                       this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchCurrentComplete]));

            // Cases are 1-based and must match RefreshData's 0-based switch shifted by one: case 1
            // here is case 0 there, and case 11 is case 10.
            switch (achieveId)
            {
                case 1:
                    BigInteger max = 0;
                    
                    // Same Atk/MaxAtk choice as RefreshData's case 0, with the cap applied only
                    // when Atk itself reaches the final threshold.
                    if (NetMessageStation.Instance.RoleDataTable.Atk > NetMessageStation.Instance.RoleDataTable.MaxAtk)
                    {
                        max = NetMessageStation.Instance.RoleDataTable.Atk;
                    }
                    else
                    {
                        max = NetMessageStation.Instance.RoleDataTable.MaxAtk;
                    }
                    if (NetMessageStation.Instance.RoleDataTable.Atk >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        max = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    RefAUI(achieve, max, achieveId);
                    break;
                case 2:
                    BigInteger cup = 0;
                    if (NetMessageStation.Instance.StatisticsDataTable.KillMonsterCount >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        cup = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                         cup = NetMessageStation.Instance.StatisticsDataTable.KillMonsterCount;
                    }
                    RefAUI(achieve,cup,achieveId);
                    break;
                case 3:
                    BigInteger count = 0;
                    if (NetMessageStation.Instance.StatisticsDataTable.TapCount >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        count = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        count = NetMessageStation.Instance.StatisticsDataTable.TapCount;
                    }
                    RefAUI(achieve, count, achieveId);
                    break;
                case 4:
                    BigInteger cup4 = 0;
                    if (NetMessageStation.Instance.StatisticsDataTable.TotalGold >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        cup4 = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        cup4 = NetMessageStation.Instance.StatisticsDataTable.TotalGold;
                    }
                    RefAUI(achieve, cup4, achieveId);
                    break;
                case 5:
                    BigInteger cup5 = 0;
                    if (NetMessageStation.Instance.StatisticsDataTable.BossCount >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        cup5 = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        cup5 = NetMessageStation.Instance.StatisticsDataTable.BossCount;
                    }
                    RefAUI(achieve, cup5, achieveId);
                    break;

                case 6:
                    BigInteger max6 = 0;
                    if (NetMessageStation.Instance.RoleDataTable.Reincarn >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        max6 = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        max6 = NetMessageStation.Instance.RoleDataTable.Reincarn;
                    }
                    // Entry 6 is the one whose reward text follows the current threshold, so it is
                    // rewritten here as the stage advances, matching RefreshData's index 5.
                    achieveReward.text = Singleton<LanguageManager>.Instance.GetValue(this.achieveDataList[achieveId - 1].AchRewardDes, achieveReward, this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchCurrentComplete]);
                    RefAUI(achieve, max6, achieveId);
                    break;
                case 7:
                    BigInteger max7 = 0;
                    if (NetMessageStation.Instance.StatisticsDataTable.MaxPerSecondTap >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        max7 = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        max7 = NetMessageStation.Instance.StatisticsDataTable.MaxPerSecondTap;
                    }
                    RefAUI(achieve, max7, achieveId);
                    break;
                case 8:
                    BigInteger cur8 = 0;
                    if (NetMessageStation.Instance.StatisticsDataTable.UpgradeEquipCount >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        cur8 = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        cur8 = NetMessageStation.Instance.StatisticsDataTable.UpgradeEquipCount;
                    }
                    RefAUI(achieve, cur8, achieveId);
                    break;
                case 9:
                    BigInteger cur9 = 0;
                    if (NetMessageStation.Instance.StatisticsDataTable.PassRoundId >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        cur9 = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        cur9 = NetMessageStation.Instance.StatisticsDataTable.PassRoundId;
                    }
                    RefAUI(achieve,cur9,achieveId);
                    break;
                case 10:
                    BigInteger cur10 = 0;
                    // Cases 9 and 10 both read PassRoundId, as in RefreshData, each against its
                    // own thresholds.
                    if (NetMessageStation.Instance.StatisticsDataTable.PassRoundId >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        cur10 = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        cur10 = NetMessageStation.Instance.StatisticsDataTable.PassRoundId;
                    }
                    RefAUI(achieve, cur10, achieveId);
                    break;
                case 11:
                    BigInteger cur11 = 0;
                    if (NetMessageStation.Instance.StatisticsDataTable.KillChestsMCount >= this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1])
                    {
                        cur11 = this.achieveDataList[achieveId - 1].AchConditionNums[this.achieveDataList[achieveId - 1].AchMaxComplete - 1];
                    }
                    else
                    {
                        cur11 = NetMessageStation.Instance.StatisticsDataTable.KillChestsMCount;
                    }
                    RefAUI(achieve, cur11, achieveId);
                    break;
                // An id above 11 only logs; the stage count and description above are already
                // updated by then.
                default:
                    Debug.Log("不存在的成就");
                    break;
            }
        }
    }

}
