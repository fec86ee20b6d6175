using UnityEngine;

/// <summary>
/// Local settings (Singleton&lt;UserData&gt;.Instance): the language and which guides are still to show. They are kept on
/// this device across runs (PlayerPrefs): read once here, saved at each change. A new device shows every guide.
/// </summary>
public class UserData
{
    /// <summary>
    /// A device that never saved a language gets "zh-hans".
    /// </summary>
    private string currentLanguage = PlayerPrefs.GetString("CurrentLanguage", "zh-hans");
    /// <summary>
    /// Field initializers read each flag once, when the instance is built. getFlag is static
    /// because a field initializer cannot call an instance method.
    /// </summary>
    private bool needMainUIGuide = getFlag("NeedMainUIGuide");
    private bool needFightBossGuide = getFlag("NeedFightBossGuide");
    private bool needMaidGuide = getFlag("NeedMaidGuide");
    private bool needSignUpGuide = getFlag("NeedSignUpGuide");
    private bool needMiracleGuide = getFlag("NeedMiracleGuide");
    private bool needReincarnGuide = getFlag("NeedReincarnGuide");
    private bool needCastleGuide = getFlag("NeedCastleGuide");

    /// <summary>
    /// "zh-hans" or "zh-hant" (LanguageManager).
    /// </summary>
    public string CurrentLanguage
    {
        get { return currentLanguage; }
        // Written to PlayerPrefs at once, so the choice is there on the next run. The field and
        // the saved key always change together.
        set { currentLanguage = value; PlayerPrefs.SetString("CurrentLanguage", value); }
    }

    /// <summary>
    /// The main screen's guide, and the skill and equipment guides that follow it.
    /// </summary>
    public bool NeedMainUIGuide
    {
        get { return needMainUIGuide; }
        set { needMainUIGuide = value; setFlag("NeedMainUIGuide", value); }
    }

    public bool NeedFightBossGuide
    {
        get { return needFightBossGuide; }
        set { needFightBossGuide = value; setFlag("NeedFightBossGuide", value); }
    }

    public bool NeedMaidGuide
    {
        get { return needMaidGuide; }
        set { needMaidGuide = value; setFlag("NeedMaidGuide", value); }
    }

    public bool NeedSignUpGuide
    {
        get { return needSignUpGuide; }
        set { needSignUpGuide = value; setFlag("NeedSignUpGuide", value); }
    }

    public bool NeedMiracleGuide
    {
        get { return needMiracleGuide; }
        set { needMiracleGuide = value; setFlag("NeedMiracleGuide", value); }
    }

    public bool NeedReincarnGuide
    {
        get { return needReincarnGuide; }
        set { needReincarnGuide = value; setFlag("NeedReincarnGuide", value); }
    }

    public bool NeedCastleGuide
    {
        get { return needCastleGuide; }
        set { needCastleGuide = value; setFlag("NeedCastleGuide", value); }
    }

    private static bool getFlag(string key)
    {
        // A key never saved reads 1, so every guide shows on a new device. Only 1 counts as true;
        // any other stored number reads as false.
        return PlayerPrefs.GetInt(key, 1) == 1;
    }

    private static void setFlag(string key, bool value)
    {
        // Stored as 1 or 0 because PlayerPrefs keeps no bools.
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
