using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildMapJobTests
    {
        [Fact]
        public void DedicatedMapMenuListsTheShopsMapAndAsksForTheTransport()
        {
            FieldWorld.Enter();
            GuildAnswers.AnswerEmptyBags(FieldWorld.Server);
            int transport = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MAINTOWER_TRANSPORT, PacketType.PACKET_TYPE_MAINTOWER_TRANSPORT, (rq, so) =>
            {
                transport = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
            });
            try
            {
                GuildDedicatedMapMenu menu = GuildDedicatedMapMenu.Create(77);     // the shop no. of the NPC (MainTowerTransport row 31)
                GuildDedicatedMapMenuBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = menu.GetComponentInChildren<GuildDedicatedMapMenuBar>()) != null, 10f), "the shop's map was not listed");
                Assert.Equal(GlobalResources.instance.fieldData.find(1).field_jname, bar.DungeonName);
                Assert.Equal(1, bar.FieldNo);
                Player.Click(bar.gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("GuildDedicatedMapCheckDialog/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => transport >= 0, 10f), "no transport was asked for");
                Assert.Equal(31, transport);
            }
            finally
            {
                GuildAnswers.Close("GuildDedicatedMapMenu", "GuildDedicatedMapCheckDialog", "OkWindow");
                FieldWorld.Leave();
            }
        }
    }
}
