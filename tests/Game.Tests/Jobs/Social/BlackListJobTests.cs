using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class BlackListJobTests
    {
        [Fact]
        public void BlackListOpensFromTheMenuListingThePlayersTheServerKeeps()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_BLACKLIST_LOAD, PacketType.PACKET_TYPE_BLACKLIST_LOAD, (rq, so) =>
            {
                so.WriteShort(2);
                so.WriteInt(501); so.WriteStdString("Mallory", false);
                so.WriteInt(502); so.WriteStdString("Trudy", false);
                so.WriteShort(12); so.WriteByte(1);
                so.WriteShort(34); so.WriteByte(1);
            });
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.BLACK_LIST);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<BlackListBar>().Any(b => b.gameObject.activeInHierarchy && b.PlayerNo == 502), 10f));
                BlackListBar[] shown = Object.FindObjectsOfType<BlackListBar>().Where(b => b.gameObject.activeInHierarchy).OrderBy(b => b.PlayerNo).ToArray();
                Assert.Equal(new[] { "Mallory", "Trudy" }, shown.Select(b => b.PlayerName));
                Assert.Equal(34, shown[1].Level);
                Assert.True(BlackListManager.Contains(501));
                UILabel count = Object.FindObjectOfType<BlackListMainWindow>().transform.Find("BarNumLabel").GetComponent<UILabel>();
                Assert.Equal("2/" + BlackListManager.inst.BlackListMax, count.text);
            }
            finally
            {
                foreach (BlackListManager manager in Object.FindObjectsOfType<BlackListManager>()) Object.Destroy(manager.gameObject);
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}
