using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // CHANNEL of the main menu: the channel window lists the channels of the field the server reports (MOBFIELD_INFO);
    // choosing another channel than the current one offers its OK, which logs in again to that channel.
    [Collection("Field")]
    public class ChannelJobTests
    {
        [Fact]
        public void ChannelWindowListsTheFieldsChannelsAndChangesToTheChosenOne()
        {
            FieldWorld.Enter();
            try
            {
                // the menu offers the channels in a field of the usual rule (not the cooperation tower's)
                Assert.True(MainMenuExec.GetEnable(MainMenuExec.UIManagerKind.CHANNEL));
                FieldWorld.Open(MainMenuExec.UIManagerKind.CHANNEL);
                ChannelSelectBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<ChannelSelectBar>()).Length == 3 && bars.All(b => b.ChannelNo > 0), 10f));
                Assert.Equal(new[] { 1, 2, 3 }, bars.Select(b => b.ChannelNo).OrderBy(n => n));
                Assert.Contains(" ch1", bars.Single(b => b.ChannelNo == 1).Label);
                Assert.Equal(1, NetManager.inst.channelNo);
                Assert.Equal("ch1", ChannelShown());

                // the current channel leaves OK off; another one puts it on
                GameObject ok = GameSystem.inst.nowWindowManager.transform.Find("OKButton").gameObject;
                Player.Click(bars.Single(b => b.ChannelNo == 1).gameObject);
                Assert.False(ok.activeSelf);
                Player.RunFrames(1);
                Player.Click(bars.Single(b => b.ChannelNo == 2).gameObject);
                Assert.True(ok.activeSelf);

                int field = NetManager.inst.channelFieldNo;
                Player.Click(ok);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLoginWorking, 5f), "the change did not log in again");
                Assert.True(FieldWorld.Run(() => !NetManager.inst.isLoginWorking && NetManager.inst.isLogin, 30f), "the change did not land");
                Assert.Equal(2, NetManager.inst.channelNo);
                Assert.Equal(field, NetManager.inst.channelFieldNo);
                // the window goes with the field it was opened in; the HUD shows the new channel
                Assert.True(GameSystem.inst.nowWindowManager == null);
                Assert.True(UIManager.MainUIVisible);
                Assert.Equal("ch2", ChannelShown());
            }
            finally
            {
                FieldWorld.Leave();
            }
        }

        static string ChannelShown()
        {
            return ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/SystemIcon/ChannelText").GetComponent<UnityEngine.UI.Text>().text;
        }
    }
}
