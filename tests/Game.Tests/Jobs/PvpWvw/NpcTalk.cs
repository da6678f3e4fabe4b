using System.Collections;
using UnityEngine;

namespace Game.Tests.Jobs.PvpWvw
{
    // Talking to an NPC as NPCController does when it is tapped: the NPC-type dispatch (ExecNPCFunctionTask) run as a
    // coroutine for an NPC of the given type and shop numbers, without a greeting message.
    public static class NpcTalk
    {
        public static Coroutine Start(NPCType type, params int[] shopNos)
        {
            var npc = new NPCElement { npcNo = 990, npcType = (byte)type, name = "npc", message1 = "", shopNos = shopNos.Length > 0 ? shopNos : new[] { 0 } };
            IEnumerator task = NPCController.ExecNPCFunctionTask(npc, 0, null);
            return GameSystem.inst.StartCoroutine(task);
        }
    }
}
