/*
 * Closes a window: Execute destroys it immediately, clears SceneManager.invalidGamePlay and makes
 * the main UI visible again.
 */
using UnityEngine;

public class CloseButtonCommand : ICommand
{
    /// <summary>
    /// 切り替える時に一緒に破棄するウィンドウオブジェクト
    /// </summary>
    GameObject m_window_object;

    public CloseButtonCommand(GameObject window_object)
    {
        m_window_object = window_object;
    }

    public void Execute()
    {
        Object.DestroyImmediate(m_window_object);

        SceneManager.invalidGamePlay = false;

        UIManager.MainUIVisible = true;
    }
}
