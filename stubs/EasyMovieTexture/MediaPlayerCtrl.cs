// Stand-in for Easy Movie Texture's MediaPlayerCtrl: plays nothing; a loaded movie is ready on the next frame and a played one ends on the next frame, firing OnReady / OnEnd.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, PLAYING, STOPPED, END }

	public enum MEDIAPLAYER_ERROR { }

	public Action OnReady;
	public Action OnEnd;
	public Action<MEDIAPLAYER_ERROR, MEDIAPLAYER_ERROR> OnVideoError;

	private MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	private bool loading;
	private float volume = 1f;

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return state;
	}

	public void Load(string fileName)
	{
		state = MEDIAPLAYER_STATE.NOT_READY;
		loading = true;
	}

	public void Play()
	{
		state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Stop()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING)
			state = MEDIAPLAYER_STATE.STOPPED;
	}

	public void UnLoad()
	{
		loading = false;
		state = MEDIAPLAYER_STATE.NOT_READY;
	}

	public void SetVolume(float volume)
	{
		this.volume = volume;
	}

	private void Update()
	{
		if (loading)
		{
			loading = false;
			state = MEDIAPLAYER_STATE.READY;
			if (OnReady != null)
				OnReady();
		}
		else if (state == MEDIAPLAYER_STATE.PLAYING)
		{
			state = MEDIAPLAYER_STATE.END;
			if (OnEnd != null)
				OnEnd();
		}
	}
}
