using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class BattleJobTests
    {
        // the attack key (Z, the palette's attack button; away from any NPC, which the same key talks to) swings the
        // bare-hand attack (skill item 1: skill 101 ATTACK01): another player in the field is shown its casting and its strike
        // by the player's seat, where the player stands
        [Fact]
        public void AttackKeyCastsThenStrikesTheDefaultAttack()
        {
            FieldWorld.Enter();
            Assert.True(FieldPalette.Fill(), "the palette was not filled");
            using var wren = new OtherPlayer("Wren", 10);
            PlayerController player = PlayerController.inst;
            player.transform.position = new Vector3(-50f, 1f, -50f);
            FieldWorld.Run(() => false, 0.3f);
            Vector3 at = player.transform.position;
            try
            {
                Input.SetKey(KeyCode.Z, true);
                Assert.True(FieldWorld.Run(() => wren.Received(PacketType.PACKET_TYPE_INVOKESKILL) != null, 3f), "the attack was not shown");
            }
            finally
            {
                Input.SetKey(KeyCode.Z, false);
            }
            Assert.True(FieldWorld.Run(() => !player.IsAttacking(), 3f), "the attack did not end");
            var cast = new CastSpellResponsePacket();
            var invoke = new InvokeSkillResponsePacket();
            cast.ReadResponse(wren.Received(PacketType.PACKET_TYPE_CASTSPELL));
            invoke.ReadResponse(wren.Received(PacketType.PACKET_TYPE_INVOKESKILL));
            int seat = player.fieldPlayer.SeatId;
            Assert.Equal((seat, 101, at), ((int)cast.inSeatNumber, cast.inSkillID, new Vector3(cast.inX, cast.inY, cast.inZ)));
            Assert.Equal((seat, 101, at), ((int)invoke.inSeatNumber, invoke.inSkillID, invoke.inPos));
        }

        // on the eastern meadow (field 2) the server has placed its slimes (FieldMonsters): one comes up before the player;
        // a tap on the HUD's attack button (SkillButton4, the attack key's) at it hits it (the server takes its HP) until it falls: its exp shows over it ("5Exp", Monsters
        // status_exp), the server keeps the exp (the profile's status shows it) and puts its drop (スライムゼリー, MonsterDrops)
        // into the bag
        [Fact]
        public void AttackButtonAtASlimeDefeatsItForItsExp()
        {
            FieldWorld.Enter();
            GameServer.Character alice = ItemServer.Alice;
            int exp = alice.Exp;
            try
            {
                EnterTheMeadow();
                Assert.StartsWith("<color=#FFA040>5Exp</color>", Defeat("スライム", true));
                Assert.Equal(exp + 5, alice.Exp);
                Assert.Contains(alice.Bag, b => b.No == 4001);

                // the profile's status shows the exp held and the next level's
                GameObject profile = FieldWorld.Open(MainMenuExec.UIManagerKind.PROFILE);
                Assert.True(FieldWorld.Run(() => profile.GetComponentsInChildren<UILabel>(true).Any(l => l.text == (exp + 5) + "\n100"), 10f), "the exp is not shown");
                Player.Click(profile.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => profile == null && UIManager.MainUIVisible, 10f));
            }
            finally
            {
                alice.Exp = exp;
                ItemServer.Hold();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }

        // into the eastern meadow (field 2), as its portal takes the player, with the palette filled
        internal static void EnterTheMeadow()
        {
            CommonApi.MapChange(2);
            Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 2 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                && UIManager.MainUIVisible, 30f), "the meadow was not entered");
            Assert.True(FieldPalette.Fill(), "the palette was not filled");
        }

        // a monster of that name that came up on the screen
        internal static FieldPlayerController CameUp(string name)
        {
            FieldPlayerController mob = null;
            Assert.True(FieldWorld.Run(() => (mob = Object.FindObjectsOfType<FieldPlayerController>().FirstOrDefault(f => f.isMob && f.monster != null
                && !f.IsDead && f.monster.monster_jname == name)) != null, 15f), name + " did not come up");
            return mob;
        }

        // the stick held towards a point of the field (its axes are the field's x and z) until the condition holds
        internal static bool Walk(Vector3 to, System.Func<bool> until, float seconds)
        {
            try
            {
                return FieldWorld.Run(() =>
                {
                    if (until()) return true;
                    Vector3 way = to - PlayerController.inst.transform.position;
                    way.y = 0f;
                    Input.SetAxis("Horizontal", way.normalized.x);
                    Input.SetAxis("Vertical", way.normalized.z);
                    return false;
                }, seconds);
            }
            finally
            {
                Input.SetAxis("Horizontal", 0f);
                Input.SetAxis("Vertical", 0f);
            }
        }

        // the stick walks the player up to the monster until it stands within 2.5 m of it or of another of its name (one may
        // stand in the way)
        internal static bool WalkUpTo(FieldPlayerController mob)
        {
            string name = mob.monster.monster_jname;
            return Walk(mob.transform.position, () => Object.FindObjectsOfType<FieldPlayerController>().Any(f => f.isMob && f.monster != null
                && f.monster.monster_jname == name && Vector3.ProjectOnPlane(f.transform.position - PlayerController.inst.transform.position, Vector3.up).magnitude < 2.5f), 10f);
        }

        // the player walks up to the monster (it stands before the player) and swings the attack key once (or taps the
        // HUD's attack button)
        internal static void Strike(FieldPlayerController mob, bool tap = false)
        {
            PlayerController player = PlayerController.inst;
            Vector3 at = mob.transform.position;
            player.transform.position = at + new Vector3(0f, 0f, -1.5f);
            player.transform.LookAt(at);
            FieldWorld.Run(() => false, 0.3f);
            try
            {
                if (tap) FieldWorld.Tap(((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("ControlPad/SkillRoot/SkillButton4").gameObject);
                else Input.SetKey(KeyCode.Z, true);
                FieldWorld.Run(() => player.IsAttacking(), 1f);
            }
            finally
            {
                Input.SetKey(KeyCode.Z, false);
            }
            FieldWorld.Run(() => !player.IsAttacking(), 3f);
        }

        // the player strikes a monster of that name that came up until it falls: the exp shown over it
        internal static string Defeat(string name, bool tap = false)
        {
            FieldPlayerController mob = CameUp(name);
            UnityEngine.UI.Text shown = null;
            for (int i = 0; i < 10 && shown == null; i++)
            {
                Strike(mob, tap);
                FieldWorld.Run(() => (shown = UGUI.ExpView.Instance.GetComponentsInChildren<UnityEngine.UI.Text>(true).FirstOrDefault(t => t.text.Contains("Exp"))) != null, 0.5f);
            }
            Assert.True(shown != null, "no exp shown");
            Assert.True(mob == null || mob.IsDead, name + " did not fall");
            string text = shown.text;
            FieldWorld.Run(() => shown == null, 3f);
            return text;
        }

        // the player strikes the monsters of that name that came up until none is left
        internal static void DefeatAll(string name)
        {
            for (int i = 0; i < 5 && Object.FindObjectsOfType<FieldPlayerController>().Any(f => f.isMob && f.monster != null && !f.IsDead && f.monster.monster_jname == name); i++)
            {
                Defeat(name);
            }
        }

        // the same key before an NPC talks to it and does not attack (another player in the field is shown no casting)
        [Fact]
        public void AttackKeyBeforeAnNpcTalksInsteadOfAttacking()
        {
            FieldWorld.Enter();
            Assert.True(FieldPalette.Fill(), "the palette was not filled");
            using var wynn = new OtherPlayer("Wynn", 10);
            try
            {
                FieldNpc.Talk(2);
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 3f), "the NPC was not talked to");
                Assert.False(PlayerController.inst.IsAttacking());
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f), "the talk did not end");
                Assert.Null(wynn.Received(PacketType.PACKET_TYPE_CASTSPELL));
            }
            finally
            {
                UGUI.PagedMessageWindow.DestroyWindow();
                FieldWorld.Leave();
            }
        }
    }
}
