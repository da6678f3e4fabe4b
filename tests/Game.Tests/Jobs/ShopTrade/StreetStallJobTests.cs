using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class StreetStallJobTests
    {
        // ChrStatResponsePacket of a character of the given level with no money
        static void ChrStat(BinaryOutputStream so, int level)
        {
            so.WriteInt(100); so.WriteInt(100); so.WriteInt(50); so.WriteInt(50);   // HP, max HP, SP, max SP
            so.WriteByte(0); so.WriteByte(1); so.WriteInt(0);                       // ban level, job, money
            for (int i = 0; i < 1 + 5 + 5 + 9; i++) so.WriteShort(i == 0 ? 0 : 1);   // points left, DEX..MEN, from equipment
            so.WriteByte(0); so.WriteByte(0); so.WriteByte(0);                    // elements, PK count
            so.WriteStdString(string.Empty, false);                               // guild name
            so.WriteShort(level); so.WriteShort(1);                               // level, job level
            for (int i = 0; i < 4; i++) so.WriteInt(0);                           // exp, job exp
            so.WriteInt(1000); so.WriteInt(0); so.WriteByte(0); so.WriteInt(0);   // weight, adventure points
        }

        // a display of another player: number, owner, item, uid, first and current count, unit price, builds, hours left, limits
        static void Display(BinaryOutputStream so, long no, int owner, int item, long uid, int count, int price)
        {
            so.WriteLongLong(no); so.WriteInt(owner); so.WriteInt(item); so.WriteLongLong(uid);
            so.WriteInt(count); so.WriteInt(count); so.WriteInt(price); so.WriteByte(0); so.WriteShort(24); so.WriteInt(0); so.WriteInt(0);
        }

        // the street stall NPC (106): buy, newest goods lists the other players' displays, a potion and a sword with its
        // name; buying the sword asks the server, which has no such display any more, and its answer is shown
        [Fact]
        public void StreetStallNpcListsTheDisplaysAndTheServerAnswersThatTheChosenOneIsGone()
        {
            FieldWorld.Enter();
            // the level the stall asks for (10), which a new character does not have
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, PacketType.PACKET_TYPE_CHRSTAT, (rq, so) => ChrStat(so, 10));
            // the search of the displays: what other players put up (the own list stays empty)
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, (rq, so) =>
            {
                rq.ReadByte();
                bool own = rq.ReadBool();
                so.WriteBool(false);
                so.WriteByte(own ? 0 : 2);
                if (own) return;
                Display(so, 31L, 701, 1001, 0L, 5, 60);
                Display(so, 32L, 702, 2001, 9002L, 1, 400);
                so.WriteBool(false); so.WriteBool(false); so.WriteBool(false);   // no passwords
                so.WriteByte((int)UnevenType.Normal); so.WriteByte((int)UnevenType.Normal);
            });
            // the other player's sword as the stall describes it: uid, upgrades, attack, magic attack, exp, element, slots
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN, PacketType.PACKET_TYPE_ITEMINFO_WEAPON, (rq, so) =>
            {
                so.WriteLongLong(rq.ReadLongLong()); so.WriteInt(0); so.WriteInt(10); so.WriteInt(14); so.WriteInt(0); so.WriteInt(0);
                so.WriteInt(0); so.WriteInt(0); so.WriteByte(0); so.WriteInt(0); so.WriteInt(0); so.WriteByte((int)UnevenType.Normal);
            });
            // the sellers' profiles (other players)
            FieldWorld.Server.Answer(PacketType.PARTY_CHARACTER_PROFILE_GET, PacketType.PARTY_CHARACTER_PROFILE_GET, (rq, so) =>
            {
                int no = rq.ReadInt();
                so.WriteInt(no); so.WriteStdString(no == 701 ? "Bob" : "Carol", false); so.WriteByte(1); so.WriteShort(20); so.WriteShort(1);
                so.WriteInt(0); so.WriteStdString("", false); so.WriteShort(0); so.WriteInt(0); so.WriteStdString("", true); so.WriteInt(0);
            });
            try
            {
                FieldNpc.Talk(106);
                FieldNpc.ReadToTheEnd();
                StStallSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<StStallSelectWindow>()) != null, 10f));
                Player.Click(select.transform.Find("BuyButton").gameObject);
                StStallBuySearchSelectWindow search = null;
                Assert.True(FieldWorld.Run(() => (search = Object.FindObjectOfType<StStallBuySearchSelectWindow>()) != null, 5f));
                Player.Click(search.transform.Find("NewButton").gameObject);

                System.Func<StStallBuyItemBar[]> bars = () => Object.FindObjectsOfType<StStallBuyItemBar>().Where(b => b.gameObject.activeInHierarchy && !b.IsItemNone).ToArray();
                Assert.True(FieldWorld.Run(() => bars().Length == 2 && !StreetStallManager.inst.IsUpdateSearchTask, 10f));
                StStallBuyItemBar sword = bars().Single(b => b.GetItem().item_no == 2001);
                Assert.True(FieldWorld.Run(() => sword.transform.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_NameInput").text.StartsWith("ブロンズソード"), 5f));
                Assert.Equal("[FFFFFF]400G", sword.transform.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_PriceLabelObj").text);

                Player.Click(sword.gameObject);
                StStallBuyDetailWindow detail = Object.FindObjectOfType<StStallBuyDetailWindow>();
                UILabel seller = detail.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_SellerLabel");
                Assert.True(FieldWorld.Run(() => seller.text == "Carol", 5f));
                Player.RunFrames(2);
                Assert.Equal("[FFFFFF]400G", detail.transform.Find("TotalPriceLabel").GetComponent<UILabel>().text);
                Player.Click(detail.transform.Find("OKButton").gameObject);
                StStallBuyConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<StStallBuyConfirmWindow>()) != null, 5f));
                OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
                Player.Click(confirm.transform.Find("YesButton").gameObject);
                OKWindow gone = null;
                Assert.True(FieldWorld.Run(() => (gone = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => System.Array.IndexOf(before, w) < 0)) != null, 5f));
                Player.RunFrames(2);
                string answer = gone.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal("この商品はすでに売れたか、出品が取り消されました。", answer);
                Player.Click(gone.transform.Find("OKButton").gameObject);
            }
            finally
            {
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }

        // the street stall NPC (106): sell, a free place of the own stall, a normal sale, the bag's potions (the test's), 70 G
        // typed and confirmed: the server keeps the display and the potions leave the bag; the sale is said with the item's
        // name and count, and the own stall then lists the display; taken back, the potions return to the bag
        [Fact]
        public void StreetStallNpcPutsTheBagsPotionsUpForSaleListsTheDisplayTheServerKeepsAndTakesItBack()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            short level = alice.Level;
            alice.Level = 10;                          // the level the stall asks for, which a new character does not have
            ItemServer.Hold((1001, 5));
            try
            {
                FieldNpc.Talk(106);
                FieldNpc.ReadToTheEnd();
                StStallSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<StStallSelectWindow>()) != null, 10f));
                Player.Click(select.transform.Find("SellButton").gameObject);
                StStallSellCheckWindow check = null;
                Assert.True(FieldWorld.Run(() => (check = Object.FindObjectOfType<StStallSellCheckWindow>()) != null && ConnectingDialogBase.Inst == null
                    && check.GetComponentsInChildren<StStallBuyItemBar>().Length > 0, 10f));
                Player.Click(check.GetComponentsInChildren<StStallBuyItemBar>()[0].gameObject);
                StStallSellTypeSelectWindow type = null;
                Assert.True(FieldWorld.Run(() => (type = Object.FindObjectOfType<StStallSellTypeSelectWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(type.transform.Find("SellButton").gameObject);
                StStallSellSelectWindow bag = null;
                System.Func<ItemBarBase> potion = () => bag.GetComponentsInChildren<ItemBarBase>().FirstOrDefault(b => !b.IsNoneBar && b.ItemInfo.itemNo == 1001);
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<StStallSellSelectWindow>()) != null && ConnectingDialogBase.Inst == null && potion() != null, 10f));
                Player.Click(potion().gameObject);

                StStallInputWindow input = null;
                Assert.True(FieldWorld.Run(() => (input = Object.FindObjectOfType<StStallInputWindow>()) != null, 10f));
                Player.RunFrames(2);
                UIInput price = input.transform.Find("PriceKeyInput").GetComponent<UIInput>();
                price.selected = true;
                price.text = "70";
                Input.SetKey((KeyCode)13, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey((KeyCode)13, false);
                Player.Click(input.transform.Find("OKButton").gameObject);
                StStallSellConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<StStallSellConfirmWindow>()) != null, 10f));
                Assert.Equal("[FFFFFF]70G", confirm.transform.Find("PriceInputLabel").GetComponent<UILabel>().text);
                Player.RunFrames(2);
                Player.Click(confirm.transform.Find("OKButton").gameObject);

                OKWindowWithFrame sold = null;
                Assert.True(FieldWorld.Run(() => (sold = Object.FindObjectOfType<OKWindowWithFrame>()) != null, 10f));
                GameServer.StallDisplay display = Assert.Single(alice.Displays);
                Assert.Equal((1001, 5, 70), (display.ItemNo, display.Count, display.Price));
                Assert.Empty(alice.Bag);
                Assert.Equal("出品完了", sold.TitleLabel.text);

                Player.Click(sold.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => sold == null && select.gameObject.activeSelf, 5f));
                Player.Click(select.transform.Find("SellButton").gameObject);
                Assert.True(FieldWorld.Run(() => check.gameObject.activeSelf && ConnectingDialogBase.Inst == null
                    && check.GetComponentsInChildren<StStallBuyItemBar>()[0].NameLabel.text == "ポーション", 10f));
                Assert.Equal("5", check.GetComponentsInChildren<StStallBuyItemBar>()[0].ItemCountLabel.text);

                // the display taken back: the server returns the potions to the bag, which the return window says
                Player.Click(check.GetComponentsInChildren<StStallBuyItemBar>()[0].gameObject);
                StStallSellCancelWindow cancel = null;
                Assert.True(FieldWorld.Run(() => (cancel = Object.FindObjectOfType<StStallSellCancelWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Player.RunFrames(5);
                Player.Click(cancel.transform.Find("OKButton").gameObject);
                StStallReturnItemWindow returned = null;
                Assert.True(FieldWorld.Run(() => (returned = Object.FindObjectOfType<StStallReturnItemWindow>()) != null, 10f));
                Assert.Empty(alice.Displays);
                Assert.Equal((1001, 5), (alice.Bag.Single().No, alice.Bag.Single().Count));
                Player.RunFrames(2);
                string message = returned.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(StreetStallManager.inst.m_TextDict[60], message);
                Assert.NotEmpty(message);
                Player.Click(returned.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => returned == null && check.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(check.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => select.gameObject.activeSelf, 5f));
                Player.Click(select.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => StreetStallManager.inst == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                if (StreetStallManager.inst != null) StreetStallManager.inst.AllClose();
                alice.Level = level;
                lock (alice.Displays) alice.Displays.Clear();
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }
    }
}
