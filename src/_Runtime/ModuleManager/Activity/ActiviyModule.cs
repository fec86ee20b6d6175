/*
 * Loads activity configuration and UI prefabs when the module loads. OnLoad reads the JSON text
 * asset at fanli_list and turns each element of its "activity" array into an ActivityData, stored
 * in ActivityDatas under its id. It then loads the activity button prefab and three activity panel
 * prefabs, which go into itemlist under their resource names, plus the fanliitem row prefab. Every
 * result is left in public fields and dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class ActiviyModule : BaseObject
{
    private string fanli_list = "data/fanli_list";
	Dictionary<int,ActivityData> activitydatas = new Dictionary<int, ActivityData>();
	public Dictionary<int, ActivityData> ActivityDatas {
		get {
			return activitydatas;
		}
	}
	
	public GameObject uirouletteitem;
	public GameObject uiactivitybtn;

	public Dictionary<string,GameObject> itemlist = new Dictionary<string, GameObject> ();

    public GameObject fanliitem;

	public ActiviyModule()
		:base()
	{
		AutoRegisterToModuleManager = true;
	}
	protected override void OnLoad ()
	{
		base.OnLoad ();
		// The resource must exist and be a TextAsset; otherwise the as-cast yields null and
		// reading text throws.
		Object resObject = Resources.Load (fanli_list);
		TextAsset activityAsset = resObject as TextAsset;
		string datastr = activityAsset.text;
        JsonData datajd = JsonMapper.ToObject(datastr);
        // Without an "activity" key the dictionary stays empty, but the prefabs below still load.
        if (datajd.Keys.Contains("activity"))
        {
            JsonData activityList = datajd["activity"];
            for (int i = 0; i < activityList.Count; i++)
            {
                JsonData jd = activityList[i];
                ActivityData data = new ActivityData();
                if (jd.Keys.Contains("id"))
                {
                    // A key missing from an entry leaves that field at its default, so an entry
                    // without "id" gets Id 0.
                    data.Id = int.Parse(jd["id"].ToString());
                }
                if (jd.Keys.Contains("activityname"))
                {
                    data.ActivityName = jd["activityname"].ToString();
                }
                if (jd.Keys.Contains("activitybtnbg"))
                {
                    data.ActivityBtnBg = jd["activitybtnbg"].ToString();
                }
                if (jd.Keys.Contains("activitybtnzi"))
                {
                    data.ActivityBtnZi = jd["activitybtnzi"].ToString();
                }
                // Dictionary.Add throws on a repeated id, including two entries that both lack
                // "id", and that aborts the rest of OnLoad.
                activitydatas.Add(data.Id, data);
            }
        }
		//three item
		uiactivitybtn = Resources.Load ("ui_prefab/ui_activity_btn") as GameObject;
		GameObject lunpan = Resources.Load ("ui_prefab/houdong_lunpan") as GameObject;
		itemlist.Add ("houdong_lunpan", lunpan);

        GameObject shuangbei = Resources.Load("ui_prefab/houdong_shuangbei") as GameObject;
        itemlist.Add("houdong_shuangbei", shuangbei);

        GameObject fanli = Resources.Load("ui_prefab/houdong_fanli") as GameObject;
        itemlist.Add("houdong_fanli", fanli);

        this.fanliitem = Resources.Load("ui_prefab/hdfanliitem") as GameObject;
	}
}
