/*
 * Drives several child tweeners from one timeline: they are disabled so they don't run on their
 * own, then each is sampled with this tween's factor on every update.
 */
using UnityEngine;


public class TweenMulti : UITweener
{
	[SerializeField] UITweener[] m_tweens = null;
	private int m_tween_count = 0;

	private void Awake()
	{
		m_tween_count = m_tweens.Length;
		for( int i = 0; i < m_tween_count; ++i )
		{
			m_tweens[ i ].enabled = false;
		}
	}

	protected override void OnUpdate( float factor, bool isFinished )
	{
		for( int i = 0; i < m_tween_count; ++i )
		{
			m_tweens[ i ].Sample( factor, isFinished );
		}
	}

}
