using UnityEngine;

/// <summary>
/// スイッチアクション　SE
/// </summary>
public class SwitchActionSE : ISwitchAction
{
    /// <summary>
    /// 接続の中止
    /// </summary>
    public override void ClearAction()
    {
        AudioSource source = this.gameObject.GetComponent<AudioSource>();
        if(source != null)
        {
            source.Stop();
        }
    }
}
