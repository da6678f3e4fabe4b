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

            string command = null, args = null;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_DEBUGCOMMAND, PacketType.PACKET_TYPE_COMMAND, (rq, so) =>
            {
                command = rq.ReadStdString(false);
                args = rq.ReadStdString(true);
                so.WriteStdString(command, false);
                so.WriteStdString("1500 ok", true);
            });
            string[] answer = null;
            GameCommandApi.CallDebugCommand(res => answer = res, "cheatMoney", 500, "gold");
            Assert.True(FieldWorld.Run(() => answer != null, 10f));
            Assert.Equal("cheatMoney", command);
            Assert.Equal("500 gold", args);
            Assert.Equal(new[] { "1500", "ok" }, answer);
        }
    }
}
