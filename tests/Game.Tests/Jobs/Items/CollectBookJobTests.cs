using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class CollectBookJobTests
    {
        // the collect book from the menu: the silver sword is in the book already (weapons (1)); register: the bag's items
        // of CollectBookItems.json not yet in it (the bronze sword only), OK, analyse yes: the sword is analysed to 100 %
        // (used up), and the book shows weapons (2)
        [Fact]
        public void CollectBookRegistersTheBronzeSwordOfTheBag()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1), (2002, 1), (1001, 2));
            Character alice = ItemServer.Alice;
            lock (alice.CollectBook) { alice.CollectBook.Clear(); alice.CollectBook[2002] = 100; }
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.COLLECT_BOOK);
                CollectBookMainMenu main = null;
                Assert.True(FieldWorld.Run(() => (main = Object.FindObjectOfType<CollectBookMainMenu>()) != null && ConnectingDialogBase.Inst == null
                    && Object.FindObjectsOfType<NameBar>().Any(b => b.NameText == "武器 (1)"), 10f));
                Assert.False(UIManager.MainUIVisible);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(main.transform.Find("RegistButton").gameObject);

                ItemSelectWithPreviewWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<ItemSelectWithPreviewWindow>()) != null, 5f));
                FieldWorld.Run(() => false, 0.2f);
                ItemBarBase[] bars = select.GetComponentsInChildren<ItemBarBase>().Where(b => b.gameObject.activeInHierarchy && !b.IsNoneBar).ToArray();
                Assert.Equal(new[] { held[0].Uid }, bars.Select(b => b.ItemInfo.itemUniqueNo).ToArray());
                Player.Click(select.transform.Find("OKButton").gameObject);

                YesNoWindowWithItemBar analyse = null;
                Assert.True(FieldWorld.Run(() => (analyse = Object.FindObjectOfType<YesNoWindowWithItemBar>()) != null, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(analyse.transform.Find("YesButton").gameObject);

                OKWindowWithItemBar result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<OKWindowWithItemBar>()) != null, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Assert.EndsWith("0%→100%", result.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(100, alice.CollectBook[2001]);
                Assert.DoesNotContain(alice.Bag, b => b.Uid == held[0].Uid);
                Player.Click(result.transform.Find("OKButton").gameObject);

                // nothing more to register: back to the book, which counts both swords
                Assert.True(FieldWorld.Run(() => main.gameObject.activeInHierarchy && Object.FindObjectsOfType<NameBar>().Any(b => b.NameText == "武器 (2)"), 5f));
                Assert.Equal("2", main.transform.Find("TotalRegist").GetComponent<UILabel>().text);

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(main.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => main == null && UIManager.MainUIVisible, 5f));
            }
            finally { ItemServer.Leave(); }
        }
    }
}
