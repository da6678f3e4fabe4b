/*
 * Plays one clip through an AudioSource on this GameObject, reusing an existing source or adding
 * one in Awake. CallSound places the object, sets volume, hearing distance and priority 128,
 * records the clip name and starts playback after the delay. If it has no source or no clip, it
 * destroys the object instead.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
	protected AudioSource m_AudioSource;               // サウンドソース

	protected string m_ClipName = string.Empty;

	public string ClipName
	{
		get { return m_ClipName; }
		set { m_ClipName = value; }
	}

	public bool IsSePlaying
	{
		get
		{
			// Reports false before Awake has set the source.
			if (m_AudioSource == null)
				return false;

			return m_AudioSource.isPlaying;
		}
	}

	public bool IsLoop
	{
		set
		{
			if (m_AudioSource != null)
			m_AudioSource.loop = value;
		}
	}

	void Awake()
	{
		m_AudioSource = GetComponent<AudioSource>();
		if (m_AudioSource == null)
		{
			m_AudioSource = gameObject.AddComponent<AudioSource>();
		}
	}


	public void CallSound(AudioClip clip, Vector3 pos, float delay, float volume, float max_hear)
	{
		if (m_AudioSource == null ||
				clip == null
				)
		{
			Destroy(gameObject);
			return;
		}

		m_AudioSource.clip			= clip;
		m_AudioSource.maxDistance	= max_hear;
		m_AudioSource.priority		= 128;
		m_AudioSource.volume		= volume;

		transform.position			= pos;
		transform.rotation			= Quaternion.identity;

		m_ClipName = clip.name;
		m_AudioSource.PlayDelayed(delay);
		return;
	}
}
