/*
 * Button counterpart of the close command: destroys the assigned object (deferred to frame end by
 * Destroy), then clears invalidGamePlay and shows the main UI.
 */
using UnityEngine;

/// <summary>
/// 引数で指定したウィンドウオブジェクトを破棄するコンポーネント
/// </summary>
public class CloseWindowComponent : ButtonCommandComponent
{
    /// <summary>
    /// 切り替える時に一緒に破棄するウィンドウオブジェクト
    /// </summary>
    private GameObject m_destroy_object;

    public GameObject destroy_object
    {
        set { m_destroy_object = value; }
    }

    //------------------------------------------------------------------
    #region ICommand
    public override void Execute()
    {
        Destroy(this.m_destroy_object);

        SceneManager.invalidGamePlay = false;

        UIManager.MainUIVisible = true;
    }
    #endregion
}
