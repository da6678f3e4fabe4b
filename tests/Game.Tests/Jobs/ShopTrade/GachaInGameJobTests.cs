using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class GachaInGameJobTests
    {
        // a bag row as the paged inventory list (version 6) carries it
        static void WriteBagItem(BinaryOutputStream so, long uid, int itemNo, int count)
        {
            so.WriteLongLong(uid); so.WriteInt(itemNo); so.WriteInt(count);
            so.WriteShort(0); so.WriteInt(0); so.WriteByte(0); so.WriteByte(0); so.WriteInt(0); so.WriteInt(0);
            so.WriteShort(0); so.WriteInt(0);
            // upgrade, attack/magic min-max, defences, exp adjust, element; weapon type; exp, slot capacity (none), slots used
            for (int i = 0; i < 9; i++) so.WriteInt(0);
            so.WriteByte(0); so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);
            so.WriteBool(true); so.WriteBool(true); so.WriteBool(false); so.WriteByte(0);
        }

        // the copper coin gacha (the pet window's gacha button) shows the server's lineup of the gacha (a potion and a
        // weapon) and the coins the player holds; run and yes send the draw, which the server refuses: the result is empty
        [Fact]
        public void CopperCoinGachaShowsTheLineupAndItsDrawIsRefusedWithoutCoinsOnTheServer()
        {
            FieldWorld.Enter();
            // the test's own bag: 7 coins (the gacha's cost item), which a new character cannot have; the server keeps none
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) =>
            {
                // version, bag frames, items, page, pages, items on this page
                so.WriteShort(6); so.WriteInt(100); so.WriteInt(1); so.WriteInt(0); so.WriteInt(1); so.WriteInt(1);
                WriteBagItem(so, 9001L, 4001, 7);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, (rq, so) =>
            {
                so.WriteShort(6); so.WriteInt(100); so.WriteInt(0); so.WriteInt(0); so.WriteInt(1); so.WriteInt(0);
            });
            CopperCoinGashaManager manager = null;
            try
            {
                manager = CopperCoinGashaManager.Create(result => { });
                // the first opening explains the gacha in a message first
                CopperCoinGashaOKWindow message = null;
                Assert.True(FieldWorld.Run(() => (message = Object.FindObjectOfType<CopperCoinGashaOKWindow>()) != null, 5f));
                Player.Click(message.transform.Find("OKButton").gameObject);
                System.Func<CopperCoinGashaLineupBar[]> lineup = () => manager.GetComponentsInChildren<CopperCoinGashaLineupBar>().Where(b => b.element != null).ToArray();
                Assert.True(FieldWorld.Run(() => lineup().Length == 2, 10f));
                Assert.Equal(new[] { "ポーション", "ブロンズソード" }, lineup().Select(b => b.name_label.text));
                UILabel coins = manager.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_copper_coin_num_label");
                Assert.True(FieldWorld.Run(() => coins.text == "7", 5f));

                Player.Click(manager.transform.Find("GashaWindow/RunButton").gameObject);
                CopperCoinGashaYesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<CopperCoinGashaYesNoWindow>()) != null, 5f));
                Player.Click(question.transform.Find("YesButton").gameObject);
                CopperCoinGashaResultWindow drawn = null;
                Assert.True(FieldWorld.Run(() => (drawn = Object.FindObjectOfType<CopperCoinGashaResultWindow>()) != null, 10f));
                Assert.Empty(drawn.GetComponentsInChildren<CopperCoinGashaLineupBar>());
                Player.Click(drawn.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => drawn == null && manager.transform.Find("GashaWindow").gameObject.activeSelf, 5f));
            }
            finally
            {
                if (manager != null) Object.Destroy(manager.gameObject);
                foreach (CopperCoinGashaOKWindow w in Object.FindObjectsOfType<CopperCoinGashaOKWindow>()) Object.Destroy(w.gameObject);   // a message left open (its closer died with the manager)
                FieldWorld.Server.ClearAnswers();   // the bag of coins was this test's
                FieldWorld.Leave();
            }
        }
    }
}
