/*
 * Shows the statistics panel. On load it asks StatisticsModule to rebuild its values, creates one
 * item per value under a grid, and fills each item's label, icon and value from the module's two
 * dictionaries. It listens for the GoldUIAdd notification to rebuild the values and refresh the
 * existing items, and it unregisters that listener in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using BigIntegerLibrary;
/// <summary>
/// 统计界面
/// </summary>
public class UiStatistics : BaseUI
{
    private StatisticsModule StatisticsM;
    private UIGrid MyGrid;
    private List<GameObject> StatisticsItems = new List<GameObject>();
    private GameObject closebtn;

    private UISprite spriteTitle;

    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_statistics_panel;
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        StatisticsM = ModuleManager.Instance.GetModule<StatisticsModule>();

        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.GoldUIAdd.ToString(), UpdateUI);

        MyGrid = transform.FindChild("Scroll View").FindChild("Grid").GetComponent<UIGrid>();
        closebtn = transform.FindChild("closebtn").gameObject;

        // IntiData must run before Initiative, because the number of items created comes from the
        // filled value dictionary.
        StatisticsM.IntiData();
        Initiative();
        // Reposition lays out the grid after all items have been parented to it.
        MyGrid.Reposition();
        RegisteredEvents();

        spriteTitle = transform.FindChild("biaoti/biaoti").GetComponent<UISprite>();
        spriteTitle.spriteName = Singleton<LanguageManager>.Instance.GetSpriteNameValue("sprite_title_statistics");
    }
    private void UpdateUI(Notification notify)
    {
        if (this != null)
        {
            StatisticsM.IntiData();
            for (int i = 0; i < StatisticsItems.Count; i++)
            {
                // The item at index i shows id i + 1, matching the order used in Initiative.
                RefreshData(StatisticsItems[i], i + 1);
            }
        }
    }

    void OnDestroy()
    {
        MessageController.Instance.RemoveNotification(MessageTypes.LocalMessageType.GoldUIAdd.ToString(), UpdateUI);
    }

    private void Initiative()
    {
        for (int i = 0; i < StatisticsM.DicStatisticsData.Count; i++)
        {
            GameObject go = Instantiate(StatisticsM.StatisticsItem);
            go.transform.parent = MyGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            StatisticsItems.Add(go);
            RefreshData(go, i + 1);
        }
    }

    private void RefreshData(GameObject go, int id)
    {
        // The root carries the value label, and children named Label and Sprite hold the name and
        // icon. Every id looked up must exist in both dictionaries, or indexing throws
        // KeyNotFoundException.
        UILabel value = go.transform.GetComponent<UILabel>();
        UILabel name = go.transform.FindChild("Label").GetComponent<UILabel>();
        UISprite spritename = go.transform.FindChild("Sprite").GetComponent<UISprite>();

        name.text = StatisticsM.DicStatisticsInfo[id].Name;
        spritename.spriteName = StatisticsM.DicStatisticsInfo[id].SpriteName;
        // Ids 1 and 2 hold the nickname and role id text and are shown unchanged.
        if (id == 1 || id == 2)
        {
            value.text = StatisticsM.DicStatisticsData[id];
        }
        else if (id == 11 || id == 15)
        {
            // Ids 11 and 15 below 1000 get a percent sign, so 25 shows as 25%. From 1000 up they
            // go through ToScientificNotation with the 倍 suffix.
            if (BigInteger.Parse(StatisticsM.DicStatisticsData[id]) < 1000)
            {
                value.text = StatisticsM.DicStatisticsData[id] + "%";
            }
            else
            {
                value.text = SpecialNumber.ToScientificNotation(BigInteger.Parse(StatisticsM.DicStatisticsData[id])) + "倍";
            }
        }
        else
        {
            // All other ids must hold text that BigInteger.Parse accepts.
            value.text = SpecialNumber.ToScientificNotation(BigInteger.Parse(StatisticsM.DicStatisticsData[id]));
        }
    }

    private void RegisteredEvents()
    {
        UIEventListener.Get(closebtn).onClick = CloseThisPanel;
    }

    private void CloseThisPanel(GameObject go)
    {
        UIManager.Instance.CloseUI(EnumUIType.ui_statistics_panel);
    }
}
