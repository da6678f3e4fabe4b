using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    [Collection("Field")]
    public class ServerDebugJobTests
    {
        [Fact]
        public void ServerVersionAndDebugCommandsGoThroughTheDebugPackets()
        {
            FieldWorld.Enter();
            // the boot asked the server its version (ServerDebugRequestPacket); asked again it gives the same
            string version = null;
            CommonUtilBase.StartCoroutine(CommonApi.GetServerVersionInfo(v => version = v));
            Assert.True(FieldWorld.Run(() => version != null, 10f));
            Assert.Equal(GameSystemBase.serverVersion, version);

            // the server runs the developer's money command on the character and tells the money now, which the
            // character's status then reports
            try
            {
                string[] answer = null;
                GameCommandApi.CallDebugCommand(res => answer = res, "cheatMoney", 1500);
                Assert.True(FieldWorld.Run(() => answer != null, 10f));
                Assert.Equal(new[] { "1500" }, answer);
                int money = -1;
                NetManager.inst.ExchangePacket((ChrStatResponsePacket res) => money = res.inHaveMoney, new ChrStatRequestPacket());
                Assert.True(FieldWorld.Run(() => money == 1500, 10f));
            }
            finally
            {
                ItemServer.Alice.Money = 0;   // a new character's money again
            }
        }
    }
}
