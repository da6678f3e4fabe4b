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
        // the black list's search lists the players standing in the field (another player, Rook2, not on the list) with their
        // level; tapping one opens the detail the player is put on the black list from
        [Fact]
        public void BlackListSearchFindsAPlayerInTheField()
        {
            FieldWorld.Enter();
            Vector3 at = PlayerController.inst.transform.position;
            using var rook = new OtherPlayer("Rook2", 10);
            rook.Send(new MoveDetailRequestPacket(at.x + 2f, at.y, at.z + 2f, 0f, 0f, 0f));
            try
            {
                Assert.True(FieldWorld.Run(() => SceneManager.opcManager.GetOPCByPlayerName("Rook2") != null, 10f), "Rook2 did not come up");
                FieldWorld.Open(MainMenuExec.UIManagerKind.BLACK_LIST);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<BlackListMainWindow>() != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(Object.FindObjectOfType<BlackListMainWindow>().transform.Find("SearchButton").gameObject);
                BlackListBar found = null;
                Assert.True(FieldWorld.Run(() => (found = Object.FindObjectsOfType<BlackListBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.PlayerName == "Rook2")) != null, 10f), "the search did not find Rook2");
                Assert.Contains(found.GetComponentsInChildren<UILabel>(), l => l.text.StartsWith("Rook2 10 "));
                Assert.Equal(rook.Character.No, found.PlayerNo);
                Player.Click(found.gameObject);
                BlackListDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<BlackListDetailWindow>()) != null && detail.gameObject.activeInHierarchy, 5f), "no detail");
                Assert.Equal("Rook2", detail.Player.name);
            }
            finally
            {
                foreach (BlackListManager manager in Object.FindObjectsOfType<BlackListManager>()) Object.Destroy(manager.gameObject);
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        // the black list (main menu) lists the players on it; tapping one asks whether to take them off, and yes takes
        // them off the list the server keeps
        [Fact]
        public void BlackListRowTappedAsksAndTakesThePlayerOffTheList()
        {
            FieldWorld.Enter();
            // the players on Alice's black list, which a new character has not put there: characters of another account the
            // server keeps
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_blacklist"));
            int mallory, trudy;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Mallory", Level = 12, Job = 1 }, 4, out mallory);
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Trudy", Level = 34, Job = 1 }, 4, out trudy);
            lock (ItemServer.Alice.BlackList) { ItemServer.Alice.BlackList.Clear(); ItemServer.Alice.BlackList.AddRange(new[] { mallory, trudy }); }
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.BLACK_LIST);
                System.Func<BlackListBar[]> shown = () => Object.FindObjectsOfType<BlackListBar>().Where(b => b.gameObject.activeInHierarchy && b.PlayerNo != 0).OrderBy(b => b.PlayerNo).ToArray();
                Assert.True(FieldWorld.Run(() => shown().Length == 2, 10f));
                Assert.Equal(new[] { "Mallory", "Trudy" }, shown().Select(b => b.PlayerName));
                Assert.Equal(12, shown()[0].Level);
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
                Assert.True(FieldWorld.Run(() => !ItemServer.Alice.BlackList.Contains(mallory), 10f));
                Assert.Equal(new[] { trudy }, ItemServer.Alice.BlackList);
                // the code's OK window, then the list read again: Trudy alone, 1 of the 50
                OKWindow done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OKWindow>()) != null, 5f));
                Player.RunFrames(2);
                Player.Click(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => shown().Length == 1 && count.text == "1/" + BlackListManager.inst.BlackListMax, 10f));
                Assert.Equal("Trudy", shown()[0].PlayerName);
                // its close button gives the field back
                Player.Click(Object.FindObjectOfType<BlackListMainWindow>().transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<BlackListMainWindow>() == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                foreach (BlackListManager manager in Object.FindObjectsOfType<BlackListManager>()) Object.Destroy(manager.gameObject);
                lock (ItemServer.Alice.BlackList) ItemServer.Alice.BlackList.Clear();
                lock (other.Characters) other.Characters.Clear();
                FieldWorld.Leave();
            }
        }
    }
}
