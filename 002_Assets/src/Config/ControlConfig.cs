/*
 * Holds control and camera options, persisted as integers in PlayerPrefs. The base constructor
 * runs Default and then Load, so each stored key overrides its default and a missing key keeps the
 * default. Save writes the same keys back. Replace copies every property from another instance,
 * which must be a ControlConfig or the cast throws.
 */
using UnityEngine;

namespace Config
{
    public class ControlConfig : ConfigBase
    {
        /// <summary>
        /// Upper bound for camera sensitivity; Default also uses it as the starting value.
        /// </summary>
        public const int CameraSensitivityMax = 200;

        public BattleStyleType battleStyle { get; set; }
        public int cameraSensitivity { get; set; }
        public CameraControlType cameraControlType { get; set; }
        public CameraShakeType cameraShakeType { get; set; }
        public int skillShortcutPage { get; set; }
        public int emotionShortcutPage { get; set; }
        public AutoHuntStyle autoHuntStyle { get; set; }

        /// <summary>
        /// Each read passes the current property as the fallback, so Default must have run first.
        /// Stored ints are cast to enums without any range check.
        /// </summary>
        public override void Load()
        {
            battleStyle = (BattleStyleType)PlayerPrefs.GetInt("OptionControlStyle", (int)battleStyle);
            cameraSensitivity = PlayerPrefs.GetInt("OptionControlCamRotateSpd", cameraSensitivity);
            cameraControlType = (CameraControlType)PlayerPrefs.GetInt("OptionControlCameraType", (int)cameraControlType);
            // Camera shake is kept under an OptionGraphic-prefixed key, and Save writes that same
            // key.
            cameraShakeType = (CameraShakeType)PlayerPrefs.GetInt("OptionGraphicScreenShake", (int)cameraShakeType);
            skillShortcutPage = PlayerPrefs.GetInt("OptionControlShortcutPage", skillShortcutPage);
            emotionShortcutPage = PlayerPrefs.GetInt("OptionControlEmotionShortcutPage", emotionShortcutPage);
            autoHuntStyle = (AutoHuntStyle)PlayerPrefs.GetInt("OptionControlAutoHuntStyle", (int)autoHuntStyle);
        }

        public override void Save()
        {
            PlayerPrefs.SetInt("OptionControlStyle", (int)battleStyle);
            PlayerPrefs.SetInt("OptionControlCamRotateSpd", cameraSensitivity);
            PlayerPrefs.SetInt("OptionControlCameraType", (int)cameraControlType);
            PlayerPrefs.SetInt("OptionGraphicScreenShake", (int)cameraShakeType);
            PlayerPrefs.SetInt("OptionControlShortcutPage", skillShortcutPage);
            PlayerPrefs.SetInt("OptionControlEmotionShortcutPage", emotionShortcutPage);
            PlayerPrefs.SetInt("OptionControlAutoHuntStyle", (int)autoHuntStyle);
        }

        public override void Default()
        {
            battleStyle = BattleStyleType.Support;
            cameraSensitivity = CameraSensitivityMax;
            cameraControlType = CameraControlType.Type1;
            cameraShakeType = CameraShakeType.Small;
            // The skill shortcut page starts at the ShortcutPageMax constant, with 3 passed as the
            // fallback argument; the emotion page then copies that value.
            skillShortcutPage = GlobalResources.instance.constData.GetValue<int>("ShortcutPageMax", 3);
            emotionShortcutPage = skillShortcutPage;
            autoHuntStyle = AutoHuntStyle.Normal;
        }

        public override void Replace(ConfigBase config)
        {
            // Throws InvalidCastException if config is not a ControlConfig.
            ControlConfig other = (ControlConfig)config;
            battleStyle = other.battleStyle;
            cameraSensitivity = other.cameraSensitivity;
            cameraControlType = other.cameraControlType;
            cameraShakeType = other.cameraShakeType;
            skillShortcutPage = other.skillShortcutPage;
            emotionShortcutPage = other.emotionShortcutPage;
            autoHuntStyle = other.autoHuntStyle;
        }

        /// <summary>
        /// Values of these enums are persisted as their ints, so renumbering them changes what
        /// saved settings mean.
        /// </summary>
        public enum AutoHuntStyle
        {
            None = 0,
            Normal = 1,
            InRange = 2,
            Party = 3,
            Max = 4,
        }

        public enum BattleStyleType
        {
            Support = 0,
            Free = 1,
        }

        public enum CameraControlType
        {
            Type1 = 0,
            Type2 = 1,
        }

        public enum CameraShakeType
        {
            None = 0,
            Small = 1,
            Middle = 2,
            High = 3,
        }
    }
}
