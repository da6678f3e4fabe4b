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
    // and the result is shown.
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
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.CHR_CRE_RESET_RESULT_SUCCESS), result.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(result.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<CharacterResetWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                alice.Level = level;
                alice.LearntSkills.Clear();
                FieldWorld.Leave();
            }
        }

        // a reset the server refuses shows the server's result code instead of the success text, and still closes
        [Fact]
        public void ResetRefusedByTheServerShowsTheResultCode()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET, PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET, (rq, so) => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL));
            try
            {
                FieldNpc.Talk(8);
                CopperCoinGashaYesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<CopperCoinGashaYesNoWindow>()) != null, 5f));
                Player.Click(question.transform.Find("YesButton").gameObject);

                CopperCoinGashaOKWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<CopperCoinGashaOKWindow>()) != null, 10f));
                Assert.Equal(ServerApiResult.GAMEAPIRESULT_FAIL.ToString(), result.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<CharacterResetWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}
