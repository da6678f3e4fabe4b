using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.Items;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class BlackListJobTests
    {
        // the black list (main menu) lists the players on it; tapping one asks whether to take them off, and yes takes
        // them off the list the server keeps
        [Fact]
        public void BlackListRowTappedAsksAndTakesThePlayerOffTheList()
        {
            FieldWorld.Enter();
            // the players on Alice's black list, which a new character has not put there
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_BLACKLIST_LOAD, PacketType.PACKET_TYPE_BLACKLIST_LOAD, (rq, so) =>
            {
                so.WriteShort(2);
                so.WriteInt(501); so.WriteStdString("Mallory", false);
                so.WriteInt(502); so.WriteStdString("Trudy", false);
                so.WriteShort(12); so.WriteByte(1);
                so.WriteShort(34); so.WriteByte(1);
            });
            lock (ItemServer.Alice.BlackList) { ItemServer.Alice.BlackList.Clear(); ItemServer.Alice.BlackList.AddRange(new[] { 501, 502 }); }
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.BLACK_LIST);
                System.Func<BlackListBar[]> shown = () => Object.FindObjectsOfType<BlackListBar>().Where(b => b.gameObject.activeInHierarchy && b.PlayerNo != 0).OrderBy(b => b.PlayerNo).ToArray();
                Assert.True(FieldWorld.Run(() => shown().Length == 2, 10f));
                Assert.Equal(new[] { "Mallory", "Trudy" }, shown().Select(b => b.PlayerName));
                Assert.Equal(34, shown()[1].Level);
                UILabel count = Object.FindObjectOfType<BlackListMainWindow>().transform.Find("BarNumLabel").GetComponent<UILabel>();
                Assert.Equal("2/" + BlackListManager.inst.BlackListMax, count.text);

                Player.Click(shown()[0].gameObject);
                YesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null, 5f));
                string asked = question.transform.Find("Message").GetComponent<UILabel>().text;
                Assert.Equal(string.Format(StringTable.GetStringTable(2479u), "Mallory"), asked);
                Player.RunFrames(2);
                Player.Click(question.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => !ItemServer.Alice.BlackList.Contains(501), 10f));
                Assert.Equal(new[] { 502 }, ItemServer.Alice.BlackList);
                // its close button gives the field back
                Player.Click(Object.FindObjectOfType<BlackListMainWindow>().transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<BlackListMainWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                foreach (BlackListManager manager in Object.FindObjectsOfType<BlackListManager>()) Object.Destroy(manager.gameObject);
                lock (ItemServer.Alice.BlackList) ItemServer.Alice.BlackList.Clear();
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}
