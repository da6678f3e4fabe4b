/*
 * Holds the screenshot, blacklist display and sleep-stop flags, stored as 1/0 ints in PlayerPrefs.
 * Construction applies Default and then Load, so absent keys keep their defaults. Save writes the
 * flags back, and Replace copies them from another EtcConfig.
 */
using UnityEngine;

namespace Config
{
    public class EtcConfig : ConfigBase
    {
        /// <summary>
        /// Starting value for sleep-stop, applied in Default.
        /// </summary>
        public const bool defaultEnableSleepStop = true;

        public bool enableScreenshotFPCName { get; set; }
        public bool enableScreenshotLog { get; set; }
        public bool enableScreenshotSE { get; set; }
        public bool enableBlackListPlayerDisp { get; set; }
        public bool enableSleepStop { get; set; }

        public override void Load()
        {
            // A flag reads true only when the stored int is exactly 1; any other stored value
            // reads false.
            enableScreenshotFPCName = PlayerPrefs.GetInt("OptionControlScreenshotNPCMonsterNameEnable", enableScreenshotFPCName ? 1 : 0) == 1;
            enableScreenshotLog = PlayerPrefs.GetInt("OptionControlScreenshotLogEnable", enableScreenshotLog ? 1 : 0) == 1;
            enableScreenshotSE = PlayerPrefs.GetInt("OptionControlScreenshotShutterSoundEnable", enableScreenshotSE ? 1 : 0) == 1;
            enableBlackListPlayerDisp = PlayerPrefs.GetInt("OptionControlBlackListDispSettingEnable", enableBlackListPlayerDisp ? 1 : 0) == 1;
            // Sleep-stop is read through CommonApi.LoadSleepStop with the current value as
            // fallback, while Save writes it directly under OptionControlSleepStop.
            enableSleepStop = CommonApi.LoadSleepStop(enableSleepStop);
        }

        public override void Save()
        {
            PlayerPrefs.SetInt("OptionControlScreenshotNPCMonsterNameEnable", enableScreenshotFPCName ? 1 : 0);
            PlayerPrefs.SetInt("OptionControlScreenshotLogEnable", enableScreenshotLog ? 1 : 0);
            PlayerPrefs.SetInt("OptionControlScreenshotShutterSoundEnable", enableScreenshotSE ? 1 : 0);
            PlayerPrefs.SetInt("OptionControlBlackListDispSettingEnable", enableBlackListPlayerDisp ? 1 : 0);
            PlayerPrefs.SetInt("OptionControlSleepStop", enableSleepStop ? 1 : 0);
        }

        public override void Default()
        {
            enableScreenshotFPCName = false;
            enableScreenshotLog = true;
            enableScreenshotSE = true;
            enableBlackListPlayerDisp = false;
            // Default takes the constant, so sleep-stop starts enabled.
            enableSleepStop = defaultEnableSleepStop;
        }

        public override void Replace(ConfigBase config)
        {
            // Throws InvalidCastException if config is another ConfigBase type.
            EtcConfig other = (EtcConfig)config;
            enableScreenshotFPCName = other.enableScreenshotFPCName;
            enableScreenshotLog = other.enableScreenshotLog;
            enableScreenshotSE = other.enableScreenshotSE;
            enableBlackListPlayerDisp = other.enableBlackListPlayerDisp;
            enableSleepStop = other.enableSleepStop;
        }
    }
}
