/// <summary>
/// Base of the game's scenes; MySceneManager makes one from its SceneInfo and loads it.
/// </summary>
public class BaseScene
{
    public SceneInfo SceneInfo { get; set; }

    /// <summary>
    /// Loads the scene.
    /// </summary>
    public virtual void Load()
    {
    }
}
