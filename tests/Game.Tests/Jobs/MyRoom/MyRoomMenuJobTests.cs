using System.Linq;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.MyRoom
{
    [Collection("Field")]
    public class MyRoomMenuJobTests
    {
        // in the own room, its NPC (154) opens the housing menu; the room change lists the rooms the character may choose, the
        // one it lives in marked; the second room, chosen and confirmed, becomes the one it lives in: the room is entered again,
        // the list marks the second room, and that room cannot be changed to
        [Fact]
        public void HousingMenuListsTheRoomInUseWhichCannotBeChangedTo()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Game.Tests.Jobs.Items.ItemServer.Alice;
            alice.MyRoomsBought.Add(2);                // a second room bought, which a new character has not: put on the server
            try
            {
                GuildWorld.EnterMyRoom();
                Assert.Equal(22, NetManager.inst.channelFieldNo);
                global::MyRoom.RoomBar[] bars = Rooms();
                Assert.Equal(new[] { 1, 2 }, System.Array.ConvertAll(bars, b => ((global::MyRoom.RoomBar.BarMetaData)b.MetaData).id));
                Assert.Equal(new[] { true, false }, System.Array.ConvertAll(bars, b => ((global::MyRoom.RoomBar.BarMetaData)b.MetaData).is_using));
                Player.Click(bars[1].gameObject);
                global::MyRoom.RoomChangeWindow change = null;
                Assert.True(FieldWorld.Run(() => (change = Object.FindObjectOfType<global::MyRoom.RoomChangeWindow>()) != null && change.transform.Find("ChangeButton").GetComponent<UITextButton>().is_enabled, 5f), "the second room cannot be changed to");
                Assert.Equal(GlobalResources.instance.myRoomTypeData.Find(2).type_name, change.transform.Find("RoomNameLabel").GetComponent<UILabel>().text);
                Player.Click(change.transform.Find("ChangeButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("RoomChangeDialog1/Yes"), 5f), "the change was not asked");
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the change was not told");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.DATA_ROOM_CHANGE_MESSAGE_5), told.transform.Find("Message1").GetComponent<UILabel>().text);
                Assert.NotEmpty(told.transform.Find("Message1").GetComponent<UILabel>().text);
                Assert.Equal(2, alice.MyRoomType);
                NPCController before = GuildWorld.Npc(154);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<global::MyRoom.RoomChangeWindow>() == null && NetManager.inst.channelFieldNo == 22 && NetManager.inst.isLogin
                    && !NetManager.inst.isLoginWorking && GuildWorld.Npc(154) != null && GuildWorld.Npc(154) != before, 30f), "the room was not entered again");

                global::MyRoom.RoomBar inUse = System.Array.Find(Rooms(), b => ((global::MyRoom.RoomBar.BarMetaData)b.MetaData).is_using);
                Assert.Equal(2, ((global::MyRoom.RoomBar.BarMetaData)inUse.MetaData).id);
                Player.Click(inUse.gameObject);
                Assert.True(FieldWorld.Run(() => (change = Object.FindObjectOfType<global::MyRoom.RoomChangeWindow>()) != null, 5f), "no room window");
                Assert.Equal(GlobalResources.instance.myRoomTypeData.Find(2).type_name, change.transform.Find("RoomNameLabel").GetComponent<UILabel>().text);
                Assert.False(change.transform.Find("ChangeButton").GetComponent<UITextButton>().is_enabled);
            }
            finally
            {
                alice.MyRoomsBought.Clear();
                alice.MyRoomType = 1;
                GuildWorld.Close("HousingMenuWindow", "RoomChangeMenuWindow", "RoomChangeWindow", "RoomChangeDialog1", "RoomChangeDialog2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // NPC 154 → housing → room change: the rooms listed, in their order
        static global::MyRoom.RoomBar[] Rooms()
        {
            GuildWorld.Talk(154);
            global::MyRoom.HousingMenuWindow menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
            Player.Click(menu.transform.Find("m_room_change_button").gameObject);
            global::MyRoom.RoomBar[] bars = null;
            Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<global::MyRoom.RoomBar>()).Length == 2 && ConnectingDialogBase.Inst == null, 10f), "the rooms were not listed");
            return bars.OrderBy(b => b.transform.GetSiblingIndex()).ToArray();
        }

        // the room change's purchase offers the rooms of MyRoomType; the second, paid in gold at housing level 10, is bought
        // and told, and is then no longer offered
        [Fact]
        public void RoomPurchaseBuysTheSecondRoomForGold()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Game.Tests.Jobs.Items.ItemServer.Alice;
            alice.HousingLevel = 10;                   // a housing level and money a new character has not: put on the server
            alice.Money = 100000;
            try
            {
                GuildWorld.EnterMyRoom();
                GuildWorld.Talk(154);
                global::MyRoom.HousingMenuWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<global::MyRoom.HousingMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the housing menu did not open");
                Player.Click(menu.transform.Find("m_room_change_button").gameObject);
                global::MyRoom.RoomChangeMenuWindow rooms = null;
                Assert.True(FieldWorld.Run(() => (rooms = Object.FindObjectOfType<global::MyRoom.RoomChangeMenuWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the rooms were not listed");
                Player.Click(rooms.transform.Find("m_room_buy_button").gameObject);
                global::MyRoom.PurchaseRoomBar offered = null;
                Assert.True(FieldWorld.Run(() => (offered = System.Array.Find(Object.FindObjectsOfType<global::MyRoom.PurchaseRoomBar>(), b => ((global::MyRoom.PurchaseRoomBar.BarMetaData)b.MetaData).id == 2)) != null && ConnectingDialogBase.Inst == null, 10f), "the room to buy was not listed");
                Player.Click(offered.gameObject);
                Assert.True(FieldWorld.Run(() => GameObject.Find("RoomBuyWindow/BuyButton").GetComponent<UITextButton>().is_enabled, 5f), "the room cannot be bought");
                Player.Click("RoomBuyWindow/BuyButton");
                Assert.True(FieldWorld.Run(() => Player.Click("RoomBuyDialog1/Yes"), 5f), "the purchase was not asked");
                OKWindowWithMultiMessage told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the purchase was not told");
                string message = told.transform.Find("Message0").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.DATA_FURNITURE_BUY_MESSAGE_NO_MONEY), GlobalResources.instance.myRoomTypeData.Find(2).type_name), message);
                Assert.NotEmpty(message);
                Assert.Equal(new[] { 2 }, alice.MyRoomsBought);
                Assert.Equal(0, alice.Money);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => !GameObject.Find("RoomBuyWindow/BuyButton").GetComponent<UITextButton>().is_enabled && ConnectingDialogBase.Inst == null, 10f), "the bought room is still offered");
            }
            finally
            {
                alice.MyRoomsBought.Clear();
                alice.HousingLevel = 1;
                alice.Money = 0;
                GuildWorld.Close("HousingMenuWindow", "RoomChangeMenuWindow", "RoomBuyWindow", "RoomBuyDialog1", "FurnitureBuyDialog2");
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
