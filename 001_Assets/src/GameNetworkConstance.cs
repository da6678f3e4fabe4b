/// <summary>
/// 通信用の定数.
/// </summary>
public struct GameNetworkConstance
{
    /// <summary> float と short の変換係数. </summary>
    public const float FLOAT_TO_SHORT_CONVERSION_FACTOR = 100f;
}
