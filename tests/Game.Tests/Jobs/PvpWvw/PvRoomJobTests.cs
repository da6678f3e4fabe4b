using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class PvRoomJobTests
    {
        // the PvP NPC opens the room search, which lists the open rooms the server reports (details asked room by room)
        [Fact]
        public void PvPNpcListsTheOpenRooms()
        {
            FieldWorld.Enter();
            long askedDetail = 0;
            // no party: leader, party, seats
            FieldWorld.Server.Answer(PacketType.PARTY_INFO, PacketType.PARTY_INFO, (rq, so) => { so.WriteInt(0); so.WriteInt(0); so.WriteByte(0); });
            // no guild: enabled, number, name, level, exp, leader, message, members
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, (rq, so) =>
            {
                so.WriteBool(false); so.WriteInt(0); so.WriteStdString("", false); so.WriteShort(0); so.WriteInt(0); so.WriteInt(0);
                so.WriteStdString("", true); so.WriteByte(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, PacketType.PACKET_TYPE_PVP_LIST_ROOM, (rq, so) =>
            {
                // no reserved room; one room: uid, display no, map, max, duration, wait, comment, members, password, rule, option
                so.WriteLongLong(0L); so.WriteShort(1);
                so.WriteLongLong(601L); so.WriteInt(1); so.WriteInt(1); so.WriteInt(4); so.WriteInt(600); so.WriteInt(60);
                so.WriteStdString("", true); so.WriteInt(2); so.WriteBool(false); so.WriteInt((int)FieldVsRule.FREE_SSM); so.WriteInt(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (rq, so) =>
            {
                askedDetail = rq.ReadLongLong();
                so.WriteBool(true);
                so.WriteLongLong(askedDetail); so.WriteInt(1); so.WriteInt(1); so.WriteInt(4); so.WriteInt(600); so.WriteInt(60);
                so.WriteStdString("", false); so.WriteStdString("", false); so.WriteInt((int)FieldVsRule.FREE_SSM); so.WriteInt(0);
                so.WriteBool(false); so.WriteInt(0); so.WriteByte(0); so.WriteByte(0);
                // no mission, level limits, the rule it was made from
                so.WriteBool(false); so.WriteShort(1); so.WriteShort(100); so.WriteInt(1);
            });
            PvRoomWindowManager manager = null;
            try
            {
                NpcTalk.To(107);
                Assert.True(FieldWorld.Run(() => (manager = PvRoomWindowManager.inst) != null
                    && Object.FindObjectsOfType<PvRoomBar>().Any(b => b.RoomID != 0), 10f));
                Assert.Equal(601L, askedDetail);
                PvRoomBar bar = Assert.Single(Object.FindObjectsOfType<PvRoomBar>(), b => b.RoomID != 0);
                Assert.Equal(601L, bar.RoomID);
                Assert.False(bar.IsSetKey);
            }
            finally
            {
                if (manager != null) manager.Close();
                FieldWorld.Leave();
            }
        }
    }
}
