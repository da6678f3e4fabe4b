using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    // Element strengthening used from the item bag's detail window: the job looks in the bag for equipment of the stone's
    // element to strengthen; with none it says the material is missing instead of opening the
    // ElementUpgradeWindow, and its OK returns to the bag.
    [Collection("Field")]
    public class WeaponCustomJobTests
    {
        // the stone (BuffEx: Unattributed2 for an hour) strengthens the element of the sword worn (no element): the sword's element
        // item (element_no) becomes the stone; the bag, read again, no longer lists the stone, and the sword's description tells
        // its element and the time left (the server's equipment buff), frame after frame; an hour later (the server's clock set
        // ahead) the bag, opened again, describes the sword with its own element again (無1, which goes unnamed), and a new stone
        // strengthens it again
        [Fact]
        public void UsingAnElementStoneStrengthensTheWornSword()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((5040, 1), (2001, 1));
            ItemServer.Alice.Equip[(int)EquipListResponsePacket.EquipParts.RIGHT] = held[1].Uid;
            try
            {
                ItemBagWindow bag = ItemBagJobTests.OpenBag(2);
                ItemDetailWindow detail = ItemBagJobTests.ClickBar(bag, held[0].Uid);
                Player.Click(detail.transform.Find("UseButton").gameObject);

                // the window lists the sword, chosen first; its upgrade button, yes
                ElementUpgradeWindow window = null;
                ItemInfoBar sword = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<ElementUpgradeWindow>()) != null
                    && (sword = window.GetComponentsInChildren<ItemInfoBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && !b.IsOffMode)) != null, 5f));
                Assert.Equal(held[1].Uid, sword.Bag.itemUniqueNo);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(window.transform.Find("UpgradeButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);

                // the server used the stone up and raised the sword's element
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(5040, held[1].Element);
                Assert.DoesNotContain(ItemServer.Alice.Bag, b => b.No == 5040);
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && bag.gameObject.activeSelf && ConnectingDialogBase.Inst == null
                    && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 5f), "the bag still lists the stone");
                detail = ItemBagJobTests.ClickBar(bag, held[1].Uid);
                ItemDescPanel desc = detail.transform.Find("ItemDescPanel").GetComponent<ItemDescPanel>();
                Assert.True(FieldWorld.Run(() => desc.DescText.Contains("属性:無2[FF0000]残り 0:59:"), 5f), "the sword's element was not described");
                Assert.False(FieldWorld.Run(() => !desc.DescText.Contains("属性:無2[FF0000]残り 0:59:"), 0.5f), "the sword's element went back");

                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && ItemBagUIManager.m_inst == null, 5f));
                FieldWorld.Server.ClockAhead = System.TimeSpan.FromHours(1);
                BagItem stone = ItemServer.Alice.Give(5040, 1);
                bag = ItemBagJobTests.OpenBag(2);
                detail = ItemBagJobTests.ClickBar(bag, held[1].Uid);
                desc = detail.transform.Find("ItemDescPanel").GetComponent<ItemDescPanel>();
                Assert.True(FieldWorld.Run(() => desc.DescText.Contains("攻撃力:"), 5f));
                Assert.DoesNotContain("属性:", desc.DescText);
                detail = ItemBagJobTests.ClickBar(bag, stone.Uid);
                Player.Click(detail.transform.Find("UseButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<ElementUpgradeWindow>()) != null
                    && window.GetComponentsInChildren<ItemInfoBar>().Any(b => b.gameObject.activeInHierarchy && !b.IsOffMode && b.Bag.itemUniqueNo == held[1].Uid), 5f), "the sword was not offered again");
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(window.transform.Find("UpgradeButton").gameObject);
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && ConnectingDialogBase.Inst == null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 5f));
                detail = ItemBagJobTests.ClickBar(bag, held[1].Uid);
                desc = detail.transform.Find("ItemDescPanel").GetComponent<ItemDescPanel>();
                Assert.True(FieldWorld.Run(() => desc.DescText.Contains("属性:無2[FF0000]残り 0:59:"), 5f), "the sword's element was not strengthened again");
            }
            finally
            {
                FieldWorld.Server.ClockAhead = System.TimeSpan.Zero;
                ItemServer.Leave();
            }
        }

        [Fact]
        public void UsingAnElementStoneWithoutElementEquipmentSaysTheMaterialIsMissing()
        {
            FieldWorld.Enter();
            bool mainUIVisible = UIManager.MainUIVisible;
            BagItem[] held = ItemServer.Hold((5040, 1));
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == held[0].Uid).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("UseButton").gameObject);

                OkWindowExec missing = null;
                Assert.True(FieldWorld.Run(() => (missing = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Null(Object.FindObjectOfType<ElementUpgradeWindow>());
                Assert.False(bag.gameObject.activeSelf);
                Assert.Equal("属性を強化できる装備がありません。", missing.transform.Find("MessageLabel").GetComponent<UILabel>().text);

                Player.Click(missing.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => missing == null && bag.gameObject.activeSelf && detail.gameObject.activeSelf, 5f));
            }
            finally
            {
                ItemServer.Leave();
                FieldWorld.Server.ClearAnswers();
                UIManager.MainUIVisible = mainUIVisible;
            }
        }
    }
}
