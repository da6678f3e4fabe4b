using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class PvRoomJobTests
    {
        static PvRoomWindowManager manager;

        static T Window<T>() where T : Component
        {
            T window = null;
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.activeInHierarchy)) != null, 10f), typeof(T).Name + " did not open");
            FieldWorld.Run(() => false, 0.5f);
            return window;
        }

        static string Label(Component window, string field)
        {
            return ((UILabel)typeof(PvRoomDetailWindow).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window)).text;
        }

        // the PvP NPC's room creation offers the rules of its shop; the room is made with the chosen rule's first choices,
        // and the NPC then shows it as the player's room, which the player can give up
        [Fact]
        public void PvPNpcMakesARoomOfTheChosenRule()
        {
            FieldWorld.Enter();
            try
            {
                NpcTalk.To(107);
                Player.Click(Window<PvRoomSearchWindow>().transform.Find("RoomCreateButton").gameObject);
                PvRoomCreateWindow create = Window<PvRoomCreateWindow>();
                PvRoomBar[] rules = create.GetComponentsInChildren<PvRoomBar>();
                Assert.Equal(new[] { "フリーバトル", "チームバトル" }, rules.Select(b => b.Label.text).ToArray());
                Player.Click(rules[1].gameObject);
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(create.transform.Find("CreateButton").gameObject);
                YesNoWindow enter = Window<YesNoWindow>();
                Player.Click(enter.transform.Find("NoButton").gameObject);
                Assert.True(FieldWorld.Run(() => PvRoomWindowManager.inst == null, 10f));

                NpcTalk.To(107);
                PvRoomDetailWindow detail = Window<PvRoomDetailWindow>();
                manager = PvRoomWindowManager.inst;
                // the team battle's first choice of persons, under the room's default name
                Assert.Equal(manager.m_TextDict[56] + ":0/4", Label(detail, "m_PersonNumLabel"));
                Assert.Contains("Alice", Label(detail, "m_LeftTitleLabel"));
                Player.Click(detail.transform.Find("RemoveButton").gameObject);
                Player.Click(Window<YesNoWindow>().transform.Find("YesButton").gameObject);
                OKWindow done = Window<OKWindow>();
                Assert.Equal(manager.m_TextDict[78], done.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.NotEmpty(manager.m_TextDict[78]);
                Player.Click(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => PvRoomWindowManager.inst == null, 10f));
            }
            finally
            {
                if (PvRoomWindowManager.inst != null) PvRoomWindowManager.inst.Close();
                FieldWorld.Leave();
            }
        }

        // other players' rooms (the test's answer: no other player plays here) are listed with their details; joining one
        // that this server does not hold is refused with the code's message
        [Fact]
        public void PvPNpcListsOtherPlayersRoomsAndRefusesAGoneOne()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PVP_LIST_ROOM, PacketType.PACKET_TYPE_PVP_LIST_ROOM, (rq, so) =>
            {
                // no reserved room; one room: uid, display no, map, max, duration, wait, comment, members, password, rule, option
                so.WriteLongLong(0L); so.WriteShort(1);
                so.WriteLongLong(601L); so.WriteInt(1); so.WriteInt(1); so.WriteInt(4); so.WriteInt(600); so.WriteInt(60);
                so.WriteStdString("", true); so.WriteInt(1); so.WriteBool(false); so.WriteInt((int)FieldVsRule.PvM); so.WriteInt(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL, (rq, so) =>
            {
                so.WriteBool(true);
                so.WriteLongLong(rq.ReadLongLong()); so.WriteInt(1); so.WriteInt(1); so.WriteInt(4); so.WriteInt(600); so.WriteInt(60);
                so.WriteStdString("", false); so.WriteStdString("", false); so.WriteInt((int)FieldVsRule.PvM); so.WriteInt(0);
                // not finished, no winner, no teams; one member: Bob, Lv 30
                so.WriteBool(false); so.WriteInt(-1); so.WriteByte(0);
                so.WriteByte(1); so.WriteInt(77); so.WriteShort((int)GameConstants.TeamType.Pc); so.WriteInt(30); so.WriteInt(1); so.WriteStdString("Bob", false);
                // no mission, level limits, the rule it was made from
                so.WriteBool(false); so.WriteShort(1); so.WriteShort(100); so.WriteInt(1);
            });
            try
            {
                NpcTalk.To(107);
                PvRoomSearchWindow search = Window<PvRoomSearchWindow>();
                PvRoomBar room = Assert.Single(search.GetComponentsInChildren<PvRoomBar>(), b => b.RoomID != 0);
                Assert.Equal(601L, room.RoomID);
                Player.Click(room.gameObject);
                PvRoomDetailWindow detail = Window<PvRoomDetailWindow>();
                manager = PvRoomWindowManager.inst;
                Assert.Equal(manager.m_TextDict[56] + ":1/4", Label(detail, "m_PersonNumLabel"));
                Assert.StartsWith("Bob Lv:30", detail.GetComponentsInChildren<PvRoomBar>().Single().Label.text);
                Player.Click(detail.transform.Find("JoinButton").gameObject);
                OKWindow refused = Window<OKWindow>();
                Assert.Equal(manager.m_TextDict[76], refused.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.NotEmpty(manager.m_TextDict[76]);
                Player.Click(refused.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => PvRoomWindowManager.inst == null, 10f));
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                if (PvRoomWindowManager.inst != null) PvRoomWindowManager.inst.Close();
                FieldWorld.Leave();
            }
        }
    }
}
