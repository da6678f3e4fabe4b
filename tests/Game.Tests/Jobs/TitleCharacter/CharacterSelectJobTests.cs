using System.Linq;
using Game.Tests.Support;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // Character select: after a logout (the back key in the field, yes) the title's start lists the account's characters
    // (CHRLIST / CHRAVATAR2); its new-character bar leads to the creation, its delete button deletes the chosen character
    // after three questions and the count (CHRDEL), and its login button logs in through the channel choice.
    [Collection("Field")]
    public class CharacterSelectJobTests
    {
        [Fact]
        public void TheListShowsTheCharactersAndDeletesOneAndLogsInAnother()
        {
            FieldWorld.Enter();
            try
            {
                CharacterSelectBar[] bars = LogoutAndStart();
                Assert.Equal("Alice", Name(bars[0]));
                Assert.Contains("Lv1", Info(bars[0]));
                Assert.Equal(CharacterSelectWindow.ChrSelectBarType.NewCreate, bars[1].BarType);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_NEW_CREATE_BAR_NAME), Info(bars[1]));

                // the new-character bar: the creation of Bob leads back to the list
                Player.Click(bars[1].gameObject);
                Runner create = new Runner { characterName = "Bob" };
                create.clicks.Enqueue("CompleteButton");
                create.clicks.Enqueue("OKButton");
                create.clicks.Enqueue("YesButton");
                Assert.True(create.Run(() => Window() != null && (bars = Bars()).Length > 0 && Name(bars[1]) == "Bob" && UGUI.FadeView.instance.isIdle, 60f), "Bob was not listed");
                Assert.Equal("Alice", Name(bars[0]));

                // Bob chosen and deleted: the list keeps Alice
                Player.Click(bars[1].gameObject);
                Player.RunFrames(1);
                Player.Click(Window().transform.Find("DeleteButton").gameObject);
                for (int i = 0; i < 3; i++) Yes();
                Assert.True(FieldWorld.Run(() => GameObject.Find("CharacterDeleteCountWindow") == null, 10f));
                Yes();
                GameObject ok = null;
                Assert.True(FieldWorld.Run(() => (ok = GameObject.Find("OKWindow")) != null, 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_AFTER_CONFERM), "Bob"),
                    ok.transform.Find("Message").GetComponent<UILabel>().text);
                Player.Click(ok.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (bars = Bars()).Length > 0 && Name(bars[1]) == "", 10f));

                // Alice logs in through the channel choice
                Player.Click(Window().transform.Find("LoginButton").gameObject);
                ChannelSelectWindow channels = null;
                Assert.True(FieldWorld.Run(() => (channels = Object.FindObjectOfType<ChannelSelectWindow>()) != null
                    && Object.FindObjectsOfType<ChannelSelectBar>().Length == 3, 10f));
                Player.Click(channels.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && PlayerController.inst != null, 30f), "Alice did not log in");
                Assert.Equal("Alice", PlayerController.inst.fieldPlayer.playerName);
            }
            finally
            {
                FieldWorld.Leave();
            }
        }

        // the back key in the field and yes lead to the title, whose start lists the characters (bars, once all are made)
        static CharacterSelectBar[] LogoutAndStart()
        {
            Assert.True(FieldWorld.Run(() => UIManager.mainMenuActive && GameSystem.inst.nowWindowManager == null, 30f));
            Input.SetKey(KeyCode.Escape, true);
            Player.RunFrames(1);
            Input.SetKey(KeyCode.Escape, false);
            Player.RunFrames(1);
            Runner title = new Runner();
            title.clicks.Enqueue("YesNoWindow/Yes");
            title.clicks.Enqueue("GameStartButton");
            CharacterSelectBar[] found = null;
            Assert.True(title.Run(() => Window() != null && (found = Bars()).Length > 0 && UGUI.FadeView.instance.isIdle, 60f), "the list did not show");
            return found;
        }

        static CharacterSelectWindow Window()
        {
            return Object.FindObjectOfType<CharacterSelectWindow>();
        }

        static CharacterSelectBar[] Bars()
        {
            return Object.FindObjectsOfType<CharacterSelectBar>().OrderBy(b => b.BarNo).ToArray();
        }

        static string Name(CharacterSelectBar bar)
        {
            return bar.transform.Find("NameLabel").GetComponent<UILabel>().text;
        }

        static string Info(CharacterSelectBar bar)
        {
            return bar.transform.Find("InfoLabel").GetComponent<UILabel>().text;
        }

        // yes of the question on screen
        static void Yes()
        {
            GameObject yes = null;
            Assert.True(FieldWorld.Run(() => (yes = GameObject.Find("YesNoWindow/YesButton")) != null, 10f));
            Player.Click(yes);
            Player.RunFrames(2);
        }
    }
}
