/*
 * Holds HUD display toggles (the emotion, home-return, quest-list and stamp icons, the party
 * recruit panel, the guide line, and the own HP bar and icon) plus the dispOpcName mode, each
 * saved as a single PlayerPrefs integer. Default sets every toggle to true and the name mode to
 * All. Load then overrides only the keys present in PlayerPrefs and keeps the current values for
 * the rest, so Default should run before Load. Save and Load use the same key strings, and Replace
 * copies all nine values from another UIConfig.
 */
using UnityEngine;

namespace Config
{
	public class UIConfig : ConfigBase
	{
		/// <summary>
		/// Saved by its underlying int (None = 0, Nobody = 1, Party = 2, All = 3) under
		/// OptionGraphicName, so reordering the members changes how saved values read back.
		/// </summary>
		public enum NameDispType
		{
			None,
			Nobody,
			Party,
			All
		}

		public bool dispEmotionIcon { get; set; }

		public bool dispHomeReturnIcon { get; set; }

		public bool dispQuestListIcon { get; set; }

		public bool dispPartyRecruitPanel { get; set; }

		public bool dispGuideLine { get; set; }

		public bool dispOwnHpBar { get; set; }

		public bool dispOwnIcon { get; set; }

		public NameDispType dispOpcName { get; set; }

		public bool dispStamp { get; set; }

		public override void Load()
		{
			// Only a stored 1 reads as true. A key holding 0 or any other number gives false, even
			// when the current value is true.
			dispEmotionIcon = PlayerPrefs.GetInt("OptionControlEmotionShortcutIconEnable", dispEmotionIcon ? 1 : 0) == 1;
			dispHomeReturnIcon = PlayerPrefs.GetInt("OptionControlHomeReturnIconEnable", dispHomeReturnIcon ? 1 : 0) == 1;
			dispQuestListIcon = PlayerPrefs.GetInt("OptionControlQuestAcceptIconEnable", dispQuestListIcon ? 1 : 0) == 1;
			dispPartyRecruitPanel = PlayerPrefs.GetInt("OptionControlPartyBarEnable", dispPartyRecruitPanel ? 1 : 0) == 1;
			dispGuideLine = PlayerPrefs.GetInt("OptionControlGuideLineDipsEnable", dispGuideLine ? 1 : 0) == 1;
			dispOwnHpBar = PlayerPrefs.GetInt("OptionControlMyLifeBarAndNameEnable", dispOwnHpBar ? 1 : 0) == 1;
			dispOwnIcon = PlayerPrefs.GetInt("OptionControlLifeBarIconEnbale", dispOwnIcon ? 1 : 0) == 1;
			// The stored number is cast without a range check, so an out-of-range number becomes
			// an undefined NameDispType.
			dispOpcName = (NameDispType)PlayerPrefs.GetInt("OptionGraphicName", (int)dispOpcName);
			dispStamp = PlayerPrefs.GetInt("OptionControlStampIconEnbale", dispStamp ? 1 : 0) == 1;
		}

		public override void Save()
		{
			PlayerPrefs.SetInt("OptionControlEmotionShortcutIconEnable", dispEmotionIcon ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlHomeReturnIconEnable", dispHomeReturnIcon ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlQuestAcceptIconEnable", dispQuestListIcon ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlPartyBarEnable", dispPartyRecruitPanel ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlGuideLineDipsEnable", dispGuideLine ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlMyLifeBarAndNameEnable", dispOwnHpBar ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlLifeBarIconEnbale", dispOwnIcon ? 1 : 0);
			PlayerPrefs.SetInt("OptionGraphicName", (int)dispOpcName);
			PlayerPrefs.SetInt("OptionControlStampIconEnbale", dispStamp ? 1 : 0);
		}

		public override void Default()
		{
			dispEmotionIcon = true;
			dispHomeReturnIcon = true;
			dispQuestListIcon = true;
			dispPartyRecruitPanel = true;
			dispGuideLine = true;
			dispOwnHpBar = true;
			dispOwnIcon = true;
			dispOpcName = NameDispType.All;
			dispStamp = true;
		}

		public override void Replace(ConfigBase config)
		{
			// Throws InvalidCastException for any ConfigBase type other than UIConfig.
			UIConfig uIConfig = (UIConfig)config;
			dispEmotionIcon = uIConfig.dispEmotionIcon;
			dispHomeReturnIcon = uIConfig.dispHomeReturnIcon;
			dispQuestListIcon = uIConfig.dispQuestListIcon;
			dispPartyRecruitPanel = uIConfig.dispPartyRecruitPanel;
			dispGuideLine = uIConfig.dispGuideLine;
			dispOwnHpBar = uIConfig.dispOwnHpBar;
			dispOwnIcon = uIConfig.dispOwnIcon;
			dispOpcName = uIConfig.dispOpcName;
			dispStamp = uIConfig.dispStamp;
		}
	}
}
