using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.PvpWvw;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class StreetStallJobTests
    {
        static void EmptyList(BinaryOutputStream so)
        {
            so.WriteShort(6); so.WriteInt(100); so.WriteInt(0); so.WriteInt(0); so.WriteInt(1); so.WriteInt(0);
        }

        // the street stall NPC shows the player's own stall: the goods on display the server lists for the owner
        [Fact]
        public void StreetStallNpcShowsTheGoodsOnTheOwnStall()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, (rq, so) =>
            {
                // no more pages; one display: number, owner, item, uid, first and current count, unit price, builds, hours left, limits
                so.WriteBool(false); so.WriteByte(1);
                so.WriteLongLong(31L); so.WriteInt(PlayerController.inst.fieldPlayer.playerNo); so.WriteInt(1001); so.WriteLongLong(9001L);
                so.WriteInt(5); so.WriteInt(5); so.WriteInt(100); so.WriteByte(0); so.WriteShort(24); so.WriteInt(0); so.WriteInt(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) => EmptyList(so));
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, (rq, so) => EmptyList(so));
            FieldWorld.Server.AnswerCommand("GuildStyleUseCheck", args => "0 0 0 0");
            StreetStallManager stall = null;
            try
            {
                NpcTalk.Start(NPCType.StreetStall);
                StStallBuyItemBar bar = null;
                Assert.True(FieldWorld.Run(() => (stall = StreetStallManager.inst) != null
                    && (bar = Object.FindObjectsOfType<StStallBuyItemBar>().FirstOrDefault(b => b.NameLabel.text == "ポーション")) != null, 10f));
                Assert.Equal("5", bar.ItemCountLabel.text);
            }
            finally
            {
                if (stall != null) Object.Destroy(stall.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}
