using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fight scene: it holds the assets of the current background, its monsters and bosses.
/// </summary>
public class FightScene : BaseScene
{
    /// <summary>
    /// Loads the assets of the next background (isPass) or of the previous one.
    /// </summary>
    public void PreLoadAssets(bool isPass)
    {
    }

    /// <summary>
    /// The background prefab, then the three room prefabs.
    /// </summary>
    public List<UnityEngine.Object> GetBackGroundGroup()
    {
        return null;
    }

    /// <summary>
    /// A new monster, or a new boss at a boss point.
    /// </summary>
    public GameObject GetMonster(bool isEndlessPoint)
    {
        return null;
    }

    /// <summary>
    /// A new instance of the boss of a guard transcript.
    /// </summary>
    public GameObject GetGardTranscriptBoss(int id)
    {
        return null;
    }
}
