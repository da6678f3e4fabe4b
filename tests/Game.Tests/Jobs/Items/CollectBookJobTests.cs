using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class CollectBookJobTests
    {
        [Fact]
        public void CollectBookFromTheMenuListsTheCategoriesWithTheItemsTheServerSaysAreRegistered()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            int askedFor = -1;
            // item 9101 of ServerResources/dat/CollectBookItems.json (a weapon, category 2001) is analysed to 100 %
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_COLLECTBOOK_LIST_SHORT, PacketType.PACKET_TYPE_COLLECTBOOK_LIST_SHORT, (rq, so) => {
                askedFor = rq.ReadInt();
                so.WriteShort(1);
                so.WriteLongLong(9101);
                so.WriteByte(100);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_COLLECTBOOK_PERMISSION_GET, PacketType.PACKET_TYPE_COLLECTBOOK_PERMISSION_GET, (rq, so) => {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteByte((byte)CollectBookPermissionGetResponse.AccessPermission.ACCESS_PUBLIC);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.COLLECT_BOOK);
                CollectBookMenuManager manager = window.GetComponent<CollectBookMenuManager>();
                Assert.NotNull(manager);
                NameBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = System.Array.Find(Object.FindObjectsOfType<NameBar>(), b => b.NameText.EndsWith(")"))) != null, 10f));
                Assert.Equal(PlayerController.inst.playerStatus.charaNo, askedFor);
                Assert.False(UIManager.MainUIVisible);
                Assert.Equal("武器 (1)", bar.NameText);
                manager.Close();
                Assert.True(UIManager.MainUIVisible);
            }
            finally
            {
                UIManager.MainUIVisible = true;
                FieldWorld.Server.ClearAnswers();
                ItemServer.Leave();
            }
        }
    }
}
