/// <summary>
/// 端末の権限チェック
/// </summary>
public interface ICheckPermission
{
    /// <summary>
    /// 必要な権限が全て許可されたか
    /// </summary>
    bool IsAllowed { get; }
}
