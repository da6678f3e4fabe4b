/*
 * Plays a camera animation clip on this GameObject while the player camera is disabled, fading the
 * screen out as the clip ends and back in afterwards. Init must run first to cache the Animation
 * and the starting rotation. Play starts timing, and Update compares elapsed time with the fade
 * view's state to finish. Dispose re-enables the camera and removes this component.
 */
using UnityEngine;

public class AttachCameraAnimation : MonoBehaviour
{
	private float	startTime;
	private float	animLength;
	private float	fadeTime;
	private Quaternion	prevRotation;
	private Animation	anim;

	
	private bool	isPlaying;
	public bool	IsPlaying { get{ return isPlaying; } private set { isPlaying = value; } }

	private bool	isFailed;
	public bool	IsFailed { get{ return isFailed; } private set { isFailed = value; } }


	void Awake ()
	{
		IsPlaying = false;
		IsFailed = false;
		startTime = 0;
		animLength = 0;
		fadeTime = 0;
		prevRotation = Quaternion.identity;
		anim = null;
	}


	public void Init(float fadeTime)
	{
		IsPlaying = false;
		IsFailed = false;
		this.fadeTime = fadeTime;
		anim = this.gameObject.GetComponent<Animation>();
		// When set, Play and AdjustAnimationStartPosition return without doing anything.
		if(anim == null || anim.clip == null) IsFailed = true;

		prevRotation = transform.rotation;
	}

	public void DisplaySetting(bool showFldPlayer, bool showUI)
	{
		UIManager.MainUIVisible = showUI;
		if(GameSystem.inst) GameSystem.inst.game_system_panel_enabled = showUI;
		if( AchievementManager.m_inst ) AchievementManager.m_inst.IsProcessLaterPacket = !showUI;
		if( FieldPlayerManager.inst ) FieldPlayerManager.inst.SetOtherFieldPlayerVisible(showFldPlayer);
	}

	public void AdjustAnimationStartPosition()
	{
		if(anim == null || anim.clip == null) return;

		if(PlayerCamera.inst) PlayerCamera.inst.enabled = false;
		anim[anim.clip.name].time = 0;
		anim.Play();
		// Sampling at time 0 and then stopping moves the camera to the clip's first pose without
		// playing it.
		anim.Sample();

		anim.Stop();

		IsPlaying = false;
	}

	public void Play()
	{
		if(anim == null || anim.clip == null) return;

		if(PlayerCamera.inst) PlayerCamera.inst.enabled = false;
		animLength = anim.clip.length;
		startTime = Time.time;
		IsPlaying = true;
		anim.Play();
	}

	public void Skip()
	{
		if(IsPlaying == false) return;

		// With length zero, Update's thresholds are reached at once, so the fade out starts and
		// the clip ends within the next frames.
		animLength = 0;
	}

	public void Dispose()
	{
		if(PlayerCamera.inst) PlayerCamera.inst.enabled = true;
		Destroy(this);
	}

	void Update ()
	{
		if(IsPlaying == false) return;

		// For example, with startTime 10, length 5 and fadeTime 1, the fade out starts at 14 and
		// the end step runs at 15.
		if(UGUI.FadeView.instance.isIdle && Time.time >= startTime+animLength-fadeTime)
			UGUI.FadeView.instance.FadeOut(fadeTime);

		if(UGUI.FadeView.instance.isFadeWait && Time.time >= startTime+animLength) {
			UGUI.FadeView.instance.FadeIn(fadeTime);
			Animation a = this.gameObject.GetComponent<Animation>();
			a.Stop();
			// With the clip cleared, a later Play returns early.
			a.clip = null;

			if(PlayerCamera.inst) PlayerCamera.inst.enabled = true;
			transform.rotation = prevRotation;
			IsPlaying = false;
		}
	}

}
