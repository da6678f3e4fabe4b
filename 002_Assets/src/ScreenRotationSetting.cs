/// <summary>
/// 端末の「画面の自動回転」の設定
/// </summary>
public class ScreenRotationSetting
{
    /// <summary>
    /// 自動回転が有効か。自動回転の設定は Android / iOS 端末の OS にしかなく、PC（Windows）は常に横向き
    /// </summary>
    public bool GetAutoRotation()
    {
        return false;
    }
}
