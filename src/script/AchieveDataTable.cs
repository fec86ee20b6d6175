using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Text;

// 成就完成数据表
public class AchieveDataTable
{
    ///////////////////////// Private member //////////////////////
    /// <summary>
    /// Key:成就ID Value:完成数
    /// </summary>
    private Dictionary<int, int> dicCompleteNum = new Dictionary<int, int>();

    ///////////////////////// Public method //////////////////////
    public int Count
    {
        get { return dicCompleteNum.Count; }
    }

    public void SetAchieveVal(int aid, int val)
    {
        if (dicCompleteNum.ContainsKey(aid))
        {
            dicCompleteNum[aid] = val;
        }
        else
        {
            dicCompleteNum.Add(aid, val);
        }
    }

    public int GetAchieveVal(int aid)
    {
        if (dicCompleteNum.ContainsKey(aid))
        {
            return dicCompleteNum[aid];
        }

        return 0;
    }

    // 将加载之后返回的Json数据解码
    public void Init(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            JsonData data = jd[i];
            int aid = int.Parse(data["aid"].ToString());
            if (dicCompleteNum.ContainsKey(aid) == false)
            {
                dicCompleteNum.Add(aid, int.Parse(data["cn"].ToString()));
            }
        }
    }

    // 将数据转换为Json数据
    public JsonData ToJsonData()
    {

        var buffer = new System.Text.StringBuilder();
        var writer = new JsonWriter(buffer);
        writer.WriteArrayStart();
        foreach (KeyValuePair<int, int> kv in dicCompleteNum)
        {
            writer.WriteObjectStart();
            writer.WritePropertyName("aid");
            writer.Write(kv.Key);
            writer.WritePropertyName("cn");
            writer.Write(kv.Value);
            writer.WriteObjectEnd();
        }

        writer.WriteArrayEnd();
        return LitJson.JsonMapper.ToObject(buffer.ToString());
    }
}
