using Game.Tests.Jobs.Items;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class ReviveJobTests
    {
        // on the eastern meadow a slime the player strikes strikes back (the server takes its blow from the character's HP):
        // with 1 HP left its blow kills the player; the game offers the return to the home point, and choosing it (and
        // confirming) asks the server for the dead return, which revives the player at the home point (the town, field 1, saved
        // as home at the tutorial's exit door). Before that its revival item's button offers the AC shop's revival
        // item (Consts RevivalItemNo, a product of the shop's pages) for 100 coins the account lacks; back leads to the offer
        // again
        [Fact]
        public void KilledPlayerReturnsToTheHomePointRevived()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            ReturnHomePointDialog dialog = null;
            try
            {
                BattleJobTests.EnterTheMeadow();
                alice.Hp = 1;
                BattleJobTests.Strike(BattleJobTests.CameUp("スライム"));
                Assert.True(FieldWorld.Run(() => PlayerController.inst.IsDead, 5f), "the slime's blow did not kill the player");
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<ReturnHomePointDialog>()) != null, 5f), "no return dialog");
                Assert.Equal((0, 0), (PlayerController.inst.playerStatus.hp, alice.Hp));

                Player.Click(dialog.transform.Find("m_ButtonsRoot/m_ItemBuyButton").gameObject);
                Assert.True(FieldWorld.Run(() => !dialog.gameObject.activeSelf, 5f));
                AcShopBuy.AsksForCoinsAndGoesBack(AcShopBuy.Shows<RevivalItemBuyDialog>("復活の羽", 100));
                Assert.True(FieldWorld.Run(() => dialog.gameObject.activeSelf && UIManager.MainUIVisible, 5f), "the return dialog did not come back");

                Player.Click(dialog.transform.Find("m_ButtonsRoot/m_ReturnButton").gameObject);
                YesNoExec confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the return was not confirmed");
                Player.Click(confirm.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => NetManager.inst.isLoginWorking, 10f), "the player was not taken home");
                Assert.True(FieldWorld.Run(() => !NetManager.inst.isLoginWorking && NetManager.inst.isLogin && UIManager.MainUIVisible, 30f), "the home point was not entered");
                Assert.False(PlayerController.inst.IsDead);
                Assert.Equal(PlayerController.inst.playerStatus.maxHp, PlayerController.inst.playerStatus.hp);
                Assert.Equal(alice.MaxHp, alice.Hp);
                Assert.Equal(1, NetManager.inst.channelFieldNo);
            }
            finally
            {
                alice.Hp = alice.MaxHp;
                // back to field 1 for the next tests, by the game's own map change
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
