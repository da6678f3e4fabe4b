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
        // the range button switches to the fixed world chats (WvWFixedChat1..3)
        [Fact]
        public void SimpleCommandsListTheFixedAreaAndWorldChats()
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
