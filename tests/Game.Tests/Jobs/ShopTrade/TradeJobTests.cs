using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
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
                UILabel sent = window.transform.Find("SendWindow/TradeStateBar/NameLabel").GetComponent<UILabel>();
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

        // the street stall NPC's trade button: the sent trade (two potions Alice offered Ken, a character of another account)
        // is at step 2, as Ken answered it with 500 G; it shows the answer, and its execution takes it: the server exchanges
        // the two trades and hands Ken's 500 G to Alice, which the result lists
        [Fact]
        public void SentTradeAnsweredByThePartnerIsTakenAndItsMoneyHandedOver()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            (short level, int money) before = (alice.Level, alice.Money);
            alice.Level = 10;                          // the level the stall asks for, which a new character does not have
            alice.Money = 0;
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_trade"));
            int ken;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Ken", Level = 30 }, 4, out ken);
            // Alice's offer made before (its potions left her bag then) and Ken's answer to it, what another player did
            var offer = new GameServer.Trade { No = 901, Owner = alice.No, Partner = ken };
            offer.Items.Add(new GameServer.BagItem { Uid = 9901, No = 1001, Count = 2 });
            lock (FieldWorld.Server.Trades)
            {
                FieldWorld.Server.Trades.Add(offer);
                FieldWorld.Server.Trades.Add(new GameServer.Trade { No = 902, RequestNo = 901, Owner = ken, Partner = alice.No, Money = 500 });
            }
            TradeMenuWindow window = null;
            try
            {
                FieldNpc.Talk(106);
                FieldNpc.ReadToTheEnd();
                StStallSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<StStallSelectWindow>()) != null, 10f));
                Player.Click(select.transform.Find("TradeButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<TradeMenuWindow>()) != null, 5f));
                Transform sent = window.transform.Find("SendWindow/TradeStateBar");
                Assert.True(FieldWorld.Run(() => sent.Find("NameLabel").GetComponent<UILabel>().text == "Ken" && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.ES_TRADE_STATE), 2), sent.Find("StateLabel").GetComponent<UILabel>().text);

                Player.Click(sent.gameObject);
                TradeEstablishedWindow established = null;
                Assert.True(FieldWorld.Run(() => (established = Object.FindObjectOfType<TradeEstablishedWindow>()) != null, 5f));
                Player.RunFrames(2);
                Player.Click(established.transform.Find("EnterButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(sure.transform.Find("Yes").gameObject);

                OkWindowExec result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(500, alice.Money);
                Assert.True(offer.Closed);
                Player.RunFrames(2);
                string shown = result.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.StartsWith(StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE), shown);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE));
                Assert.EndsWith("500G", shown);

                Player.Click(result.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && established == null && window.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(2);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && select.gameObject.activeSelf, 5f));
                Player.Click(select.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => StreetStallManager.inst == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                Player.RunFrames(1);
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                lock (FieldWorld.Server.Trades) FieldWorld.Server.Trades.Clear();
                (alice.Level, alice.Money) = before;
                FieldWorld.Leave();
            }
        }
    }
}
