using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The reincarnation NPC: the first talk shows the reincarnation guide, then the reincarnation window; its close button
    // gives the field back. rein_bonus: after a reincarnation the job change NPC teaches the awakening skills of the job's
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

        // an OK window opened since (the start path leaves one of its own)
        static OKWindow NewOkWindow(OKWindow[] before)
        {
            foreach (OKWindow w in Object.FindObjectsOfType<OKWindow>())
                if (System.Array.IndexOf(before, w) < 0 && w.gameObject.activeInHierarchy) return w;
            return null;
        }
    }
}
