using Avabel.AutoGuide;
using Avabel.AutoGuide.ActionNode;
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

        // the auto guide's quest pick (a preset's "AutoGuideAndQuest" node; the served presets hold none), with no quest on the
        // HUD's panel and two quests taken on the server stand-in, first 1002 (made a challenge dungeon's in the client's quest
        // data: the served quests have none) and then 1001: it passes over the dungeon's quest and puts 1001 on the panel
        [Fact]
        public void AutoGuideNodePassesOverADungeonQuestToTheNextTaken()
        {
            FieldWorld.Enter();
            AutoGuidePlayerController auto = PlayerController.inst.autoGuideController;
            GameServer.Character alice = Items.ItemServer.Alice;
            QuestElement dungeon = GlobalResources.instance.questData.find(1002);
            byte category = dungeon.category;
            try
            {
                alice.AcceptedQuests.Add(1002);
                alice.AcceptedQuests.Add(1001);
                dungeon.category = (byte)QuestElement.QUEST_CATEGORY_TYPE.CHALLENGE_DUNGEON;
                SceneManager.questProgressManager.SuspendQuest();
                SceneManager.questProgressManager.ReservationQuestProgressCheck(0f);
                Assert.True(FieldWorld.Run(() => SceneManager.questProgressManager.QuestAcceptList.Count == 2 && !SceneManager.questProgressManager.isCheckNow, 10f));
                Assert.Equal(-1, SceneManager.questProgressManager.progressQuestId);

                ActionNodeConverter.ActionNodeSet nodeSet;
                ActionNodeConverter.ImportFromJson("{\"nodeList\":[{\"id\":1,\"nodeType\":\"AutoGuideAndQuest\",\"x\":0,\"y\":0,\"parameters\":{}}],"
                    + "\"firstNode\":1,\"lastNode\":1}", out nodeSet);
                IActionNode first, last;
                ActionNodeConverter.GenerateNode(nodeSet, out first, out last);
                auto.StartNode(first);
                Assert.True(FieldWorld.Run(() => SceneManager.questProgressManager.progressQuestId == 1001, 5f), "the next taken quest was not picked");
            }
            finally
            {
                if (auto.IsRunning) auto.StopNode();
                dungeon.category = category;
                alice.AcceptedQuests.Remove(1002);
                alice.AcceptedQuests.Remove(1001);
                SceneManager.questProgressManager.SuspendQuest();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
