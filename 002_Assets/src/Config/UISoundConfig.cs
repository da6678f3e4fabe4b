/*
 * Saves the UI sound mute flag and volume to PlayerPrefs, and writes the defaults (unmuted, 0.4)
 * on the first Load when the mute key is missing. Volume is kept as an integer percent, so 0.4 is
 * stored as 40 and read back as 40 × 0.01.
 */
using UnityEngine;

namespace Config
{
	public class UISoundConfig : ConfigBase
	{
		public float uiVolume { get; set; }

		public bool isMuteUi { get; set; }

		public override void Load()
		{
			if (!PlayerPrefs.HasKey("OptionSoundIsMuteUI"))
			{
				Default();
				Save();
			}
			else
			{
				isMuteUi = ((PlayerPrefs.GetInt("OptionSoundIsMuteUI") == 1) ? true : false);
				uiVolume = PlayerPrefs.GetInt("OptionSoundUIVol") * 0.01f;
			}
		}

		public override void Save()
		{
			PlayerPrefs.SetInt("OptionSoundIsMuteUI", isMuteUi ? 1 : 0);
			PlayerPrefs.SetInt("OptionSoundUIVol", (int)(uiVolume * 100f));
		}

		public override void Default()
		{
			isMuteUi = false;
			uiVolume = 0.4f;
		}

		public override void Replace(ConfigBase config)
		{
			UISoundConfig uISoundConfig = (UISoundConfig)config;
			isMuteUi = uISoundConfig.isMuteUi;
			uiVolume = uISoundConfig.uiVolume;
		}
	}
}
