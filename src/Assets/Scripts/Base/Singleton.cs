/// <summary>
/// Base of the game's singletons: Instance is created on first use.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T instance;

    /// <summary>
    /// Created on first access, not at startup. T needs a public parameterless constructor.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
