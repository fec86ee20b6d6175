/*
 * Victory banner: OnLoad sets a localized texture loaded from Resources/challenge, enables the
 * panel's scale tween, hooks a click handler on the zheban object and places the panel 100 units
 * up.
 */
using UnityEngine;

public class UIChallengeVictory :BaseUI 
{
    GameObject zheban;
    UITexture texMain;



    float allTime = 1.999f;
    int showNumber;



    public UIChallengeVictory()
    {

    }
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_challenge_victory;
    }

    protected override void OnLoad()
    {
        base.OnLoad();

        texMain = transform.FindChild("ReachThePoint").GetComponent<UITexture>();
        // The language manager maps the key to a file name that must exist under
        // Resources/challenge; otherwise the "as" cast leaves texMain with a null texture.
        string path = Singleton<LanguageManager>.Instance.GetSpriteNameValue("texture_challenge_victory");

        Texture texture = Resources.Load("challenge/" + path) as Texture;
        texMain.mainTexture = texture;

        MainPanel = this.gameObject.GetComponent<UIPanel>();

        isTweenScal = true;
        zheban = transform.FindChild("zheban").gameObject;
        UIEventListener.Get(zheban).onClick = Test_CloseUIByChallengeVictory;
        base.transform.localPosition = new Vector3(0, 100, 0); 
    }

    void Test_CloseUIByChallengeVictory(GameObject button)
    {
     
        
    }
}
