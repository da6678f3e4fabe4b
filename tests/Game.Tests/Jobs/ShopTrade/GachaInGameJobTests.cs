using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class GachaInGameJobTests
    {
        // the copper coin gacha (the gacha button of the pet box the pet keeper 131 opens) shows the server's lineup of the gacha (a potion and a
        // weapon) and the coins the player holds; a bar of it shows the item's status; run and yes draw one: the server takes a coin and gives one of the lineup;
        // with no coin left, run is refused by the code: the coins are short
        [Fact]
        public void CopperCoinGachaShowsTheLineupAndItsDrawGivesOneOfItForACoin()
        {
            FieldWorld.Enter();
            // a copper coin (the gacha's cost item) in Alice's bag, which a new character does not have
            ItemServer.Hold((4003, 1));
            // the first pet already given (the box's buttons are off while it holds no pet)
            ItemServer.Alice.FirstPet = 1;
            lock (ItemServer.Alice.Pets) ItemServer.Alice.Pets.Add(new GameServer.Pet { Uid = 1, No = 1 });
            lock (ItemServer.Alice.PetCollection) ItemServer.Alice.PetCollection.Add(1);
            CopperCoinGashaManager manager = null;
            try
            {
                FieldNpc.Talk(131);
                FieldNpc.ReadToTheEnd();
                PetManageWindow box = null;
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<PetManageWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(box.transform.Find("CopperCoinGashaButton").gameObject);
                Assert.True(FieldWorld.Run(() => (manager = Object.FindObjectOfType<CopperCoinGashaManager>()) != null, 5f));
                // the first opening explains the gacha in a message first
                CopperCoinGashaOKWindow message = null;
                Assert.True(FieldWorld.Run(() => (message = Object.FindObjectOfType<CopperCoinGashaOKWindow>()) != null, 5f));
                Player.Click(message.transform.Find("OKButton").gameObject);
                System.Func<CopperCoinGashaLineupBar[]> lineup = () => manager.GetComponentsInChildren<CopperCoinGashaLineupBar>().Where(b => b.element != null).ToArray();
                Assert.True(FieldWorld.Run(() => lineup().Length == 2, 10f));
                Assert.Equal(new[] { "ポーション", "ブロンズソード" }, lineup().Select(b => b.name_label.text));
                UILabel coins = manager.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_copper_coin_num_label");
                Assert.True(FieldWorld.Run(() => coins.text == "1", 5f));

                // a bar of the lineup shows its item's status in a window of its own; close gives the gacha back
                Player.Click(lineup()[0].gameObject);
                CopperCoinGashaStatusWindow status = null;
                Assert.True(FieldWorld.Run(() => (status = Object.FindObjectOfType<CopperCoinGashaStatusWindow>()) != null && ConnectingDialogBase.Inst == null, 5f));
                Assert.Equal("ポーション", status.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.True(status.transform.Find("StatusRoot").gameObject.activeInHierarchy);
                Assert.StartsWith("HPを回復する", status.transform.Find("StatusRoot/ItemDescPanel/DescLabel").GetComponent<UILabel>().text);
                Assert.Equal("閉じる", status.transform.Find("CloseButton/Label").GetComponent<UILabel>().text);
                Player.Click(status.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => status == null && manager.transform.Find("GashaWindow").gameObject.activeInHierarchy, 5f));

                Player.Click(manager.transform.Find("GashaWindow/RunButton").gameObject);
                CopperCoinGashaYesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<CopperCoinGashaYesNoWindow>()) != null, 5f));
                Player.Click(question.transform.Find("YesButton").gameObject);
                CopperCoinGashaResultWindow drawn = null;
                Assert.True(FieldWorld.Run(() => (drawn = Object.FindObjectOfType<CopperCoinGashaResultWindow>()) != null, 10f));
                CopperCoinGashaLineupBar gained = Assert.Single(drawn.GetComponentsInChildren<CopperCoinGashaLineupBar>());
                Assert.Contains(gained.element.itemNo, new[] { 1001, 2001 });
                Assert.DoesNotContain(ItemServer.Alice.Bag, b => b.No == 4003);
                Assert.Contains(ItemServer.Alice.Bag, b => b.No == gained.element.itemNo);

                Player.Click(drawn.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => drawn == null && coins.text == "0", 5f));
                Player.Click(manager.transform.Find("GashaWindow/RunButton").gameObject);
                CopperCoinGashaOKWindow shortfall = null;
                Assert.True(FieldWorld.Run(() => (shortfall = Object.FindObjectOfType<CopperCoinGashaOKWindow>()) != null, 5f));
                string said = shortfall.transform.Find("MessageLabel").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.GachaWindowShortfallMessage), "銅貨"), said);
                Assert.NotEmpty(StringTable.GetStringTable(StringTable.TableData.GachaWindowShortfallMessage));
                Player.Click(shortfall.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => shortfall == null, 5f));

                // close gives the pet box back, and its close the field
                Player.Click(manager.transform.Find("GashaWindow/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => manager == null && box.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(box.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => box == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                if (manager != null) Object.Destroy(manager.gameObject);
                foreach (CopperCoinGashaOKWindow w in Object.FindObjectsOfType<CopperCoinGashaOKWindow>()) Object.Destroy(w.gameObject);   // a message left open (its closer died with the manager)
                ItemServer.Hold();
                ItemServer.Alice.FirstPet = 0;
                lock (ItemServer.Alice.Pets) ItemServer.Alice.Pets.Clear();
                lock (ItemServer.Alice.PetCollection) ItemServer.Alice.PetCollection.Remove(1);
                ItemServer.Leave();
            }
        }

        // the collaboration gacha NPC 153 opens its shop's gacha (the copper coin gacha) with the server's lineup and the coins
        // held; run and yes draw one of the lineup for a coin, OK closes the result and close gives the field back
        [Fact]
        public void CollaboGachaNpcDrawsOneOfTheLineupForACoin()
        {
            FieldWorld.Enter();
            ItemServer.Hold((4003, 1));
            EventCollaboGachaWindow window = null;
            try
            {
                FieldNpc.Talk(153);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<EventCollaboGachaWindow>()) != null, 10f));
                System.Func<string[]> lineup = () => window.GetComponentsInChildren<CopperCoinGashaLineupBar>().Where(b => b.gameObject.activeInHierarchy && b.element != null).Select(b => b.name_label.text).ToArray();
                Assert.True(FieldWorld.Run(() => lineup().Length == 2 && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal(new[] { "ポーション", "ブロンズソード" }, lineup());
                UILabel coins = window.transform.Find("m_CostItem_Num_Label").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => coins.text == "1", 5f));

                Player.Click(window.transform.Find("RunButton").gameObject);
                CopperCoinGashaYesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<CopperCoinGashaYesNoWindow>()) != null, 5f));
                Player.Click(question.transform.Find("YesButton").gameObject);
                EventCollaboGachaResultWindow drawn = null;
                Assert.True(FieldWorld.Run(() => (drawn = Object.FindObjectOfType<EventCollaboGachaResultWindow>()) != null, 10f));
                CopperCoinGashaLineupBar gained = Assert.Single(drawn.GetComponentsInChildren<CopperCoinGashaLineupBar>());
                Assert.Contains(gained.name_label.text, new[] { "ポーション", "ブロンズソード" });
                Assert.DoesNotContain(ItemServer.Alice.Bag, b => b.No == 4003);

                Player.Click(drawn.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => drawn == null && coins.text == "0" && window.gameObject.activeInHierarchy, 10f));
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                foreach (EventCollaboGachaManager m in Object.FindObjectsOfType<EventCollaboGachaManager>()) Object.Destroy(m.gameObject);
                ItemServer.Hold();
                ItemServer.Leave();
            }
        }
    }
}
