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
    }
}
