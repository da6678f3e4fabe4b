/*
 * When a switch connection is cancelled, passes the EffectController on this GameObject to the
 * scene's effect manager for removal.
 */
using UnityEngine;

/// <summary>
/// スイッチアクション　エフェクト
/// </summary>
public class SwitchActionEffect : ISwitchAction
{
    /// <summary>
    /// 接続の中止
    /// </summary>
    public override void ClearAction()
    {
        EffectController effectController = this.gameObject.GetComponent<EffectController>();
        // If the GameObject has no EffectController, ClearAction does nothing.
        if(effectController != null)
        {
            SceneManager.effectManager.RemoveEffect(effectController);
        }
    }
}
