using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class WvWPrepareJobTests
    {
        // while a WvW period runs, the WvW NPC opens the preparation for a player with no copy on the WvW world; at its crystal
        // step the player buys 100 crystals (10 G each, Consts WvWExchangeCrystalRate) with 2,000 G; the confirmation copies
        // the player to the WvW world with them, and the login there puts the copy on the WvW field: the world is the WvW
        // server's, the copy holds the crystals and the money they cost is gone at home
        [Fact]
        public void WvWNpcPreparesTheCopyWithCrystalsAndLogsInOnTheWvWWorld()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.WvWCopy = null;
            alice.WvWForce = 0;
            alice.Money = 2000;
            WvW.PrepareWindow2 window = null;
            try
            {
                NpcTalk.To(133);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvW.PrepareWindow2>()) != null
                    && window.transform.Find("Prepare01Label").GetComponent<UILabel>().color == Color.green, 10f));
                UILabel title = window.transform.Find("RightTitleLabel").GetComponent<UILabel>();
                WvWWorld.PressThrough(window, 3);
                Assert.True(FieldWorld.Run(() => title.text == StringTable.GetStringTable(StringTable.TableData.WvWCrystalChangeWindowTitle), 5f));
                Assert.NotEmpty(title.text);

                // the crystal exchange: one pack of the 100-crystal bar (a tap on its up button), bought with Yes
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(window.transform.Find("ConfirmButton").gameObject);
                WvW.CrystalChangeWindow exchange = null;
                Assert.True(FieldWorld.Run(() => (exchange = Object.FindObjectOfType<WvW.CrystalChangeWindow>()) != null
                    && exchange.GetComponentsInChildren<WvW.CrystalChangeBar>().Length == 3, 5f));
                GameObject up = exchange.GetComponentsInChildren<WvW.CrystalChangeBar>()
                    .First(b => ((WvW.CrystalChangeBar.BarMetaData)b.MetaData).crystal_count == 100).transform.Find("Counter/UpButton").gameObject;
                Player.Click(up);
                Assert.True(FieldWorld.Run(() => exchange.transform.Find("CrystalValueLabel").GetComponent<UILabel>().text == "100", 5f));
                Assert.Equal("1,000", exchange.transform.Find("CostValueLabel").GetComponent<UILabel>().text);
                Player.Click(exchange.transform.Find("BuyButton").gameObject);
                YesNoWindowWithMultiMessage yes = null;
                Assert.True(FieldWorld.Run(() => (yes = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f));
                Player.Click(yes.transform.Find("Yes").gameObject);
                OKWindowWithMultiMessage ok = null;
                Assert.True(FieldWorld.Run(() => (ok = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null, 5f));
                Player.Click(ok.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => window.gameObject.activeSelf
                    && window.transform.Find("CrystalDisplay/ValueLabel").GetComponent<UILabel>().text == "100", 5f));

                // the confirmation and its OK: the copy, then the login on the WvW world
                WvWWorld.PressThrough(window, 2);
                Assert.True(FieldWorld.Run(WvWWorld.InWvWWorld, 30f), "not on the WvW world's field");
                Assert.Equal(110, ServerInfo.currentServerInfo.serverGroupNo);
                Assert.Equal(100, PlayerController.inst.playerStatus.money);
                Assert.Equal(1000, alice.Money);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                WvWWorld.Leave();
                alice.Money = 0;
                FieldWorld.Leave();
            }
        }
    }
}
