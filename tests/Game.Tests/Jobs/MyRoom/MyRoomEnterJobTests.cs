using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomEnterJobTests
    {
        // the my-room door (NPC 155) asks the character's room (MYROOM_BASE_INFO); going to the own room asks to enter
        // (MYROOM_CHECK_ENTER) and changes the field to the my-room map (TransferMyRoomId 22, the map of the character's room
        // type in MyRoomType), where the room is laid out and the room's NPC stands, walked up to on the room's floor; the HUD's
        // return icon takes the character home
        [Fact]
        public void MyRoomDoorTakesTheCharacterIntoItsOwnRoom()
        {
            FieldWorld.Enter();
            try
            {
                GuildWorld.Talk(155);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MyRoomEnter.MenuWindow>() != null && ConnectingDialogBase.Inst == null, 10f), "the room menu did not open");
                Player.Click("m_go_my_room_button");
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 22 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the room was not entered");
                Assert.True(FieldWorld.Run(() => GuildWorld.Npc(154) != null, 10f), "the room's NPC is not there");
                Assert.True(FieldNpc.WalkUpTo(154), "the room's NPC was not reached");
                Assert.True(MyRoomEdit.MyRoomEditManager.GetInstance().IsMyRoom(22));
                GoHome();
            }
            finally
            {
                GuildWorld.Close("MenuWindow", "YesNoWindow", "OKWindow2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // Mei, a friend (made before: the server's state) playing on her own client, lets Alice into her room there (her
        // allow-list, MYROOM_ADD_FRIENDS); the door's other rooms list hers (MYROOM_GET_ENABLE_ROOMS), and the room chosen,
        // 入室する and yes take Alice into Mei's room (MYROOM_CHECK_ENTER, the map change to field 22 with Mei's number), and the
        // HUD's return icon takes her home
        [Fact]
        public void MyRoomDoorListsAFriendsOpenRoomAndEntersIt()
        {
            FieldWorld.Enter();
            GameServer.Character alice = FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo);
            using var mei = new OtherPlayer("Mei", 20);
            alice.Friends.Add(mei.Character.No);
            mei.Character.Friends.Add(alice.No);
            try
            {
                mei.Send(new MyRoomAddFriendsRequestPacket(alice.No));
                Assert.True(FieldWorld.Run(() => mei.Received(PacketType.PACKET_TYPE_MYROOM_ADD_FRIENDS) != null, 5f), "Mei's allow-list was not answered");
                GuildWorld.Talk(155);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<MyRoomEnter.MenuWindow>() != null && ConnectingDialogBase.Inst == null, 10f), "the room menu did not open");
                Player.Click("m_go_other_room_button");
                MyRoomEnter.RoomSelectWindow select = null;
                global::MyRoom.PermissionBar room = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<MyRoomEnter.RoomSelectWindow>()) != null && ConnectingDialogBase.Inst == null
                    && (room = select.GetComponentInChildren<global::MyRoom.PermissionBar>()) != null, 10f), "no room listed");
                Assert.Equal("訪問する部屋を選んでください。", select.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal("Mei", room.transform.Find("m_character_bar/m_character_name_label").GetComponent<UILabel>().text);
                Player.Click(room.gameObject);
                Player.Click(select.transform.Find("EnterButton").gameObject);
                YesNoWindowWithMultiMessage ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f), "no confirmation");
                Assert.Equal(("この部屋に入りますか？", "Mei"), (ask.transform.Find("MessageLabel").GetComponent<UILabel>().text,
                    ask.transform.Find("m_character_name_label").GetComponent<UILabel>().text));
                Player.RunFrames(1);
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 22 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the room was not entered");
                Assert.Equal(mei.Character.No, MyRoomEdit.MyRoomEditManager.GetInstance().owner);
                GoHome();
            }
            finally
            {
                mei.Character.MyRoomAllowed.Clear();
                alice.Friends.Clear();
                GuildWorld.Close("MenuWindow", "RoomSelectWindow", "PermissionDialog1", "RoomEnterDialog");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // the HUD's 帰還 icon asks to go to the home (the town, はじまりの野原) and its yes, after the count, takes the character there
        static void GoHome()
        {
            UGUI.MenuIcon icon = null;
            Assert.True(FieldWorld.Run(() => (icon = Object.FindObjectsOfType<UGUI.MenuIcon>().FirstOrDefault(i => i.gameObject.activeInHierarchy
                && i.transform.Find("Label").GetComponent<UnityEngine.UI.Text>().text == "帰還")) != null, 10f), "no return icon");
            Player.Click(icon.gameObject);
            YesNoExec ask = null;
            Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "not asked");
            Assert.Equal("はじまりの野原へ移動しますか？", ask.transform.Find("MessageLabel").GetComponent<UILabel>().text);
            Player.Click(ask.transform.Find("Yes").gameObject);
            Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "not taken home");
        }
    }
}
