/*
 * Plays background music and positional sound effects for the whole game from one object that
 * survives scene loads. Awake registers the instance as inst, sets up two BGM sources and hooks
 * the settings callbacks. Each frame, Update clears finished effect controllers, advances any BGM
 * fade and asks the voice manager to unload voices. BGM calls set a fade start time, a duration
 * and a state, and BgmUpdate then drives the volumes from these. Effects load their clip through a
 * shared cache in GlobalResources and must pass count and distance limits. They are then played by
 * SoundController instances spawned from a prefab and tracked in m_SoundCtrlList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Config;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// BgmUpdate returns at once in Wait and Playing; only FadeIn and FadeOut change volumes each
	/// frame.
	/// </summary>
	enum BgmState : byte
	{
		Wait,
		FadeIn,
		FadeOut,
		Playing
	}

	/// <summary>
	/// Limit on tracked effect controllers, checked by AddSound before it spawns another one.
	/// </summary>
	readonly int MAX_SE_NUM = 10;
	/// <summary>
	/// Most controllers allowed to play the same clip name at once; a request that finds this many
	/// is dropped.
	/// </summary>
	readonly int MAX_SOME_SE_NUM = 3;
	/// <summary>
	/// Hearing radius in world units around audioListenerTransform; it is also passed to every
	/// spawned SoundController.
	/// </summary>
	readonly float MAX_SE_DISTANCE_HEAR = 25;

	float m_BgmFadeStartTime;
	float m_BgmFadeTime;
	BgmState m_BgmState;
	GameObject m_AudioSourcePrefab;
	List<SoundController> m_SoundCtrlList;

	/// <summary>
	/// Primary BGM source, taken from this object's AudioSource; it always carries the current
	/// track.
	/// </summary>
	AudioSource m_BgmAudioSource;
	public AudioSource BgmAudioSource { set { m_BgmAudioSource = value; } get { return m_BgmAudioSource; } }

	/// <summary>
	/// Second source added in Awake; during a cross-fade it keeps the outgoing track playing while
	/// its volume falls.
	/// </summary>
	AudioSource m_BgmAudioSource2;
	/// <summary>
	/// Name of the clip last passed to PlayBgm; incoming clip names are compared with it to avoid
	/// restarting the same track.
	/// </summary>
	string m_BgmCallingName = string.Empty;
	public SoundConfig soundConfig { get; private set; }

	/// <summary>
	/// Last BGM volume from settings, multiplied by the rate whenever it is applied to the source.
	/// </summary>
	float m_bgmVolume;

	float m_volumeRate = 0;
	public float volumeRate
	{
		get
		{
			return m_volumeRate;
		}

		// The setter raises _bgmVolumeRateChanged, which Awake hooks to OnBGMVolumeRateChanged, so
		// the BGM volume follows at once.
		set
		{
			m_volumeRate = value;
			_bgmVolumeRateChanged(m_volumeRate);
		}
	}

	/// <summary>
	/// Starts with an empty handler, so raising the event never finds a null delegate.
	/// </summary>
	event Action<float> _bgmVolumeRateChanged = rate => {};

	public event Action<float> bgmVolumeRateChanged
	{
		add
		{
			_bgmVolumeRateChanged += value;
		}

		remove
		{
			_bgmVolumeRateChanged -= value;
		}
	}

	/// <summary>
	/// Hearing point for effect distance checks; while it is null, both AddSound overloads play
	/// nothing.
	/// </summary>
	public Transform audioListenerTransform { get; set; }
	public static SoundManager inst { get; private set; }
	void Awake()
	{
		inst = this;
		DontDestroyOnLoad(gameObject);

		// Writes the backing field directly, so no change event fires before the handler below is
		// attached.
		m_volumeRate = 1f;
		this.bgmVolumeRateChanged += this.OnBGMVolumeRateChanged;
		m_BgmAudioSource = this.gameObject.GetComponent<AudioSource>();
		m_BgmAudioSource2 = this.gameObject.AddComponent<AudioSource>();
		m_SoundCtrlList = new List<SoundController>();
		m_AudioSourcePrefab = Resources.Load( "Sound/AudioSourcePrefab") as GameObject;

		soundConfig = new SoundConfig();
		// Applies the saved mute and volume once now, then follows later changes through
		// bgmDataChanged.
		this.OnBgmSettingChanged(this.soundConfig.isMuteBgm, this.soundConfig.bgmVolume);
		this.soundConfig.bgmDataChanged += this.OnBgmSettingChanged;
		m_bgmVolume = soundConfig.bgmVolume;
	}

	void Update()
	{
		SoundUpdate();
		BgmUpdate();

		VoiceSoundManager.instance.AutoUnloadVoice();
	}

	public void MainCameraListenerDelete()
	{
		if ( Camera.main )
		{
			AudioListener al = Camera.main.GetComponent<AudioListener>();
			if( al )
			{
				Destroy( al );
			}
		}
	}

	/// <summary>
	/// A zero fade time makes BgmUpdate use a rate of 1 and switch to Playing once Time.time moves
	/// past the start time.
	/// </summary>
	public void PlayBgm( AudioClip in_clip, bool same_clip_check )
	{
		BgmFadeIn( 0f, in_clip, same_clip_check );
	}

	public void BgmFadeIn( float in_fadeTime, AudioClip in_clip, bool same_clip_check )
	{
		if ( !in_clip )
		{
			return;
		}
		// The clip restarts from zero if nothing is loaded, if same_clip_check is false or if the
		// name differs; otherwise the track keeps its position and only ramps up again.
		if ( ( m_BgmAudioSource.clip == null ) ||
		     ( !same_clip_check ) ||
		     ( in_clip.name != m_BgmCallingName ) )
		{
			m_BgmAudioSource.time = 0;
			PlayBgm( in_clip );
		}
		// Volume drops to zero and BgmUpdate raises it toward soundConfig.bgmVolume; with a 2 s
		// fade, one second in gives half the configured volume.
		m_BgmAudioSource.volume = 0;
		m_BgmFadeTime = in_fadeTime;
		m_BgmFadeStartTime = Time.time;
		m_BgmState = BgmState.FadeIn;
	}

	public void BgmCrossFade( string resource_path )
	{
		// Loads the prefab at resource_path and cross-fades over one second to the clip on its
		// AudioSource; a null asset does nothing.
		AssetBundleManager.LoadResourceStart( ( str,asset ) =>
		{
			if( asset == null )
			{
				return;
			}

			AudioSource audio_source = (asset as GameObject).GetComponent<AudioSource>();
			AudioClip clip = audio_source.clip;

			BgmCrossFade( 1f, clip );
		}, resource_path, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL );
	}

	public void BgmCrossFade( AudioClip clip )
	{
		BgmCrossFade( 1f, clip );
	}

	public void BgmCrossFade( float in_fadeTime, AudioClip in_clip )
	{
		if ( !in_clip )
		{
			return;
		}
		// Asking for the track that is already playing leaves the state unchanged.
		if ( in_clip.name == m_BgmCallingName )
		{
			return;
		}
		// The outgoing clip and its playback time are copied to the second source, so the old
		// track carries on without a jump while the primary switches.
		m_BgmAudioSource2.volume = 1;
		m_BgmAudioSource2.loop = true;
		m_BgmAudioSource2.clip = m_BgmAudioSource.clip;
		m_BgmAudioSource2.time = m_BgmAudioSource.time;
		m_BgmAudioSource2.Play();
		PlayBgm( in_clip );
		m_BgmAudioSource.volume = 0;
		m_BgmFadeTime = in_fadeTime;
		m_BgmFadeStartTime = Time.time;
		m_BgmState = BgmState.FadeIn;
	}

	public void BgmFadeOut()
	{
		BgmFadeOut( 1f );
	}

	/// <summary>
	/// Only sets the timing here; BgmUpdate lowers the volume, then stops and clears the primary
	/// source when the time runs out.
	/// </summary>
	public void BgmFadeOut( float in_fadeTime )
	{
		m_BgmFadeTime = in_fadeTime;
		m_BgmFadeStartTime = Time.time;
		m_BgmState = BgmState.FadeOut;
	}

	/// <summary>
	/// Keeps the volume the source already has and sets the state to Playing, so no fade runs
	/// unless the caller sets a fade state afterwards.
	/// </summary>
	public void PlayBgm( AudioClip in_clip )
	{
		m_BgmAudioSource.clip = in_clip;
		m_BgmAudioSource.loop = true;
		m_BgmAudioSource.Play();
		m_BgmCallingName = in_clip.name;
		m_BgmState = BgmState.Playing;
	}

	public void BgmTimeSet( float time )
	{
		if( m_BgmAudioSource.clip == null )
		{
			return;
		}
		// Times at or past the clip length are ignored.
		if( m_BgmAudioSource.clip.length <= time )
		{
			return;
		}
		m_BgmAudioSource.time = time;
	}

	void BgmUpdate()
	{
		if ( m_BgmState == BgmState.Wait ||
		     m_BgmState == BgmState.Playing )
		{
			return;
		}

		// The rate is fade progress from 0 to 1. Example: a 1 s fade started at 10.0 and read at
		// 10.25 gives 0.25, so a fade-in sets 25% of bgmVolume and the second source 75%.
		float rate = 1f;
		if ( m_BgmFadeTime > 0 )
		{
			rate = Mathf.Clamp01( (Time.time-m_BgmFadeStartTime)/m_BgmFadeTime );
		}
		if ( m_BgmState == BgmState.FadeOut )
		{
			m_BgmAudioSource.volume = soundConfig.bgmVolume*(1f-rate);
		}
		else
		{
			m_BgmAudioSource.volume = soundConfig.bgmVolume*rate;
		}
		// The second source moves opposite to the rate, which fades out the old track during a
		// cross-fade.
		if( m_BgmAudioSource2 )
		{
			m_BgmAudioSource2.volume = soundConfig.bgmVolume*(1f-rate);
		}

		// The comparison is strict, so a frame at exactly the end still applies a rate of 1 before
		// the state changes.
		if ( Time.time > m_BgmFadeStartTime + m_BgmFadeTime )
		{
			if ( m_BgmState == BgmState.FadeIn )
			{
				m_BgmState = BgmState.Playing;
				m_BgmAudioSource2.Stop();
				m_BgmAudioSource2.clip = null;
			}
			else
			{
				m_BgmState = BgmState.Wait;
				m_BgmAudioSource.Stop();
				m_BgmAudioSource.clip = null;
			}
		}
	}

	/// <summary>
	/// Stores the new settings volume and applies it scaled by volumeRate; does nothing while the
	/// primary source does not exist.
	/// </summary>
	void OnBgmSettingChanged(bool isMute, float volume)
	{
		if (!m_BgmAudioSource)
		{
			return;
		}

		this.m_bgmVolume = volume;
		this.m_BgmAudioSource.volume = this.m_bgmVolume * this.volumeRate;
		this.m_BgmAudioSource.mute = isMute;
	}

	private void OnBGMVolumeRateChanged(float rate)
	{
		if (!m_BgmAudioSource)
		{
			return;
		}

		// Example: a settings volume of 0.8 with a rate of 0.5 gives 0.4.
		this.m_BgmAudioSource.volume = this.m_bgmVolume * rate;
	}

	/// <summary>
	/// Nothing happens unless a login is reported, a listener transform is set and effects are not
	/// muted. The clip arrives through the callback loader, limits decide whether to spawn, and dst
	/// runs only for a spawned controller.
	/// </summary>
	public void AddSound( Action<SoundController> dst, string clip_name, Vector3 position, float delay )
	{
		if ( NetManager.inst == null || NetManager.inst.isLogin == false ||
		     this.audioListenerTransform == null || soundConfig.isMuteSe )
		{
			return;
		}

		LoadAudioClip(result => {

			AudioClip clip = result;

			if ( clip == null )
			{
				return;
			}
			// When the list holds at most MAX_SE_NUM entries, live controllers playing this clip
			// name are counted; reaching MAX_SOME_SE_NUM drops the request.
			if ( m_SoundCtrlList.Count <= MAX_SE_NUM )
			{
				int num = 0;
				foreach ( SoundController sc in m_SoundCtrlList )
				{
					if ( sc == null )
					{
						continue;
					}
					try
					{
						if ( sc != null && sc.ClipName == clip.name )
						{
							num++;
						}
					}
					catch
					{
					}
				}
				if ( num >= MAX_SOME_SE_NUM )
				{
					clip = null;
				}
			}

			Vector3 camera_position = audioListenerTransform.position;
			// Comparing squared lengths avoids a square root: the 25-unit radius becomes a limit
			// of 625.
			if( ( camera_position - position ).sqrMagnitude > MAX_SE_DISTANCE_HEAR*MAX_SE_DISTANCE_HEAR) 
			{
				clip = null;
			}

			if ( clip != null )
			{
				// Each effect gets its own prefab instance; its controller is tracked so that
				// SoundUpdate destroys it once it stops.
				GameObject audio_source = Instantiate( m_AudioSourcePrefab );
				if ( audio_source != null )
				{
					SoundController sc = audio_source.GetComponent<SoundController>();
					sc.CallSound( clip, position, delay, soundConfig.seVolume, MAX_SE_DISTANCE_HEAR );
					m_SoundCtrlList.Add( sc );

					dst(sc);
				}
			}
		}, clip_name);
	}

	/// <summary>
	/// Loads the clip through the static loader and refuses the effect if the list is full, if
	/// MAX_SOME_SE_NUM copies of the clip already play, or if it is beyond hearing range.
	/// </summary>
	public GameObject AddSound( string clip_name, Vector3 pos, float delay, bool _b_sync_resload )
	{
		if ( NetManager.inst == null || NetManager.inst.isLogin == false ||
		     this.audioListenerTransform == null )
		{
			return null;
		}

		if( soundConfig.isMuteSe )
		{
			return null;
		}
		AudioClip clip = LoadAudioClip( clip_name, _b_sync_resload );
		if ( clip == null )
		{
			return null;
		}
		if ( m_SoundCtrlList.Count > 0 )
		{
			if ( m_SoundCtrlList.Count >= MAX_SE_NUM )
			{
				return null;
			}
			int num = 0;
			foreach ( SoundController sc in m_SoundCtrlList )
			{
				if ( sc == null )
				{
					continue;
				}
				try
				{
					if ( sc != null && sc.ClipName == clip.name )
					{
						num++;
					}
				}
				catch
				{
					// An exception while reading any controller refuses the effect.
					return null;
				}
			}
			if ( num >= MAX_SOME_SE_NUM )
			{
				return null;
			}
		}

		Vector3 camera_position = audioListenerTransform.position;
		float distance = Vector3.Distance( camera_position, pos );
		if( distance > MAX_SE_DISTANCE_HEAR )
		{
			return null;
		}


		GameObject audio_source = Instantiate( m_AudioSourcePrefab );
		if ( audio_source != null )
		{
			SoundController sc = audio_source.GetComponent<SoundController>();
			sc.CallSound( clip, pos, delay, soundConfig.seVolume, MAX_SE_DISTANCE_HEAR);
			m_SoundCtrlList.Add( sc );
		}

		return null;
	}

	/// <summary>
	/// A cached clip is handed over at once. Otherwise the bundle prefab's clip is cached under
	/// clip_name and then passed on, or dst gets null on failure. An empty name calls nothing.
	/// </summary>
	void LoadAudioClip(Action<AudioClip> dst, string clip_name )
	{
		if ( clip_name.Length > 0 )
		{
			GlobalResources gr = GlobalResources.instance;
			if( gr.audioClip.ContainsKey( clip_name ) )
			{
				dst(gr.audioClip[ clip_name ] );
				return;
			}
			AssetBundleManager.LoadResourceStart( ( str,asset ) =>
			{
				if( asset == null )
				{
					dst(null);
					return;
				}
				GameObject go = asset as GameObject;
				AudioClip clip = go.GetComponent<AudioSource>().clip;
				// Another load may have cached the same name in the meantime, and Dictionary.Add
				// throws on a duplicate key.
				if( !gr.audioClip.ContainsKey( clip_name ) )
				{
					gr.audioClip.Add( clip_name, clip );
				}
				dst( clip);
			}, clip_name, AssetBundleManager.UnloadTiming.FewSecondsLater, AssetBundleManager.LOAD_PRIORITY.NORMAL );
		}

	}

	/// <summary>
	/// A cached clip is returned when its audio data is loaded or loads now. Failed or unloadable
	/// entries are removed and fetched again; a clip still loading returns null.
	/// </summary>
	public static AudioClip LoadAudioClip( string clip_name, bool _b_sync_resload )
	{
		if ( clip_name.Length > 0 )
		{
			GlobalResources gr = GlobalResources.instance;
			if( gr.audioClip.ContainsKey( clip_name ) )
			{
				AudioClip a = gr.audioClip[ clip_name ];
				if( a )
				{
					switch( a.loadState )
					{
						case AudioDataLoadState.Unloaded:
							if( a.LoadAudioData() )
							{
								return a;
							}
							else
							{
								gr.audioClip.Remove( clip_name );
							}
							break;

						case AudioDataLoadState.Loaded:
							return a;

						case AudioDataLoadState.Failed:
							gr.audioClip.Remove( clip_name );
							break;

						default:
							return null;
					}
				}
			}
			GameObject res = null;
			// The callback caches the clip when the load completes; the returned object is used
			// directly only when _b_sync_resload is set.
			res = AssetBundleManager.LoadResourceCR ( clip_name, AssetBundleManager.UnloadTiming.FewSecondsLater, _obj => {
				GameObject go = _obj as GameObject;
				if ( go != null && !gr.audioClip.ContainsKey( clip_name ) )
				{
					AudioClip clip = go.GetComponent<AudioSource>().clip;
					gr.audioClip.Add( clip_name, clip );
				}
			} ) as GameObject;
			if ( res && _b_sync_resload )
			{
				AudioClip clip = res.GetComponent<AudioSource>().clip;
				gr.audioClip.Add( clip_name, clip );
				return clip;
			}
		}
		return null;
	}

	/// <summary>
	/// Calls obj with (null, null) for an empty name and with (null, clip) for a cached clip.
	/// Otherwise it waits for the bundle load and passes its error string and the clip, which is
	/// null if nothing loaded.
	/// </summary>
	public static IEnumerator LoadAudioClipAsync(Action<string, AudioClip> obj, string clip_name, AssetBundleManager.LOAD_PRIORITY priority = AssetBundleManager.LOAD_PRIORITY.NORMAL)
	{
		if (string.IsNullOrEmpty(clip_name))
		{
			if (obj != null)
			{
				obj(null, null);
			}
			yield break;
		}

		AudioClip clip = null;
		if (GlobalResources.instance.audioClip.TryGetValue(clip_name, out clip))
		{
			if (obj != null)
			{
				obj(null, clip);
			}
			yield break;
		}

		string errorString = null;

		yield return AssetBundleManager.inst.loadResourceTask((errStr, gameObj) => {
			errorString = errStr;
			if (gameObj)
			{
				GameObject go = gameObj as GameObject;
				clip = go.GetComponent<AudioSource>().clip;
			}
		}, clip_name, AssetBundleManager.UnloadTiming.FewSecondsLater, false, priority);

		// Only a loaded clip is cached, and an entry added during the wait is kept.
		if (clip && !GlobalResources.instance.audioClip.ContainsKey(clip_name))
		{
			GlobalResources.instance.audioClip[clip_name] = clip;
		}

		if (obj != null)
		{
			obj(errorString, clip);
		}
	}

	void SoundUpdate()
	{
		if ( m_SoundCtrlList.Count > 0 )
		{
			// Walks backwards so that removals don't shift entries not yet visited; destroyed or
			// finished controllers lose their object and leave the list.
			for ( int i = m_SoundCtrlList.Count -1; i >= 0; --i )
			{
				if ( m_SoundCtrlList[i] == null ||
				     !m_SoundCtrlList[i].IsSePlaying )
				{
					if( m_SoundCtrlList[i] != null )
					{
						Destroy( m_SoundCtrlList[i].gameObject );
					}
					m_SoundCtrlList.Remove( m_SoundCtrlList[i] );
				}
			}
		}
	}

}
