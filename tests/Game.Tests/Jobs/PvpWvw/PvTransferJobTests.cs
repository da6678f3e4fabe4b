using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.GuildRoom;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class PvTransferJobTests
    {
        // the PvP transporter (NPC 115) asks whether to go to the PvP reception; yes changes the field to it
        // (FieldSpecialInfo.SystemFieldPvpReception, at its entrance 0 of FieldEntrances.json)
        [Fact]
        public void PvTransporterTakesThePlayerToThePvpReception()
        {
            FieldWorld.Enter();
            try
            {
                FieldNpc.Talk(115);
                FieldNpc.ReadToTheEnd();
                YesNoWindow ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindow>()) != null, 10f), "the NPC asked nothing");
                string text = ask.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.False(string.IsNullOrEmpty(text));
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.PVP_TRANSFER_MSG), text);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(ask.transform.Find("YesButton").gameObject);
                int reception = FieldSpecialInfo.SystemFieldPvpReception.fieldId;
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == reception && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the reception was not entered");
            }
            finally
            {
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
