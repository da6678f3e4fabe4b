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

        // with quest 1001 (defeat three slimes of the eastern meadow) taken at the quest NPC (117), the HUD's auto-guide button
        // starts the auto guide (the AutoGuideAndQuest preset: to the meadow and its slimes while the quest is short of
        // defeats, then back to the NPC to report): the player walks off on its own through the town's portal into the meadow
        [Fact]
        public void AutoGuideButtonWalksToTheTakenQuestsMeadow()
        {
            FieldWorld.Enter();
            AutoGuidePlayerController auto = PlayerController.inst.autoGuideController;
            GameServer.Character alice = Items.ItemServer.Alice;
            PlayerPrefs.SetInt("QuestNPCFirstTalk", 1);
            try
            {
                PvpWvw.NpcTalk.To(117);
                QuestOrderCategoryMenu menu = QuestsEvents.QuestJobTests.Window<QuestOrderCategoryMenu>();
                Player.Click(menu.transform.Find("Buttons/NoOrderButton").gameObject);
                Player.Click(QuestsEvents.QuestJobTests.Bar("はじまりの町").gameObject);
                Player.Click(QuestsEvents.QuestJobTests.Bar(GlobalResources.instance.questData.find(1001).quest_name).gameObject);
                Player.Click(QuestsEvents.QuestJobTests.Window<QuestDetailMenu>().transform.Find("NoOrder/OKButton").gameObject);
                Player.Click(QuestsEvents.QuestJobTests.Window<QuestConfirmMenu>().transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => QuestOrderCategoryMenu.instance != null && QuestOrderCategoryMenu.instance.AcceptQuestNum == 1, 10f));
                QuestsEvents.QuestJobTests.CloseAfterAccept();
                auto = PlayerController.inst.autoGuideController;
                Vector3 start = PlayerController.inst.transform.position;

                Player.Click(Object.FindObjectOfType<AutoGuideButton>().gameObject);
                Assert.True(auto.CheckIsRunning(AutoGuidePlayerController.AutoType.GuideAndQuest));
                Assert.True(FieldWorld.Run(() => (PlayerController.inst.transform.position - start).magnitude > 3f, 10f), "the player did not walk on its own");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 2 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 60f), "the meadow was not reached");
            }
            finally
            {
                if (auto.IsRunning) auto.StopNode();
                alice.AcceptedQuests.Remove(1001);
                alice.QuestDefeats.Remove(1001);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
