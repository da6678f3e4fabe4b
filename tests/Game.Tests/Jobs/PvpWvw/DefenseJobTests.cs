using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class DefenseJobTests
    {
        // the defense acceptance NPC shows the player's join tickets and lists the open defense rooms of its own missions,
        // with their members (the test's answer: rooms other players made)
        [Fact]
        public void DefenseNpcListsTheRoomsOfItsMissions()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, PacketType.PACKET_TYPE_PVP_LIST_ROOM, (rq, so) =>
            {
                // no reserved room; two rooms: uid, display no, map, max members, duration, wait, comment, members, password, rule, option
                so.WriteLongLong(0L); so.WriteShort(2);
                foreach (int room in new[] { 1, 2 })
                {
                    so.WriteLongLong(500 + room); so.WriteInt(room); so.WriteInt(1); so.WriteInt(4); so.WriteInt(600); so.WriteInt(60);
                    so.WriteStdString("", true); so.WriteInt(room + 1); so.WriteBool(false); so.WriteInt(0); so.WriteInt(0);
                }
                // their missions: the first is this NPC's (shop 1), the second another NPC's
                so.WriteBool(true); so.WriteInt(1); so.WriteInt(2);
            });
            DefenseTopWindow window = null;
            try
            {
                NpcTalk.To(171);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<DefenseTopWindow>()) != null
                    && window.GetComponentsInChildren<DefenseRoomBar>().Any(b => b.element != null), 10f));
                DefenseRoomBar bar = Assert.Single(window.GetComponentsInChildren<DefenseRoomBar>(), b => b.element != null);
                Assert.Equal(501L, bar.element.Value.room_uid);
                Assert.Equal("砦の防衛", bar.transform.Find("_roomNameLabel").GetComponent<UILabel>().text);
                Assert.Equal("2/4", bar.transform.Find("_memberLabel").GetComponent<UILabel>().text);
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.COM_TEXT_DEFENSE_JOIN_TICKET_TIME), 3),
                    window.transform.Find("_joinTicketTimeLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                if (window != null) window.OnBackKey();
                FieldWorld.Leave();
            }
        }
    }
}
