using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class ShopBoxJobTests
    {
        // the shop mail box (main menu) lists the items of the shop mails and describes the chosen one; receiving it asks
        // the server, which keeps no such mail: the error is shown
        [Fact]
        public void ShopMailBoxDescribesTheWeaponOfAShopMailAndShowsTheServersRefusalToHandItOver()
        {
            FieldWorld.Enter();
            int askedGroup = -1;
            // the test's own shop mail: a bought bronze sword, which a new character cannot have (nothing is bought here)
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MAIL_LOAD, PacketType.PACKET_TYPE_MAIL_LOAD, (rq, so) =>
            {
                askedGroup = rq.ReadByteAsInt();
                so.WriteByte(askedGroup); so.WriteShort(1);
                so.WriteLongLong(77L); so.WriteInt(0); so.WriteStdString("shop", false); so.WriteStdString("", false); so.WriteBool(false);
                so.WriteBool(true); so.WriteInt(2001); so.WriteShort(1);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.SHOP_MAIL_BOX);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<ShopBoxItemBar>().Any(b => !b.IsOffMode), 10f));
                Assert.Equal((int)MailGroup.Shop, askedGroup);
                ShopBoxItemBar bar = window.GetComponentsInChildren<ShopBoxItemBar>().Single(b => !b.IsOffMode);
                Assert.Equal("ブロンズソード", bar.ItemNameLabel.text);
                ShopBoxDetailWindow detail = Object.FindObjectOfType<ShopBoxDetailWindow>();
                ItemDescPanel desc = detail.GetComponentInChildren<ItemDescPanel>();
                // the sword's description with its weapon data (the attack of a weapon not yet made, WEP_TYPE_WEAK)
                Assert.True(FieldWorld.Run(() => desc.DescText.StartsWith("青銅の剣"), 5f));
                Assert.Contains("[4CCCFF]10[FFFFFF]～[4CCCFF]14[FFFFFF]", desc.DescText);

                Player.Click(detail.transform.Find("ReceiptButton").gameObject);
                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                string refused = refusal.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.MAIL_M20_ERROR_RECEIEVING), refused);
                Assert.NotEmpty(refused);
                Player.Click(refusal.transform.Find("Button").gameObject);
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }
    }
}
