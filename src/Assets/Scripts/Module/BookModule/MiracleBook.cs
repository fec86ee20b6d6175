/*
 * Loads the book list from a JSON text resource into MiracleBookData entries when the module's
 * OnLoad runs; MiracleBookData only holds the four parsed values.
 */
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

    private const string miracleBookDataPath = "data/miraclebook_list";

    List<MiracleBookData> miracleBookDataList = new List<MiracleBookData>();

    private MiracleBookData bookData = new MiracleBookData();
                                    

    public MiracleBookModule()
    {
        AutoRegisterToModuleManager = true;
    }
    /// <summary>
    /// Returns the module's own list, so a caller that changes it changes the module's data.
    /// </summary>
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

        // If the resource is missing, the as-cast gives null and the next line throws a
        // NullReferenceException.
        TextAsset textAsset = Resources.Load(miracleBookDataPath) as TextAsset;
        string jsonStr = textAsset.text;

        JsonData root = JsonMapper.ToObject(jsonStr);

        // Without a top-level "MiracleBook" key the list stays empty. Otherwise each array element
        // becomes one entry, appended without clearing the list first, so a second call duplicates
        // the entries.
        if (root.Keys.Contains("MiracleBook"))
        {
            JsonData data = root["MiracleBook"];
            for (int i = 0; i < data.Count; i++)
            {
                MiracleBookData bookData = new MiracleBookData();

                JsonData jdBook = data[i];
                // Calling ToString before int.Parse accepts the ID whether the JSON holds a number
                // or a numeric string; 3 and "3" both give 3.
                bookData.MiracleBookID = int.Parse(jdBook["MiracleBookID"].ToString());
                // The explicit string casts expect these three fields to hold JSON strings.
                bookData.MiracleBookSpriteName = (string)jdBook["MiracleBookSpriteName"];
                bookData.MiracleBookName = (string)jdBook["MiracleBookName"];
                bookData.MiracleBookDes = (string)jdBook["MiracleBookDes"];

                miracleBookDataList.Add(bookData);
            }
        }
    }

}
