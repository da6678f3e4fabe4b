/*
 * Stores voice-chat mute, volume and transmit settings, plus two warning-shown flags, in
 * PlayerPrefs, and pushes each setting into VoiceChatManager when it is assigned. Because the
 * setters have side effects, Load, Default and Replace also start, stop or adjust voice chat
 * rather than only filling fields. Muting tears the manager down and unmuting may bring it back.
 * Volume and transmit changes reach the manager only when an instance exists, but they are always
 * kept in the fields.
 */
using System;
using UnityEngine;

namespace Config
{
	public class VoiceChatConfig : ConfigBase
	{
		private float _voiceChatVolume;

		private bool _isMuteVoiceChat;

		private bool _isSendVoiceChat;

		public bool isShownSendWarning;

		public bool isShownSilentModeWarning;

		public float voiceChatVolume
		{
			get
			{
				return _voiceChatVolume;
			}
			set
			{
				_voiceChatVolume = value;
				if (VoiceChatManager.Instance != null)
				{
					VoiceChatManager.Instance.SetVolume(_voiceChatVolume);
				}
			}
		}

		public bool isMuteVoiceChat
		{
			get
			{
				return _isMuteVoiceChat;
			}
			set
			{
				_isMuteVoiceChat = value;
				if (_isMuteVoiceChat)
				{
					VoiceChatManager.Kill();
				}
				else if (PartyManager.inst != null && PartyManager.inst.memberInfoS.Length > 0 && VoiceChatManager.Instance == null)
				{
					// The manager is rebuilt only when a party with at least one member exists and
					// no manager is running, so unmuting outside a party just records the flag.
					VoiceChatManager.Initialize();
				}
			}
		}

		public bool isSendVoiceChat
		{
			get
			{
				return _isSendVoiceChat;
			}
			set
			{
				_isSendVoiceChat = value;
				if (VoiceChatManager.Instance != null)
				{
					VoiceChatManager.Instance.Transmit = _isSendVoiceChat;
				}
			}
		}

		public void CheckSendWarning(Action<bool> act)
		{
			if (!isShownSendWarning)
			{
				// On first use this asks a yes/no question, and a Yes marks the warning as shown.
				// The callback receives the flag, so No passes false and the dialog appears again
				// on the next call.
				YesNoExec.Create(delegate(bool isYes)
				{
					if (isYes)
					{
						isShownSendWarning = true;
					}
					act(isShownSendWarning);
				}, string.Empty, StringTable.GetStringTable(StringTable.TableData.EnablePushToTalkByDefault));
			}
			else
			{
				act(isShownSendWarning);
			}
		}

		public void CheckSilentModeWarning(Action act)
		{
			act();
		}

		public override void Load()
		{
			if (!PlayerPrefs.HasKey("OptionSoundIsMuteVoiceChat"))
			{
				Default();
				Save();
				return;
			}
			isMuteVoiceChat = ((PlayerPrefs.GetInt("OptionSoundIsMuteVoiceChat") == 1) ? true : false);
			voiceChatVolume = PlayerPrefs.GetInt("OptionSoundVoiceChatVol") * 0.01f;
			// These three keys are read only when present, so a missing key keeps whatever value
			// the field already had.
			if (PlayerPrefs.HasKey("OptionSoundSendVoiceChat"))
			{
				isSendVoiceChat = ((PlayerPrefs.GetInt("OptionSoundSendVoiceChat") == 1) ? true : false);
			}
			if (PlayerPrefs.HasKey("OptionSoundShownSendVoiceChatWarning"))
			{
				isShownSendWarning = ((PlayerPrefs.GetInt("OptionSoundShownSendVoiceChatWarning") == 1) ? true : false);
			}
			if (PlayerPrefs.HasKey("OptionSoundShownSilentModeVoiceChatWarning"))
			{
				isShownSilentModeWarning = ((PlayerPrefs.GetInt("OptionSoundShownSilentModeVoiceChatWarning") == 1) ? true : false);
			}
		}

		public override void Save()
		{
			PlayerPrefs.SetInt("OptionSoundIsMuteVoiceChat", isMuteVoiceChat ? 1 : 0);
			PlayerPrefs.SetInt("OptionSoundVoiceChatVol", (int)(voiceChatVolume * 100f));
			PlayerPrefs.SetInt("OptionSoundSendVoiceChat", isSendVoiceChat ? 1 : 0);
			PlayerPrefs.SetInt("OptionSoundShownSendVoiceChatWarning", isShownSendWarning ? 1 : 0);
			PlayerPrefs.SetInt("OptionSoundShownSilentModeVoiceChatWarning", isShownSilentModeWarning ? 1 : 0);
		}

		/// <summary>
		/// Leaves both warning flags untouched; only mute, volume and transmit are reset.
		/// </summary>
		public override void Default()
		{
			isMuteVoiceChat = false;
			voiceChatVolume = 0.8f;
			isSendVoiceChat = false;
		}

		public override void Replace(ConfigBase config)
		{
			VoiceChatConfig voiceChatConfig = (VoiceChatConfig)config;
			isMuteVoiceChat = voiceChatConfig.isMuteVoiceChat;
			voiceChatVolume = voiceChatConfig.voiceChatVolume;
			isSendVoiceChat = voiceChatConfig.isSendVoiceChat;
		}
	}
}
