using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class ShopBoxJobTests
    {
        // the shop mail box (main menu) loads the shop mails and lists the items waiting in them
        [Fact]
        public void ShopMailBoxOpensFromTheMenuListingTheItemsOfTheShopMails()
        {
            FieldWorld.Enter();
            int askedGroup = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) =>
            {
                // version, bag frames, item count, page, pages, items on this page
                so.WriteShort(6); so.WriteInt(100); so.WriteInt(0); so.WriteInt(0); so.WriteInt(1); so.WriteInt(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MAIL_LOAD, PacketType.PACKET_TYPE_MAIL_LOAD, (rq, so) =>
            {
                askedGroup = rq.ReadByteAsInt();
                so.WriteByte(askedGroup); so.WriteShort(1);
                so.WriteLongLong(77L); so.WriteInt(0); so.WriteStdString("shop", false); so.WriteStdString("", false); so.WriteBool(false);
                so.WriteBool(true); so.WriteInt(1001); so.WriteShort(3);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.SHOP_MAIL_BOX);
                Assert.NotNull(window.GetComponent<ShopBoxWindow>());
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<ShopBoxItemBar>().Any(b => !b.IsOffMode), 10f));
                Assert.Equal((int)MailGroup.Shop, askedGroup);
                ShopBoxItemBar bar = window.GetComponentsInChildren<ShopBoxItemBar>().Single(b => !b.IsOffMode);
                Assert.Equal("ポーション", bar.ItemNameLabel.text);
                Assert.Equal(77L, bar.ShopItemInfo.mail_id);
                Assert.Equal(3, bar.ShopItemInfo.item_count);
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }
    }
}
