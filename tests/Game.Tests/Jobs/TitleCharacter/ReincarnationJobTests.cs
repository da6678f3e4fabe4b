using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The reincarnation NPC: the first talk shows the reincarnation guide, then the reincarnation window; its close button
    // gives the field back; its OK checks the conditions and reincarnates the character that meets them. rein_bonus: after a reincarnation the job change NPC teaches the awakening skills of the job's
    // tree (REINCARNATION_LEARNING_BONUS_SKILL), listed in an OK window whose button lets the talk go on.
    [Collection("Field")]
    public class ReincarnationJobTests
    {
        [Fact]
        public void ReincarnationNpcOpensTheWindowAfterTheGuide()
        {
            FieldWorld.Enter();
            PlayerPrefs.DeleteKey("REINCARNATION");
            ReincarnationWindow window = null;
            OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
            try
            {
                FieldNpc.Talk(7);
                OKWindow guide = null;
                Assert.True(FieldWorld.Run(() => (guide = NewOkWindow(before)) != null, 10f));
                Assert.Null(Object.FindObjectOfType<ReincarnationWindow>());
                Player.Click(guide.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<ReincarnationWindow>()) != null && window.gameObject.activeSelf, 5f));
                Assert.True(PlayerPrefs.HasKey("REINCARNATION"));

                Player.RunFrames(1);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && Object.FindObjectOfType<ReincarnationManager>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                ReincarnationManager manager = Object.FindObjectOfType<ReincarnationManager>();
                if (manager != null) manager.Close();
                FieldWorld.Leave();
            }
        }

        // the window's OK checks the conditions of the first reincarnation (ReincarnationTrigger, ReincarnationLevelCost): a
        // new character is below the level, so the confirmation marks it unmet and its OK stays off; at level 100, the limit,
        // with the money and the medal OK reincarnates (REINCARNATION_EXEC): told, the server's character starts again at level
        // 1 with no exp, which the game shows at once
        [Fact]
        public void ReincarnationNeedsTheLevelThenReincarnatesForTheMoneyAndTheMedal()
        {
            FieldWorld.Enter();
            PlayerPrefs.SetInt("REINCARNATION", 1);
            GameServer.Character alice = ItemServer.Alice;
            ItemServer.Hold();
            ReincarnationWindow window = null;
            try
            {
                FieldNpc.Talk(7);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<ReincarnationWindow>()) != null && window.gameObject.activeSelf, 10f));
                Player.RunFrames(1);
                Player.Click(window.transform.Find("OKButton").gameObject);
                ReincarnationConfirmationWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<ReincarnationConfirmationWindow>()) != null && confirm.gameObject.activeSelf, 10f), "no conditions");
                string unmet = StringTable.GetStringTable(5366UL);
                Assert.NotEqual(string.Empty, unmet);
                Assert.Equal(unmet, confirm.transform.Find("Conditions/LevelResult").GetComponent<UILabel>().text);
                Assert.Equal(("クエスト「スライム退治」をクリア", unmet), (confirm.transform.Find("Conditions/Quest").GetComponent<UILabel>().text,
                    confirm.transform.Find("Conditions/QuestResult").GetComponent<UILabel>().text));
                Assert.False(confirm.transform.Find("OKButton").GetComponent<BoxCollider>().enabled);
                Player.Click(confirm.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => window.gameObject.activeSelf, 5f));

                alice.Level = 100;                     // what a new character has not reached: the level (the limit, its exp
                alice.Exp = 10000;                     // full), the money, a medal, the quest the reincarnation names
                alice.Money = 100000;                  // (ReincarnationTrigger.json) cleared
                alice.ClearedQuests.Add(1001);
                ItemServer.Hold((5090, 1));
                Player.RunFrames(1);
                Player.Click(window.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => confirm.gameObject.activeSelf && confirm.transform.Find("OKButton").GetComponent<BoxCollider>().enabled, 10f), "the conditions are not met");
                OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
                Player.Click(confirm.transform.Find("OKButton").gameObject);
                OKWindow done = null;
                Assert.True(FieldWorld.Run(() => (done = NewOkWindow(before)) != null, 30f), "the reincarnation was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(5372UL), "Alice"), done.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(1, alice.ReincarnationCount);
                Assert.Equal(1, alice.Level);
                Assert.Equal(0, alice.Money);
                Assert.Empty(alice.Bag);
                // the game has the new status at once (the server tells it with the answer)
                Assert.Equal((1, 1, 0L), (PlayerController.inst.playerStatus.level, PlayerController.inst.playerStatus.reincarnationCount, PlayerController.inst.playerStatus.experience));
                Player.Click(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<ReincarnationManager>() == null && UIManager.MainUIVisible, 10f));
            }
            finally
            {
                alice.Level = 1;
                alice.Exp = 0;
                alice.Money = 0;
                alice.ReincarnationCount = 0;
                alice.ClearedQuests.Remove(1001);
                ReincarnationManager manager = Object.FindObjectOfType<ReincarnationManager>();
                if (manager != null) manager.Close();
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.reincarnationCount == 0, 3f);
                ItemServer.Leave();
            }
        }

        // the level limit of the reincarnation count (ReincarnationBonus level_limit, 100 before the first reincarnation): at
        // level 100 a slime of the eastern meadow gives its exp and no level; the HUD shows level 100 and the exp bar full (the
        // exp held is what the next level takes, no more)
        [Fact]
        public void ExperienceAtTheLevelLimitRaisesNoLevel()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            (alice.Level, alice.Exp) = (100, 9998);     // 2 exp short of what the next level takes
            try
            {
                BattleJobTests.EnterTheMeadow();
                BattleJobTests.Defeat("スライム");
                Transform bar = ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("TopUiRoot/StatusBar");
                Assert.True(FieldWorld.Run(() => bar.Find("_lvText").GetComponent<UnityEngine.UI.Text>().text == "100"
                    && bar.Find("_expImage").GetComponent<UnityEngine.UI.Image>().fillAmount == 1f, 10f), "not level 100 with the exp full");
                Assert.Equal((100, 10000), (alice.Level, alice.Exp));
            }
            finally
            {
                (alice.Level, alice.Exp) = (1, 0);
                ItemServer.Hold();
                FieldWorld.ReturnHome();
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
                FieldWorld.Leave();
            }
        }

        [Fact]
        public void AReincarnatedSwordsmanLearnsTheAwakeningSkillsOfHisTreeAtTheJobChangeNpc()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 2;                             // a swordsman of level 40 who reincarnated once
            alice.Level = 40;
            alice.ReincarnationCount = 1;
            try
            {
                FieldNpc.Talk(20);
                OkWindowExec learnt = null;
                Assert.True(FieldWorld.Run(() => (learnt = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "no awakening skills");
                Assert.Equal(new[] { 221, 231 }, alice.ReincarnationBonusSkills);
                string learning = StringTable.GetStringTable(StringTable.TableData.CONTENTS_TEXT_3241);
                Assert.NotEqual(string.Empty, learning);
                string list = learning + "覚醒スラッシュ・剛\n覚醒ガードブレイク\n";
                Assert.Equal(list, learnt.transform.Find("MessageLabel").GetComponent<UILabel>().text);

                Player.Click(learnt.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() =>
                {
                    if (UGUI.PagedMessageWindow.IsCreated()) FieldNpc.ReadToTheEnd();
                    return learnt == null && JobWindowManager.instance == null && UIManager.MainUIVisible;
                }, 15f), "the talk did not end");
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.ReincarnationCount = 0;
                alice.ReincarnationBonusSkills.Clear();
                UGUI.PagedMessageWindow.DestroyWindow();
                if (JobWindowManager.instance != null) JobWindowManager.instance.AllClose();
                FieldWorld.Run(() => JobWindowManager.instance == null, 3f);
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        // rein_bonus, the change half: the awakening-skill change ticket used from the bag lists the changeable awakening
        // skills the server reports (LERNING_SKILL_LOAD_KBN), the kind window the others of the chosen one's group; after the
        // question the server changes it (REINCARNATION_CHANGE_BONUS_SKILL, the ticket used up), told in an OK window
        [Fact]
        public void TheChangeTicketChangesTheSlashToItsOtherKind()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((5075, 1));
            Character alice = ItemServer.Alice;
            alice.ReincarnationBonusSkills.AddRange(new[] { 221, 231 });   // learnt after a reincarnation
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == held[0].Uid).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("UseButton").gameObject);

                ReincarnationBonusSkillChange.SkillSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<ReincarnationBonusSkillChange.SkillSelectWindow>()) != null && select.select_skill_item_id != 0, 10f), "no changeable skill listed");
                Assert.Equal(221, select.select_skill_item_id);
                Assert.Single(select.transform.Find("SkillList").GetComponentsInChildren<ReincarnationBonusSkillChange.SkillBar>(), b => b.gameObject.activeSelf && b.MetaData != null);
                Player.Click(select.transform.Find("ChangeButton").gameObject);
                ReincarnationBonusSkillChange.SkillTypeSelectWindow kind = null;
                Assert.True(FieldWorld.Run(() => (kind = Object.FindObjectOfType<ReincarnationBonusSkillChange.SkillTypeSelectWindow>()) != null && kind.select_skill_item_id == 222, 10f), "the other kind is not offered");
                Player.RunFrames(1);
                Player.Click(kind.transform.Find("ChangeButton").gameObject);
                YesNoWindowWithMultiMessage question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f), "not asked");
                Player.Click(question.transform.Find("YesButton").gameObject);

                OKWindowWithMultiMessage told = null;
                string changed = StringTable.GetStringTable(5419UL);
                Assert.NotEqual(string.Empty, changed);
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && told.transform.Find("Message").GetComponent<UILabel>().text == changed, 10f), "the change was not told");
                Assert.Equal(new[] { 222, 231 }, alice.ReincarnationBonusSkills);
                Assert.Empty(alice.Bag);
                Player.RunFrames(1);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag.gameObject.activeSelf, 10f), "the bag did not come back");
            }
            finally
            {
                alice.ReincarnationBonusSkills.Clear();
                ItemServer.Leave();
                UIManager.MainUIVisible = true;
            }
        }

        // an OK window opened since (the start path leaves one of its own)
        static OKWindow NewOkWindow(OKWindow[] before)
        {
            foreach (OKWindow w in Object.FindObjectsOfType<OKWindow>())
                if (System.Array.IndexOf(before, w) < 0 && w.gameObject.activeInHierarchy) return w;
            return null;
        }
    }
}
