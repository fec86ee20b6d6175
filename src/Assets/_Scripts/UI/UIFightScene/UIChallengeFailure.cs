/*
 * Failure banner for a lost boss challenge. On load it shows a localized texture, sets the hero
 * state to Lose, plays the lose animation, clears the boss and copies the boss ids into the role
 * data. After about 1.7 seconds Update closes the banner and broadcasts the lose notification for
 * other code to react to.
 */
using UnityEngine;

public class UIChallengeFailure :BaseUI 
{
    GameObject zheban;
    UITexture texMain;

    public UIChallengeFailure()
    {

    }
    public override EnumUIType GetUIType()
    {
        return EnumUIType.ui_challenge_failure;
    }

    float allTime = 1.699f;  //总的1.7秒

    protected override void OnLoad()
    {
        base.OnLoad();
        texMain = transform.FindChild("ChallengeFailure").GetComponent<UITexture>();
        string path = Singleton<LanguageManager>.Instance.GetSpriteNameValue("texture_challenge_fail");

        Texture texture = Resources.Load("challenge/" + path) as Texture;
        texMain.mainTexture = texture;

        MainPanel = this.gameObject.GetComponent<UIPanel>();

        isTweenScal = true;

        GlobalManager.currentHeroState = HeroState.Lose;


        zheban = transform.FindChild("zheban").gameObject;


        ModuleManager.Instance.GetModule<HeroModule>().PlayAnimation(1, "lose", false);
        ModuleManager.Instance.GetModule<MonsterModule>().ClearBoss();


        base.transform.localPosition = new Vector3(0, 100, 0); 
        // Runs after ClearBoss, so it copies whatever BossId and BossTypeId MonsterModule still
        // holds at that point.
        challengeBossFail();
    }



    void Update()
    {
        if (allTime > 0)
        {
            allTime -= Time.deltaTime;
        }
        if (allTime <= 0)
        {
            UIManager.Instance.CloseUI(EnumUIType.ui_challenge_failure);
            // CloseUI is called first, then the lose notification goes out with this panel as
            // sender and no data.
            MessageController.Instance.SendNotification(MessageTypes.LocalMessageType.Game_FightScene_ChallengeBossLose.ToString(),this,null);
        }
    }

    /// <summary>
    /// 当挑战boss失败时，调用此方法用于记录当前关的bossID和bossTypeID
    /// </summary>
    private void challengeBossFail()
    {
        NetMessageStation.Instance.RoleDataTable.BossId = ModuleManager.Instance.GetModule<MonsterModule>().BossId;
        NetMessageStation.Instance.RoleDataTable.BossTypeId = ModuleManager.Instance.GetModule<MonsterModule>().BossTypeId;
    }
}
