/// <summary>
/// Local settings (Singleton&lt;UserData&gt;.Instance): the language and which guides are still to show.
/// </summary>
public class UserData
{
    public UserData()
    {
        CurrentLanguage = "zh-hans";
    }

    /// <summary>
    /// "zh-hans" or "zh-hant" (LanguageManager).
    /// </summary>
    public string CurrentLanguage { get; set; }

    public bool NeedMainUIGuide { get; set; }

    public bool NeedFightBossGuide { get; set; }

    public bool NeedMaidGuide { get; set; }

    public bool NeedSignUpGuide { get; set; }

    public bool NeedMiracleGuide { get; set; }

    public bool NeedReincarnGuide { get; set; }

    public bool NeedCastleGuide { get; set; }
}
