using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class TransportJobTests
    {
        // the transporter of field 1 (NPC 3) lists the destinations of its table open to the player (transport 11 to field 2
        // for 500 G, 13 to the lobby for nothing; 12 waits for quest 900, which the player has not cleared); the player
        // chooses the lobby and agrees, and the server takes the player there
        [Fact]
        public void TransporterTakesThePlayerToTheChosenDestination()
        {
            FieldWorld.Enter();
            try
            {
                MainTowerTransporterLevelBar[] bars = Destinations();
                Assert.Equal(new[] { ("東の草原", "500 G"), ("クエストダンジョン受付", "0 G") },
                    bars.Select(b => (b.transform.Find("NameLabel").GetComponent<UILabel>().text, b.transform.Find("PriceLabel").GetComponent<UILabel>().text)));
                Player.Click(bars[1].gameObject);
                MainTowerTransporterSubmitDialog dialog = null;
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<MainTowerTransporterSubmitDialog>()) != null, 5f), "the transport was not asked");
                Assert.Equal("0G", dialog.transform.Find("priceLabel").GetComponent<UILabel>().text);
                Player.Click(dialog.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 10001 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the player was not taken to the lobby");
                Assert.Equal("クエストダンジョン受付", SceneManager.currentField.field_jname);
            }
            finally
            {
                // back to field 1 for the next tests, by the game's own map change
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // a destination the player cannot pay for: the server's "not enough money" (a new character has 0 G) is shown, and
        // the transporter's windows close back to the field
        [Fact]
        public void TransportThePlayerCannotPayForShowsTheServersRefusal()
        {
            FieldWorld.Enter();
            try
            {
                MainTowerTransporterLevelBar[] bars = Destinations();
                Player.Click(bars[0].gameObject);
                MainTowerTransporterSubmitDialog dialog = null;
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<MainTowerTransporterSubmitDialog>()) != null, 5f), "the transport was not asked");
                Assert.Equal("500G", dialog.transform.Find("priceLabel").GetComponent<UILabel>().text);
                Player.Click(dialog.transform.Find("Yes").gameObject);

                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the refusal was not shown");
                Assert.Equal("所持金が足りません。", refusal.transform.Find("MessageLabel").GetComponent<UILabel>().text);

                // back at the destinations, cancelling and closing the transporter's menu gives the player the field again
                Player.Click(refusal.transform.Find("Button").gameObject);
                MainTowerTransporterLevelWindow list = Object.FindObjectOfType<MainTowerTransporterLevelWindow>();
                Assert.True(FieldWorld.Run(() => list.transform.Find("CancelButton").gameObject.activeInHierarchy, 5f), "the destinations did not come back");
                Player.Click(list.transform.Find("CancelButton").gameObject);
                TransporterNpcMenu menu = Object.FindObjectOfType<TransporterNpcMenu>();
                Assert.True(FieldWorld.Run(() => list == null && menu.gameObject.activeInHierarchy, 5f), "the menu did not come back");
                FieldWorld.Run(() => false, 0.1f);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }

        // talks to the transporter and chooses the transport: the destinations' bars
        static MainTowerTransporterLevelBar[] Destinations()
        {
            FieldNpc.Talk(3);
            FieldNpc.ReadToTheEnd();
            TransporterNpcMenu menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<TransporterNpcMenu>()) != null, 5f), "no transporter menu");
            Player.Click(menu.transform.Find("TransportButton").gameObject);
            MainTowerTransporterLevelBar[] bars = null;
            Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<MainTowerTransporterLevelBar>()).Length == 2 && bars[0].gameObject.activeInHierarchy, 5f),
                "the destinations were not listed");
            return bars.OrderBy(b => b.TransportLevelInfo.transportId).ToArray();
        }
    }
}
