/*
 * Holds the main HUD options (pad size, minimap scale, alpha and visibility, chat log look and
 * behaviour, and three panel toggles) and maps each one to a single PlayerPrefs integer key.
 * Default sets the in-memory values, Load overwrites them from PlayerPrefs, Save writes them back,
 * and Replace copies them from another instance. Load falls back to whatever is already in memory,
 * so calling Default before Load is what makes missing keys come out as the defaults. Listeners
 * can attach to the event exposed through onUpdate.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Config
{
	public class MainUIConfig : ConfigBase
	{
		public enum MiniMapScale
		{
			None = 0,
			Normal = 1,
			Large = 2
		}

		public enum MiniMapAlpha
		{
			None = 0,
			Low = 1,
			High = 2
		}

		public enum ChatLogAlphaType
		{
			None = 0,
			Alpha20 = 1,
			Alpha40 = 2,
			Alpha60 = 3,
			Alpha80 = 4,
			Alpha100 = 5
		}

		public enum PadScaleType
		{
			Normal,
			Small
		}

		public enum ChatLogCharaSizeType
		{
			None,
			Small,
			Medium,
			Large
		}

		/// <summary>
		/// A concrete UnityEvent subclass whose listeners receive the MainUIConfig instance as
		/// their argument.
		/// </summary>
		public class UpdateEvent : UnityEvent<MainUIConfig>
		{
		}

		/// <summary>
		/// Scale factors indexed by (int)padScaleType: Normal (0) gives 1f and Small (1) gives
		/// 0.8f. Adding an enum member without a matching entry makes that lookup go out of range.
		/// </summary>
		public readonly float[] padScaleTable = new float[2] { 1f, 0.8f };

		private UpdateEvent _onUpdate = new UpdateEvent();

		public PadScaleType padScaleType { get; set; }

		public MiniMapScale minimapScale { get; set; }

		public MiniMapAlpha minimapAlpha { get; set; }

		public bool minimapDisable { get; set; }

		public ChatLogAlphaType chatLogAlphaType { get; set; }

		public ChatLogCharaSizeType chatLogCharaSizeType { get; set; }

		public bool isLogClickEnable { get; set; }

		public bool isChatCheck { get; set; }

		public bool questProgressPanelEnable { get; set; }

		public bool missionPanelEnable { get; set; }

		public bool rescueBoardButtonEnable { get; set; }

		/// <summary>
		/// Returns the same event instance every time and has no setter, so callers add listeners
		/// to it rather than replacing it.
		/// </summary>
		public UpdateEvent onUpdate => _onUpdate;

		public override void Load()
		{
			// Each key falls back to the property's current value, so an absent key leaves the
			// property unchanged. Stored ints are cast to enums with no range check, so a stored 7
			// under OptionMiniMapScale yields an undefined MiniMapScale.
			padScaleType = (PadScaleType)PlayerPrefs.GetInt("OptionControlPadSizeType", (int)padScaleType);
			minimapScale = (MiniMapScale)PlayerPrefs.GetInt("OptionMiniMapScale", (int)minimapScale);
			minimapAlpha = (MiniMapAlpha)PlayerPrefs.GetInt("OptionMiniMapDispAlpha", (int)minimapAlpha);
			// Booleans are stored as 1 or 0. Only exactly 1 reads back as true, so any other
			// stored number gives false.
			minimapDisable = PlayerPrefs.GetInt("OptionMiniMapIsDisp", minimapDisable ? 1 : 0) == 1;
			chatLogAlphaType = (ChatLogAlphaType)PlayerPrefs.GetInt("OptionChatAlpha", (int)chatLogAlphaType);
			chatLogCharaSizeType = (ChatLogCharaSizeType)PlayerPrefs.GetInt("OptionChatLogCharaSize", (int)chatLogCharaSizeType);
			isLogClickEnable = PlayerPrefs.GetInt("OptionChatLogType", isLogClickEnable ? 1 : 0) == 1;
			isChatCheck = PlayerPrefs.GetInt("OptionChatChatCheck", isChatCheck ? 1 : 0) == 1;
			missionPanelEnable = PlayerPrefs.GetInt("OptionControlMissionDispEnbale", missionPanelEnable ? 1 : 0) == 1;
			questProgressPanelEnable = PlayerPrefs.GetInt("OptionControlQuestInfoDispEnbale", questProgressPanelEnable ? 1 : 0) == 1;
			rescueBoardButtonEnable = PlayerPrefs.GetInt("OptionControlRescueBoardButtonEnable", rescueBoardButtonEnable ? 1 : 0) == 1;
		}

		public override void Save()
		{
			// Each value is written under the same key that Load reads. Renaming a key on only one
			// side would lose that setting on the next load.
			PlayerPrefs.SetInt("OptionControlPadSizeType", (int)padScaleType);
			PlayerPrefs.SetInt("OptionMiniMapScale", (int)minimapScale);
			PlayerPrefs.SetInt("OptionMiniMapDispAlpha", (int)minimapAlpha);
			PlayerPrefs.SetInt("OptionMiniMapIsDisp", minimapDisable ? 1 : 0);
			PlayerPrefs.SetInt("OptionChatAlpha", (int)chatLogAlphaType);
			PlayerPrefs.SetInt("OptionChatLogCharaSize", (int)chatLogCharaSizeType);
			PlayerPrefs.SetInt("OptionChatLogType", isLogClickEnable ? 1 : 0);
			PlayerPrefs.SetInt("OptionChatChatCheck", isChatCheck ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlMissionDispEnbale", missionPanelEnable ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlQuestInfoDispEnbale", questProgressPanelEnable ? 1 : 0);
			PlayerPrefs.SetInt("OptionControlRescueBoardButtonEnable", rescueBoardButtonEnable ? 1 : 0);
		}

		public override void Default()
		{
			padScaleType = PadScaleType.Normal;
			minimapScale = MiniMapScale.Normal;
			minimapAlpha = MiniMapAlpha.Low;
			minimapDisable = false;
			chatLogAlphaType = ChatLogAlphaType.Alpha60;
			chatLogCharaSizeType = ChatLogCharaSizeType.Medium;
			isLogClickEnable = false;
			isChatCheck = false;
			questProgressPanelEnable = true;
			missionPanelEnable = true;
			rescueBoardButtonEnable = true;
		}

		public override void Replace(ConfigBase config)
		{
			// Throws InvalidCastException if config is another ConfigBase subclass. This method
			// only copies the values and does not invoke onUpdate.
			MainUIConfig mainUIConfig = (MainUIConfig)config;
			padScaleType = mainUIConfig.padScaleType;
			minimapScale = mainUIConfig.minimapScale;
			minimapAlpha = mainUIConfig.minimapAlpha;
			minimapDisable = mainUIConfig.minimapDisable;
			chatLogAlphaType = mainUIConfig.chatLogAlphaType;
			chatLogCharaSizeType = mainUIConfig.chatLogCharaSizeType;
			isLogClickEnable = mainUIConfig.isLogClickEnable;
			isChatCheck = mainUIConfig.isChatCheck;
			questProgressPanelEnable = mainUIConfig.questProgressPanelEnable;
			missionPanelEnable = mainUIConfig.missionPanelEnable;
			rescueBoardButtonEnable = mainUIConfig.rescueBoardButtonEnable;
		}
	}
}
