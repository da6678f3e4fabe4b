using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The character reset NPC (8, talked to with the talk key): its question's yes asks the server to reset the character
    // (EVENT_CHARACTER_RESET); on success the shortcuts go back to the defaults, the avatar is reloaded (EQUIPLIST, bag)
    // and the result is shown; the server tells the new status with it, so the game shows the new level at once. No leaves
    // the character as it is.
    [Collection("Field")]
    public class CharacterResetJobTests
    {
        [Fact]
        public void ResetNpcResetsTheCharacterOnYesAndShowsTheResult()
        {
            FieldWorld.Enter();
            Character alice = ItemServer.Alice;
            short level = alice.Level;
            alice.Level = 12;
            alice.LearntSkills.Add(101);
            try
            {
                CommonApi.GetCharaStatusStart(res => { });
                Assert.True(FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 12, 5f));
                FieldNpc.Talk(8);
                CopperCoinGashaYesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<CopperCoinGashaYesNoWindow>()) != null, 5f));
                Assert.Equal(12, alice.Level);
                Player.Click(question.transform.Find("YesButton").gameObject);

                CopperCoinGashaOKWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<CopperCoinGashaOKWindow>()) != null, 10f));
                // the server's character is back at a new character's level, its skills forgotten; the success text
                Assert.Equal(level, alice.Level);
                Assert.Empty(alice.LearntSkills);
                Assert.Equal(level, PlayerController.inst.playerStatus.level);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.CHR_CRE_RESET_RESULT_SUCCESS), result.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(result.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<CharacterResetWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                alice.Level = level;
                alice.LearntSkills.Clear();
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == level, 3f);
                FieldWorld.Leave();
            }
        }

        // the question's no: nothing is asked of the server, the character keeps its level and the window closes
        [Fact]
        public void ResetNpcLeavesTheCharacterOnNo()
        {
            FieldWorld.Enter();
            Character alice = ItemServer.Alice;
            short level = alice.Level;
            alice.Level = 12;
            try
            {
                FieldNpc.Talk(8);
                CopperCoinGashaYesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<CopperCoinGashaYesNoWindow>()) != null, 5f));
                Player.Click(question.transform.Find("NoButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<CharacterResetWindow>() == null && UIManager.MainUIVisible, 5f));
                Assert.Null(Object.FindObjectOfType<CopperCoinGashaOKWindow>());
                Assert.Equal(12, alice.Level);
            }
            finally
            {
                alice.Level = level;
                FieldWorld.Leave();
            }
        }
    }
}
