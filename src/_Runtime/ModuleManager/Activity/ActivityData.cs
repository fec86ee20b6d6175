/*
 * Plain data holder for one activity entry: a numeric id, a display name and two strings for its
 * entry button's background and text, each with a get/set property.
 */
using UnityEngine;
using LitJson;

public class ActivityData
{
	private int id;//id
	private string activityname;//名称
	private string activitybtnbg;//入口按钮背景
	private string activitybtnzi;//按钮字体
    public ActivityData ()
	{
	}
	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}
	public string ActivityName {
		get {
			return activityname;
		}
		set {
			activityname = value;
		}
	}
	public string ActivityBtnBg {
		get {
			return activitybtnbg;
		}
		set {
			activitybtnbg = value;
		}
	}
	public string ActivityBtnZi {
		get {
			return activitybtnzi;
		}
		set {
			activitybtnzi = value;
		}
	}
}
