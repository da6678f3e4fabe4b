using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The character reset NPC: its question's yes asks the server to reset the character (EVENT_CHARACTER_RESET); on
    // success the shortcuts go back to the defaults, the avatar is reloaded (EQUIPLIST, bag) and the result is shown.
    [Collection("Field")]
    public class CharacterResetJobTests
    {
        [Fact]
        public void ResetNpcResetsTheCharacterOnYesAndShowsTheResult()
        {
            FieldWorld.Enter();
            int resets = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET, PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET, (rq, so) =>
            {
                resets++;
                so.WriteInt((int)ServerApiResult.ERR_NONE);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, PacketType.PACKET_TYPE_EQUIPLIST, (rq, so) =>
            {
                for (int i = 0; i < 7; i++) so.WriteLongLong(0);   // nothing equipped
            });
            TitleCharacterAnswers.EmptyBag();
            try
            {
                FieldWorld.TalkTo(8);
                CopperCoinGashaYesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<CopperCoinGashaYesNoWindow>()) != null, 5f));
                Assert.Equal(0, resets);
                Player.Click(question.transform.Find("YesButton").gameObject);

                CopperCoinGashaOKWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<CopperCoinGashaOKWindow>()) != null, 10f));
                Assert.Equal(1, resets);
                // the success text (a failure shows the server's result code instead)
                Assert.Equal("キャラクターをリセットしました。", result.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(result.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<CharacterResetWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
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
                FieldWorld.TalkTo(8);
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
                FieldWorld.Leave();
            }
        }
    }
}
