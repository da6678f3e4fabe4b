/*
 * Holds the notification options (raid, guerrilla quest, tower attack, rare drop, push notice type
 * and power change) and persists each one as a single PlayerPrefs integer. Default, Load, Save and
 * Replace follow the same pattern as the other config classes. Load uses the in-memory values as
 * fallbacks for absent keys, so Default must run first for those keys to come out as defaults.
 * Booleans are stored as 1 or 0.
 */
using UnityEngine;

namespace Config
{
	public class NotifyConfig : ConfigBase
	{
		/// <summary>
		/// Saved by its underlying int, from None = 0 through All = 3, so reordering the members
		/// changes how existing saved values read back.
		/// </summary>
		public enum PushNoticeType
		{
			None,
			Friend,
			Guild,
			All
		}

		public bool enableRaidNotify { get; set; }

		public bool enableGuerrillaNotify { get; set; }

		public bool enableTowerAttackNotify { get; set; }

		public bool rareAllDropNotify { get; set; }

		public PushNoticeType userPushNotify { get; set; }

		public bool powerChangeNotify { get; set; }

		public override void Load()
		{
			enableRaidNotify = PlayerPrefs.GetInt("OptionControlUserRaidNotifyEnable", enableRaidNotify ? 1 : 0) == 1;
			enableGuerrillaNotify = PlayerPrefs.GetInt("OptionControlGuerrillaQuestNotifyEnable", enableGuerrillaNotify ? 1 : 0) == 1;
			enableTowerAttackNotify = PlayerPrefs.GetInt("OptionControlSiegeNotifyEnable", enableTowerAttackNotify ? 1 : 0) == 1;
			rareAllDropNotify = PlayerPrefs.GetInt("OptionControlShowDropEnable", rareAllDropNotify ? 1 : 0) == 1;
			// The stored int is cast without a range check, so a stored 5 gives an undefined
			// PushNoticeType.
			userPushNotify = (PushNoticeType)PlayerPrefs.GetInt("OptionControlPushNotifyReceiveType", (int)userPushNotify);
			powerChangeNotify = PlayerPrefs.GetInt("OptionControlInspectionDispEnable", powerChangeNotify ? 1 : 0) == 1;
		}

		public override void Save()
		{
			PlayerPrefs.SetInt("OptionControlUserRaidNotifyEnable", enableRaidNotify ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlGuerrillaQuestNotifyEnable", enableGuerrillaNotify ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlSiegeNotifyEnable", enableTowerAttackNotify ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlShowDropEnable", rareAllDropNotify ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlPushNotifyReceiveType", (int)userPushNotify);
			PlayerPrefs.SetInt("OptionControlInspectionDispEnable", powerChangeNotify ? 1 : 0);
		}

		public override void Default()
		{
			enableRaidNotify = true;
			enableGuerrillaNotify = true;
			enableTowerAttackNotify = true;
			rareAllDropNotify = false;
			userPushNotify = PushNoticeType.All;
			powerChangeNotify = true;
		}

		public override void Replace(ConfigBase config)
		{
			// The cast throws for any other ConfigBase subclass.
			NotifyConfig notifyConfig = (NotifyConfig)config;
			enableRaidNotify = notifyConfig.enableRaidNotify;
			enableGuerrillaNotify = notifyConfig.enableGuerrillaNotify;
			enableTowerAttackNotify = notifyConfig.enableTowerAttackNotify;
			rareAllDropNotify = notifyConfig.rareAllDropNotify;
			userPushNotify = notifyConfig.userPushNotify;
			powerChangeNotify = notifyConfig.powerChangeNotify;
		}
	}
}
