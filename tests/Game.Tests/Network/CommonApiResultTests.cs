using System.Collections.Generic;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Network
{
    // A paged CommonApi call over the game connection: pages are asked from the offset the last page gave until one says
    // there is no next; an answer other than OK ends the paging with that result and what came before it.
    [Collection("Field")]
    public class CommonApiResultTests
    {
        [Theory]
        [InlineData(ServerApiResult.GAMEAPIRESULT_OK, 3)]
        [InlineData(ServerApiResult.GAMEAPIRESULT_FAIL, 2)]
        public void MobBookPagesAreJoinedUntilTheLastPageOrAnError(ServerApiResult secondPage, int mobs)
        {
            FieldWorld.Enter();
            var offsets = new List<int>();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOBBOOKLIST_GET, PacketType.PACKET_TYPE_MOBBOOKLIST_GET, (rq, so) =>
            {
                int offset = rq.ReadInt();
                offsets.Add(offset);
                if (offset == 0)
                {
                    so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                    so.WriteBool(true);
                    so.WriteShort(2);
                    so.WriteInt(101); so.WriteInt(1001);
                    so.WriteInt(102); so.WriteInt(1002);
                    so.WriteInt(2);                        // the next page's offset
                    return;
                }
                so.WriteInt((int)secondPage);
                if (secondPage != ServerApiResult.GAMEAPIRESULT_OK) return;
                so.WriteBool(false);
                so.WriteShort(1);
                so.WriteInt(103); so.WriteInt(1003);
            });

            ServerApiResult? result = null;
            MobBookListGetResponse.MobInfo[] list = null;
            CommonUtilBase.StartCoroutine(CommonApi.MobBookListGetAll((r, l) => { result = r; list = l; }));

            Assert.True(FieldWorld.Run(() => result.HasValue, 10f));
            Assert.Equal(new[] { 0, 2 }, offsets);
            Assert.Equal(secondPage, result.Value);
            Assert.Equal(mobs, list.Length);
            Assert.Equal(101, list[0].mob_no);
            Assert.Equal(1002, list[1].item_no);
        }
    }
}
