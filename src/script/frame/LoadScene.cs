using UnityEngine;

/// <summary>
/// What the "Load" scene starts: fills the object pool (its progress on the loading screen), creates and loads the
/// modules, sets up their data, then changes to the fight scene.
/// </summary>
public class LoadScene : MonoBehaviour
{
    void Start()
    {
        // after a restart the pool of the last session goes first
        Singleton<PoolManager>.Instance.Release();
        Singleton<PoolManager>.Instance.Init(onPoolReady);
    }

    private void onPoolReady()
    {
        foreach (BaseObject module in CreateModules())
        {
            module.Load();
        }
        Singleton<DataInitManager>.Instance.Init();
        MySceneManager.Instance.RegisterBaseScene();
        MySceneManager.Instance.ChangeScene((int)SceneTypes.SceneEnum.Fight);
    }

    /// <summary>
    /// Every module, in the order they load: RoleEquipmentModule before the modules whose sums its OnLoad adds up
    /// when they are there (skills, achievements, miracles, maids, hero: DataInitManager adds them up once all are);
    /// MailModule after HeroModule and MaidModule, which its OnLoad keeps.
    /// </summary>
    public static BaseObject[] CreateModules()
    {
        return new BaseObject[]
        {
            new MainUIModule(),
            new RoundModule(),
            new BackGroundModule(),
            new MonsterModule(),
            new RoleEquipmentModule(),
            new HeroModule(),
            new SkillModule(),
            new MaidModule(),
            new MiracleModule(),
            new MiracleBookModule(),
            new AchieveModule(),
            new StatisticsModule(),
            new TitleModule(),
            new ShopModule(),
            new SignUpModule(),
            new HookModule(),
            new GuardModule(),
            new AltarModule(),
            new ReincarnModule(),
            new RanklistModule(),
            new ChatModule(),
            new BroadcastModule(),
            new SocietyModule(),
            new MailModule(),
            new ActiviyModule(),
            new GuideModule(),
            new ClickSEffectModule(),
        };
    }
}
