using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The job change NPC (20): it asks the server for the character's status and released jobs; a novice hears the NPC's
    // words, and below the first job change's level (Consts FirstJobChangeLevel 10) the window closes without offering the change;
    // at that level the first job change window offers the jobs after the novice and yes sends the change of the selected
    // one (JOB_CHANGE), after which the NPC tells the new job; a first job gets the job menu. The second job change NPC (21): a first job at its level
    // without the job exp to release it is told so; once released (JOB_STRAGE) it offers the second jobs of that job. The
    // third job change NPC (175): a novice is sent away; a second job of its level changes to a third job it unlocked.
    [Collection("Field")]
    public class JobChangeJobTests
    {
        [Fact]
        public void JobChangeNpcRefusesANoviceBelowTheMinimumLevel()
        {
            FieldWorld.Enter();
            try
            {
                FieldNpc.Talk(20);
                Text message = null;
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance != null && UGUI.PagedMessageWindow.IsCreated()
                    && (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null && message.text != string.Empty, 10f), "the NPC said nothing");
                Assert.Equal(GlobalResources.instance.npcData.find(20).message1, message.text);
                Assert.Equal(1, JobWindowManager.instance.jobNo);

                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the window did not close");
                Assert.Null(Object.FindObjectOfType<JobChangeMode>());
            }
            finally
            {
                Leave();
            }
        }

        [Fact]
        public void JobChangeNpcChangesANoviceOfTheLevelToTheSelectedJob()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Level = 10;                          // a level a new character has not reached
            try
            {
                FieldNpc.Talk(20);
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 10f), "the NPC said nothing");
                FieldNpc.ReadToTheEnd();
                JobChangeMode mode = null;
                Assert.True(FieldWorld.Run(() => (mode = Object.FindObjectOfType<JobChangeMode>()) != null && mode.selectedJobElement != null, 10f), "no job change window");
                Assert.Equal(JobChangeMode.Mode.FirstChange, mode.mode);
                FeaturesElement[] firstJobs = GlobalResources.instance.featuresData.FindElementsByFormer(1);
                Assert.Equal(new[] { 2, 3 }, firstJobs.Select(j => j.id));
                Assert.Equal(firstJobs.Length, Object.FindObjectOfType<JobSelectPanel>().barGameObjects.Length);
                Assert.Equal(2, mode.selectedJobNo);

                PreviewJobChangeWindow window = Object.FindObjectOfType<PreviewJobChangeWindow>();
                Assert.True(FieldWorld.Run(() => window.previewVisible, 10f), "the job's preview did not load");
                Player.Click(Object.FindObjectOfType<JobChangeButtonPanel>().okayButton);
                YesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null && !window.visible, 5f), "no confirmation");
                Player.Click(question.transform.Find("YesButton").gameObject);

                // the NPC tells the new job, then the field comes back
                Text message = null;
                string changed = string.Format(JobWindowManager.instance.textDictionary[(int)JobWindowManager.TEXT_KEY.JC_CHANGE_MSG], "ソードマン");
                Assert.True(FieldWorld.Run(() => (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null && message.text == changed, 15f), "the change was not told");
                Assert.Equal(2, alice.Job);
                Assert.Equal(2, PlayerController.inst.playerStatus.featureNo);   // the client's job, from the status the server sent
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && UIManager.MainUIVisible, 10f), "the window did not close");

                // the swordsman holds the first level of his tree's skills, which the skill menu lists as learnt (no job exp cost)
                Assert.Equal(new[] { 201, 211 }, alice.LearntSkills.OrderBy(n => n));
                FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
                SkillItemBar slash = null;
                Assert.True(FieldWorld.Run(() => (slash = Object.FindObjectsOfType<SkillItemBar>().FirstOrDefault(b => b.gameObject.activeSelf && b.Element.skill_item_no == 201)) != null, 10f), "no slash");
                Assert.Equal("スラッシュLv1", slash.transform.Find("SkillNameLabel").GetComponent<UILabel>().text);
                Player.Click(Object.FindObjectOfType<SkillMenuWindow>().transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<SkillMenuWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.LearntSkills.Clear();
                SkillMenuWindow menu = Object.FindObjectOfType<SkillMenuWindow>();
                if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
                Leave();
                FieldWorld.Run(() => PlayerController.inst.playerStatus.featureNo == 1, 3f);
            }
        }

        // a first job up to the change-again level (30 without a const row) hears that the skills are reset past it and gets the
        // job menu (ui/JobWindow/JObMenuWindow): its change again asks, then offers the first jobs; yes on another sends the
        // change (BeginnerJobChange), the NPC tells it and the menu closes, the skills reset to the new job's first level, which
        // the skill menu reads. Its close button closes it.
        [Fact]
        public void JobChangeNpcOffersAFirstJobTheJobMenuToChangeAgain()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 2;                             // a swordsman of level 10 with his first skills, which a new character is not
            alice.Level = 10;
            alice.LearntSkills.AddRange(new[] { 201, 211 });
            try
            {
                JobMenuWindow menu = JobMenu();
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && menu == null && UIManager.MainUIVisible, 5f), "the menu did not close");

                menu = JobMenu();
                Player.Click(menu.transform.Find("JobChangeButton").gameObject);
                YesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null, 5f), "not asked");
                Assert.Equal("別の職業に再転職しますか？", question.MessageLabel.text);
                Player.Click(question.transform.Find("YesButton").gameObject);
                JobChangeMode mode = null;
                Assert.True(FieldWorld.Run(() => (mode = Object.FindObjectOfType<JobChangeMode>()) != null && mode.selectedJobElement != null, 10f), "no job change window");
                Assert.Equal(JobChangeMode.Mode.ReChange, mode.mode);
                PreviewJobChangeWindow window = Object.FindObjectOfType<PreviewJobChangeWindow>();
                Assert.True(FieldWorld.Run(() => window.previewVisible, 10f), "the job's preview did not load");
                Player.Click(Object.FindObjectOfType<JobSelectPanel>().barGameObjects.Select(b => b.GetComponentInChildren<JobSelectBar>()).Single(b => b.element.id == 3).gameObject);
                Assert.True(FieldWorld.Run(() => mode.selectedJobNo == 3 && window.previewVisible, 10f), "the mage was not chosen");
                Player.Click(Object.FindObjectOfType<JobChangeButtonPanel>().okayButton);
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null && !window.visible, 5f), "no confirmation");
                Player.Click(question.transform.Find("YesButton").gameObject);

                Text message = null;
                string changed = string.Format(JobWindowManager.instance.textDictionary[(int)JobWindowManager.TEXT_KEY.REJOB_COMP_MSG], "メイジ");
                Assert.True(FieldWorld.Run(() => (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null && message.text == changed, 15f), "the change was not told");
                Assert.Equal(3, alice.Job);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && UIManager.MainUIVisible, 10f), "the menu did not close");

                // the swordsman's skills are gone: the mage holds the first level of his own tree, as the skill menu reads it
                Assert.Equal(new[] { 301, 311 }, alice.LearntSkills.OrderBy(n => n));
                FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
                SkillItemBar fire = null;
                Assert.True(FieldWorld.Run(() => (fire = Object.FindObjectsOfType<SkillItemBar>().FirstOrDefault(b => b.gameObject.activeSelf && b.Element.skill_item_no == 301)) != null
                    && ConnectingDialogBase.Inst == null, 10f), "no fireball");
                Assert.Equal("ファイアボールLv1", fire.transform.Find("SkillNameLabel").GetComponent<UILabel>().text);
                Assert.Equal(new[] { 301, 311 }, SkillWindowManager.m_inst.LearnSkills.Select(s => s.skillitem_no).OrderBy(n => n));
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.LearntSkills.Clear();            // the mage's skills the change gave
                SkillMenuWindow skills = Object.FindObjectOfType<SkillMenuWindow>();
                if (skills != null) Player.Click(skills.transform.Find("CloseButton").gameObject);
                Leave();
            }
        }

        // the job menu of NPC 20, after its words, with its buttons
        static JobMenuWindow JobMenu()
        {
            FieldNpc.Talk(20);
            Text message = null;
            Assert.True(FieldWorld.Run(() => JobWindowManager.instance != null && (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null && message.text != string.Empty, 10f), "the NPC said nothing");
            Assert.Equal(JobWindowManager.instance.textDictionary[(int)JobWindowManager.TEXT_KEY.JC_SKILL_RESET_MSG], message.text);
            FieldNpc.ReadToTheEnd();
            JobMenuWindow menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<JobMenuWindow>()) != null
                && menu.transform.Find("CloseButton/Label").GetComponent<UILabel>().text != string.Empty, 5f), "no job menu");
            Assert.False(UIManager.MainUIVisible);
            foreach (string button in new[] { "StatusResetButton", "SkillResetButton", "JobChangeButton", "SecoundJobPreviewButton", "CloseButton" })
                Assert.True(menu.transform.Find(button).GetComponent<Collider>().enabled, button);
            Assert.Equal(JobWindowManager.instance.textDictionary[(int)JobWindowManager.TEXT_KEY.CLOSE], menu.transform.Find("CloseButton/Label").GetComponent<UILabel>().text);
            Assert.Equal("再転職", menu.transform.Find("JobChangeButton/Label").GetComponent<UILabel>().text);
            return menu;
        }

        // job2: a first job at the second job change's level (50 without a const row) not yet released hears that it is
        // locked and, with too little job exp (100000 without a const row), that it lacks job exp: no release is offered
        [Fact]
        public void SecondJobChangeNpcRefusesTheReleaseWithTooLittleJobExp()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 2;                             // a swordsman of level 50, which a new character is not
            alice.Level = 50;
            try
            {
                FieldNpc.Talk(21);
                var said = new System.Collections.Generic.List<string>();
                bool opened = false, offered = false;
                Assert.True(FieldWorld.Run(() =>
                {
                    opened |= JobWindowManager.instance != null;
                    offered |= Object.FindObjectOfType<YesNoWindowWithFrame>() != null || Object.FindObjectOfType<JobChangeMode>() != null;
                    Text message = GameObject.Find("messageText")?.GetComponent<Text>();
                    if (message != null && message.text != string.Empty && !said.Contains(message.text)) said.Add(message.text);
                    // the words read, a tap goes on (a tap while the next words are still coming would pass them unread)
                    GameObject back = GameObject.Find("backGroundButton");
                    if (back != null && message != null && message.text != string.Empty) Player.Click(back);
                    return opened && JobWindowManager.instance == null && UIManager.MainUIVisible;
                }, 15f), "the window did not close");
                Assert.False(offered);
                Assert.Equal(new[] { NpcText(21, 2), NpcText(21, 3) }, said);
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                Leave();
            }
        }

        // job2: with the job exp held, the release is asked (ui/Common/YesNoWindowWithFrame); yes releases the second job
        // change for that job exp (the LiberationJob command), told in an OK window
        [Fact]
        public void SecondJobChangeNpcReleasesTheSecondJobsForTheJobExp()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 2;                             // a swordsman of level 50 holding 100000 job exp
            alice.Level = 50;
            alice.JobExp = 100000;
            try
            {
                FieldNpc.Talk(21);
                YesNoWindowWithFrame question = null;
                Assert.True(FieldWorld.Run(() =>
                {
                    if (UGUI.PagedMessageWindow.IsCreated()) FieldNpc.ReadToTheEnd();
                    return (question = Object.FindObjectOfType<YesNoWindowWithFrame>()) != null;
                }, 15f), "the release was not asked");
                Player.Click(question.transform.Find("YesButton").gameObject);
                OKWindowWithFrame released = null;
                Assert.True(FieldWorld.Run(() => (released = Object.FindObjectOfType<OKWindowWithFrame>()) != null, 10f), "the release was not told");
                Assert.Equal(new[] { 2 }, alice.ReleasedJobs);
                Assert.Equal(0, alice.JobExp);
                Player.Click(released.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && UIManager.MainUIVisible, 10f), "the window did not close");
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.JobExp = 0;
                alice.ReleasedJobs.Clear();
                Leave();
            }
        }

        // job2: once the swordsman's second job change is released, the NPC offers its second jobs
        [Fact]
        public void SecondJobChangeNpcOffersTheSecondJobsOfAReleasedFirstJob()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 2;
            alice.Level = 50;
            alice.ReleasedJobs.Add(2);                 // released before (LiberationJob)
            try
            {
                FieldNpc.Talk(21);
                JobChangeMode mode = null;
                Assert.True(FieldWorld.Run(() =>
                {
                    if (UGUI.PagedMessageWindow.IsCreated()) FieldNpc.ReadToTheEnd();
                    return (mode = Object.FindObjectOfType<JobChangeMode>()) != null && mode.selectedJobElement != null;
                }, 15f), "no second job window");
                Assert.Equal(JobChangeMode.Mode.Second, mode.mode);
                Assert.Equal(2, Object.FindObjectOfType<JobSelectPanel>().barGameObjects.Length);
                Assert.Equal(4, mode.selectedJobNo);

                PreviewJobChangeWindow window = Object.FindObjectOfType<PreviewJobChangeWindow>();
                Assert.True(FieldWorld.Run(() => window.previewVisible, 10f), "the job's preview did not load");
                Player.Click(Object.FindObjectOfType<JobChangeButtonPanel>().backButton);
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && mode == null && UIManager.MainUIVisible, 5f), "the window did not close");
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.ReleasedJobs.Clear();
                Leave();
            }
        }

        // job2: 解放 on a second job not yet unlocked opens the unlock menu (ui/SecondJobChangeMenu/SecondJobChangeUnlockMenu)
        // with the materials it needs (SecondFeatureSettings) and those held; its cancel goes back to the second jobs; its OK
        // gives the materials for the job (LiberationJob of the knight), changes to it (JOB_CHANGE), tells it and closes. Its
        // unlock item button (the knight's SecondFeatureSettings stoneUnlockOk) offers the AC shop's unlock item (Consts
        // SecondJobChangeUnlockItemNo, second_job_change) for 300 coins; back leads to the menu, nothing unlocked
        [Fact]
        public void SecondJobUnlockGivesTheMaterialsAndChangesToTheJob()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 2;                             // a swordsman of level 50, released, holding five slime jellies
            alice.Level = 50;
            alice.ReleasedJobs.Add(2);
            ItemServer.Hold((4001, 5));
            try
            {
                SecondJobChangeUnlockMenu menu = UnlockMenu();
                Player.Click(menu.transform.Find("UnlockItemButton").gameObject);
                AcShopBuy.AsksForCoinsAndGoesBack(AcShopBuy.Shows<SecondJobChangeUnlockItemBuyDialog>("転職の証", 300));
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 5f), "the unlock menu did not come back");
                Assert.Equal(2, alice.Job);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(menu.transform.Find("CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && Object.FindObjectOfType<JobChangeMode>() != null, 10f), "not back to the second jobs");

                menu = UnlockMenu();
                Player.Click(menu.transform.Find("OKButton").gameObject);
                OKWindow told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindow>()) != null && told.gameObject.activeSelf, 10f), "the unlock was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_9_CONFIRM), "ナイト"), told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(4, alice.Job);
                Assert.Contains(4, alice.ReleasedJobs);
                Assert.Empty(alice.Bag);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && UIManager.MainUIVisible, 15f), "the window did not close");
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.ReleasedJobs.Clear();
                ItemServer.Hold();
                Leave();
            }
        }

        // job2: with the unlock item (転職の証, Consts SecondJobChangeUnlockItemNo) held, the unlock menu's item button asks
        // whether to use it; yes releases the knight for it (LiberationJob_stone: the server takes the item, not the jellies)
        // and changes to it, told in an OK window
        [Fact]
        public void SecondJobUnlockItemHeldReleasesTheJobForIt()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 2;                             // a swordsman of level 50, released, holding the jellies and the unlock item
            alice.Level = 50;
            alice.ReleasedJobs.Add(2);
            ItemServer.Hold((4001, 5), (5135, 1));
            try
            {
                SecondJobChangeUnlockMenu menu = UnlockMenu();
                Player.Click(menu.transform.Find("UnlockItemButton").gameObject);
                YesNoExec use = null;
                Assert.True(FieldWorld.Run(() => (use = Object.FindObjectOfType<YesNoExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the item's use was not asked");
                Assert.Equal("次のアイテムを使用しますか？\n\n転職の証", use.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(use.transform.Find("Yes").gameObject);
                OKWindow told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindow>()) != null && told.gameObject.activeSelf, 10f), "the unlock was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_9_CONFIRM), "ナイト"), told.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(4, alice.Job);
                Assert.Contains(4, alice.ReleasedJobs);
                Assert.Equal((4001, 5), (Assert.Single(alice.Bag).No, alice.Bag[0].Count));
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && UIManager.MainUIVisible, 15f), "the window did not close");
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.ReleasedJobs.Clear();
                alice.LearntSkills.Clear();            // the knight's skills the change gave
                ItemServer.Hold();
                Leave();
            }
        }

        // the unlock menu of the knight, from NPC 21's second jobs: the five slime jellies needed and held, OK on
        static SecondJobChangeUnlockMenu UnlockMenu()
        {
            if (JobWindowManager.instance == null) FieldNpc.Talk(21);
            JobChangeMode mode = null;
            Assert.True(FieldWorld.Run(() =>
            {
                if (UGUI.PagedMessageWindow.IsCreated()) FieldNpc.ReadToTheEnd();
                return (mode = Object.FindObjectOfType<JobChangeMode>()) != null && mode.selectedJobElement != null;
            }, 15f), "no second job window");
            Assert.Equal(4, mode.selectedJobNo);
            PreviewJobChangeWindow window = Object.FindObjectOfType<PreviewJobChangeWindow>();
            Assert.True(FieldWorld.Run(() => window.previewVisible, 10f), "the job's preview did not load");
            JobChangeButtonPanel buttons = Object.FindObjectOfType<JobChangeButtonPanel>();
            Assert.Equal(StringTable.GetStringTable(StringTable.TableData.JOB_CHANGE_BUTTON_RELEASE), buttons.okayLabel.text);
            Player.Click(buttons.okayButton);
            SecondJobChangeUnlockMenu menu = null;
            Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<SecondJobChangeUnlockMenu>()) != null
                && menu.transform.Find("MatDescPanel/CountLabel").GetComponent<UILabel>().text == "5\n" && ConnectingDialogBase.Inst == null, 10f), "no unlock menu");
            Assert.Equal("スライムゼリーx5\n", menu.transform.Find("MatDescPanel/DescLabel").GetComponent<UILabel>().text);
            Assert.True(menu.transform.Find("OKButton").GetComponent<Collider>().enabled);
            return menu;
        }

        // job3: the third job change NPC (175) tells a novice it is not yet time
        [Fact]
        public void ThirdJobChangeNpcSendsANoviceAway()
        {
            FieldWorld.Enter();
            try
            {
                FieldNpc.Talk(175);
                Text message = null;
                Assert.True(FieldWorld.Run(() => ThirdJobChangeMenuManager.Inst != null && (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null
                    && message.text == NpcText(175, 1), 10f), "the NPC said nothing");
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => ThirdJobChangeMenuManager.Inst == null && UIManager.MainUIVisible, 5f), "the NPC did not let go");
                Assert.Null(Object.FindObjectOfType<ThirdJobChangeMenu>());
            }
            finally
            {
                Leave();
            }
        }

        // job3: a knight of the third job change's level (Consts ThirdJobChangeLevel) sees the third jobs of his line released
        // the first time; the paladin he unlocked before is offered first, and OK changes him to it (JOB_CHANGE), told in an
        // OK window; the dark knight stays locked
        [Fact]
        public void ThirdJobChangeNpcChangesAKnightToAnUnlockedThirdJob()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 4;                             // a knight of level 70 who unlocked the paladin
            alice.Level = (short)int.Parse(GlobalResources.instance.constData.Find(GameConstants.THIRD_JOBCHANGE_LEVEL).value[0]);
            alice.ReleasedJobs.Add(6);
            PlayerPrefs.DeleteKey("ThirdJobUIUnlock" + PlayerController.inst.fieldPlayer.playerNo);
            try
            {
                FieldNpc.Talk(175);
                OKWindowWithFrame release = null;
                Assert.True(FieldWorld.Run(() =>
                {
                    if (UGUI.PagedMessageWindow.IsCreated()) FieldNpc.ReadToTheEnd();
                    return (release = Object.FindObjectOfType<OKWindowWithFrame>()) != null;
                }, 20f), "the third jobs were not released");
                Assert.Equal("第三職に転職できるようになりました。", release.FrameMsg.text);
                Player.Click(release.transform.Find("OKButton").gameObject);
                ThirdJobChangeMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<ThirdJobChangeMenu>()) != null && Object.FindObjectsOfType<ThirdJobChangeMenuBar>().Length == 2, 20f), "no third job menu");
                ThirdJobChangeMenuBar[] bars = Object.FindObjectsOfType<ThirdJobChangeMenuBar>().OrderBy(b => b.JobInfo.id).ToArray();
                Assert.Equal(new[] { ThirdJobChangeMenuBar.ThirdJobState.Unlock, ThirdJobChangeMenuBar.ThirdJobState.Lock }, bars.Select(b => b.JobState));
                Assert.Equal(new[] { 6, 9 }, bars.Select(b => b.JobInfo.id));
                Assert.Equal("パラディン", menu.transform.Find("RightTitle").GetComponent<UILabel>().text);

                OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
                Player.RunFrames(1);
                Player.Click(menu.transform.Find("OKButton").gameObject);
                OKWindow done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => w.gameObject.activeInHierarchy && !before.Contains(w))) != null, 10f), "the change was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.STR_JOB_CHANGE_SUCCESS), "パラディン"), done.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Equal(6, alice.Job);
                Player.Click(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeSelf, 30f), "the menu did not come back");
                Player.RunFrames(2);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => ThirdJobChangeMenuManager.Inst == null && UIManager.MainUIVisible, 10f), "the menu did not close");
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.ReleasedJobs.Clear();
                if (ThirdJobChangeMenuManager.Inst != null) ThirdJobChangeMenuManager.Inst.Close();
                Leave();
            }
        }

        // job3: a knight of the third job change's level who mastered the swordsman's and the mage's trees (SecondFeatureSettings
        // needMasterJob) and holds the 10 slime jellies of the paladin's unlock: the locked paladin's conditions name the jobs
        // to master and the items; its OK opens the unlock, whose
        // conditions are all met; its OK unlocks it (LiberationJob: the server takes the jellies and releases the paladin) and
        // changes the knight to it, told in an OK window
        [Fact]
        public void ThirdJobChangeNpcUnlocksThePaladinForItsItems()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 4;                             // a knight of level 70 who holds and mastered the first jobs
            alice.Level = (short)int.Parse(GlobalResources.instance.constData.Find(GameConstants.THIRD_JOBCHANGE_LEVEL).value[0]);
            alice.ReleasedJobs.AddRange(new[] { 2, 3 });
            alice.LearntSkills.AddRange(new[] { 201, 211, 301, 311 });
            ItemServer.Hold((4001, 10));
            PlayerPrefs.SetInt("ThirdJobUIUnlock" + PlayerController.inst.fieldPlayer.playerNo, 1);
            try
            {
                FieldNpc.Talk(175);
                ThirdJobChangeMenu menu = null;
                Assert.True(FieldWorld.Run(() =>
                {
                    if (UGUI.PagedMessageWindow.IsCreated()) FieldNpc.ReadToTheEnd();
                    return (menu = Object.FindObjectOfType<ThirdJobChangeMenu>()) != null && Object.FindObjectsOfType<ThirdJobChangeMenuBar>().Length == 2;
                }, 20f), "no third job menu");
                ThirdJobChangeMenuBar paladin = Object.FindObjectsOfType<ThirdJobChangeMenuBar>().Single(b => b.JobInfo.id == 6);
                Assert.Equal(ThirdJobChangeMenuBar.ThirdJobState.Lock, paladin.JobState);
                Assert.Equal("Lv70以上\n必要なアイテム\nソードマンをマスター\nメイジをマスター\nスライムゼリーx10\n",
                    menu.transform.Find("LockRoot/Condition").GetComponent<ItemDescPanel>().DescText);
                Player.RunFrames(1);
                Player.Click(menu.transform.Find("OKButton").gameObject);
                ThirdJobChangeUnlockMenu unlock = null;
                Assert.True(FieldWorld.Run(() => (unlock = Object.FindObjectOfType<ThirdJobChangeUnlockMenu>()) != null && unlock.gameObject.activeInHierarchy, 5f), "no unlock");
                string ok = StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_OK);
                Assert.Equal(new[] { ok, ok, ok, ok }, new[] { "LevelResult", "Master1Result", "Master2Result", "ItemResult" }
                    .Select(n => unlock.transform.Find("Conditions/" + n).GetComponent<UILabel>().text));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_CONDITION_MASTER), "ソードマン"),
                    unlock.transform.Find("Conditions/Master1").GetComponent<UILabel>().text);

                OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
                Player.RunFrames(1);
                Player.Click(unlock.transform.Find("OKButton").gameObject);
                OKWindow done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => w.gameObject.activeInHierarchy && !before.Contains(w))) != null, 10f), "the unlock was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.JOB_UNLOCK_SUCCESS), "パラディン"), done.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Contains(6, alice.ReleasedJobs);
                Assert.Equal(6, alice.Job);
                Assert.Empty(alice.Bag);
                Player.Click(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeSelf, 30f), "the menu did not come back");
            }
            finally
            {
                alice.Job = 1;
                alice.Level = 1;
                alice.ReleasedJobs.Clear();
                alice.LearntSkills.Clear();
                ItemServer.Hold();
                if (ThirdJobChangeMenuManager.Inst != null) ThirdJobChangeMenuManager.Inst.Close();
                Leave();
            }
        }

        static string NpcText(int npc, int text)
        {
            return GlobalResources.instance.npcTextData.GetText(npc, (byte)text);
        }

        static void Leave()
        {
            UGUI.PagedMessageWindow.DestroyWindow();
            if (JobWindowManager.instance != null) JobWindowManager.instance.AllClose();
            FieldWorld.Run(() => JobWindowManager.instance == null, 3f);
            CommonApi.GetCharaStatusStart(res => { });
            FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
            UIManager.MainUIVisible = true;
            FieldWorld.Leave();
        }
    }
}
