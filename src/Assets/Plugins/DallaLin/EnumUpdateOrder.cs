/// <summary>
/// Order in which Game calls the registered IUpdate objects each frame, lower first.
/// </summary>
public enum EnumUpdateOrder
{
    /// <summary>
    /// The only order, with value 0.
    /// </summary>
    First
}
