/*
 * When a switch connection is cancelled, asks the scene's NPC manager to destroy the
 * FieldPlayerController on this GameObject.
 */
using UnityEngine;

/// <summary>
/// スイッチアクション　NPC
/// </summary>
public class SwitchActionNPC : ISwitchAction
{
    /// <summary>
    /// 接続の中止
    /// </summary>
    public override void ClearAction()
    {
        FieldPlayerController npcController = this.gameObject.GetComponent<FieldPlayerController>();
        // If the GameObject has no such controller, ClearAction does nothing.
        if(npcController != null)
        {
            SceneManager.npcManager.DestroyNPC(npcController);
        }
    }
}
