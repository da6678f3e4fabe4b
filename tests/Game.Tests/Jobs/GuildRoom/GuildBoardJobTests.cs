using System.Linq;
using System.Reflection;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildBoardJobTests
    {
        // the guild info's board lists what the members wrote; a comment typed on the keyboard is posted, the code's notice
        // follows and the board, read again, shows it first
        [Fact]
        public void GuildBulletinBoardListsTheMessagesAndPostsOne()
        {
            FieldWorld.Enter();
            Guild guild = GuildWorld.Belong(false);
            guild.Board.Add(new GuildBoardMessage { CharacterNo = 900, Name = "Bob", Text = "bring potions", Posted = 1434369600000 });
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Player.Click(menu.guildInfo.transform.Find("BulletinBoardWindow").gameObject);
                GuildBulletinBoardWindow board = null;
                Assert.True(FieldWorld.Run(() => (board = Object.FindObjectOfType<GuildBulletinBoardWindow>()) != null && Object.FindObjectsOfType<BulletinBoradLogBar>().Length == 1, 10f), "the board did not list the message");

                Player.Click(board.transform.Find("CommentButton").gameObject);
                var keyboard = (TouchScreenKeyboard)typeof(GuildBulletinBoardWindow).GetField("CommentKeyboard", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(board);
                keyboard.text = "raid at nine";
                keyboard.done = true;
                OkWindowExec notice = null;
                Assert.True(FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "no notice after posting");
                Assert.Equal(StringTable.GetStringTable(664), notice.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(notice.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(notice.transform.Find("Button").gameObject);
                BulletinBoradLogBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<BulletinBoradLogBar>()).Length == 2 && ConnectingDialogBase.Inst == null, 10f), "the board was not read again");
                string[] comments = bars.OrderBy(b => b.transform.GetSiblingIndex()).Select(b => b.transform.Find("CommentLabel").GetComponent<UILabel>().text).ToArray();
                Assert.Equal(new[] { "raid at nine", "bring potions" }, comments);
                Assert.Equal("Alice", guild.Board.Last().Name);
            }
            finally
            {
                GuildWorld.Close("GuildBulletinBoardWindow", "OkWindow");
                GuildWorld.Close(GuildWorld.GuildMenuWindows);
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }
    }
}
