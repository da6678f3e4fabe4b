using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class TransportJobTests
    {
        // the transporter of field 1 (NPC 3) offers the one destination of its table open to the player (transport 11 to
        // field 2, 500G; transport 12 waits for quest 900, which the player has not cleared); the player agrees, the game asks the
        // server for that transport, and the server's "not enough money" (a new character has 0G) is shown
        [Fact]
        public void TransporterSendsTheChosenDestinationAndShowsTheServersRefusal()
        {
            FieldWorld.Enter();
            try
            {
                FieldNpc.Talk(3);
                FieldNpc.ReadToTheEnd();
                TransporterNpcMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<TransporterNpcMenu>()) != null, 5f), "no transporter menu");
                Player.Click(menu.transform.Find("TransportButton").gameObject);

                MainTowerTransporterSubmitDialog dialog = null;
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<MainTowerTransporterSubmitDialog>()) != null, 5f), "no destination offered");
                Assert.Equal("500G", dialog.transform.Find("priceLabel").GetComponent<UILabel>().text);
                Player.Click(dialog.transform.Find("Yes").gameObject);

                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "the refusal was not shown");
                Assert.Equal("所持金が足りません。",
                    refusal.transform.Find("MessageLabel").GetComponent<UILabel>().text);

                // back at the transporter's menu, closing it gives the player the field again
                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeInHierarchy, 5f), "the menu did not come back");
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }
    }
}
