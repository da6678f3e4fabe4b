using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class TradeJobTests
    {
        // ChrStatResponsePacket of a level 10 character with no money (the street stall, and so its trade button, asks for level 10)
        static void ChrStatOfLevel10(BinaryOutputStream so)
        {
            so.WriteInt(100); so.WriteInt(100); so.WriteInt(50); so.WriteInt(50);
            so.WriteByte(0); so.WriteByte(1); so.WriteInt(0);
            for (int i = 0; i < 1 + 5 + 5 + 9; i++) so.WriteShort(i == 0 ? 0 : 1);
            so.WriteByte(0); so.WriteByte(0); so.WriteByte(0);
            so.WriteStdString(string.Empty, false);
            so.WriteShort(10); so.WriteShort(1);
            for (int i = 0; i < 4; i++) so.WriteInt(0);
            so.WriteInt(1000); so.WriteInt(0); so.WriteByte(0); so.WriteInt(0);
        }

        // the street stall NPC's trade button opens the trade menu: nothing offered by the player (the server keeps no
        // trade of a new character); "received" lists the trade another player offered the player, with that player's name
        [Fact]
        public void TradeMenuFromTheStallShowsNoOwnOfferAndListsTheTradeAnotherPlayerOffered()
        {
            FieldWorld.Enter();
            int me = PlayerController.inst.fieldPlayer.playerNo;
            // the level the stall asks for (10), which a new character does not have
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, PacketType.PACKET_TYPE_CHRSTAT, (rq, so) => ChrStatOfLevel10(so));
            // what another player did: character 4242 offered the player a trade (500 G); the other lists stay empty
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST, PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST, (rq, so) =>
            {
                bool forMe = rq.ReadByte() == (int)TradeListRequest.ListType.FOR_ME;
                so.WriteBool(false);
                so.WriteShort(forMe ? 1 : 0);
                if (!forMe) return;
                // display, request, owner, partner, exchange, date, money, items
                so.WriteLongLong(88L); so.WriteLongLong(0L); so.WriteInt(4242); so.WriteInt(me); so.WriteLongLong(0L); so.WriteInt(1700000000); so.WriteInt(500);
                so.WriteByte(0);
            });
            FieldWorld.Server.Answer(PacketType.PARTY_CHARACTER_PROFILE_GET, PacketType.PARTY_CHARACTER_PROFILE_GET, (rq, so) =>
            {
                so.WriteInt(rq.ReadInt()); so.WriteStdString("Bob", false); so.WriteByte(1); so.WriteShort(40); so.WriteShort(1);
                so.WriteInt(0); so.WriteStdString("", false); so.WriteShort(0); so.WriteInt(0); so.WriteStdString("", true); so.WriteInt(0);
            });
            TradeMenuWindow window = null;
            try
            {
                FieldNpc.Talk(106);
                FieldNpc.ReadToTheEnd();
                StStallSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<StStallSelectWindow>()) != null, 10f));
                Player.Click(select.transform.Find("TradeButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<TradeMenuWindow>()) != null, 5f));
                UILabel sent = window.transform.Find("SendWindow/NameLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => sent.text == StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND_NON) && ConnectingDialogBase.Inst == null, 10f));

                Player.Click(window.transform.Find("ReceiveButton").gameObject);
                TradeStateBar offer = null;
                Assert.True(FieldWorld.Run(() => (offer = window.GetComponentInChildren<TradeStateBar>()) != null && offer.transform.Find("NameLabel").GetComponent<UILabel>().text == "Bob", 10f));
                Assert.EndsWith("4,242", offer.transform.Find("PlayerNoLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                Player.RunFrames(1);
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}
