using UnityEngine;
using Xunit;

namespace Game.Tests.Config
{
    // The config window keeps its settings in PlayerPrefs; the boot reads the sleep setting back
    // through CommonApi.LoadSleepStop before any config window exists.
    [Collection("Engine")]
    public class EtcConfigTests
    {
        [Fact]
        public void SavedSettingsLoadBackAndTheBootSeesTheSleepSetting()
        {
            PlayerPrefs.DeleteAll();
            Assert.Equal(global::Config.EtcConfig.defaultEnableSleepStop, CommonApi.LoadSleepStop(global::Config.EtcConfig.defaultEnableSleepStop));

            var saved = new global::Config.EtcConfig();
            saved.enableScreenshotLog = false;
            saved.enableSleepStop = false;
            saved.Save();

            var loaded = new global::Config.EtcConfig();
            Assert.False(loaded.enableScreenshotLog);
            Assert.True(loaded.enableScreenshotSE);
            Assert.False(loaded.enableSleepStop);
            Assert.False(CommonApi.LoadSleepStop(true));
            PlayerPrefs.DeleteAll();
        }
    }
}
