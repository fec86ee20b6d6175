/// <summary>
/// Direction of a tap effect ("Type" of data/tx_list): 0 and 1 near, 2 far; only cast from the number.
/// </summary>
public enum TxDic
{
}
