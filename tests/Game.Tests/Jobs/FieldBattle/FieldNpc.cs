using Game.Tests.Support;
using UnityEngine;

namespace Game.Tests.Jobs.FieldBattle
{
    // talking to an NPC of field 1 (ServerResources/dat/NPCs.json) as the player does: standing before it, pressing
    // the talk button (Z, the pad's Fire4), then reading the NPC's words to their end
    static class FieldNpc
    {
        // every talk is reported to the server (AchieveEventRequest NPC_TALK), which answers it OK
        public static void Talk(int npcNo)
        {
            NPCController npc = null;
            FieldWorld.Run(() => (npc = Find(npcNo)) != null && npc.IsForceDisp, 10f);
            Talk(npc);
        }

        // talking to that NPC of several of one number (a reward box of a floor)
        public static void Talk(NPCController npc)
        {
            // a step first, as the player walks up to it: it ends the weapon's sheathing that an idle spell starts (which takes the
            // talk button while it plays; without its motion in this world it plays on until the next action); north, the way the
            // player then faces it: the stick goes with the camera (which a weapon leaves turned), and the step's walk goes on for
            // a moment, turning the player the way it walks
            Vector3 ahead = Camera.main.transform.forward, right = Camera.main.transform.right;
            ahead.y = right.y = 0f;
            Input.SetAxis("Horizontal", Vector3.Dot(Vector3.forward, right.normalized));
            Input.SetAxis("Vertical", Vector3.Dot(Vector3.forward, ahead.normalized));
            FieldWorld.Run(() => false, 0.1f);
            Input.SetAxis("Horizontal", 0f);
            Input.SetAxis("Vertical", 0f);
            Transform player = PlayerController.inst.transform;
            player.position = npc.transform.position + new Vector3(0f, 1f, -3f);
            player.rotation = Quaternion.identity;
            PressTalk();
        }

        // the talk button pressed for a moment, once the player stands still
        static void PressTalk()
        {
            FieldWorld.Run(() => false, 0.2f);
            Input.SetKey(KeyCode.Z, true);
            FieldWorld.Run(() => false, 0.1f);
            Input.SetKey(KeyCode.Z, false);
        }

        // walking up to the NPC with the stick, as the player does on the field's ground: to a point 4 m south of it, then north
        // until the player stands 2 m before it, facing it (false when it did not get there)
        public static bool WalkUpTo(int npcNo)
        {
            NPCController npc = null;
            FieldWorld.Run(() => (npc = Find(npcNo)) != null && npc.IsForceDisp, 10f);
            Vector3 before = npc.transform.position + new Vector3(0f, 0f, -2f);
            return Walk(before + new Vector3(0f, 0f, -2f)) && Walk(before);
        }

        // walking up to the NPC, then pressing the talk button
        public static bool WalkUpAndTalk(int npcNo)
        {
            if (!WalkUpTo(npcNo)) return false;
            PressTalk();
            return true;
        }

        static bool Walk(Vector3 to)
        {
            return BattleJobTests.Walk(to, () => Vector3.ProjectOnPlane(to - PlayerController.inst.transform.position, Vector3.up).magnitude < 0.5f, 10f);
        }

        static NPCController Find(int npcNo)
        {
            foreach (NPCController npc in Object.FindObjectsOfType<NPCController>())
                if (npc.NpcElement != null && npc.NpcElement.npcNo == npcNo) return npc;
            return null;
        }

        // clicks through the NPC's paged message until it closes
        public static void ReadToTheEnd()
        {
            for (int i = 0; i < 10 && UGUI.PagedMessageWindow.IsCreated(); i++)
            {
                FieldWorld.Run(() => false, 0.5f);
                GameObject back = GameObject.Find("backGroundButton");
                if (back != null) Player.Click(back);
            }
            FieldWorld.Run(() => !UGUI.PagedMessageWindow.IsCreated(), 3f);
        }
    }
}
