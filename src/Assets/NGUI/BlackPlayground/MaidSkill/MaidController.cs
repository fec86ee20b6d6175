/*
 * Plays random idle voice lines for the current maid. Start picks a clip prefix from the maid ID
 * and collects the matching clips from AudioManager, then a coroutine cycles through them forever.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Collections;

// 监听女仆的状态，并做出相应处理
public class MaidController : MonoBehaviour
{
    int id;
    string[] speakNames = { "vc_01", "vc_02", "vc_03", "vc_04", "vc_05" };
    List<string> excludedNames = new List<string>() 
    {
        "vc_01_l01", "vc_01_l12",
        "vc_02_l01", "vc_02_l13",
        "vc_03_l01", "vc_03_l12",
        "vc_04_l01", "vc_04_l12",
        "vc_05_l01", "vc_05_l12"
    };
    string currentNameKey = string.Empty;
    List<string> nameList = new List<string>();

    void Start()
    {
        id = NetMessageStation.Instance.RoleDataTable.CurrentMaidId;
        // IDs 1 to 5 map to speakNames[0..4]. Any other ID leaves the key empty, so Start returns
        // and no voice loop runs.
        if (id >= 1 && id < 6)
        {
            currentNameKey = speakNames[id - 1];
        }

        if (currentNameKey == string.Empty)
        { 
            return;
        }

        foreach (var item in AudioManager.DicAudioClip)
        {
            // This is a substring match on the prefix. For ID 3, "vc_03_l05" is kept and
            // "vc_03_l12" is dropped; the excluded names include the clips PowerGaugeController
            // plays during its cut-in.
            if (item.Key.Contains(currentNameKey) && !nameList.Contains(item.Key) && !excludedNames.Contains(item.Key))
            {
                nameList.Add(item.Key);
            }
        }
        StartCoroutine(speaking());
    }

    IEnumerator speaking()
    {
        yield return new WaitForSeconds(5f);
        if (nameList.Count == 0)
        {
            yield break;
        }

        int count = nameList.Count;
        while (true)
        {
            string name = nameList[Random.Range(0, count)];
            AudioManager.Instance.PlayAudioEffect(name, false);

            // The integer overload of Random.Range excludes the max, so the pause is 5 or 6
            // seconds.
            yield return new WaitForSeconds(Random.Range(5, 7));
        } 
    }
}
