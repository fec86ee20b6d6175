/// <summary>
/// Debug counters of a round (crits, time taken).
/// </summary>
public class TestData : Singleton<TestData>
{
    public void AddCritCount()
    {
    }

    public void StartTime()
    {
    }

    public void ShowData()
    {
    }
}
