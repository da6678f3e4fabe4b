/*
 * Keeps voice playback settings (a mute flag, a volume, a VoiceLimitType and an Earshot range) in
 * PlayerPrefs. The enums are saved as their integer values and the volume as an integer percent.
 * On the first Load, when there is no mute key, it applies Default and saves it.
 */
using UnityEngine;

namespace Config
{
	public class VoiceConfig : ConfigBase
	{
		public enum VoiceLimitType
		{
			ALL = 0,
			PARTY = 1,
			ME = 2
		}

		public enum Earshot
		{
			SHORT = 0,
			MIDDLE = 1,
			LONG = 2
		}

		public float voiceVolume { get; set; }

		public bool isMuteVoice { get; set; }

		public VoiceLimitType voiceLimitType { get; set; }

		public Earshot earshot { get; set; }

		public override void Load()
		{
			if (!PlayerPrefs.HasKey("OptionSoundIsMuteVoice"))
			{
				Default();
				Save();
				return;
			}
			isMuteVoice = ((PlayerPrefs.GetInt("OptionSoundIsMuteVoice") == 1) ? true : false);
			voiceVolume = PlayerPrefs.GetInt("OptionSoundVoiceVol") * 0.01f;
			voiceLimitType = (VoiceLimitType)PlayerPrefs.GetInt("OptionSoundVoiceLimitType");
			earshot = (Earshot)PlayerPrefs.GetInt("Earshot");
		}

		public override void Save()
		{
			PlayerPrefs.SetInt("OptionSoundIsMuteVoice", isMuteVoice ? 1 : 0);
			PlayerPrefs.SetInt("OptionSoundVoiceVol", (int)(voiceVolume * 100f));
			PlayerPrefs.SetInt("OptionSoundVoiceLimitType", (int)voiceLimitType);
			PlayerPrefs.SetInt("Earshot", (int)earshot);
		}

		public override void Default()
		{
			isMuteVoice = false;
			voiceVolume = 0.2f;
			voiceLimitType = VoiceLimitType.PARTY;
			earshot = Earshot.LONG;
			// The IsDefaultVoicePlay constant can override the mute default set above. If its
			// first value is the string "0", voice starts muted; any other first value sets it
			// unmuted, and a missing entry keeps false.
			ConstElement constElement = GlobalResources.instance.constData.Find("IsDefaultVoicePlay");
			if (constElement != null)
			{
				isMuteVoice = constElement.value[0] == "0";
			}
		}

		public override void Replace(ConfigBase config)
		{
			VoiceConfig voiceConfig = (VoiceConfig)config;
			isMuteVoice = voiceConfig.isMuteVoice;
			voiceVolume = voiceConfig.voiceVolume;
			voiceLimitType = voiceConfig.voiceLimitType;
			earshot = voiceConfig.earshot;
		}
	}
}
