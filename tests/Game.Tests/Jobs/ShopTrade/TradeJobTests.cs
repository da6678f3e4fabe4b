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
        // the street stall NPC's trade button opens the trade menu: nothing offered by the player yet; the offer made to Ben,
        // a friend, of 300 G (its commission, Consts TradeCommission 5%, shown) is kept by the server and the menu then lists it
        // as the player's own at step 1, one offer of the day less left (GetTradeDailyUpCnt); applied for before an address,
        // then before an item or a sum, the offer is refused with what is missing; "received" lists the trade Ben
        // offered the player, with his name and his 500 G less its commission, and the player's answer to it (200 G; its 準備完了
        // with nothing set is told so), kept by the server, brings it to step 3, while the trade Cai offered the player too
        // stays at step 1
        [Fact]
        public void TradeMenuFromTheStallMakesAnOfferToAFriendAndAnswersTheTradeAnotherPlayerOffered()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            (short level, int money) before = (alice.Level, alice.Money);
            alice.Level = 10;                          // the level the stall asks for, which a new character does not have
            alice.Money = 1000;
            // what other players do: Ben offers the player a trade (500 G), then Cai (100 G)
            using var benPlayer = new OtherPlayer("Ben", 40);
            using var cai = new OtherPlayer("Cai", 40);
            int ben = benPlayer.Character.No;
            (benPlayer.Character.Money, cai.Character.Money) = (500, 100);
            benPlayer.Send(new TradeUploadRequest(0, alice.No, false, 500, new MinimumItemInfo[0], new long[0]));
            Assert.True(FieldWorld.Run(() => benPlayer.Character.Money == 0, 10f), "Ben's offer was not made");
            cai.Send(new TradeUploadRequest(0, alice.No, false, 100, new MinimumItemInfo[0], new long[0]));
            Assert.True(FieldWorld.Run(() => cai.Character.Money == 0, 10f), "Cai's offer was not made");
            long bens = FieldWorld.Server.Trades.Single(t => t.Owner == ben).No;
            // Ben and the player are friends (made before, Ben's yes on no client here: the server's state)
            alice.Friends.Add(ben);
            FieldWorld.Server.Accounts.FindCharacter(ben).Friends.Add(alice.No);
            TradeMenuWindow window = null;
            try
            {
                StStallSelectWindow select;
                (select, window) = OpenTradeMenu();
                Transform sent = window.transform.Find("SendWindow/TradeStateBar");
                Assert.True(FieldWorld.Run(() => sent.Find("NameLabel").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND_NON) && ConnectingDialogBase.Inst == null, 10f));
                UILabel left = window.transform.Find("SendWindow/ApplyNumLabel").GetComponent<UILabel>();
                Assert.Equal("残り申請回数 5", left.text);

                Player.Click(sent.gameObject);
                TradeContentSelectWindow make = null;
                Assert.True(FieldWorld.Run(() => (make = Object.FindObjectOfType<TradeContentSelectWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(2);
                Refused(make, "宛先を選んでください。");
                Player.Click(make.transform.Find("AddressInput").gameObject);
                MailAddressSelectWindow address = null;
                FriendAddressBar friend = null;
                Assert.True(FieldWorld.Run(() => (address = Object.FindObjectOfType<MailAddressSelectWindow>()) != null && ConnectingDialogBase.Inst == null
                    && (friend = address.GetComponentsInChildren<FriendAddressBar>().FirstOrDefault(b => b._FriendInfo.inCharaNo == ben)) != null, 10f));
                Player.Click(friend.gameObject);
                Assert.True(FieldWorld.Run(() => address == null && make.gameObject.activeSelf, 5f));
                Assert.Equal("Ben", make.transform.Find("AddressInput/Label").GetComponent<UILabel>().text);
                Refused(make, "アイテムか金額を入れてください。");
                UIInput sum = make.transform.Find("SumInput").GetComponent<UIInput>();
                sum.selected = true;
                sum.text = "300";
                Input.SetKey((KeyCode)13, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey((KeyCode)13, false);
                sum.selected = false;
                Assert.Equal("手数料 15", make.transform.Find("CommissionLabel").GetComponent<UILabel>().text);
                Player.Click(make.transform.Find("ApplyButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(sure.transform.Find("Yes").gameObject);

                OkWindowExec made = null;
                Assert.True(FieldWorld.Run(() => (made = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                GameServer.Trade offer = FieldWorld.Server.Trades.Single(t => t.Owner == alice.No);
                Assert.Equal((ben, 300, 0L), (offer.Partner, offer.Money, offer.RequestNo));
                Assert.Equal(700, alice.Money);
                Player.RunFrames(2);
                string shown = made.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3132), "Ben"), shown);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.STRING_TABLE_ID_LABEL_WORDING_ID_3132));
                Player.Click(made.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => made == null && make == null && window.gameObject.activeSelf && ConnectingDialogBase.Inst == null
                    && sent.Find("NameLabel").GetComponent<UILabel>().text == "Ben", 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.ES_TRADE_STATE), 1), sent.Find("StateLabel").GetComponent<UILabel>().text);
                Assert.Equal("残り申請回数 4", left.text);
                // the offer at step 1 shows what was offered to whom; its back gives the menu back
                Player.RunFrames(2);
                Player.Click(sent.gameObject);
                TradeApplyingCheckWindow offered = null;
                Assert.True(FieldWorld.Run(() => (offered = Object.FindObjectOfType<TradeApplyingCheckWindow>()) != null, 5f), "the offer was not shown");
                Assert.True(FieldWorld.Run(() => offered.transform.Find("AddressLabel").GetComponent<UILabel>().text == "Ben", 5f));
                FieldWorld.Tap(offered.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => offered == null && window.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 5f), "the menu did not come back");

                Player.Click(window.transform.Find("ReceiveButton").gameObject);
                TradeStateBar received = null;
                Assert.True(FieldWorld.Run(() => (received = Received(window, "Ben")) != null && Received(window, "Cai") != null && ConnectingDialogBase.Inst == null, 10f));
                Assert.EndsWith(ben.ToString("#,0"), received.transform.Find("PlayerNoLabel").GetComponent<UILabel>().text);

                // Ben's offer answered with 200 G: the server keeps the answer, and the offer moves on to step 3
                Player.RunFrames(2);
                Player.Click(received.gameObject);
                TradeReplyWindow reply = null;
                Assert.True(FieldWorld.Run(() => (reply = Object.FindObjectOfType<TradeReplyWindow>()) != null, 5f));
                Assert.Equal("Ben", Object.FindObjectOfType<TradePartnerContentWindow>().transform.Find("AddressLabel").GetComponent<UILabel>().text);
                Assert.Equal("[FFFFFF]475G", Object.FindObjectOfType<TradePartnerContentWindow>().transform.Find("SumLabel").GetComponent<UILabel>().text);
                Player.Click(reply.transform.Find("ReplyButton").gameObject);
                TradePreparationWindow answer = null;
                Assert.True(FieldWorld.Run(() => (answer = Object.FindObjectOfType<TradePreparationWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal("トレードの返事", answer.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Player.Click(answer.transform.Find("ReadinessButton").gameObject);
                Assert.True(FieldWorld.Run(() => (made = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "nothing set was not told");
                Assert.Equal(("返事を送れませんでした", "アイテムか金額を入れてください。"), (made.transform.Find("TitleLabel").GetComponent<UILabel>().text, made.transform.Find("MessageLabel").GetComponent<UILabel>().text));
                Player.Click(made.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => made == null, 5f));
                sum = answer.transform.Find("SumInput").GetComponent<UIInput>();
                sum.selected = true;
                sum.text = "200";
                Input.SetKey((KeyCode)13, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey((KeyCode)13, false);
                sum.selected = false;
                Player.Click(answer.transform.Find("ReadinessButton").gameObject);
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Assert.Equal(("トレード", "この内容で返事を送りますか？"), (sure.transform.Find("TitleLabel").GetComponent<UILabel>().text, sure.transform.Find("MessageLabel").GetComponent<UILabel>().text));
                Player.Click(sure.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => (made = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                GameServer.Trade answered = FieldWorld.Server.Trades.Single(t => t.Owner == alice.No && t.RequestNo == bens);
                Assert.Equal((ben, 200), (answered.Partner, answered.Money));
                Assert.Equal(500, alice.Money);
                Player.RunFrames(2);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_PLEASE_WAIT_OBJECTION), made.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.STREET_TRADE_PLEASE_WAIT_OBJECTION));
                Player.Click(made.transform.Find("Button").gameObject);
                string step3 = string.Format(StringTable.GetStringTable(StringTable.TableData.ES_TRADE_STATE), 3);
                Assert.True(FieldWorld.Run(() => made == null && answer == null && window.gameObject.activeSelf && ConnectingDialogBase.Inst == null
                    && (received = Received(window, "Ben")) != null && received.transform.Find("StateLabel").GetComponent<UILabel>().text == step3, 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.ES_TRADE_STATE), 1), Received(window, "Cai").transform.Find("StateLabel").GetComponent<UILabel>().text);
                // the answered trade at step 3 shows Ben's offer while it waits for him; its back gives the menu back
                Player.RunFrames(2);
                Player.Click(received.gameObject);
                TradeReadinessWindow waiting = null;
                Assert.True(FieldWorld.Run(() => (waiting = Object.FindObjectOfType<TradeReadinessWindow>()) != null, 5f), "the answered trade was not shown");
                FieldWorld.Tap(waiting.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => waiting == null && Object.FindObjectOfType<TradePartnerContentWindow>() == null && window.gameObject.activeSelf, 5f), "the menu did not come back");
                CloseTradeMenu(window, select);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                Player.RunFrames(1);
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                alice.Friends.Clear();
                lock (FieldWorld.Server.Trades) FieldWorld.Server.Trades.Clear();
                (alice.Level, alice.Money) = before;
                FieldWorld.Leave();
            }
        }

        // the street stall NPC's trade button: the sent trade (two potions Alice offered Ken, a character of another account)
        // is at step 2, as Ken answered it with 500 G and a bronze sword; it shows the answer, and its execution takes it: the
        // server exchanges the two trades, describes Ken's sword and hands the 500 G less its commission (Consts
        // TradeCommission 5%) and the sword to Alice, which the result lists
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
                var answer = new GameServer.Trade { No = 902, RequestNo = 901, Owner = ken, Partner = alice.No, Money = 500 };
                answer.Items.Add(new GameServer.BagItem { Uid = 9902, No = 2001, Count = 1 });
                FieldWorld.Server.Trades.Add(answer);
            }
            ItemServer.Hold();
            TradeMenuWindow window = null;
            try
            {
                StStallSelectWindow select;
                (select, window) = OpenTradeMenu();
                Transform sent = window.transform.Find("SendWindow/TradeStateBar");
                Assert.True(FieldWorld.Run(() => sent.Find("NameLabel").GetComponent<UILabel>().text == "Ken" && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.ES_TRADE_STATE), 2), sent.Find("StateLabel").GetComponent<UILabel>().text);

                Player.Click(sent.gameObject);
                TradeEstablishedWindow established = null;
                Assert.True(FieldWorld.Run(() => (established = Object.FindObjectOfType<TradeEstablishedWindow>()) != null, 5f));
                // both sides' items: Alice's two potions, and beside them Ken's sword, whose bar opens its detail; back from it
                TradePartnerContentWindow partner = Object.FindObjectOfType<TradePartnerContentWindow>();
                Assert.True(FieldWorld.Run(() => partner.transform.Find("ItemBar/NameLabel").GetComponent<UILabel>().text.StartsWith("ブロンズソード"), 5f), "Ken's sword was not shown");
                Assert.Equal(("ポーション", "2"), (established.transform.Find("ItemBar/NameLabel").GetComponent<UILabel>().text, established.transform.Find("ItemBar/NumLabel").GetComponent<UILabel>().text));
                FieldWorld.Tap(partner.transform.Find("ItemBar").gameObject);
                TradeItemDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<TradeItemDetailWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "no item detail");
                Assert.False(established.gameObject.activeSelf);
                Assert.StartsWith("ブロンズソード", detail.transform.Find("DetailMode/DispItemBar").GetComponent<DispItemBarBase>().NameLabel.text);
                FieldWorld.Tap(detail.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => detail == null && established.gameObject.activeSelf && partner.gameObject.activeSelf, 5f), "the trade did not come back");
                FieldWorld.Tap(established.transform.Find("EnterButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Assert.Equal("この内容でトレードしますか？", sure.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(sure.transform.Find("Yes").gameObject);

                OkWindowExec result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(475, alice.Money);
                Assert.Equal(1, alice.Bag.Single(b => b.No == 2001).Count);          // Ken's sword
                Assert.True(offer.Closed);
                Player.RunFrames(2);
                string shown = result.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.StartsWith(StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE), shown);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.TRADE_WINDOW_COMPLETE_MESSAGE));
                Assert.Contains("ブロンズソード", shown);
                Assert.EndsWith("475G", shown);

                Player.Click(result.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && established == null && window.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f));
                CloseTradeMenu(window, select);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                Player.RunFrames(1);
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                lock (FieldWorld.Server.Trades) FieldWorld.Server.Trades.Clear();
                (alice.Level, alice.Money) = before;
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }

        // the bar of the received trade the player of that name offered, or null
        static TradeStateBar Received(TradeMenuWindow window, string name)
        {
            return window.transform.Find("ReceiveWindow").GetComponentsInChildren<TradeStateBar>().FirstOrDefault(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text == name);
        }

        // the offer's apply button refused: the error told (what is missing), its OK giving the offer back
        static void Refused(TradeContentSelectWindow make, string missing)
        {
            Player.Click(make.transform.Find("ApplyButton").gameObject);
            OkWindowExec refused = null;
            Assert.True(FieldWorld.Run(() => (refused = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the refusal was not told");
            Assert.Equal(missing, refused.transform.Find("MessageLabel").GetComponent<UILabel>().text);
            Player.Click(refused.transform.Find("Button").gameObject);
            Assert.True(FieldWorld.Run(() => refused == null && make.gameObject.activeSelf, 5f), "the offer did not come back");
            Player.RunFrames(2);
        }

        // the talk key before the street stall NPC (106), then its trade button: the stall's menu and the trade menu
        // the trade offer's item bar opens the bag's attachment choice (ui/MailWindow/AttachItemSelectBagWindow, with its detail
        // window): it lists the bag's items; the jellies chosen, their count taken down to 2 and attached, the offer shows them;
        // the choice's close gives the offer back without a change
        [Fact]
        public void TradeOfferAttachesTheCountOfAnItemChosenFromTheBag()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            short before = alice.Level;
            alice.Level = 10;                          // the level the stall asks for, which a new character does not have
            ItemServer.Hold((4001, 3), (1001, 2));
            TradeMenuWindow window = null;
            try
            {
                StStallSelectWindow select;
                (select, window) = OpenTradeMenu();
                Transform sent = window.transform.Find("SendWindow/TradeStateBar");
                Assert.True(FieldWorld.Run(() => sent.Find("NameLabel").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.FRIEND_SEND_NON) && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(sent.gameObject);
                TradeContentSelectWindow make = null;
                Assert.True(FieldWorld.Run(() => (make = Object.FindObjectOfType<TradeContentSelectWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(2);

                AttachItemSelectBagWindow bag = AttachChoice(make);
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && make.gameObject.activeSelf, 5f), "the offer did not come back");
                Assert.Null(make.transform.Find("ItemBar").GetComponent<TradeItemBar>().Bag);

                bag = AttachChoice(make);
                AttachItemBar jellies = bag.GetComponentsInChildren<AttachItemBar>().Single(b => b.Bag.itemNo == 4001);
                Player.Click(jellies.gameObject);
                AttachItemSelectDetailWindow detail = Object.FindObjectOfType<AttachItemSelectDetailWindow>();
                UILabel count = detail.transform.Find("CountInput/Input/Label").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => count.text == "3" && ConnectingDialogBase.Inst == null, 5f), "the jellies were not shown");
                Player.Click(detail.transform.Find("CountInput/DownButton").gameObject);
                Assert.Equal("2", count.text);
                Player.Click(detail.transform.Find("AttachButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && detail == null && make.gameObject.activeSelf, 5f), "the offer did not come back");
                TradeItemBar item = make.transform.Find("ItemBar").GetComponent<TradeItemBar>();
                Assert.Equal(4001, item.Bag.Value.itemNo);
                Assert.Equal(2, item.SelectItemCount);

                Player.Click(make.transform.Find("CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => make == null && window.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 5f), "the trade menu did not come back");
                CloseTradeMenu(window, select);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                Player.RunFrames(1);
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                alice.Level = before;
                ItemServer.Leave();
            }
        }

        // the attachment choice of the offer's item bar, listing the bag's two items
        static AttachItemSelectBagWindow AttachChoice(TradeContentSelectWindow make)
        {
            Player.Click(make.transform.Find("ItemBar").gameObject);
            AttachItemSelectBagWindow bag = null;
            Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<AttachItemSelectBagWindow>()) != null && ConnectingDialogBase.Inst == null
                && bag.GetComponentsInChildren<AttachItemBar>().Count(b => b.Bag.itemNo > 0) == 2, 10f), "the bag's items were not listed");
            Assert.NotNull(Object.FindObjectOfType<AttachItemSelectDetailWindow>());
            Player.RunFrames(2);
            return bag;
        }

        static (StStallSelectWindow, TradeMenuWindow) OpenTradeMenu()
        {
            FieldNpc.Talk(106);
            FieldNpc.ReadToTheEnd();
            StStallSelectWindow select = null;
            TradeMenuWindow window = null;
            Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<StStallSelectWindow>()) != null, 10f));
            Player.Click(select.transform.Find("TradeButton").gameObject);
            Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<TradeMenuWindow>()) != null, 5f));
            return (select, window);
        }

        // the trade menu's close button, then the stall menu's: the HUD is back
        static void CloseTradeMenu(TradeMenuWindow window, StStallSelectWindow select)
        {
            Player.RunFrames(2);
            Player.Click(window.transform.Find("CloseButton").gameObject);
            Assert.True(FieldWorld.Run(() => window == null && select.gameObject.activeSelf, 5f));
            Player.Click(select.transform.Find("CloseButton").gameObject);
            Assert.True(FieldWorld.Run(() => StreetStallManager.inst == null && UIManager.MainUIVisible, 5f));
        }
    }
}
