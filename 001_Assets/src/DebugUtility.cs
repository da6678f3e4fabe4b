using UnityEngine;

public static class DebugUtility
{
    /// <summary>
    /// 想定外のデータを報告する
    /// </summary>
    /// <param name="message">メッセージ</param>
    /// <param name="is_break">デバッガで停止するか</param>
    public static void Break(string message, bool is_break)
    {
        Debug.LogError(message);
        if (is_break && System.Diagnostics.Debugger.IsAttached)
        {
            System.Diagnostics.Debugger.Break();
        }
    }
}
