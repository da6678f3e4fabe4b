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

        // another player's room, which the server keeps (Gus's free battle, Gus in it, made while the list is open), is listed by
        // the list's update with its rule and name and shown
        // with its details; joining it takes the player's place in it on the server, and the player enters the room at once: its
        // map, as one of its members
        [Fact]
        public void PvPNpcListsAnotherPlayersRoomAndTheJoinEntersIt()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_pvroom"));
            int gusNo;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Gus", Level = 30 }, 4, out gusNo);
            var room = new GameServer.Room { MapNo = 10006, MaxJoin = 4, DurationSec = 600, WaitSec = 60, Comment = "", Password = "", Name = "ガスの部屋",
                Rule = (int)FieldVsRule.FREE_SSM, Mode = (int)PvpRoomMode.Pvp, MissionNo = 1, OwnerNo = gusNo, LvMin = 1, LvMax = 100 };
            room.Members.Add(FieldWorld.Server.Accounts.FindCharacter(gusNo));
            try
            {
                NpcTalk.To(107);
                PvRoomSearchWindow search = Window<PvRoomSearchWindow>();
                Assert.DoesNotContain(search.GetComponentsInChildren<PvRoomBar>(), b => b.RoomID != 0);
                // Gus makes his room while the list is open; the list's update shows it
                FieldWorld.Server.AddRoom(room);
                Assert.Equal(PvRoomWindowManager.inst.m_TextDict[5], search.transform.Find("UpdateButton/Label").GetComponent<UILabel>().text);
                Player.Click(search.transform.Find("UpdateButton").gameObject);
                Assert.True(FieldWorld.Run(() => search.GetComponentsInChildren<PvRoomBar>().Any(b => b.RoomID != 0) && ConnectingDialogBase.Inst == null, 10f), "the update did not list the room");
                PvRoomBar bar = Assert.Single(search.GetComponentsInChildren<PvRoomBar>(), b => b.RoomID != 0);
                Assert.Equal(room.Uid, bar.RoomID);
                Assert.Equal(room.Uid + " フリー\n部屋名：ガスの部屋\n" + PvRoomWindowManager.inst.m_TextDict[12] + " 1/4", bar.Label.text);
                Player.Click(bar.gameObject);
                PvRoomDetailWindow detail = Window<PvRoomDetailWindow>();
                manager = PvRoomWindowManager.inst;
                Assert.Equal(manager.m_TextDict[56] + ":1/4", Label(detail, "m_PersonNumLabel"));
                Assert.StartsWith("Gus Lv:30", detail.GetComponentsInChildren<PvRoomBar>().Single().Label.text);
                Player.Click(detail.transform.Find("JoinButton").gameObject);
                YesNoWindow enter = Window<YesNoWindow>();
                Assert.Equal(room.Uid, alice.RoomUid);
                Assert.Equal(manager.m_TextDict[82], enter.transform.Find("Message").GetComponent<UILabel>().text);
                Player.Click(enter.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && SceneManager.roomDetailInfo.HasValue
                    && SceneManager.roomDetailInfo.Value.room_uid == room.Uid, 30f), "the room was not entered");
                Assert.Contains(alice, room.Members);
            }
            finally
            {
                if (PvRoomWindowManager.inst != null) PvRoomWindowManager.inst.Close();
                FieldWorld.ReturnHome();
                FieldWorld.Server.RemoveRoom(room.Uid);   // Gus gives it up
                FieldWorld.Leave();
            }
        }
    }
}
