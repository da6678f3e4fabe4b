using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The job change NPC: the window asks the server for the character's status and stored jobs; a novice hears the
    // NPC's words, and below the first job change's minimum level (5 without a const row) the window closes without
    // offering the change; at the level the server reports above it, the first job change window offers the jobs after
    // the novice and sends the change of the selected one.
    [Collection("Field")]
    public class JobChangeJobTests
    {
        [Fact]
        public void JobChangeNpcRefusesANoviceBelowTheMinimumLevel()
        {
            FieldWorld.Enter();
            StoredJobsAndNoBonusSkills();
            try
            {
                FieldWorld.TalkTo(20);
                Text message = null;
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance != null && UGUI.PagedMessageWindow.IsCreated()
                    && (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null && message.text != string.Empty, 10f), "the NPC said nothing");
                Assert.Equal("転職をお望みですか？", message.text);
                Assert.Equal(1, JobWindowManager.instance.jobNo);
                Assert.False(UIManager.MainUIVisible);

                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the window did not close");
                Assert.Null(Object.FindObjectOfType<JobChangeMode>());
            }
            finally
            {
                UGUI.PagedMessageWindow.DestroyWindow();
                if (JobWindowManager.instance != null) JobWindowManager.instance.AllClose();
                FieldWorld.Server.ClearAnswers();
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        [Fact]
        public void JobChangeNpcOffersANoviceOfTheLevelTheServerReportsTheFirstJobs()
        {
            FieldWorld.Enter();
            StoredJobsAndNoBonusSkills();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, PacketType.PACKET_TYPE_CHRSTAT, (rq, so) => ChrStat(so, 1, 10));
            JobChangeMode mode = null;
            try
            {
                FieldWorld.TalkTo(20);
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 10f), "the NPC said nothing");
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (mode = Object.FindObjectOfType<JobChangeMode>()) != null && mode.selectedJobElement != null, 10f), "no job change window");
                Assert.Equal(JobChangeMode.Mode.FirstChange, mode.mode);
                JobSelectPanel panel = Object.FindObjectOfType<JobSelectPanel>();
                FeaturesElement[] firstJobs = GlobalResources.instance.featuresData.FindElementsByFormer(1);
                Assert.NotEmpty(firstJobs);
                Assert.Equal(firstJobs.Length, panel.barGameObjects.Length);
                Assert.Equal(firstJobs[0].id, mode.selectedJobNo);

                PreviewJobChangeWindow window = Object.FindObjectOfType<PreviewJobChangeWindow>();
                Assert.True(FieldWorld.Run(() => window.previewVisible, 10f), "the job's preview did not load");
                // OK asks first; yes sends the change of the selected job; the server's refusal is told and the window comes back
                var asked = new System.Collections.Generic.List<int>();
                FieldWorld.Server.Answer(PacketType.PACKET_TYPE_JOB_CHANGE_KBN, PacketType.PACKET_TYPE_JOB_CHANGE_KBN, (rq, so) =>
                {
                    asked.Add(rq.ReadInt());
                    so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
                });
                OKWindow[] before = Object.FindObjectsOfType<OKWindow>();
                JobChangeButtonPanel buttons = Object.FindObjectOfType<JobChangeButtonPanel>();
                Player.Click(buttons.okayButton);
                YesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null && !window.visible, 5f), "no confirmation");
                Player.Click(question.transform.Find("YesButton").gameObject);
                OKWindow refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = NewOkWindow(before)) != null, 5f), "the refusal was not told");
                Assert.Equal(new[] { firstJobs[0].id }, asked.ToArray());
                Player.Click(refusal.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => window.visible && NewOkWindow(before) == null, 5f), "the window did not come back");

                Player.RunFrames(1);
                Player.Click(buttons.backButton);
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance == null && mode == null && UIManager.MainUIVisible, 5f), "the window did not close");
            }
            finally
            {
                if (JobWindowManager.instance != null) JobWindowManager.instance.AllClose();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Run(() => JobWindowManager.instance == null, 3f);
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        // job2: a first job at the second job change's level (50 without a const row) that is not unlocked is told so,
        // and with too little job exp (100000 without a const row) the NPC closes without offering the release
        [Fact]
        public void SecondJobChangeNpcRefusesTheReleaseWithTooLittleJobExp()
        {
            FieldWorld.Enter();
            StoredJobsAndNoBonusSkills();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_CHRSTAT, PacketType.PACKET_TYPE_CHRSTAT, (rq, so) => ChrStat(so, 2, 50));
            try
            {
                FieldWorld.TalkTo(21);
                bool opened = false, offered = false;
                Assert.True(FieldWorld.Run(() =>
                {
                    opened |= JobWindowManager.instance != null;
                    offered |= Object.FindObjectOfType<YesNoWindowWithFrame>() != null || Object.FindObjectOfType<JobChangeMode>() != null;
                    if (UGUI.PagedMessageWindow.IsCreated()) FieldNpc.ReadToTheEnd();
                    return opened && JobWindowManager.instance == null && UIManager.MainUIVisible;
                }, 15f), "the window did not close");
                Assert.False(offered);
                Assert.Null(Object.FindObjectOfType<JobChangeMode>());
            }
            finally
            {
                UGUI.PagedMessageWindow.DestroyWindow();
                if (JobWindowManager.instance != null) JobWindowManager.instance.AllClose();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Run(() => JobWindowManager.instance == null, 3f);
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        // ChrStatResponsePacket of a character of the given job and level (the rest as the server stand-in's)
        static void ChrStat(BinaryOutputStream so, int job, int level)
        {
            so.WriteInt(100); so.WriteInt(100); so.WriteInt(50); so.WriteInt(50);   // HP, max HP, SP, max SP
            so.WriteByte(0);                       // ban level
            so.WriteByte(job);
            so.WriteInt(0);                        // money
            for (int i = 0; i < 1 + 5 + 5 + 9; i++) so.WriteShort(i == 0 ? 0 : 1);   // points left, DEX..MEN, from equipment
            so.WriteByte(0); so.WriteByte(0); so.WriteByte(0);                    // elements, PK count
            so.WriteStdString(string.Empty, false); // guild name
            so.WriteShort(level);
            so.WriteShort(1);                      // job level
            for (int i = 0; i < 4; i++) so.WriteInt(0);                          // exp, job exp
            so.WriteInt(1000); so.WriteInt(0);     // max weight, weight
            so.WriteByte(0); so.WriteInt(0);       // adventure points, heal time
        }

        // JobStrageRespons: no stored jobs; ReinCarnationLearningBonusSkillResponsePacket: nothing learned
        static void StoredJobsAndNoBonusSkills()
        {
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_JOB_STRAGE, PacketType.PACKET_TYPE_JOB_STRAGE, (rq, so) => so.WriteShort(0));
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_REINCARNATION_LEARNING_BONUS_SKILL, PacketType.PACKET_TYPE_REINCARNATION_LEARNING_BONUS_SKILL, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
                so.WriteInt(0);
            });
        }

        // an OK window opened since
        static OKWindow NewOkWindow(OKWindow[] before)
        {
            foreach (OKWindow w in Object.FindObjectsOfType<OKWindow>())
                if (System.Array.IndexOf(before, w) < 0 && w.gameObject.activeInHierarchy) return w;
            return null;
        }
    }
}
