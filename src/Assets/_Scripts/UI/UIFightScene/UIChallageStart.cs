/*
 * Shows a short countdown banner before the boss fight. OnLoad loads a localized texture from
 * Resources/challenge. Update counts allTime down each frame, shows its whole seconds and then
 * replaces this panel with the boss life bar.
 */
using UnityEngine;

public class UIChallageStart :BaseUI 
{
    private int showNumber;      //4秒倒计时
    private UILabel time;

    private UITexture texMain;
    float allTime = 3.999f;

    public UIChallageStart()
    {

    }
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_challage_start;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        MainPanel = this.gameObject.GetComponent<UIPanel>();

        isTweenScal = true;

        time = transform.FindChild("Time_Label").GetComponent<UILabel>();
        base.transform.localPosition = new Vector3(0,100,0);

        texMain = transform.FindChild("ChallageStart").GetComponent<UITexture>();
        string path = Singleton<LanguageManager>.Instance.GetSpriteNameValue("texture_challenge_start");

        Texture texture = Resources.Load("challenge/" + path) as Texture;
        texMain.mainTexture = texture;
    }
  
    void Update()
    {
        // Read before the decrement and truncated, so 3.999 shows 3, 2, 1 and then 0; the frame
        // that shows 0 closes this panel and opens UIBossLifeBar.
        showNumber = (int)allTime;
        if (allTime > 0)
        {
            allTime -= Time.deltaTime;
        }
        time.text = showNumber.ToString();
        if (showNumber <= 0)
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_challage_start);
            UIManager.Instance.OpenUI(EnumUIType.ui_boss_life_bar, typeof(UIBossLifeBar));
        }
    }
}
