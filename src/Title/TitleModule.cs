/*
 * Loads player titles from a JSON resource into a dictionary keyed by TitleId when the module
 * loads. It maps a round number to one of eleven title ids through fixed ranges and returns that
 * title's name. Lookups of ids absent from the table return an empty string.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 玩家称号数据
/// </summary>
public class TitleData
{
    public TitleData() { }
    /// <summary>
    /// 称号Id(排名前100玩家以外的玩家称号)
    /// </summary>
    public int TitleId { get; set; }
    /// <summary>
    /// 称号名称
    /// </summary>
    public string TitleName { get; set; }
}
public class TitleModule : BaseObject
{
    /// <summary>
    /// 玩家称号字典
    /// </summary>
    private Dictionary<int, TitleData> playerTitleDic = new Dictionary<int, TitleData>();

    public TitleModule()
    {
        AutoRegisterToModuleManager = true;
    }

    protected override void OnLoad()
    {
        initTitleData();
    }
    /// <summary>
    /// 初始化玩家称号
    /// </summary>
    private void initTitleData()
    {
        Object o = Resources.Load("data/player_title_list");
        TextAsset text = o as TextAsset;
        string str = text.text;
        JsonData jd = JsonMapper.ToObject(str);
        // With no PlayerTitles key the dictionary stays empty and every lookup returns an empty
        // string.
        if (jd.Keys.Contains("PlayerTitles"))
        {
            JsonData playerTitleJD = jd["PlayerTitles"];
            for (int i = 0; i < playerTitleJD.Count; i++)
            {
                TitleData td = new TitleData();
                JsonData jdT = playerTitleJD[i];
                // A missing TitleId leaves the id at 0; a repeated id makes Add throw
                // ArgumentException.
                if (jdT.Keys.Contains("TitleId"))
                {
                    td.TitleId = int.Parse(jdT["TitleId"].ToString());
                }
                if (jdT.Keys.Contains("TitleName"))
                {
                    td.TitleName = jdT["TitleName"].ToString();
                }
                playerTitleDic.Add(td.TitleId, td);
            }
       }
    }
    /// <summary>
    /// 获取玩家称号
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private string getPlayerTitleName(int id)
    {
        string title = string.Empty;
        // Unknown ids yield string.Empty rather than throwing.
        if (playerTitleDic.ContainsKey(id))
        {
            title = playerTitleDic[id].TitleName;
        }
        return title;
    }

    /// <summary>
    /// 根据传来的round判断是获取哪一个层次的称号
    /// </summary>
    /// <param name="round"></param>
    /// <returns></returns>
    public string GetPlayerTitleName(int round)
    {
        string title = string.Empty;
        int id = 0;
        // Each range includes its lower bound and excludes its upper one: round 49 gives id 1,
        // round 50 gives id 2, and round 7000 or more gives id 11. Round 0 or a negative round
        // matches nothing and keeps id 0, which finds a title only if the table has TitleId 0.
        if (round > 0 && round < 50)
        {
            id = 1;
        }
        else if (round >= 50 && round < 200)
        {
            id = 2;
        }
        else if (round >= 200 && round < 500)
        {
            id = 3;
        }
        else if (round >= 500 && round < 1000)
        {
            id = 4;
        }
        else if (round >= 1000 && round < 1500)
        {
            id = 5;
        }
        else if (round >= 1500 && round < 2200)
        {
            id = 6;
        }
        else if (round >= 2200 && round < 3000)
        {
            id = 7;
        }
        else if (round >= 3000 && round < 4000)
        {
            id = 8;
        }
        else if (round >= 4000 && round < 5500)
        {
            id = 9;
        }
        else if (round >= 5500 && round < 7000)
        {
            id = 10;
        }
        else if (round >= 7000)
        {
            id = 11;
        }
        title = getPlayerTitleName(id);
        return title;
    }
}
