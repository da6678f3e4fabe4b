using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class WorldObjsJobTests
    {
        // the portal of field 1 stands where FieldPortals puts it (10, 0, 10); the stick walks the player into it, the server
        // takes the player to its field (2, the eastern meadow), where the way back stands (0, 0, -10) and leads home again
        [Fact]
        public void WalkingThroughThePortalTakesThePlayerToItsFieldAndBack()
        {
            FieldWorld.Enter();
            try
            {
                PortalController portal = null;
                Assert.True(FieldWorld.Run(() => (portal = SceneManager.portalManager.Portal.Find(p => p != null && p.toFieldNo == 2)) != null, 5f), "no portal");
                Assert.Equal(new Vector3(10f, 0f, 10f), portal.transform.position);

                Vector3 way = portal.transform.position - PlayerController.inst.transform.position;
                way.y = 0f;
                Input.SetAxis("Horizontal", way.normalized.x);
                Input.SetAxis("Vertical", way.normalized.z);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 2, 20f), "the portal did not take the player");
                Input.SetAxis("Horizontal", 0f);
                Input.SetAxis("Vertical", 0f);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && UIManager.MainUIVisible, 30f), "field 2 was not entered");
                Assert.Equal("東の草原", SceneManager.currentField.field_jname);

                PortalController back = null;
                Assert.True(FieldWorld.Run(() => (back = SceneManager.portalManager.Portal.Find(p => p != null && p.toFieldNo == 1)) != null, 5f), "no way back");
                Assert.Equal(new Vector3(0f, 0f, -10f), back.transform.position);
                Input.SetAxis("Vertical", -1f);
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking, 30f), "the way back did not lead home");
            }
            finally
            {
                Input.SetAxis("Horizontal", 0f);
                Input.SetAxis("Vertical", 0f);
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
