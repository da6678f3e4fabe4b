using System.Collections;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    public static class NpcTalk
    {
        // talking to an NPC of field 1 (ServerResources/dat/NPCs.json) as the player does: the talk key in front of it,
        // then its words read to the end
        public static void To(int npcNo)
        {
            FieldNpc.Talk(npcNo);
            Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 10f), "the NPC said nothing");
            FieldNpc.ReadToTheEnd();
        }

        // the NPC-type dispatch (ExecNPCFunctionTask) run as a coroutine for an NPC of the given type and shop numbers,
        // without a greeting message (the shop tests' until they talk to their NPCs of NPCs.json)
        public static Coroutine Start(NPCType type, params int[] shopNos)
        {
            var npc = new NPCElement { npcNo = 990, npcType = (byte)type, name = "npc", message1 = "", shopNos = shopNos.Length > 0 ? shopNos : new[] { 0 } };
            IEnumerator task = NPCController.ExecNPCFunctionTask(npc, 0, null);
            return GameSystem.inst.StartCoroutine(task);
        }
    }
}
