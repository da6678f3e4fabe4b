using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class ReviveJobTests
    {
        // a blow the server reports (HITSKILL on the player's seat, HP down to 0) kills the player: the game offers the
        // return to the home point, and choosing it (and confirming) asks the server for the dead return, which revives the
        // player at the home point (the lobby, 10001, which the game saves as home at the first login)
        [Fact]
        public void KilledPlayerReturnsToTheHomePointRevived()
        {
            FieldWorld.Enter();
            int seat = PlayerController.inst.fieldPlayer.SeatId;
            ReturnHomePointDialog dialog = null;
            try
            {
                // a monster's blow, which the server sends unasked
                FieldWorld.Server.Push(PacketType.PACKET_TYPE_HITSKILL, so =>
                {
                    so.WriteShort(0);                      // from: no seat (a monster not in view)
                    so.WriteShort(seat);                   // to: the player
                    so.WriteInt(99999);                    // damage
                    so.WriteByte(0);                       // HP left: 0%
                    so.WriteBool(false);
                    so.WriteBool(true);
                    so.WriteByte(0);
                    so.WriteByte(0);
                });
                Assert.True(FieldWorld.Run(() => PlayerController.inst.IsDead, 5f), "the blow did not kill the player");
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<ReturnHomePointDialog>()) != null, 5f), "no return dialog");
                Assert.Equal(0, PlayerController.inst.playerStatus.hp);

                Player.Click(dialog.transform.Find("m_ReturnButton").gameObject);
                YesNoExec confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the return was not confirmed");
                Player.Click(confirm.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => NetManager.inst.isLoginWorking, 10f), "the player was not taken home");
                Assert.True(FieldWorld.Run(() => !NetManager.inst.isLoginWorking && NetManager.inst.isLogin && UIManager.MainUIVisible, 30f), "the home point was not entered");
                Assert.False(PlayerController.inst.IsDead);
                Assert.Equal(PlayerController.inst.playerStatus.maxHp, PlayerController.inst.playerStatus.hp);
                Assert.Equal(10001, NetManager.inst.channelFieldNo);
            }
            finally
            {
                // back to field 1 for the next tests, by the game's own map change
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
