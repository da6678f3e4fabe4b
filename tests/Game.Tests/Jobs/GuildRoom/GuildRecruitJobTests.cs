using System.Linq;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildRecruitJobTests
    {
        // the guild board NPC lists the recruiting guilds of other players (Lions, Wolves); its search lists both, and the
        // name typed (「Wo」, tapped, typed and submitted) and the search keep Wolves only; back on the board, the details of
        // Lions show its master and its 戦闘力, its members' added up (Lena's ATK 12~12 and DEF 9, Milo's ATK 5~5), and apply
        // sends the application, which the server keeps
        [Fact]
        public void GuildBoardListsARecruitingGuildAndSendsTheApplication()
        {
            FieldWorld.Enter();
            Guild lions = GuildWorld.Recruiting(1, 99);
            Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_guild_lions"));
            foreach (Character member in new[] { new Character { Name = "Lena", Str = 12, Vit = 9 }, new Character { Name = "Milo", Str = 5 } })
            {
                FieldWorld.Server.Accounts.AddCharacter(other, member, 4, out int memberNo);
                lions.Members.Add(new GuildMember { No = memberNo, Name = member.Name });
            }
            Guild wolves = GuildBook.Of(FieldWorld.Server).Found("Wolves", 902, "Eve");
            (wolves.RecruitAmount, wolves.RecruitMinLevel, wolves.RecruitMaxLevel, wolves.RecruitMessage) = (10, 1, 99, "hunt with us");
            try
            {
                GuildWorld.Talk(110);
                GuildBoardMenu board = null;
                Assert.True(FieldWorld.Run(() => (board = Object.FindObjectOfType<GuildBoardMenu>()) != null && ConnectingDialogBase.Inst == null, 10f), "the board did not open");
                FieldWorld.Tap(board.transform.Find("SearchButton").gameObject);
                GuildListExec list = null;
                System.Func<string[]> listed = () => list.GetComponentsInChildren<GuildBar>().Select(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text).OrderBy(n => n).ToArray();
                Assert.True(FieldWorld.Run(() => (list = Object.FindObjectOfType<GuildListExec>()) != null && ConnectingDialogBase.Inst == null && listed().Length == 2, 10f), "the search did not list both guilds");
                Assert.Equal("レベルが合うギルドのみ表示", list.transform.Find("LevelCheckbox/Label").GetComponent<UILabel>().text);
                UIInput keyword = list.transform.Find("KeywordInput").GetComponent<UIInput>();
                Player.Click(keyword.gameObject);
                keyword.text = "Wo";
                Input.SetKey((KeyCode)13, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey((KeyCode)13, false);
                FieldWorld.Tap(list.transform.Find("SearchButton").gameObject);
                Assert.True(FieldWorld.Run(() => listed().SequenceEqual(new[] { "Wolves" }), 5f), "the search for Wo listed " + string.Join(", ", listed()));
                FieldWorld.Tap(list.transform.Find("CloseButton").gameObject);
                System.Func<GuildBar> bar = () => board.GetComponentsInChildren<GuildBar>().FirstOrDefault(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text == "Lions");
                Assert.True(FieldWorld.Run(() => list == null && bar() != null && ConnectingDialogBase.Inst == null, 10f), "the board did not list Lions");
                Player.Click(bar().gameObject);
                GuildDetailExec detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<GuildDetailExec>()) != null && ConnectingDialogBase.Inst == null
                    && detail.transform.Find("GuildMasterLabel").GetComponent<UILabel>().text == "Bob", 10f), "the guild's details did not show its master");
                Assert.Equal("3/10", detail.transform.Find("MemberNumLabel").GetComponent<UILabel>().text);
                Assert.Equal("43", detail.transform.Find("GuildInspectionLabel").GetComponent<UILabel>().text);
                Player.Click(detail.transform.Find("ApplyButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() != null && ConnectingDialogBase.Inst == null, 10f), "no answer shown");
                Assert.Equal(lions.No, GuildBook.Of(FieldWorld.Server).ApplicationOf(PlayerController.inst.fieldPlayer.playerNo));
            }
            finally
            {
                GuildWorld.Close("GuildBoardMenu", "GuildListWindow", "GuildDetailWindow", "YesNoWindow", "OkWindow");
                GuildWorld.Forget(lions, wolves);
                FieldWorld.Leave();
            }
        }

        // the leader's guild board (NPC 110) 募集する opens the recruit setting; its 募集開始 sends it (the free places, the level
        // range typed, 20 to 40, each submitted, the words typed) and says so. Two players (Dan, Eve: another's clients) apply; the leader is told, and the HUD's
        // 申請 → ギルド lists them: はい takes Dan into the guild, 参加しない refuses Eve
        [Fact]
        public void GuildLeaderRecruitsAndTakesAndRefusesTheApplications()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(true);
            using var dan = new OtherPlayer("Dan", 20);
            using var eve = new OtherPlayer("Eve", 21);
            try
            {
                GuildWorld.Talk(110);
                GuildBoardMenu board = null;
                Assert.True(FieldWorld.Run(() => (board = Object.FindObjectOfType<GuildBoardMenu>()) != null && ConnectingDialogBase.Inst == null, 10f), "the board did not open");
                FieldWorld.Tap(board.transform.Find("RecruitButton").gameObject);
                GuildAsyncRecruitExec recruit = null;
                Assert.True(FieldWorld.Run(() => (recruit = Object.FindObjectOfType<GuildAsyncRecruitExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the recruit setting did not open");
                FieldWorld.Run(() => false, 0.2f);
                Assert.Equal("2/10", recruit.transform.Find("MemberNumLabel").GetComponent<UILabel>().text);
                foreach (var (input, level) in new[] { ("LimitMinLvInput", "20"), ("LimitMaxLvInput", "40") })
                {
                    UIInput typed = recruit.transform.Find(input).GetComponent<UIInput>();
                    Player.Click(typed.gameObject);
                    typed.text = level;
                    Input.SetKey((KeyCode)13, true);
                    FieldWorld.Run(() => false, 0.1f);
                    Input.SetKey((KeyCode)13, false);
                }
                recruit.transform.Find("MessageInput").GetComponent<InputCheck>().text = "come along";
                Player.Click(recruit.transform.Find("EnterButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the recruiting was not told");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_SUCCESS_TITLE), told.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal((8, 20, 40, "come along"), (guild.RecruitAmount, guild.RecruitMinLevel, guild.RecruitMaxLevel, guild.RecruitMessage));
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildBoardMenu>() == null && UIManager.MainUIVisible, 5f), "the board did not close");

                // their applications, on their clients
                Social.FriendJobTests.NoticesEnded();
                dan.Send(new GuildApplicationSetRequest(null, true, guild.No, null));
                eve.Send(new GuildApplicationSetRequest(null, true, guild.No, null));
                Assert.True(FieldWorld.Run(() => FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Guild).Count == 2, 10f), "the leader was not told");
                ApplyMessage notice = null;
                Assert.True(FieldWorld.Run(() => (notice = Object.FindObjectOfType<ApplyMessage>()) != null, 10f), "the applications were not told");
                Assert.Equal("ギルド申請が届きました。\nフレンドメニューから確認してください。", notice.GetComponentInChildren<UnityEngine.UI.Text>().text);
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.APPLY);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Tap(window.transform.Find("GuildApplyButton").gameObject);
                System.Func<string, FriendApplyPlayerBar> bar = name => window.GetComponentsInChildren<FriendApplyPlayerBar>().FirstOrDefault(b => b.gameObject.activeInHierarchy && b.transform.Find("NameLabel").GetComponent<UILabel>().text == name);
                Assert.True(FieldWorld.Run(() => bar("Dan") != null && bar("Eve") != null && ConnectingDialogBase.Inst == null, 10f), "the applications were not listed");
                Assert.Equal("20", bar("Dan").transform.Find("LevelLabel").GetComponent<UILabel>().text);

                Player.Click(bar("Dan").gameObject);
                YesNoWindowWithButton answer = null;
                Assert.True(FieldWorld.Run(() => (answer = Object.FindObjectOfType<YesNoWindowWithButton>()) != null && ConnectingDialogBase.Inst == null, 10f), "the application was not asked");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.YES), answer.transform.Find("YesButton/Label").GetComponent<UILabel>().text);
                Player.Click(answer.transform.Find("YesButton").gameObject);
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the answer was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(926), "Dan"), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotNull(guild.Member(dan.Character.No));
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => bar("Dan") == null && bar("Eve") != null && ConnectingDialogBase.Inst == null, 10f), "Dan is still listed");

                Player.Click(bar("Eve").gameObject);
                Assert.True(FieldWorld.Run(() => (answer = Object.FindObjectOfType<YesNoWindowWithButton>()) != null && ConnectingDialogBase.Inst == null, 10f), "the application was not asked");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GUILD_NOT_ENTRY), answer.transform.Find("Button/Label").GetComponent<UILabel>().text);
                Player.Click(answer.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the refusal was not told");
                Assert.Equal(StringTable.GetStringTable(930), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Null(guild.Member(eve.Character.No));
                Assert.False(GuildBook.Of(FieldWorld.Server).AnswerOf(eve.Character.No));
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => bar("Eve") == null && ConnectingDialogBase.Inst == null, 10f), "Eve is still listed");
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f), "the apply window did not close");
            }
            finally
            {
                GuildWorld.Close("GuildBoardMenu", "GuildAsyncRecruitWindow", "ApplyCheckWindow", "YesNoWindowWithButton2", "OkWindow");
                FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Guild).Clear();
                GuildBook.Of(FieldWorld.Server).Apply(dan.Character.No, 0);
                GuildBook.Of(FieldWorld.Server).Apply(eve.Character.No, 0);
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }
    }
}
