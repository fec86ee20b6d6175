/*
 * Keeps a four-slot window of background ids, where slot 2 is the current point's background, slot
 * 3 the next and slot 1 the previous. On each point change it recreates the background object and
 * tells the main UI which backgrounds to show. Moving forward appends a new id and drops the
 * oldest, and going back rotates the window instead. New ids repeat the last id until a counter
 * reaches the change interval, then one is drawn at random from BackGroundData's ids. The
 * isPrevPoint flag, set by GetPrevBgId, tells UpdataBgId not to advance the window on the next
 * update.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using BigIntegerLibrary;

public class BackGroundModule : BaseObject
{
	GameObject backGround;
	private BackGroundData backGroundData = new BackGroundData();
    /// <summary>
    /// Set by GetPrevBgId and cleared by UpdataBgId after one update.
    /// </summary>
    private bool isPrevPoint = false;
    /// <summary>
    /// Number of randomGetBgId calls since the last random draw.
    /// </summary>
    private int bgCount = 0;
    private Dictionary<int, GameObject[]> Bgpool = new Dictionary<int, GameObject[]>();

	private List<int> bgIdList = new List<int>();
	private List<int> afterID=new List<int>();
    public BackGroundModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        // Background data must be loaded before InitBgIdList, which draws ids from it.
        backGroundData.InitLocalData();
        MessageController.Instance.AddNotification(MessageTypes.LocalMessageType.Game_FightScene_UpdateCPoint.ToString(), UpdataBgId);
        InitBgIdList();
    }


    public SpineNameInfo GetMonsterSpineNameInfo(string monsterName)
    {
        if (backGroundData.DicMonsterSpineInfos.ContainsKey(monsterName))
        {
            return backGroundData.DicMonsterSpineInfos[monsterName];
        }
        return null;
    }

    /// <summary>
    /// 得到上一场景背景Id
    /// </summary>
    /// <returns></returns>
    public int GetPrevBgId(bool isRemove)
    {
        isPrevPoint = true;
        int bgId = -1;
        // The window is only used once it holds at least four ids; otherwise -1 is returned.
        if (bgIdList.Count > 3)
        {
            bgId = bgIdList[1];
            if (isRemove) {
                int remove = bgIdList[0];
                // Shifts slots 0..2 up by one and keeps the old slot 0, e.g. [A,B,C,D] becomes
                // [A,A,B,C], so B becomes current and C next.
                for (int i = 3; i > 0; i--)
                {
					bgIdList[i] = bgIdList[i - 1];
                }
				bgIdList[0] = remove;
            }
            
        }
        return bgId;
    }

 
    /// <summary>
    /// 得到当前场景背景id
    /// </summary>
    /// <returns></returns>
    public int GetCurrentBgId()
    {
        if (bgIdList.Count > 3)
        {
            return bgIdList[2];
		}

        return -1;
    }
    /// <summary>
    /// 得到下一场景背景id
    /// </summary>
    /// <returns></returns>
    public int GetNextBgId(bool isAdd)
    {
        if (bgIdList.Count > 3)
        {
            // On points 0 and 1 the next background is the current one and the window is not
            // advanced.
            if (ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id<2)
            { 
                return bgIdList[2];
            }
            if (isAdd)
            {
                // Advancing appends a fresh id and drops slot 0 before slot 3 is read, so the
                // returned id is the new next one.
                updateBgIdList();
            }
            return bgIdList[3];
        }
        return -1;
    }
    /// <summary>
    /// 得到第二关背景id
    /// </summary>
    /// <returns></returns>
    public int GetPoint2BgId()
    {
        if (bgIdList.Count > 2)
        {
            return bgIdList[3];

        }
        return -1;
    }

    private int randomGetBgId(int bgChangeInterval = 1)
    {
        bgCount++;
        int count = 0;
        int index = 0;
        int bgID = 0;
        int checkNum = bgCount-1;
        // After a reset, calls 1 to 10 (with interval 10) repeat the last id and call 11 draws at
        // random, possibly the same id again.
        if (checkNum > 0&& checkNum % bgChangeInterval == 0)
        {
            bgCount = 0;
            count = backGroundData.BgIds.Count;
            index = UnityEngine.Random.Range(0, count);
            bgID = backGroundData.BgIds[index];
           
        }
		else if (bgIdList.Count > 0)
		{
			// Without a draw, the newest id in the window is repeated.
			bgID = bgIdList[bgIdList.Count - 1];
			
		}
        else
        {
            // An empty window with no draw due (the first call) still needs a starting id, so one
            // is drawn at random.
            count = backGroundData.BgIds.Count;
            index = UnityEngine.Random.Range(0, count);
            bgID = backGroundData.BgIds[index];
            
        }
        return bgID;
    }

    private void InitBgIdList()
    {
        // The first call draws at random and the second repeats it, so all four slots start with
        // the same id.
        int bgID = randomGetBgId(10);
        bgIdList.Add(bgID);
        bgIdList.Add(bgID);
        bgIdList.Add(bgID);
        bgIdList.Add(randomGetBgId(10));
    }

    /// <summary>
    /// 获取预加载资源列表
    /// </summary>
    /// <param name="isPass">是否通关</param>
    /// <returns>预加载列表</returns>
    public List<List<string>> GetPreLoadAssetsNameList(bool isPass)
    {
        int bgID = 0;
        if (isPass)
        {
            // Passing only peeks at the next id, while failing calls GetPrevBgId(true), which
            // rotates the window and sets isPrevPoint.
            bgID = GetNextBgId(false);
        }
        else
        {
            bgID = GetPrevBgId(true);
        }

        List<List<string>> preLoadList = new List<List<string>>();
        BackGroundItem bgItem = backGroundData.GetBgItem(bgID);
        if (bgItem == null)
        {
            Debug.LogError("Get background item fail");
            return null;
        }
		// The result holds three lists in order: background, monster and boss asset names.
		preLoadList.Add(bgItem.BgNames);
        preLoadList.Add(bgItem.MonsterNames);
        preLoadList.Add(bgItem.BossNames);
       
        return preLoadList;
    }

    private List<UnityEngine.Object> getBackGround()
    {
		List<UnityEngine.Object> backGroundList = null;
        FightScene fight = null;
        // Returns null unless the current scene is a FightScene.
        if (Game.Instance.CurrentScene is FightScene)
        {
            fight = Game.Instance.CurrentScene as FightScene;
        }
        if (fight != null)
        {
            backGroundList = fight.GetBackGroundGroup();
        }
        return backGroundList;
    }
    private int  GetNextPointBgId()
    {
        int count = backGroundData.BgIds.Count;
        int index = UnityEngine.Random.Range(0, count);
       int  currentBGId = backGroundData.BgIds[index];
        afterID.Add(currentBGId);
        addBgId(currentBGId);
        return bgIdList[1];
    }


    private void addBgId(int id)
    {

        if (bgIdList.Count == 0)
        {
            bgIdList.Add(id);
            bgIdList.Add(id);
        }
        else
        {
            bgIdList.Add(id);
        }
  

        if (bgIdList.Count > 3)
        {
            bgIdList.RemoveAt(0);
        }
    }


    public void UpdataBgId(Notification notify)
    {
        MainUIModule mainUim = ModuleManager.Instance.GetModule<MainUIModule>();
      
        // The old background instance is destroyed before the new one is built.
        RemoveBgGroup();
        CreateBackGround();

        if (ModuleManager.Instance.GetModule<RoundModule>().CurrentPoint_Id > 1)
        {
          
            // Bgchange receives the next id before the window moves; BgAfter then gets it again
            // after an advance, or without one when returning to a previous point.
            mainUim.Bgchange(isPrevPoint, GetCurrentBgId(), GetNextBgId(false));
            if (isPrevPoint)
            {
                isPrevPoint = false;
                mainUim.BgAfter(GetNextBgId(false));
			} else {
				mainUim.BgAfter(GetNextBgId(true));
			}

        }
        else {
            // Point 1 shows the current background and preloads the one for point 2.
            mainUim.BgFirst(GetCurrentBgId());
            mainUim.BgAfter(GetPoint2BgId());

        }
    }


    private void updateBgIdList()
    {
		// Appending before removing keeps the window at its size of four.
		bgIdList.Add(randomGetBgId(10));
		if (bgIdList.Count > 0)
		{
			bgIdList.RemoveAt(0);
		}
		else
		{
			Debug.Log("bgIdList error is empty");
		}
    }


    public void CreateBackGround()
    {
        GameObject player = GameObject.FindGameObjectWithTag("PlayerRole");
        if (player != null)
        {
            Generator gen = player.GetComponent<Generator>();
            // Generator updates are switched off while its rooms are replaced, and Init is called
            // once they are set.
            gen.CanUpdate = false;

            List<UnityEngine.Object> backGroundGroup = getBackGround();
            if (backGroundGroup.Count > 0)
            {

                // The first object in the group is instantiated as the backdrop at (0, 20, 0).
                backGround = UnityEngine.Object.Instantiate(backGroundGroup[0]) as GameObject;
                Utilities.ResetShader(backGround);
                backGround.transform.position = new Vector3(0, 20, 0);
                backGround.transform.rotation = Quaternion.identity;
                BgController bgC = backGround.GetComponent<BgController>();
                // The background controller is enabled only while the game state is Start.
                if (bgC != null && ModuleManager.Instance.GetModule<HookModule>().CurrentGameState == (int)GameStatePlaying.Start)
                {
                    bgC.enabled = true;
                }
            }

            // Rooms are filled only when the group holds more than three objects; otherwise all
            // three are set to null.
            GameObject item1 = backGroundGroup.Count > 3 ? backGroundGroup[1] as GameObject : null;
            GameObject item2 = backGroundGroup.Count > 3 ? backGroundGroup[2] as GameObject : null;
            GameObject item3 = backGroundGroup.Count > 3 ? backGroundGroup[3] as GameObject : null;
            gen.availableRooms[0] = item1;
            gen.availableRooms[1] = item2;
            gen.availableRooms[2] = item3;
            gen.Init();
        }
    }


    private void RemoveBgGroup()
    {
		if (backGround != null)
		{
			UnityEngine.Object.Destroy(backGround);
		}
		
	}

}
