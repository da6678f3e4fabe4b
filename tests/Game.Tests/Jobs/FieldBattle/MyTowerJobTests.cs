using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class MyTowerJobTests
    {
        // the client's part of the tower challenge: the exit portal the server spawns (PORTAL_SPAWN, sent unasked) stands in
        // the field where the server put it
        [Fact]
        public void TowerExitPortalTheServerSpawnsStandsWhereItSaid()
        {
            FieldWorld.Enter();
            try
            {
                FieldWorld.Server.Push(PacketType.PACKET_TYPE_PORTAL_SPAWN, so =>
                {
                    so.WriteJavaFloat(-30f);
                    so.WriteJavaFloat(0f);
                    so.WriteJavaFloat(12f);
                });
                GameObject portal = null;
                Assert.True(FieldWorld.Run(() => (portal = GameObject.Find("portal(MyTowerExit)")) != null, 5f), "no exit portal");
                Assert.Equal(new Vector3(-30f, 0f, 12f), portal.transform.position);
                Assert.Equal(PortalController.PortalType.MYTOWER, portal.GetComponentInChildren<PortalController>().portalType);
            }
            finally
            {
                FieldWorld.Leave();
            }
        }
    }
}
