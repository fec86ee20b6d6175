/*
 * Keeps the current UI language, its text pack and its fonts. Init must run first. It reads the
 * saved language from UserData, loads the data/language JSON from Resources and copies that
 * language's entries into a string map. It then registers the two supported languages and loads
 * the per-language and number fonts. ChangeLanguage stores a new key, rebuilds the pack from the
 * cached JSON and broadcasts LanguageChanged. The GetValue methods set a label's font and return
 * the key itself, formatted when args are given, while GetSpriteNameValue is the only lookup that
 * reads the pack.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class LanguageManager : Singleton<LanguageManager>
{

	private string dataPath = "data/language";

	private JsonData JDAllLanguages;
	
	private Font simpleNumFont;
	private Font traditionalNumFont;
	
	private Dictionary<string, Font> dicFonts = new Dictionary<string, Font>();

	/// <summary>
	/// Maps key to text for the current language only; parse rebuilds it, and the first value wins
	/// on a duplicate key.
	/// </summary>
	private Dictionary<string, string> dicLanguagePack = new Dictionary<string, string>();
	private string currLanguageKey = string.Empty;
	
	private Dictionary<string, string> dicSupportLanguage = new Dictionary<string, string>();
	private Dictionary<int, string> dicLabelsimplifiedKeys = new Dictionary<int, string>();

	/// <summary>
	/// Reverse lookup by linear scan; the first match in enumeration order wins, and an empty
	/// string is returned if nothing matches.
	/// </summary>
	public string GetSimplifiedKey(string val)
	{
		foreach(KeyValuePair<string, string> kvp in dicLanguagePack)
		{
			if(kvp.Value == val)
			{
				return kvp.Key;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Maps a display name back to its key, for example 简体中文 to zh-hans; an unknown name gives an
	/// empty string.
	/// </summary>
	public string GetLanguageKey(string val)
	{
		foreach(KeyValuePair<string, string> kvp in dicSupportLanguage)
		{
			if(kvp.Value == val)
			{
				return kvp.Key;
			}
		}
		
		return string.Empty;
	}

	public string GetLanguageVal(string key)
	{
		if(dicSupportLanguage.ContainsKey(key))
		{
			return dicSupportLanguage[key];
		}

		return string.Empty;
	}

	public List<string> GetLanguageValues()
	{
		List<string> list = new List<string>();
		foreach(KeyValuePair<string, string> kvp in dicSupportLanguage)
		{
			list.Add(kvp.Value);
		}
		return list;
	}

	public void Init()
	{
		//读取此次进入游戏时，语言的选择
		currLanguageKey = Singleton<UserData>.Instance.CurrentLanguage;
		//读取所有语言的配置
		TextAsset ta = Resources.Load(dataPath) as TextAsset;
		string jsonData = ta.text;
		JDAllLanguages = JsonMapper.ToObject(jsonData);
		if(JDAllLanguages != null)
		{
			parse(JDAllLanguages);
		}

		// Cleared before adding so a second Init call does not throw on the duplicate keys.
		dicSupportLanguage.Clear();
		dicSupportLanguage.Add("zh-hans", "简体中文");
		dicSupportLanguage.Add("zh-hant", "繁体中文");
		
		//加载字体
		Font font = Resources.Load("font/hycchj") as Font;
		// The font map outlives Init, so this guard makes repeated Init calls keep the first font
		// loaded for each key.
		if(!dicFonts.ContainsKey("zh-hans"))
		{
			dicFonts.Add("zh-hans", font);
		}
		
		font = Resources.Load("font/fzczhtf") as Font;
		if(!dicFonts.ContainsKey("zh-hant"))
		{
			dicFonts.Add("zh-hant", font);
		}
		
		simpleNumFont = Resources.Load("font/Blood_SimplifiedChinese") as Font;
		traditionalNumFont = Resources.Load("font/Blood_TraditionalChinese") as Font;
	}

	private void parse(JsonData jd)
	{
		JsonData jdLanguagePack = null;
		// An unknown or empty language key leaves the pack empty, and GetSpriteNameValue then
		// returns every key unchanged.
		if(jd.Keys.Contains(currLanguageKey))
		{
			jdLanguagePack = jd[currLanguageKey];
		}
		dicLanguagePack.Clear();
		if(jdLanguagePack == null)
		{
			return;
		}
		foreach(string key in jdLanguagePack.Keys)
		{
			if(!dicLanguagePack.ContainsKey(key))
			{
				dicLanguagePack.Add(key, jdLanguagePack[key].ToString());
			}
		}
	}

	public void ChangeLanguage(string lan)
	{
		if(Singleton<UserData>.Instance.CurrentLanguage == lan)
		{
			return;
		}
		
		Singleton<UserData>.Instance.CurrentLanguage = lan;
		currLanguageKey = lan;
		RefreshGameLanguagePack();
				
		// Sent only after the pack is rebuilt, so listeners that refresh their labels read the new
		// language.
		MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.LanguageChanged.ToString(), this, null);
	}

	/// <summary>
	/// Picks the number font by language; for any key other than zh-hans or zh-hant the label keeps
	/// its current font, and the key is returned unchanged.
	/// </summary>
	public string GetNumberValue(string key, UILabel label)
	{
		if(label)
		{
			if(currLanguageKey == "zh-hans")
			{
				label.trueTypeFont = simpleNumFont;
			}
			else if(currLanguageKey == "zh-hant")
			{
				label.trueTypeFont = traditionalNumFont;
			}
		}
		
		return key;
	}
	
	/// <summary>
	/// The check if(label) is false for both null and destroyed Unity objects, so the font change
	/// is skipped and the key is still returned.
	/// </summary>
	public string GetValue(string key, UILabel label)
	{
		if(label)
		{
			label.trueTypeFont = GetFont();
		}

		return key;
	}	

	public string GetValue(string key, UILabel label, params object[] args)
	{
		if(label)
		{
			label.trueTypeFont = GetFont();
		}

		return GetValue(key, args);
	}

	/// <summary>
	/// For example, GetValue("Lv {0}", 5) yields "Lv 5"; a placeholder index with no matching arg
	/// throws FormatException.
	/// </summary>
	private string GetValue(string key, params object[] args)
	{
		return string.Format(key, args);
	}

	public string GetSpriteNameValue(string spriteNameKey)
	{
		if(dicLanguagePack.ContainsKey(spriteNameKey))
		{
			return dicLanguagePack[spriteNameKey];
		}
		return spriteNameKey;
	}


	/// <summary>
	/// Returns null until Init has loaded a font for the current key.
	/// </summary>
	public Font GetFont()
	{
		if(dicFonts.ContainsKey(currLanguageKey))
		{
			return dicFonts[currLanguageKey];
		}
		return null;
	}

	/// <summary>
	/// Relies on JDAllLanguages cached by Init and re-reads currLanguageKey, so it picks up the
	/// value ChangeLanguage just set.
	/// </summary>
	public void RefreshGameLanguagePack()
	{
		parse(JDAllLanguages);
	}
}
