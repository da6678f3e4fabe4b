using System.Text;
using Xunit;

namespace Game.Tests.MasterData
{
    // CommonUtil.DownloadAvabelSettingXml reads the server's PokebelSetting.xml with
    // CommonUtilBase.LoadFromXmlBinThrowsException<AvabelSetting>; the boot then reads the block of its platform.
    public class AvabelSettingTests
    {
        const string Xml =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<AvabelSetting>" +
            "<EmergencyExist>false</EmergencyExist>" +
            "<MentenansExist>true</MentenansExist>" +
            "<MentenansText>Back soon</MentenansText>" +
            "<ForAndroid><NewClientVersion>9.9.9</NewClientVersion></ForAndroid>" +
            "<ForWindows>" +
            "<NewClientVersion>1.2.3</NewClientVersion>" +
            "<IgnoreStartupWebApiAll>true</IgnoreStartupWebApiAll>" +
            "<PlayerPrefsDelKey><string>LatestInformationDate</string><string>CacheClean</string></PlayerPrefsDelKey>" +
            "</ForWindows>" +
            "</AvabelSetting>";

        [Fact]
        public void WindowsPlayerReadsItsOwnBlockOfTheSettingXml()
        {
            AvabelSetting setting = CommonUtilBase.LoadFromXmlBinThrowsException<AvabelSetting>(Encoding.UTF8.GetBytes(Xml));

            Assert.True(setting.MentenansExist);
            Assert.Equal("Back soon", setting.MentenansText);
            Assert.Equal("1.2.3", setting.NewClientVersionOnPlatform);

            AvabelSetting.Data data = setting.GetDataOnPlatform();
            Assert.True(data.IgnoreStartupWebApiAll);
            Assert.True(data.IgnoreStartupCourseInfoWebApi);   // not in the file: keeps its default
            Assert.Equal(new[] { "LatestInformationDate", "CacheClean" }, data.PlayerPrefsDelKey);
        }
    }
}
