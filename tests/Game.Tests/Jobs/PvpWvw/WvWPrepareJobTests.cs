using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class WvWPrepareJobTests
    {
        // while a WvW period runs, the WvW NPC asks for the player's copy on the WvW world; with none yet it opens the
        // preparation (copy the character over) at its first step
        [Fact]
        public void WvWNpcOpensThePreparationWhenThePlayerHasNoCopyYet()
        {
            FieldWorld.Enter();
            bool asked = false;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_WORLDOVER_INFO_GET, PacketType.PACKET_TYPE_WORLDOVER_INFO_GET, (rq, so) =>
            {
                asked = true;
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteBool(false);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) =>
            {
                so.WriteShort(6); so.WriteInt(100); so.WriteInt(0); so.WriteInt(0); so.WriteInt(1); so.WriteInt(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, PacketType.PACKET_TYPE_EQUIPLIST, (rq, so) =>
            {
                for (int i = 0; i < 7; i++) so.WriteLongLong(0L);
            });
            WvW.PrepareWindow2 window = null;
            try
            {
                NpcTalk.To(133);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvW.PrepareWindow2>()) != null
                    && window.transform.Find("Prepare01Label").GetComponent<UILabel>().color == Color.green, 10f));
                Assert.True(asked);
                Assert.Null(Object.FindObjectOfType<WvWPrepareMenuWindow>());
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}
