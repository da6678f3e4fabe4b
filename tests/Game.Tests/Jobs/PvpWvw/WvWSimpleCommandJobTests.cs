using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class WvWSimpleCommandJobTests
    {
        // on the WvW world, the circumstances window's simple-command button lists the fixed area chats (WvWAreaFixedChat1..3);
        // the one chosen, 発言する asks with its text whether to say it in the area; yes says it: the player's line of the area's
        // fixed chat, with the command's text, comes into the chat log and the window is back. The range button switches to the fixed world chats
        // (WvWFixedChat1..3)
        [Fact]
        public void SimpleCommandsListTheFixedChatsAndSayTheOneChosen()
        {
            FieldWorld.Enter();
            WvWMenu.SimpleCommandWindow window = null;
            try
            {
                WvWWorld.Enter();
                UGUI.MenuIcon icon = null;
                Assert.True(FieldWorld.Run(() => (icon = Object.FindObjectsOfType<UGUI.MenuIcon>()
                    .FirstOrDefault(i => i.type == MenuIconDatas.IconKind.WvWCircumstances && i.gameObject.activeInHierarchy)) != null, 10f));
                Player.Click(icon.gameObject);
                WvWMenu.ForceStatusWindow status = null;
                Assert.True(FieldWorld.Run(() => (status = Object.FindObjectOfType<WvWMenu.ForceStatusWindow>()) != null, 10f));
                Player.Click(status.transform.Find("m_simple_command_button").gameObject);

                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<WvWMenu.SimpleCommandWindow>()) != null && status == null, 5f), "no simple commands");
                Assert.Equal(Texts("WvWAreaFixedChat"), Shown(window));
                Player.Click(window.GetComponentsInChildren<WvWMenu.SimpleCommandBar>()[1].gameObject);
                Player.Click(window.transform.Find("m_remark_button").gameObject);
                YesNoWindowWithMultiMessage ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null && !window.gameObject.activeSelf, 5f), "not asked");
                Assert.Equal("簡易コマンド", ask.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(Texts("WvWAreaFixedChat")[1], ask.transform.Find("MessageLabel0").GetComponent<UILabel>().text);
                Assert.Equal("エリア内に発言しますか？", ask.transform.Find("MessageLabel1").GetComponent<UILabel>().text);
                Assert.Equal("発言する", ask.transform.Find("Yes/Label").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => ask == null && window.gameObject.activeSelf && GameSystem.inst.chatDatas.allLogDatas
                    .Any(l => l.chat_type.type == ChatType.WVWFIXED_AREA && l.name == "Alice" && l.message == Texts("WvWAreaFixedChat")[1]), 10f), "nothing was said");
                Player.Click(window.transform.Find("m_range_button").gameObject);
                Assert.Equal(Texts("WvWFixedChat"), Shown(window));
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                WvWWorld.Leave();
                FieldWorld.Leave();
            }
        }

        static string[] Texts(string name)
        {
            string[] texts = Enumerable.Range(1, 3).Select(n => StringTable.StringTableGetValue(name + n)).ToArray();
            Assert.DoesNotContain(texts, t => string.IsNullOrEmpty(t));
            return texts;
        }

        static string[] Shown(WvWMenu.SimpleCommandWindow window)
        {
            return window.GetComponentsInChildren<WvWMenu.SimpleCommandBar>().Select(b => b.transform.Find("NameLabel").GetComponent<UILabel>().text).ToArray();
        }
    }
}
