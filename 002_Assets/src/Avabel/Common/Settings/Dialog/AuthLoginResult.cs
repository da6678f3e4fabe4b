namespace Avabel.Common.Settings.Dialog
{
    /// <summary>
    /// 認証(StartAuth)の結果
    /// </summary>
    public enum AuthLoginResult
    {
        /// 認証成功（この値の時だけログインを続ける）
        NoConnection = 16,
        /// メンテナンス中
        MAINTENANCE = 3,
        /// 更新が必要
        UPDATE = 2,
    }
}
