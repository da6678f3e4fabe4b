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

        // the defense NPC's room creation offers the missions of its shop (Defense.json); the one chosen, its settings are
        // confirmed with the room's summary (3 more members), the server makes the room of that mission and takes the player
        // into it: the defense room runs, with the HUD's exit button
        [Fact]
        public void DefenseNpcMakesARoomOfItsMission()
        {
            FieldWorld.Enter();
            DefenseAcceptanceMode mode = null;
            try
            {
                NpcTalk.To(171);
                DefenseTopWindow top = null;
                Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<DefenseTopWindow>()) != null, 10f));
                mode = Object.FindObjectOfType<DefenseAcceptanceMode>();
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(top.transform.Find("_createButton").gameObject);
                DefenseCreateWindow create = null;
                Assert.True(FieldWorld.Run(() => (create = Object.FindObjectOfType<DefenseCreateWindow>()) != null && create.gameObject.activeSelf, 10f));
                DefenseKindBar bar = Assert.Single(create.GetComponentsInChildren<DefenseKindBar>());
                Assert.Equal("砦の防衛", bar.transform.Find("_nameLabel").GetComponent<UILabel>().text);
                Player.Click(create.transform.Find("_createButton").gameObject);
                DefenseCreateDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<DefenseCreateDetailWindow>()) != null && detail.gameObject.activeSelf, 10f));
                Assert.Equal("砦の防衛", detail.transform.Find("_leftTitleLabel").GetComponent<UILabel>().text);
                Player.Click(detail.transform.Find("_createButton").gameObject);
                YesNoExec confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<YesNoExec>()) != null, 10f));
                Assert.Contains("募集人数 3人", confirm.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(confirm.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => DefenseController.instance != null && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the room was not entered");
                Assert.True(FieldWorld.Run(() => UIManager.existExitButton, 10f));
            }
            finally
            {
                if (mode != null) Object.Destroy(mode.gameObject);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
