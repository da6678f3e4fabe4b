/// <summary>
/// ポータルの見た目（EffectManager のポータルエフェクトの並び）
/// </summary>
public enum PortalLooksType
{
    /// <summary>入口</summary>
    Entrance,
    /// <summary>フィールド間の移動</summary>
    Field,
}
