using System.Collections.Concurrent;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class ReviveJobTests
    {
        // a blow the server reports (HITSKILL on the player's seat, HP down to 0) kills the player: the game offers the
        // return to the home point, and choosing it (and confirming) asks the server for the dead return to the entrance
        [Fact]
        public void KilledPlayerIsOfferedTheReturnHomeAndTheServerIsAskedForIt()
        {
            FieldWorld.Enter();
            PlayerController player = PlayerController.inst;
            int seat = player.fieldPlayer.SeatId;
            int blows = 0;
            var returns = new ConcurrentQueue<bool>();
            // the player steps into a monster's blow: the server's answer to its move is the hit that kills it
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOVE_DETAIL, PacketType.PACKET_TYPE_HITSKILL, (rq, so) =>
            {
                blows++;
                so.WriteShort(0);                      // from: no seat (a monster not in view)
                so.WriteShort(seat);                   // to: the player
                so.WriteInt(99999);                    // damage
                so.WriteByte(0);                       // HP left: 0%
                so.WriteBool(false);
                so.WriteBool(true);
                so.WriteByte(0);
                so.WriteByte(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOBFIELD_DEADRETURN, PacketType.PACKET_TYPE_MOBFIELD_DEADRETURN, (rq, so) =>
            {
                returns.Enqueue(rq.ReadBool());
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);
            });
            ReturnHomePointDialog dialog = null;
            try
            {
                Input.SetAxis("Vertical", -1f);
                Assert.True(FieldWorld.Run(() => player.IsDead, 5f), "the blow did not kill the player");
                Input.SetAxis("Vertical", 0f);
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<ReturnHomePointDialog>()) != null, 5f), "no return dialog");
                Assert.Equal(0, player.playerStatus.hp);

                Player.Click(dialog.transform.Find("m_ReturnButton").gameObject);
                YesNoExec confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the return was not confirmed");
                Player.Click(confirm.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => returns.Count > 0, 5f), "the return was not asked for");
                Assert.Equal(new[] { true }, returns.ToArray());
            }
            finally
            {
                // the server's revive at the entrance, which this server cannot push: as its "revive" command and the
                // field's reload after it do
                if (player.IsDead)
                {
                    player.playerStatus.hp = player.playerStatus.maxHp;
                    player.Revival(false);
                }
                UIManager.MainUIVisible = true;
                Input.SetAxis("Vertical", 0f);
                FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOVE_DETAIL, PacketType.PACKET_TYPE_PING, (rq, so) => { });
                FieldWorld.Leave();
            }
        }
    }
}
