using UnityEngine;

/// <summary>
/// スイッチアクション　メッセージ
/// </summary>
public class SwitchActionMessage : ISwitchAction
{
    public int textNo; // メッセージ番号

    /// <summary>
    /// 接続の中止
    /// </summary>
    public override void ClearAction()
    {
        if (this.textNo >= 0){
            UGUI.InformTextWindow.DeletePersistentText(this.textNo); // メッセージの削除
        }
        Destroy(this.gameObject); //自身を削除
    }
}
