using UnityEngine;

/// <summary>
/// A damage number floating up from a monster.
/// </summary>
public class BloodFloatEffect : MonoBehaviour
{
    /// <summary>
    /// Starts floating.
    /// </summary>
    public void StartMove()
    {
    }
}
