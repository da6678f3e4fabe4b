using System.Collections.Concurrent;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class FieldMoveJobTests
    {
        // the stick (keyboard axis through the HUD's ControlPad) walks the player over the field's ground, and the
        // positions it reports to the server follow it
        [Fact]
        public void StickWalksThePlayerAndTheServerSeesItsPositions()
        {
            FieldWorld.Enter();
            var sent = new ConcurrentQueue<Vector3>();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOVE_DETAIL, PacketType.PACKET_TYPE_PING, (rq, so) =>
                sent.Enqueue(new Vector3(rq.ReadJavaFloat(), rq.ReadJavaFloat(), rq.ReadJavaFloat())));
            Transform player = PlayerController.inst.transform;
            Vector3 start = player.position;
            try
            {
                Input.SetAxis("Horizontal", 1f);
                Assert.True(FieldWorld.Run(() => player.position.x > start.x + 3f, 5f), "the player did not walk");
            }
            finally
            {
                Input.SetAxis("Horizontal", 0f);
            }
            Vector3 stop = player.position;
            Assert.True(FieldWorld.Run(() => { Vector3 last = Vector3.zero; foreach (Vector3 v in sent) last = v; return last == player.position; }, 3f),
                "the server was not told where the player stopped");
            Assert.InRange(stop.x - start.x, 3f, 5f);
            Assert.Equal(start.z, stop.z, 2);
        }

        // the jump key (Space, the palette's jump button) lifts the player off the ground and tells the server where
        // the jump starts
        [Fact]
        public void JumpKeyLiftsThePlayerAndTellsTheServer()
        {
            FieldWorld.Enter();
            Assert.True(FieldPalette.Fill(), "the palette was not filled");
            var jumps = new ConcurrentQueue<Vector3>();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_JUMP, PacketType.PACKET_TYPE_PING, (rq, so) =>
            {
                rq.ReadJavaFloat();
                rq.ReadJavaFloat();                    // stick
                jumps.Enqueue(new Vector3(rq.ReadJavaFloat(), rq.ReadJavaFloat(), rq.ReadJavaFloat()));
            });
            Transform player = PlayerController.inst.transform;
            Vector3 start = player.position;
            float top = start.y;
            try
            {
                Input.SetKey(KeyCode.Space, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey(KeyCode.Space, false);
                Assert.True(FieldWorld.Run(() => (top = Mathf.Max(top, player.position.y)) > start.y + 0.5f, 2f), "the player did not leave the ground");
                Assert.True(FieldWorld.Run(() => jumps.Count > 0, 2f), "the server was not told of the jump");
                Assert.Equal(start, jumps.ToArray()[0]);
                Assert.True(FieldWorld.Run(() => !PlayerController.inst.isJumping, 5f), "the player did not land");
            }
            finally
            {
                Input.SetKey(KeyCode.Space, false);
            }
        }
    }
}
