using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // SKILL of the main menu: the menu lists the character's default skills (a novice has no skill tree of its own) and,
    // after the first job change, the skills of its job's tree (SkillTreeNodes) with the job exp each costs to learn, as
    // none is learnt yet (LERNING_SKILL_LOAD_KBN), greyed while the job exp held is short; a learnt skill levels up; the
    // close button gives the field back.
    [Collection("Field")]
    public class SkillJobTests
    {
        [Fact]
        public void SkillMenuListsTheDefaultSkillsAndTheSwordsmansTree()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            try
            {
                int[] defaults = GlobalResources.instance.skillItemData.FindDefaultSkill().Select(s => s.skill_item_no).OrderBy(n => n).ToArray();
                Assert.Equal(defaults, OpenMenu(defaults.Length).Select(b => b.Element.skill_item_no).OrderBy(n => n));
                CloseMenu();

                alice.Job = 2;                         // a swordsman (a job a new character has not reached)
                int[] tree = GlobalResources.instance.skillTreeNodeList.Where(n => n.jobNo == 2).Select(n => n.skillItem.skill_item_no).ToArray();
                Assert.Equal(new[] { 201, 211 }, tree);
                SkillItemBar[] bars = OpenMenu(tree.Length);
                Assert.Equal(tree, bars.Select(b => b.Element.skill_item_no).OrderBy(n => n));
                SkillItemBar slash = bars.Single(b => b.Element.skill_item_no == 201);
                // the new swordsman holds no job exp: name and cost grey
                Assert.Equal("[808080]スラッシュ", slash.transform.Find("SkillNameLabel").GetComponent<UILabel>().text);
                Assert.Equal("[808080]" + slash.Element.costPoint + "Jexp", slash.transform.Find("LevelUpNeedJexpLabel").GetComponent<UILabel>().text);
                // the job button turns the list to the job before (the novice's skills) and back
                Transform job = Object.FindObjectOfType<SkillMenuWindow>().transform.Find("JobButton");
                Assert.Equal(GlobalResources.instance.featuresData.GetShortName(2), job.Find("Label").GetComponent<UILabel>().text);
                FieldWorld.Tap(job.gameObject);
                Assert.Equal(GlobalResources.instance.featuresData.GetShortName(1), job.Find("Label").GetComponent<UILabel>().text);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<SkillItemBar>().Where(b => b.gameObject.activeSelf).Select(b => b.Element.skill_item_no)
                    .OrderBy(n => n).SequenceEqual(defaults), 5f), "the novice's skills were not listed");
                // the save/load button opens the shortcut sets' menu, whose back gives the skill menu back
                FieldWorld.Tap(Object.FindObjectOfType<SkillMenuWindow>().transform.Find("SaveLoadButton").gameObject);
                SkillShortcutSaveLoadMenu sets = null;
                Assert.True(FieldWorld.Run(() => (sets = Object.FindObjectOfType<SkillShortcutSaveLoadMenu>()) != null, 5f), "no save/load menu");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.テキスト_セーブ), sets.transform.Find("Slot1").GetChild(1).Find("Label").GetComponent<UILabel>().text);
                // the first set's save keeps the palette on the server (its attack on the 4th button); the attack taken off the
                // palette, the set's load puts it back
                FieldWorld.Tap(sets.transform.Find("Slot1").GetChild(1).gameObject);
                Told("ショートカットをセーブしました。");
                Assert.Equal((short)ShortcutKind.Attack, alice.ShortcutSets[(0, 0, 3)].Item1);
                ShortCutManager.m_inst.ShortcutReset(3);
                FieldWorld.Tap(sets.transform.Find("Slot1").GetChild(2).gameObject);
                Told("ショートカットをロードしました。");
                Assert.Equal(ShortcutKind.Attack, ShortCutManager.m_inst.myCharaShortcut.shortcutData[3].kind);
                Assert.True(FieldWorld.Run(() => sets.gameObject.activeSelf, 5f), "the sets' menu did not come back");
                FieldWorld.Tap(sets.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => sets == null && Object.FindObjectOfType<SkillMenuWindow>().gameObject.activeSelf, 5f), "the skill menu did not come back");
                CloseMenu();
            }
            finally
            {
                alice.Job = 1;
                lock (alice.ShortcutSets) alice.ShortcutSets.Clear();
                SkillMenuWindow menu = Object.FindObjectOfType<SkillMenuWindow>();
                if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
                FieldWorld.Leave();
            }
        }

        // the save/load's OK window: its message, then its OK
        static void Told(string message)
        {
            OkWindowExec told = null;
            Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "not told: " + message);
            Assert.Equal(message, told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
            FieldWorld.Tap(told.transform.Find("Button").gameObject);
            Assert.True(FieldWorld.Run(() => told == null, 5f));
        }

        // a swordsman who learnt the slash (Lv1) and holds the job exp of its next level: the detail window describes it as an
        // active skill (it costs SP and goes on the palette); its level-up button opens the level-up window, its learn button
        // asks first, yes learns Lv2 (LERNING_SKILL_LERN_KBN), the job tells it and the menu lists the slash at Lv2. The job
        // change NPC's (20) skill reset then gives back the first level of his tree (LERNING_SKILL_RESET_KBN): the menu lists
        // the slash at Lv1, whose level-up is offered again
        [Fact]
        public void LevelUpLearnsTheNextLevelOfALearntSkill()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            alice.Job = 2;                             // what a new character has not reached: the job, the skill, job exp
            alice.LearntSkills.Add(201);
            alice.JobExp = 200;
            try
            {
                CommonApi.GetCharaStatusStart(res => { });
                Assert.True(FieldWorld.Run(() => PlayerController.inst.playerStatus.jobExperience == 200, 5f));
                SkillItemBar slash = OpenMenu(2).Single(b => b.Element.skill_item_no == 201);
                Player.Click(slash.gameObject);
                SkillDetailWindow detail = Object.FindObjectOfType<SkillDetailWindow>();
                Assert.True(FieldWorld.Run(() => detail.SelectSkill == slash.Element, 5f));
                Assert.Contains("使える武器:剣\n説明:アクティブスキル\n\n剣で斬りつける", detail.transform.Find("m_SkillDetailLabel").GetComponent<UILabel>().text);
                GameObject levelUp = detail.transform.Find("LevelUpButton").gameObject;
                Assert.True(levelUp.activeSelf);
                Player.Click(levelUp);

                SkillLevelUpWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<SkillLevelUpWindow>()) != null, 5f), "no level-up window");
                Assert.Equal(202, window.SelectSkill.skill_item_no);
                Player.RunFrames(1);
                Player.Click(window.transform.Find("LearnButton").gameObject);
                YesNoExec question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "no question");
                Player.Click(question.transform.Find("Yes").gameObject);

                OkWindowExec learnt = null;
                string complete = StringTable.GetStringTable(StringTable.TableData.SkillCompleteMes);
                Assert.NotEqual(string.Empty, complete);
                Assert.True(FieldWorld.Run(() => (learnt = Object.FindObjectOfType<OkWindowExec>()) != null && learnt.transform.Find("MessageLabel").GetComponent<UILabel>().text == complete, 10f), "the learning was not told");
                Assert.Contains(202, alice.LearntSkills);
                Assert.Equal(100, alice.JobExp);      // Lv2's 100 job exp spent
                Player.Click(learnt.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<SkillItemBar>().Any(b => b.gameObject.activeSelf && b.Element.skill_item_no == 202), 10f), "the menu does not list Lv2");
                CloseMenu();

                FieldNpc.Talk(20);
                JobMenuWindow jobMenu = null;
                Assert.True(FieldWorld.Run(() =>
                {
                    if (UGUI.PagedMessageWindow.IsCreated()) FieldNpc.ReadToTheEnd();
                    return (jobMenu = Object.FindObjectOfType<JobMenuWindow>()) != null && jobMenu.transform.Find("CloseButton/Label").GetComponent<UILabel>().text != string.Empty;
                }, 15f), "no job menu");
                Player.Click(jobMenu.transform.Find("SkillResetButton").gameObject);
                YesNoWindow sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoWindow>()) != null, 5f), "the reset was not asked");
                Player.Click(sure.transform.Find("YesButton").gameObject);
                OKWindow reset = null;
                Assert.True(FieldWorld.Run(() => (reset = Object.FindObjectOfType<OKWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the reset was not told");
                Assert.Equal(new[] { 201, 211 }, alice.LearntSkills.OrderBy(n => n));
                Player.Click(reset.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && UIManager.MainUIVisible, 10f), "the job menu did not close");
                slash = OpenMenu(2).Single(b => b.Element.skill_item_no == 201);
                Assert.Equal("スラッシュLv1", slash.transform.Find("SkillNameLabel").GetComponent<UILabel>().text);
                Player.Click(slash.gameObject);
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<SkillDetailWindow>()) != null && detail.SelectSkill == slash.Element
                    && detail.transform.Find("LevelUpButton").gameObject.activeSelf, 5f), "no level-up after the reset");
                CloseMenu();
            }
            finally
            {
                alice.Job = 1;
                alice.LearntSkills.Clear();
                alice.JobExp = 0;
                UGUI.PagedMessageWindow.DestroyWindow();
                if (JobWindowManager.instance != null) JobWindowManager.instance.AllClose();
                UIManager.MainUIVisible = true;
                SkillMenuWindow menu = Object.FindObjectOfType<SkillMenuWindow>();
                if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.jobExperience == 0, 5f);
                FieldWorld.Leave();
            }
        }

        // the skill menu from the main menu, once it shows its bars
        static SkillItemBar[] OpenMenu(int count)
        {
            FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
            SkillItemBar[] bars = null;
            Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<SkillItemBar>().Where(b => b.gameObject.activeSelf).ToArray()).Length == count, 10f));
            return bars;
        }

        static void CloseMenu()
        {
            Player.Click(Object.FindObjectOfType<SkillMenuWindow>().transform.Find("CloseButton").gameObject);
            Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<SkillMenuWindow>() == null && GameSystem.inst.nowWindowManager == null && UIManager.MainUIVisible, 5f));
        }
    }
}
