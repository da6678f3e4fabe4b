/// <summary>
/// Drop, experience and status bonus values, each paired with its remaining seconds.
/// </summary>
public struct CharSpecialBonusInfo
{
    public float dropup_val;
    public float dropup_rest_sec;
    public float expup_val;//经验累乘
    public float expup_rest_sec;
    public float statusup_val;
    public float statusup_rest_sec;
}
