using Game.Tests.Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class VoiceChatJobTests
    {
        [Fact]
        public void VoiceChatInAPartyShowsNotConnectedWhilePhotonIsOfflineAndItsWindowTurnsReceivingOff()
        {
            FieldWorld.Enter();
            int me = PlayerController.inst.fieldPlayer.playerNo;
            FieldWorld.Server.Answer(PacketType.PARTY_INFO, PacketType.PARTY_INFO, (rq, so) =>
            {
                so.WriteInt(me);
                so.WriteInt(0);
                so.WriteByte(2);
                so.WriteInt(me); so.WriteSeatNoLo(PlayerController.inst.seatId); so.WriteStdString("Alice"); so.WriteInt(1); so.WriteInt(1); so.WriteByte(100); so.WriteByte(100);
                so.WriteInt(701); so.WriteSeatNoLo(new SeatNo()); so.WriteStdString("Bob"); so.WriteInt(1); so.WriteInt(20); so.WriteByte(100); so.WriteByte(100);
            });
            try
            {
                PartyManager.inst.GetPartyInfoExec();
                Assert.True(FieldWorld.Run(() => PartyManager.inst.memberInfoS.Length == 2, 10f));

                // receiving switched on in a party starts the voice chat; the Photon cloud is not reachable
                SceneManager.inst.voiceChatConfig.isMuteVoiceChat = false;
                Assert.NotNull(VoiceChatManager.Instance);
                Assert.False(VoiceChatManager.Instance.IsConnected);
                Assert.False(VoiceChatManager.IsReady);
                GameObject button = Object.FindObjectOfType<UGUI.VoiceChatStatus>().transform.Find("Button").gameObject;
                Assert.True(button.activeInHierarchy);
                Assert.Equal(Color.gray, button.GetComponent<Image>().color);     // not connected

                Player.Click(button);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<VoiceChatWindow>() != null, 5f));
                GameObject window = Object.FindObjectOfType<VoiceChatWindow>().gameObject;
                Player.RunFrames(2);
                Player.Click(window.transform.Find("ReceiveOnOffButton").gameObject);
                Assert.True(SceneManager.inst.voiceChatConfig.isMuteVoiceChat);
                Assert.Null(VoiceChatManager.Instance);
                Player.RunFrames(1);
                Player.Click(window.transform.Find("OkButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                VoiceChatManager.Kill();
                PartyManager.inst.MyPartyInfoReset();
                foreach (var w in Object.FindObjectsOfType<VoiceChatWindow>()) Object.Destroy(w.gameObject);
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}
