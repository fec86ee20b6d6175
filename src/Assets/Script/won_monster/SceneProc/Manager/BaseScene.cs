using UnityEngine.SceneManagement;

/// <summary>
/// Base of the game's scenes; MySceneManager makes one from its SceneInfo and loads it.
/// </summary>
public class BaseScene
{
    public SceneInfo SceneInfo { get; set; }

    /// <summary>
    /// Loads the scene's file and makes this the current scene.
    /// </summary>
    public virtual void Load()
    {
        // LoadScene finishes in a later frame, so CurrentScene is set before the new scene's
        // objects exist.
        SceneManager.LoadScene(SceneInfo.FileName);
        Game.Instance.CurrentScene = this;
    }
}
