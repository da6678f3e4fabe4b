using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class FieldMoveJobTests
    {
        // the stick (keyboard axis through the HUD's ControlPad) walks the player over the field's ground; another player in the
        // field (Rook) is told where it walks and stops, and the player sees Rook come up and walk where Rook's client goes, and
        // go when Rook logs out
        [Fact]
        public void StickWalksThePlayerAndAnotherPlayerSeesItWalk()
        {
            FieldWorld.Enter();
            Transform player = PlayerController.inst.transform;
            Vector3 start = player.position;
            var rook = new OtherPlayer("Rook", 10);
            System.Func<FieldPlayerController> shown = () => Object.FindObjectsOfType<FieldPlayerController>().FirstOrDefault(f => f.fieldPlayer != null && f.fieldPlayer.playerName == "Rook");
            try
            {
                rook.Send(new MoveDetailRequestPacket(start.x - 3f, start.y, start.z + 3f, 0f, 0f, 0f));
                Assert.True(FieldWorld.Run(() => shown() != null, 10f), "Rook did not come up");
                rook.Send(new MoveDetailRequestPacket(start.x - 3f, start.y, start.z + 6f, 0f, 0f, 0f));
                Assert.True(FieldWorld.Run(() => shown().transform.position.z > start.z + 5f, 5f), "Rook was not seen to walk");

                Input.SetAxis("Horizontal", 1f);
                Assert.True(FieldWorld.Run(() => player.position.x > start.x + 3f, 5f), "the player did not walk");
                Input.SetAxis("Horizontal", 0f);
                Vector3 stop = player.position;
                Assert.InRange(stop.x - start.x, 3f, 5f);
                Assert.Equal(start.z, stop.z, 2);
                var seen = new MoveDetailResponsePacket();
                Assert.True(FieldWorld.Run(() => rook.Received(PacketType.PACKET_TYPE_MOVE_DETAIL) != null && seen.ReadResponse(rook.Received(PacketType.PACKET_TYPE_MOVE_DETAIL))
                    && seen.inSeatNumber == PlayerController.inst.fieldPlayer.SeatId && seen.inPos == player.position, 3f), "Rook was not told where the player stopped");
                rook.Dispose();
                Assert.True(FieldWorld.Run(() => shown() == null, 5f), "Rook did not go");
            }
            finally
            {
                Input.SetAxis("Horizontal", 0f);
                rook.Dispose();
            }
        }

        // the jump key (Space, the palette's jump button) lifts the player off the ground, and another player in the field (Roe) is
        // told where the jump starts
        [Fact]
        public void JumpKeyLiftsThePlayerAndAnotherPlayerSeesTheJump()
        {
            FieldWorld.Enter();
            Assert.True(FieldPalette.Fill(), "the palette was not filled");
            using var roe = new OtherPlayer("Roe", 10);
            Transform player = PlayerController.inst.transform;
            Vector3 start = player.position;
            float top = start.y;
            try
            {
                Input.SetKey(KeyCode.Space, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey(KeyCode.Space, false);
                Assert.True(FieldWorld.Run(() => (top = Mathf.Max(top, player.position.y)) > start.y + 0.5f, 2f), "the player did not leave the ground");
                Assert.True(FieldWorld.Run(() => roe.Received(PacketType.PACKET_TYPE_JUMP) != null, 2f), "the jump was not shown");
                var jump = new JumpResponsePacket();
                jump.ReadResponse(roe.Received(PacketType.PACKET_TYPE_JUMP));
                Assert.Equal(((int)PlayerController.inst.fieldPlayer.SeatId, start), ((int)jump.inSeatNumber, new Vector3(jump.inX, jump.inY, jump.inZ)));
                Assert.True(FieldWorld.Run(() => !PlayerController.inst.isJumping, 5f), "the player did not land");
            }
            finally
            {
                Input.SetKey(KeyCode.Space, false);
            }
        }
    }
}
