/// <summary>
/// An object that Game calls each frame once it is registered (Game.RegisterUpdateObject).
/// </summary>
public interface IUpdate
{
    /// <summary>
    /// Place in the frame's order.
    /// </summary>
    EnumUpdateOrder Order { get; }

    /// <summary>
    /// Each callback gets the elapsed time in seconds.
    /// </summary>
    void OnUpdate(float ElapsedSeconds);

    void OnFixedUpdate(float ElapsedSeconds);

    void OnLateUpdate(float ElapsedSeconds);
}
