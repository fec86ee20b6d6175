/*
 * Builds a word filter from a bundled newline-separated text resource and uses it to detect
 * sensitive words in text or mask them with a character.
 */
using UnityEngine;

public class BadWordsFilterManager : Singleton<BadWordsFilterManager>
{
    /// <summary>
    /// 不良词汇快速查询结构体
    /// </summary>
    private Sinan.Util.FastFilter filterObj;
    public void Init()
    {
        // Init must run before HasBadWords or Replace, which use this filter object.
        filterObj = new Sinan.Util.FastFilter();
        TextAsset ta = Resources.Load("data/bad_words_list") as TextAsset;
        string data = ta.text;
        // Carriage returns are stripped so that CRLF files split on '\n' leave no trailing '\r' in
        // the keys.
        data = data.Replace("\r", string.Empty);
        parse(data);
    }

    private void parse(string badWordTxt)
    {
       // Every line is added as a key, including an empty one left by a trailing newline.
       string[] badWordArr = badWordTxt.Split('\n');
        for (int i = 0; i < badWordArr.Length; i++)
        {
            filterObj.AddKey(badWordArr[i]);
        }
    }
    /// <summary>
    /// 是否含有敏感词
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public bool HasBadWords( string text)
    {
        return filterObj.HasBadWord(text);
    }
    /// <summary>
    /// 屏蔽字符
    /// </summary>
    /// <param name="text"></param>
    /// <param name="maskChar"></param>
    /// <returns></returns>
    public string Replace(string text, char maskChar = '*')
    {
        // Matches are masked with maskChar, '*' by default.
        return filterObj.Replace(text, maskChar);
    }
}
