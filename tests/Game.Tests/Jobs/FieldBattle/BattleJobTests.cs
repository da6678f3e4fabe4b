using System.Collections.Concurrent;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class BattleJobTests
    {
        // the attack key (Z, the palette's attack button; away from any NPC, which the same key talks to) swings the
        // bare-hand attack (skill item 1: skill 101 ATTACK01): the server is told of its casting, then of its strike,
        // where the player stands
        [Fact]
        public void AttackKeyCastsThenStrikesTheDefaultAttack()
        {
            FieldWorld.Enter();
            Assert.True(FieldPalette.Fill(), "the palette was not filled");
            var sent = new ConcurrentQueue<(PacketType type, int skill, Vector3 at)>();
            foreach (PacketType type in new[] { PacketType.PACKET_TYPE_CASTSPELL, PacketType.PACKET_TYPE_INVOKESKILL })
            {
                PacketType t = type;
                FieldWorld.Server.Answer(t, PacketType.PACKET_TYPE_PING, (rq, so) =>
                {
                    int skill = rq.ReadInt();
                    rq.ReadJavaFloat(); rq.ReadJavaFloat(); rq.ReadJavaFloat();   // target
                    sent.Enqueue((t, skill, new Vector3(rq.ReadJavaFloat(), rq.ReadJavaFloat(), rq.ReadJavaFloat())));
                });
            }
            PlayerController player = PlayerController.inst;
            player.transform.position = new Vector3(-50f, 1f, -50f);
            FieldWorld.Run(() => false, 0.3f);
            Vector3 at = player.transform.position;
            try
            {
                Input.SetKey(KeyCode.Z, true);
                Assert.True(FieldWorld.Run(() => sent.Count >= 2, 3f), "the attack was not reported");
            }
            finally
            {
                Input.SetKey(KeyCode.Z, false);
            }
            Assert.True(FieldWorld.Run(() => !player.IsAttacking(), 3f), "the attack did not end");
            Assert.Equal(new[] { (PacketType.PACKET_TYPE_CASTSPELL, 101, at), (PacketType.PACKET_TYPE_INVOKESKILL, 101, at) },
                sent.ToArray()[0..2]);
        }

        // the same key before an NPC talks to it and does not attack
        [Fact]
        public void AttackKeyBeforeAnNpcTalksInsteadOfAttacking()
        {
            FieldWorld.Enter();
            Assert.True(FieldPalette.Fill(), "the palette was not filled");
            int casts = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_CASTSPELL, PacketType.PACKET_TYPE_PING, (rq, so) => casts++);
            try
            {
                FieldNpc.Talk(2);
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 3f), "the NPC was not talked to");
                Assert.False(PlayerController.inst.IsAttacking());
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the talk did not end");
                Assert.Equal(0, casts);
            }
            finally
            {
                UGUI.PagedMessageWindow.DestroyWindow();
                FieldWorld.Leave();
            }
        }
    }
}
