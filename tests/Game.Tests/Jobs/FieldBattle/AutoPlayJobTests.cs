using Avabel.AutoGuide;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class AutoPlayJobTests
    {
        // on the eastern meadow (field 2, whose row allows auto hunt) the HUD's auto-hunt button starts the auto hunt (the
        // AutoHunt preset of Resources/AI): the player walks off on its own to the meadow's slimes and defeats one (the server
        // gives its exp), the server is told; the button again stops it. With no slime in sight it wanders at random.
        [Fact]
        public void AutoHuntButtonHuntsOnTheMeadowAndStops()
        {
            FieldWorld.Enter();
            AutoGuidePlayerController auto = PlayerController.inst.autoGuideController;
            GameServer.Character alice = Items.ItemServer.Alice;
            int exp = alice.Exp;
            try
            {
                CommonApi.MapChange(2);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 2 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the meadow was not entered");
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                // the slime nearest the entry (within the distance the client asks for) stands: the battle job test defeated it just before
                Assert.True(FieldWorld.Run(() => SceneManager.mobManager.GetMobCount() > 0, 20f), "no slime stood near the entry");
                auto = PlayerController.inst.autoGuideController;
                Vector3 start = PlayerController.inst.transform.position;

                Player.Click(Object.FindObjectOfType<AutoHuntButton>().gameObject);
                Assert.True(auto.CheckIsRunning(AutoGuidePlayerController.AutoType.Hunt));
                Assert.True(FieldWorld.Run(() => (PlayerController.inst.transform.position - start).magnitude > 3f, 10f), "the player did not walk on its own");
                Assert.True(FieldWorld.Run(() => alice.Exp > exp, 30f), "no slime was defeated");
                Assert.True(auto.CheckIsRunning(AutoGuidePlayerController.AutoType.Hunt));
                Assert.Equal(2, FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).AutoHuntStatus);

                Player.Click(Object.FindObjectOfType<AutoHuntButton>().gameObject);
                Assert.False(auto.CheckIsRunning(AutoGuidePlayerController.AutoType.Hunt));
            }
            finally
            {
                if (auto.IsRunning) auto.StopNode();
                alice.Exp = exp;
                Items.ItemServer.Hold();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
