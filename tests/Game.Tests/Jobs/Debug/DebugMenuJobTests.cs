using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    [Collection("Field")]
    public class DebugMenuJobTests
    {
        [Fact]
        public void DebugMenuListsItsCommandsAndRunsTheOneClicked()
        {
            FieldWorld.Enter();
            int askedOffset = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_MOBBOOKLIST_GET, PacketType.PACKET_TYPE_MOBBOOKLIST_GET, (rq, so) =>
            {
                askedOffset = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);   // nothing to list: the command stops there
            });
            GameObject menu = CommonApi.CreateDebugMenu();
            try
            {
                Player.RunFrames(2);
                string[] shown = Enumerable.Range(0, menu.transform.childCount).Select(i => menu.transform.GetChild(i).gameObject)
                    .Where(go => go.activeSelf && go.name != "Close").Select(go => go.GetComponentInChildren<UILabel>().text).ToArray();
                Assert.Subset(new System.Collections.Generic.HashSet<string>(shown),
                    new System.Collections.Generic.HashSet<string> { "summonghost", "force_crash", "ShoutAsGameMaster", "SayWvWFixed", "GetMobBookList" });
                Player.Click(menu.transform.Find("GetMobBookList").gameObject);
                Assert.True(FieldWorld.Run(() => askedOffset >= 0, 10f));
                Assert.Equal(0, askedOffset);
            }
            finally { Object.Destroy(menu); FieldWorld.Leave(); }
        }
    }
}
