using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // CHANNEL of the main menu: the channel window lists the channels of the field the server reports (MOBFIELD_INFO);
    // choosing another channel than the current one offers its OK (the change itself logs in again).
    [Collection("Field")]
    public class ChannelJobTests
    {
        [Fact]
        public void ChannelWindowListsTheFieldsChannelsAndOffersTheOthersToChangeTo()
        {
            FieldWorld.Enter();
            int askedField = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOBFIELD_INFO, PacketType.PACKET_TYPE_MOBFIELD_INFO, (rq, so) =>
            {
                askedField = rq.ReadInt();
                so.WriteShort(2);
                foreach (int ch in new[] { 2, 1 })
                {
                    so.WriteByte(0);
                    so.WriteByte(ch);
                    so.WriteInt(askedField);
                    so.WriteShort(ch * 20);            // traffic (%)
                }
            });
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.CHANNEL);
                ChannelSelectBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<ChannelSelectBar>()).Length == 2 && bars.All(b => b.ChannelNo > 0), 10f));
                Assert.Equal(NetManager.inst.channelFieldNo, askedField);
                Assert.Equal(new[] { 1, 2 }, bars.Select(b => b.ChannelNo).OrderBy(n => n));
                Assert.Contains(" ch1", bars.Single(b => b.ChannelNo == 1).Label);
                Assert.Equal(1, NetManager.inst.channelNo);

                // the current channel leaves OK off; another one puts it on
                GameObject ok = GameSystem.inst.nowWindowManager.transform.Find("OKButton").gameObject;
                Player.Click(bars.Single(b => b.ChannelNo == 2).gameObject);
                Assert.True(ok.activeSelf);
                Player.RunFrames(1);
                Player.Click(bars.Single(b => b.ChannelNo == 1).gameObject);
                Assert.False(ok.activeSelf);
            }
            finally
            {
                FieldWorld.Leave();
            }
        }
    }
}
