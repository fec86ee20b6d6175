/// <summary>
/// Request types of the server (NetDefine.GetRequestType).
/// </summary>
public enum EnumNetRequstType
{
    /// <summary>
    /// The only request type, so its value is 0.
    /// </summary>
    ROLE
}
