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
        // level; tapping one opens the detail the player is put on the black list from, whose report sends the reason typed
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
                // the detail's report: a reason typed, reported and confirmed; the server keeps the report of Rook2
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(detail.transform.Find("ReportButton").gameObject);
                System.Func<bool, BlackListReportWindow> shown = confirming => Object.FindObjectsOfType<BlackListReportWindow>()
                    .FirstOrDefault(w => w.gameObject.activeInHierarchy && (w.transform.Find("MsgLabel") != null) == confirming);
                BlackListReportWindow report = null;
                Assert.True(FieldWorld.Run(() => (report = shown(false)) != null, 5f), "no report window");
                report.transform.Find("Input").GetComponent<UIInput>().text = "spam";
                report.gameObject.SendMessage("OnSubmit");
                Player.Click(report.transform.Find("ReportButton").gameObject);
                BlackListReportWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = shown(true)) != null, 5f), "the report was not confirmed");
                Player.Click(confirm.transform.Find("ReportButton").gameObject);
                OKWindow told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "the report was not told");
                Player.RunFrames(2);
                Assert.Contains(StringTable.GetStringTable(StringTable.TableData.BlackList_2_Report_ok), told.GetComponentsInChildren<UILabel>().Select(l => l.text));
                lock (rook.Character.Reports) Assert.Contains(rook.Character.Reports, r => r.From == ItemServer.Alice.No && r.Comment == "spam");
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => told == null, 5f));

                // back on the list, the detail opened again from the search: its regist button asks, yes puts Rook2 on the list the server keeps and the OK window tells it
                BlackListMainWindow main = null;
                Assert.True(FieldWorld.Run(() => (main = Object.FindObjectOfType<BlackListMainWindow>()) != null && main.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f), "not back on the list");
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(main.transform.Find("SearchButton").gameObject);
                Assert.True(FieldWorld.Run(() => (found = Object.FindObjectsOfType<BlackListBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.PlayerName == "Rook2")) != null, 10f), "the search did not find Rook2 again");
                Player.Click(found.gameObject);
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<BlackListDetailWindow>()) != null && detail.gameObject.activeInHierarchy, 5f), "no detail again");
                FieldWorld.Tap(detail.transform.Find("RegistButton").gameObject);
                YesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null, 5f), "not asked");
                FieldWorld.Tap(question.transform.Find("YesButton").gameObject);
                OKWindow done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OKWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_ERRMESSAGE2), "Rook2"), done.transform.Find("Message").GetComponent<UILabel>().text);
                Assert.Contains(rook.Character.No, ItemServer.Alice.BlackList);
                FieldWorld.Tap(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => done == null, 5f), "the OK window stays");
            }
            finally
            {
                foreach (BlackListManager manager in Object.FindObjectsOfType<BlackListManager>()) Object.Destroy(manager.gameObject);
                lock (ItemServer.Alice.BlackList) ItemServer.Alice.BlackList.Clear();
                CommonUtilBase.StartCoroutine(BlackListManager.GetBlackListInfo());
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }

        // the black list's search lists the players in the field ten a page: with eleven players there, the second page lists
        // the one the first page does not
        [Fact]
        public void BlackListSearchesSecondPageListsThePlayersAfterTheFirstTen()
        {
            FieldWorld.Enter();
            Vector3 at = PlayerController.inst.transform.position;
            OtherPlayer[] players = Enumerable.Range(1, 11).Select(i => new OtherPlayer("Pager" + i, 10)).ToArray();
            try
            {
                foreach (OtherPlayer p in players) p.Send(new MoveDetailRequestPacket(at.x + 2f, at.y, at.z + 2f, 0f, 0f, 0f));
                Assert.True(FieldWorld.Run(() => players.All(p => SceneManager.opcManager.GetOPCByPlayerName(p.Character.Name) != null), 10f), "the players did not come up");
                FieldWorld.Open(MainMenuExec.UIManagerKind.BLACK_LIST);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<BlackListMainWindow>() != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(Object.FindObjectOfType<BlackListMainWindow>().transform.Find("SearchButton").gameObject);
                System.Func<string[]> listed = () => Object.FindObjectsOfType<BlackListBar>().Where(b => b.gameObject.activeInHierarchy && b.PlayerNo != 0).Select(b => b.PlayerName).ToArray();
                Assert.True(FieldWorld.Run(() => listed().Length == 10, 10f), "the first page did not list ten");
                string[] first = listed();
                int all = SceneManager.opcManager.GetOPCList().Count;
                Player.Click(Object.FindObjectOfType<BlackListSearchWindow>().transform.Find("PageControl/RightButton").gameObject);
                Assert.True(FieldWorld.Run(() => !listed().SequenceEqual(first), 5f), "the second page was not shown");
                string[] second = listed();
                Assert.Equal(all - 10, second.Length);
                Assert.Empty(second.Intersect(first));
            }
            finally
            {
                foreach (OtherPlayer p in players) p.Dispose();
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
                Assert.Equal("OK", done.transform.Find("OKButton/Label").GetComponent<UILabel>().text);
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

        // a mail's sender (Morris, a character of another account the server keeps, his mail kept in Alice's inbox) tapped opens
        // his detail window (name, level), whose black list button asks and, yes, puts him on the list the server keeps; its
        // back button gives the mail back
        [Fact]
        public void MailSendersDetailWindowPutsThemOnTheBlackList()
        {
            FieldWorld.Enter();
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_blackbob"));
            int morris;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Morris", Level = 8, Job = 1 }, 4, out morris);
            Assert.NotEqual(0, morris);
            GameServer.Character alice = ItemServer.Alice;
            lock (alice.Mails) alice.Mails.Add(new GameServer.FriendMail { From = morris, Subject = "spam", Text = "buy gold" });
            try
            {
                GameObject menu = FieldWorld.Open(MainMenuExec.UIManagerKind.MAIL);
                Assert.True(FieldWorld.Run(() => menu.GetComponentsInChildren<MailListBar>().Any(b => b.MailInfo.player_no == morris), 10f));
                Player.Click(menu.GetComponentsInChildren<MailListBar>().Single(b => b.MailInfo.player_no == morris).gameObject);
                FriendMailWindow mail = null;
                Assert.True(FieldWorld.Run(() => (mail = Object.FindObjectsOfType<FriendMailWindow>().FirstOrDefault(w => w.gameObject.activeInHierarchy
                    && w.transform.Find("AddressButton/Label")?.GetComponent<UILabel>().text == "Morris")) != null && ConnectingDialogBase.Inst == null, 5f));
                FieldWorld.Tap(mail.transform.Find("AddressButton").gameObject);
                BlackListDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<BlackListDetailWindow>()) != null && detail.gameObject.activeInHierarchy
                    && detail.transform.Find("LevelLabel").GetComponent<UILabel>().text == "Lv: 8", 5f), "no detail window");
                Assert.Equal("Morris", detail.transform.Find("LeftTitleLabel").GetComponent<UILabel>().text);

                FieldWorld.Tap(detail.transform.Find("RegistButton").gameObject);
                YesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null, 5f), "not asked");
                FieldWorld.Tap(question.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => alice.BlackList.Contains(morris), 10f), "not put on the list");
                OKWindow done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OKWindow>()) != null && ConnectingDialogBase.Inst == null, 10f), "not told");
                FieldWorld.Tap(done.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => done == null, 5f), "the OK window stays");
                FieldWorld.Tap(detail.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => detail == null && mail.gameObject.activeInHierarchy, 5f), "the mail did not come back");
            }
            finally
            {
                foreach (BlackListDetailWindow window in Object.FindObjectsOfType<BlackListDetailWindow>()) Object.Destroy(window.gameObject);
                foreach (OKWindow window in Object.FindObjectsOfType<OKWindow>()) Object.Destroy(window.gameObject);
                foreach (FriendMailWindow window in Object.FindObjectsOfType<FriendMailWindow>()) Object.Destroy(window.gameObject);
                lock (alice.BlackList) alice.BlackList.Clear();
                lock (alice.Mails) alice.Mails.Clear();
                lock (other.Characters) other.Characters.Clear();
                CommonUtilBase.StartCoroutine(BlackListManager.GetBlackListInfo());
                FieldWorld.Leave();
            }
        }
    }
}
