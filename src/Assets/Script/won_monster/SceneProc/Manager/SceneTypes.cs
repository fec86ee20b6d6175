/// <summary>
/// Scene ids (MySceneManager registers scenes under (int)SceneEnum).
/// </summary>
public class SceneTypes
{
    public enum SceneEnum
    {
        /// <summary>
        /// Fight is 0, the id under which the Fight scene file is registered.
        /// </summary>
        Fight,
    }
}
