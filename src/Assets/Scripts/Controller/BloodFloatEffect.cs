using UnityEngine;

/// <summary>
/// A damage number floating up from a monster (on the number prefabs of pool "Blood"); once it has floated it goes
/// back to its pool.
/// </summary>
public class BloodFloatEffect : MonoBehaviour
{
    /// <summary>
    /// How long a number floats, and how far up it goes in that time (in world units).
    /// </summary>
    private const float floatTime = 1f;
    private const float floatHeight = 0.5f;

    private float timeLeft;

    /// <summary>
    /// Starts floating.
    /// </summary>
    public void StartMove()
    {
        timeLeft = floatTime;
    }

    void Update()
    {
        if (timeLeft <= 0f)
        {
            return;
        }
        transform.position += Vector3.up * (floatHeight / floatTime * Time.deltaTime);
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0f)
        {
            PathologicalGames.PoolManager.Pools["Blood"].Despawn(transform);
        }
    }
}
