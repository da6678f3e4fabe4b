using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The job change NPC: the window asks the server for the character's status and stored jobs; a novice hears the
    // NPC's words, and below the first job change's minimum level (5 without a const row) the window closes without
    // offering the change.
    [Collection("Field")]
    public class JobChangeJobTests
    {
        [Fact]
        public void JobChangeNpcRefusesANoviceBelowTheMinimumLevel()
        {
            FieldWorld.Enter();
            int storageAsked = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_JOB_STRAGE, PacketType.PACKET_TYPE_JOB_STRAGE, (rq, so) =>
            {
                storageAsked++;
                so.WriteShort(0);                      // no stored jobs
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_REINCARNATION_LEARNING_BONUS_SKILL, PacketType.PACKET_TYPE_REINCARNATION_LEARNING_BONUS_SKILL, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL); // nothing learned
                so.WriteInt(0);
            });
            try
            {
                TitleCharacterAnswers.TalkTo(20);
                Text message = null;
                Assert.True(FieldWorld.Run(() => JobWindowManager.instance != null && UGUI.PagedMessageWindow.IsCreated()
                    && (message = GameObject.Find("messageText")?.GetComponent<Text>()) != null && message.text != string.Empty, 10f), "the NPC said nothing");
                Assert.Equal("転職をお望みですか？", message.text);
                Assert.Equal(1, JobWindowManager.instance.jobNo);
                Assert.Equal(1, storageAsked);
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
    }
}
