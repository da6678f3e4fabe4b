using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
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
    }
}
