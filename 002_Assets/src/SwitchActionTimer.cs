/*
 * Each frame, checks a local-clock deadline set by SetRestTime and, once it has passed, calls
 * ClearAction on this GameObject's switch action.
 */
using UnityEngine;

/// <summary>
/// スイッチアクションのタイマー
/// </summary>
public class SwitchActionTimer : MonoBehaviour
{
    /// <summary>
    /// Until SetRestTime is called this holds DateTime's default, which is already past, so Update
    /// clears at once.
    /// </summary>
    private System.DateTime m_finish_time; // 終了時間

    /// <summary>
    /// 残り時間の長さで設定
    /// </summary>
    /// <param name="rest_time">残り時間の長さ</param>
    public void SetRestTime(System.TimeSpan rest_time)
    {
        this.m_finish_time = System.DateTime.Now + rest_time;
    }

    // 終了時間に応じて削除を行う
    void Update()
    {
        if(this.m_finish_time <= System.DateTime.Now)
        {
            ISwitchAction action = this.gameObject.GetComponent<ISwitchAction>();
            if(action != null)
            {
                action.ClearAction();
            }
        }
    }
}
