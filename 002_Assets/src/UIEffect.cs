/*
 * Loads the UI effect prefab from Resources and starts effects through EffectManager. Each result
 * is placed under this object on the UI effect layer before it is handed to the caller.
 */
using UnityEngine;


/// <summary>
/// エフェクトを生成するクラスです
/// </summary>
public class UIEffect : MonoBehaviour
{
    [SerializeField]
    private UIPanel                          m_panel;

    /// <summary>
    /// UIエフェクト生成
    /// </summary>
    public static UIEffect Create()
    {
        var resource = Resources.Load("ui/Common/UIEffect");

        UIEffect effect = null;
        // Returns null when the prefab cannot be loaded.
        if( resource != null )
        {
            effect = ( Instantiate( resource ) as GameObject ).GetComponent<UIEffect>();
        }
        return effect;
    }

	/// <summary>
	/// エフェクト再生
	/// </summary>
	/// <param name="effect_id">再生エフェクトid</param>
	/// <param name="stay_time">エフェクト再生時間</param>
	/// <param name="start_time">エフェクト開始時間、エフェクトの残り時間がこの時間き刷ったら再生を開始する</param>
	public void AddEffect(System.Action<EffectController> dst, string effect_id, float stay_time, float start_time)
	{
		// Captured so the callback can tell whether this object was destroyed before the effect
		// arrived; Unity's == reports destroyed objects as null.
		var game_object = gameObject;

        EffectManager.StartEffect
		( 
			(result) =>
			{
				if (game_object == null)
					return;

				result.transform.parent = transform;
				// Reset to the local origin after reparenting, so the effect sits exactly on this
				// object.
				result.transform.localPosition = Vector3.zero;
				CommonApiBase.SetLayer( result.transform, AvabelLayerMask.inst.UI_EFFECT );

				dst(result);
			},
			effect_id,
			stay_time, 
			start_time 
		);
	}
}
