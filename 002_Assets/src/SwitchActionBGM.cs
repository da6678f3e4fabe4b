/*
 * When cleared, cross-fades the BGM to the clip set through old_bgm_clip, if any, then destroys
 * its own game object.
 */
using UnityEngine;

public class SwitchActionBGM : ISwitchAction {
	private AudioClip m_old_bgm_clip;
	public AudioClip old_bgm_clip { set { m_old_bgm_clip = value; } }

	public override void ClearAction()
	{
		if( m_old_bgm_clip != null ) {
			SoundManager.inst.BgmCrossFade (m_old_bgm_clip);
		}

		Destroy (gameObject);
	} 
}
