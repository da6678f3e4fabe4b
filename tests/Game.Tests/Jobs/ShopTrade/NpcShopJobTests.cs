using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.PvpWvw;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class NpcShopJobTests
    {
        static void EmptyList(BinaryOutputStream so)
        {
            // version, frames, items, page, pages, items on this page
            so.WriteShort(6); so.WriteInt(100); so.WriteInt(0); so.WriteInt(0); so.WriteInt(1); so.WriteInt(0);
        }

        // the item shop NPC: "buy" loads the player's money, bag and equipment and lists the shop's goods from its table
        [Fact]
        public void ItemShopNpcListsItsGoodsForSale()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) => EmptyList(so));
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE, (rq, so) => EmptyList(so));
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, PacketType.PACKET_TYPE_EQUIPLIST, (rq, so) =>
            {
                for (int i = 0; i < 7; i++) so.WriteLongLong(0L);
            });
            // no guild style in use (result, style, two effects)
            FieldWorld.Server.AnswerCommand("GuildStyleUseCheck", args => "0 0 0 0");
            ShopWindowManager shop = null;
            try
            {
                NpcTalk.Start(NPCType.Shop, 1004);
                ShopBuySellSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<ShopBuySellSelectWindow>()) != null, 5f));
                shop = Object.FindObjectOfType<ShopWindowManager>();
                Player.Click(select.transform.Find("ButtonBuy").gameObject);
                Assert.True(FieldWorld.Run(() => shop.IsLoadComplete && Object.FindObjectsOfType<ShopItemBar>().Length > 0, 10f));
                ShopItemBar bar = Assert.Single(Object.FindObjectsOfType<ShopItemBar>());
                Assert.Equal(1001, bar.GetShopItem().m_ItemNo);
                Assert.Equal(new[] { 1001 }, shop.m_AllBuyItemList.ToArray());
            }
            finally
            {
                if (shop != null) shop.CloseAll();
                FieldWorld.Leave();
            }
        }
    }
}
