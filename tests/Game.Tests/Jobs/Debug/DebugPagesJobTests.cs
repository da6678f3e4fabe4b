using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    // the OnGUI debug pages (DefenseDebug, EquipSetDebug, ItemSearchDebug, LeagueDebug, PvRankingDebug) share one way
    // of working: the developer menu draws a page, its buttons call the feature's CommonApi and log the answer to chat
    [Collection("Field")]
    public class DebugPagesJobTests
    {
        [Fact]
        public void EquipSetDebugPageSavesWhatTheServerSaysIsEquippedIntoTheChosenSet()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, PacketType.PACKET_TYPE_EQUIPLIST, (rq, so) =>
            {
                so.WriteLongLong(501L);                         // right hand
                for (int i = 1; i < 3; i++) so.WriteLongLong(0L);
                so.WriteLongLong(503L);                         // top
                for (int i = 4; i < 7; i++) so.WriteLongLong(0L);
            });
            int setNo = 0;
            long tops = 0, weapon1 = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EQUIP_SET_SAVE, PacketType.PACKET_TYPE_EQUIP_SET_SAVE, (rq, so) =>
            {
                setNo = rq.ReadInt();
                tops = rq.ReadLongLong(); rq.ReadLongLong(); rq.ReadLongLong();
                weapon1 = rq.ReadLongLong();
                so.WriteInt(0);
            });
            var page = new GameObject("EquipSetDebug").AddComponent<EquipSetDebug>();
            try
            {
                Player.ClickGUI("装備セット\n保存通信\n(1)");
                page.OnGUI_Draw(480f, 120f, 8f, 60f, 40f);
                Assert.True(FieldWorld.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(e => e.message.StartsWith("CommonApi.SaveEquipSetStart=")), 10f));
                Assert.Equal(new long[] { 1, 503, 501 }, new long[] { setNo, tops, weapon1 });
            }
            finally { Object.Destroy(page.gameObject); FieldWorld.Leave(); }
        }
    }
}
