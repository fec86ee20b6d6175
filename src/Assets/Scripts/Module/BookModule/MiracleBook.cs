using UnityEngine;
using System.Collections.Generic;



using LitJson;



public class MiracleBookData
{
    private int miracleBookID;
    private string miracleBookSpriteName;
    private string miracleBookName;
    private string miracleBookDes;

    public int MiracleBookID
    {
        get
        {
            return miracleBookID;
        }

        set
        {
            miracleBookID = value;
        }
    }

    public string MiracleBookSpriteName
    {
        get
        {
            return miracleBookSpriteName;
        }

        set
        {
            miracleBookSpriteName = value;
        }
    }

    public string MiracleBookName
    {
        get
        {
            return miracleBookName;
        }

        set
        {
            miracleBookName = value;
        }
    }

    public string MiracleBookDes
    {
        get
        {
            return miracleBookDes;
        }

        set
        {
            miracleBookDes = value;
        }
    }
}

public class MiracleBookModule : BaseObject
{

    private const string mairacleBookDataPath = "data/miraclebook_list";

    List<MiracleBookData> miracleBookDataList = new List<MiracleBookData>();

    private MiracleBookData maidData = new MiracleBookData();
                                    

    public MiracleBookModule()
    {
        AutoRegisterToModuleManager = true;
    }
    public List<MiracleBookData> MiracleBookDataList
    {
        get
        {
            return miracleBookDataList;
        }

    }
    protected override void OnLoad()
    {
        base.OnLoad();
        initLocalMiracleBookList();
    }

    public void initLocalMiracleBookList()
    {

        TextAsset szj = Resources.Load(mairacleBookDataPath) as TextAsset;
        string jsonStr = szj.text;

        JsonData root = null;

        root = JsonMapper.ToObject(jsonStr);

        if (root.Keys.Contains("MiracleBook"))
        {
            JsonData data = root["MiracleBook"];
            for (int i = 0; i < data.Count; i++)
            {
                MiracleBookData maidData = new MiracleBookData();

                JsonData payData = data[i];
                maidData.MiracleBookID = int.Parse(payData["MiracleBookID"].ToString());
                maidData.MiracleBookSpriteName = (string)payData["MiracleBookSpriteName"];
                maidData.MiracleBookName = (string)payData["MiracleBookName"];
                maidData.MiracleBookDes = (string)payData["MiracleBookDes"];

                miracleBookDataList.Add(maidData);
            }
        }
    }

}
