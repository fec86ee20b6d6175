using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The fight scene: it holds the assets of the current background, its monsters and bosses. Once its file is
/// loaded it puts up what the scene holds (the main camera), opens the main screen and starts the hero and the round.
/// </summary>
public class FightScene : BaseScene
{
    /// <summary>
    /// The current background's asset names: the background and its three rooms, its monsters, its bosses.
    /// </summary>
    private List<string> bgNames = new List<string>();
    private List<string> monsterNames = new List<string>();
    private List<string> bossNames = new List<string>();

    /// <summary>
    /// The gold monster and the chest monster (the same on every background; the pool loads them by bg_list's
    /// gold_monster_name and baoxiang_monster_name), and the chance that a monster is one of them.
    /// </summary>
    private const string goldMonsterName = "gold_monster";
    private const string chestMonsterName = "baoxiang_monster";
    public const float GoldMonsterChance = 0.05f;
    public const float ChestMonsterChance = 0.05f;

    /// <summary>
    /// Subscribes before base.Load, so the sceneLoaded event of this load is not missed.
    /// </summary>
    public override void Load()
    {
        SceneManager.sceneLoaded += onSceneLoaded;
        base.Load();
    }

    private void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // sceneLoaded fires for every scene that loads. Any other scene returns here and leaves
        // the handler subscribed.
        if (scene.name != SceneInfo.FileName)
        {
            return;
        }
        // Unsubscribes before any setup, so a later load of the same file does not run this setup
        // again through this instance.
        SceneManager.sceneLoaded -= onSceneLoaded;

        // At z -10 the camera sits in front of objects placed at z 0.
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraFllow>();

        // true selects the next background. Its loads start here, before the main screen opens.
        PreLoadAssets(true);
        UIManager.Instance.OpenUI(EnumUIType.ui_main, typeof(UIMain));
        ModuleManager.Instance.GetModule<MailModule>().CheckMailTX();
        UIManager.Instance.OpenUI(EnumUIType.ui_main_auxskill, typeof(UIAuxeSkill));
        // the skills used before the login go on cooling down for what the server says is left
        ModuleManager.Instance.GetModule<SkillModule>().JudgeAuxSkillContinueCd();
        UIManager.Instance.CloseUI(EnumUIType.ui_login_panel);
        Game.Instance.LoadingObj.Visible = false;
        ModuleManager.Instance.GetModule<HeroModule>().InitializeHero(null);
        // a new player's first steps: the main screen's guide (the hero waits on round 1 until it ends)
        ModuleManager.Instance.GetModule<GuideModule>().ShowMainUIGuide();
        // a hook that ran at the login goes on (its panel with the time left), or ends when its time is over
        ModuleManager.Instance.GetModule<HookModule>().CheckIsHookState();

        // The notice board is not among the panels preloaded from Resources: it comes from the bundles.
        Singleton<PoolManager>.Instance.AyncLoadObj("ui_notice_panel.prefab", obj =>
        {
            UIManager.Instance.OpenUI(EnumUIType.ui_notice_panel, typeof(UINotice));
        });
    }

    /// <summary>
    /// Loads the assets of the next background (isPass) or of the previous one.
    /// </summary>
    public void PreLoadAssets(bool isPass)
    {
        List<List<string>> names = ModuleManager.Instance.GetModule<BackGroundModule>().GetPreLoadAssetsNameList(isPass);
        // A null result keeps the previous names and starts no loads.
        if (names == null)
        {
            return;
        }
        // names holds three lists in this order: background names, monster names, boss names.
        bgNames = names[0];
        monsterNames = names[1];
        bossNames = names[2];
        foreach (List<string> list in names)
        {
            foreach (string name in list)
            {
                // There is no callback, so nothing here waits for these loads to finish.
                Singleton<PoolManager>.Instance.AyncLoadObj(name, null);
            }
        }
    }

    /// <summary>
    /// The background prefab, then the three room prefabs.
    /// </summary>
    public List<UnityEngine.Object> GetBackGroundGroup()
    {
        List<UnityEngine.Object> group = new List<UnityEngine.Object>();
        foreach (string name in bgNames)
        {
            group.Add(Singleton<PoolManager>.Instance.GetObj(name));
        }
        // The first name is the background. An empty list, or an object that is not a GameObject,
        // gives null and skips the setup below.
        GameObject background = group.Count > 0 ? group[0] as GameObject : null;
        // The GetComponent check means a background that has already been set up never gets a
        // second BgController.
        if (background != null && background.GetComponent<BgController>() == null)
        {
            // What the background prefab holds (it is not in the repo): BgController, and the tag the hero finds it by.
            background.AddComponent<BgController>();
            background.tag = "BackGroundCamera";
        }
        return group;
    }

    /// <summary>
    /// A new monster, or a new boss at a boss point. A monster is now and then the gold monster (more gold) or the
    /// chest monster (a chest drop), more often with the miracles that make them show more.
    /// </summary>
    public GameObject GetMonster(bool isEndlessPoint)
    {
        // In the endless rounds there is never a boss, even at a boss point.
        bool isBoss = !isEndlessPoint && ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Type == PointType.Boss;
        List<string> names = isBoss ? bossNames : monsterNames;
        // An empty names list makes the index 0, and the lookup throws.
        string name = names[Random.Range(0, names.Count)];
        if (!isBoss)
        {
            MiracleModule miracle = ModuleManager.Instance.GetModule<MiracleModule>();
            // Example: a miracle value of 0.2 gives 0.05 * 1.2 = 0.06.
            float goldChance = GoldMonsterChance * (1f + miracle.GlodMonsterShowValue());
            // One roll decides both kinds: below goldChance it is the gold monster, and the band
            // just above it is the chest. Example: with no miracles, rolls under 0.05 give gold
            // and rolls from 0.05 to 0.10 give the chest.
            float roll = Random.value;
            if (roll < goldChance)
            {
                name = goldMonsterName;
            }
            else if (roll < goldChance + ChestMonsterChance * (1f + miracle.ChestMonsterShowValue()))
            {
                name = chestMonsterName;
            }
        }
        GameObject monster = Singleton<PoolManager>.Instance.GetMonsterObj(name);
        // the tag that the prefab holds (it is not in the repo), by which monsters and bosses are found and cleared
        monster.tag = isBoss ? "Boss" : "Monster";
        return monster;
    }

    /// <summary>
    /// A new instance of the boss of a guard transcript: the monster gard_boss_&lt;id&gt; of the pool.
    /// </summary>
    public GameObject GetGardTranscriptBoss(int id)
    {
        // The id is appended to the name, so an id of 3 gives gard_boss_3.
        GameObject boss = Singleton<PoolManager>.Instance.GetMonsterObj("gard_boss_" + id);
        boss.tag = "Boss";
        return boss;
    }
}
