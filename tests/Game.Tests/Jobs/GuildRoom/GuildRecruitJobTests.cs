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
        // the guild board NPC lists the recruiting guild of another player; its details show its master, and apply sends the
        // application, which the server keeps
        [Fact]
        public void GuildBoardListsARecruitingGuildAndSendsTheApplication()
        {
            FieldWorld.Enter();
            Guild lions = GuildWorld.Recruiting(1, 99);
            try
            {
                GuildWorld.Talk(110);
                GuildBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildBar>()) != null && ConnectingDialogBase.Inst == null, 10f), "the board listed no guild");
                Assert.Equal("Lions", bar.transform.Find("NameLabel").GetComponent<UILabel>().text);
                Player.Click(bar.gameObject);
                GuildDetailExec detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<GuildDetailExec>()) != null && ConnectingDialogBase.Inst == null
                    && detail.transform.Find("GuildMasterLabel").GetComponent<UILabel>().text == "Bob", 10f), "the guild's details did not show its master");
                Assert.Equal("1/10", detail.transform.Find("MemberNumLabel").GetComponent<UILabel>().text);
                Player.Click(detail.transform.Find("ApplyButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "no confirmation");
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() != null && ConnectingDialogBase.Inst == null, 10f), "no answer shown");
                Assert.Equal(lions.No, GuildBook.Of(FieldWorld.Server).ApplicationOf(PlayerController.inst.fieldPlayer.playerNo));
            }
            finally
            {
                GuildWorld.Close("GuildBoardMenu", "GuildDetailWindow", "YesNoWindow", "OkWindow");
                GuildWorld.Forget(lions);
                FieldWorld.Leave();
            }
        }

        // the leader's guild board (NPC 110) 募集する opens the recruit setting; its 募集開始 sends it (the free places, the level
        // range, the words typed) and says so. Two players (Dan, Eve: another's clients) apply; the leader is told, and the HUD's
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
                recruit.transform.Find("MessageInput").GetComponent<InputCheck>().text = "come along";
                Player.Click(recruit.transform.Find("EnterButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the recruiting was not told");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GUILD_RECRUIT_SUCCESS_TITLE), told.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal((8, 1, "come along"), (guild.RecruitAmount, (int)guild.RecruitMinLevel, guild.RecruitMessage));
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildBoardMenu>() == null && UIManager.MainUIVisible, 5f), "the board did not close");

                // their applications, on their clients
                dan.Send(new GuildApplicationSetRequest(null, true, guild.No, null));
                eve.Send(new GuildApplicationSetRequest(null, true, guild.No, null));
                Assert.True(FieldWorld.Run(() => FriendManager.m_inst.GetApplyList(FriendManager.ApplyKind.Guild).Count == 2, 10f), "the leader was not told");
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
