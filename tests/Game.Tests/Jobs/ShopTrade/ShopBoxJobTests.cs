using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class ShopBoxJobTests
    {
        // the shop mail box (main menu) lists the items of the shop mails the server keeps and describes the chosen one;
        // receiving it asks the server, which hands the item over into the bag, and the receipt is shown; the close closes it
        // (after the account's emotions are asked again) and gives the HUD back, on which the player walks
        [Fact]
        public void ShopMailBoxDescribesTheWeaponOfAShopMailAndHandsItOverIntoTheBag()
        {
            FieldWorld.Enter();
            // a shop mail with a bought bronze sword, which a new character cannot have (nothing is bought here)
            GameServer.Character alice = ItemServer.Alice;
            ItemServer.Hold();
            lock (alice.ShopMails) alice.ShopMails.Add(new GameServer.ShopMail { No = 77, ItemNo = 2001, Count = 1 });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.SHOP_MAIL_BOX);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<ShopBoxItemBar>().Any(b => !b.IsOffMode), 10f));
                ShopBoxItemBar bar = window.GetComponentsInChildren<ShopBoxItemBar>().Single(b => !b.IsOffMode);
                Assert.Equal("ブロンズソード", bar.ItemNameLabel.text);
                ShopBoxDetailWindow detail = Object.FindObjectOfType<ShopBoxDetailWindow>();
                ItemDescPanel desc = detail.GetComponentInChildren<ItemDescPanel>();
                // the sword's description with its weapon data (the attack of a weapon not yet made, WEP_TYPE_WEAK)
                Assert.True(FieldWorld.Run(() => desc.DescText.StartsWith("青銅の剣"), 5f));
                Assert.Contains("[4CCCFF]10[FFFFFF]～[4CCCFF]14[FFFFFF]", desc.DescText);

                Player.Click(detail.transform.Find("ReceiptButton").gameObject);
                OkWindowExec received = null;
                Assert.True(FieldWorld.Run(() => (received = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                string said = received.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_RECEIEVED_ITEM), "ブロンズソードx1"), said);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.MAIL_M01_MSG_RECEIEVED_ITEM));
                Assert.Contains(alice.Bag, b => b.No == 2001);
                Assert.Empty(alice.ShopMails);
                Player.Click(received.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => received == null && !window.GetComponentsInChildren<ShopBoxItemBar>().Any(b => !b.IsOffMode), 5f));
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f), "the HUD did not come back");
                Vector3 from = PlayerController.inst.transform.position;
                Assert.True(FieldBattle.BattleJobTests.Walk(from + new Vector3(2f, 0f, 0f),
                    () => Vector3.Distance(PlayerController.inst.transform.position, from) > 1f, 5f), "the player does not walk");
            }
            finally
            {
                lock (alice.ShopMails) alice.ShopMails.Clear();
                ItemServer.Hold();
                FieldWorld.Leave();
            }
        }
    }
}
