using UnityEngine;

/// <summary>
/// Debug counters of a round (crits, time taken), written to the log when the round ends.
/// </summary>
public class TestData : Singleton<TestData>
{
    private int critCount;
    private float startTime;

    public void AddCritCount()
    {
        critCount++;
    }

    public void StartTime()
    {
        critCount = 0;
        startTime = Time.time;
    }

    public void ShowData()
    {
        Debug.Log("round time " + (Time.time - startTime).ToString("0.0") + " s, crits " + critCount);
    }
}
