/*
 * Holds the background-music and sound-effect mute flags and volumes, and saves them to
 * PlayerPrefs with each volume stored as a whole percentage. If the BGM mute key is absent, Load
 * applies Default and then Save. Replace copies another instance field by field. Every write to
 * the BGM mute flag or the BGM volume raises bgmDataChanged with the current mute/volume pair, so
 * listeners can follow the change.
 */
using System;
using UnityEngine;

namespace Config
{
	public class SoundConfig : ConfigBase
	{
		private float _bgmVolume;

		private bool _isMuteBgm;

		/// <summary>
		/// Starts with an empty handler, so the setters can invoke it without a null check even
		/// when nobody has subscribed.
		/// </summary>
		private event Action<bool, float> _bgmDataChanged = delegate
		{
		};

		public event Action<bool, float> bgmDataChanged
		{
			add
			{
				this._bgmDataChanged = (Action<bool, float>)Delegate.Combine(this._bgmDataChanged, value);
			}
			remove
			{
				this._bgmDataChanged = (Action<bool, float>)Delegate.Remove(this._bgmDataChanged, value);
			}
		}

		public float bgmVolume
		{
			get
			{
				return _bgmVolume;
			}
			set
			{
				_bgmVolume = value;
				_bgmDataChanged(isMuteBgm, _bgmVolume);
			}
		}

		public float seVolume { get; set; }

		public bool isMuteBgm
		{
			get
			{
				return _isMuteBgm;
			}
			set
			{
				_isMuteBgm = value;
				_bgmDataChanged(_isMuteBgm, bgmVolume);
			}
		}

		public bool isMuteSe { get; set; }

		public override void Load()
		{
			if (!PlayerPrefs.HasKey("OptionSoundIsMuteBGM"))
			{
				Default();
				Save();
			}
			else
			{
				isMuteBgm = ((PlayerPrefs.GetInt("OptionSoundIsMuteBGM") == 1) ? true : false);
				isMuteSe = ((PlayerPrefs.GetInt("OptionSoundIsMuteSE") == 1) ? true : false);
				// Stored as an integer percent, so a saved 50 becomes 0.5f here; Save reverses
				// this by multiplying by 100 and truncating.
				bgmVolume = PlayerPrefs.GetInt("OptionSoundBGMVol") * 0.01f;
				seVolume = PlayerPrefs.GetInt("OptionSoundSEVol") * 0.01f;
			}
		}

		public override void Save()
		{
			PlayerPrefs.SetInt("OptionSoundIsMuteBGM", isMuteBgm ? 1 : 0);
			PlayerPrefs.SetInt("OptionSoundIsMuteSE", isMuteSe ? 1 : 0);
			PlayerPrefs.SetInt("OptionSoundBGMVol", (int)(bgmVolume * 100f));
			PlayerPrefs.SetInt("OptionSoundSEVol", (int)(seVolume * 100f));
		}

		public override void Default()
		{
			isMuteBgm = false;
			isMuteSe = false;
			bgmVolume = 0.5f;
			seVolume = 0.35f;
		}

		public override void Replace(ConfigBase config)
		{
			SoundConfig soundConfig = (SoundConfig)config;
			isMuteBgm = soundConfig.isMuteBgm;
			isMuteSe = soundConfig.isMuteSe;
			bgmVolume = soundConfig.bgmVolume;
			seVolume = soundConfig.seVolume;
		}
	}
}
