using System.Linq;
using System.Reflection;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class ChatJobTests
    {
        // the say button of the HUD's chat menu: the typed remark goes to the server, which passes it back to the speaker
        // (and to the players nearby): it shows in the chat log
        [Fact]
        public void WhatThePlayerSaysOnTheHudComesBackIntoTheChatLog()
        {
            FieldWorld.Enter();
            try
            {
                // the say button of the HUD's chat menu opens the keyboard; the player types and confirms
                var panel = Object.FindObjectOfType<UGUI.ChatMenuPanel>();
                Player.Click(panel.transform.Find("_sayButton").GetComponent<UGUI.MainMenuButton>().button.gameObject);
                var keyboard = (TouchScreenKeyboard)typeof(RemarkWindow).GetField("keyboard", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(GameSystem.inst.remark_window);
                keyboard.text = "hello field";
                keyboard.done = true;
                Assert.True(FieldWorld.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(l => l.message == "hello field"), 10f));

                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.CHAT_LOG);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<ChatLogBar>().Length > 0, 5f));
                ChatLogBar bar = window.GetComponentsInChildren<ChatLogBar>().Last();
                Assert.Equal("hello field", bar.Msg);
                Assert.Equal("Alice", bar.CharName);
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }

        // what players nearby say comes into the log, but not the remarks of one on the player's black list (Oscar, a
        // character of another account, put on Alice's list on the server stand-in); their remarks are other players', pushed
        // as the server passes them on
        [Fact]
        public void ChatFromABlackListedPlayerStaysOutOfTheLog()
        {
            FieldWorld.Enter();
            GameServer.Account other = FieldWorld.Server.Accounts.FindByToken(FieldWorld.Server.Accounts.IssueToken("norvelinpf_chatoscar"));
            int oscar;
            FieldWorld.Server.Accounts.AddCharacter(other, new GameServer.Character { Name = "Oscar", Level = 9 }, 4, out oscar);
            GameServer.Character alice = Items.ItemServer.Alice;
            lock (alice.BlackList) alice.BlackList.Add(oscar);
            System.Action<string, int, string> says = (name, no, text) => FieldWorld.Server.Push(PacketType.PACKET_TYPE_CHAT, so =>
            {
                so.WriteByte(0);
                so.WriteByte(0);
                so.WriteSeatNoLo(new SeatNo());
                so.WriteStdString(name, false);
                so.WriteStdString(text, true);
                so.WriteByte((int)ChatType.SAY);
                so.WriteInt(no);
            });
            try
            {
                CommonUtilBase.StartCoroutine(BlackListManager.GetBlackListInfo());
                Assert.True(FieldWorld.Run(() => BlackListManager.Contains(oscar), 10f));
                says("Oscar", oscar, "spam from oscar");
                says("Bob", 701, "hi from bob");
                Assert.True(FieldWorld.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(l => l.message == "hi from bob"), 10f));
                Assert.DoesNotContain(GameSystem.inst.chatDatas.allLogDatas, l => l.message == "spam from oscar");
            }
            finally
            {
                lock (alice.BlackList) alice.BlackList.Clear();
                lock (other.Characters) other.Characters.Clear();
                CommonUtilBase.StartCoroutine(BlackListManager.GetBlackListInfo());
                FieldWorld.Leave();
            }
        }

        [Fact]
        public void PresetChatEditedInItsWindowIsSaidFromTheHudsFixedChat()
        {
            FieldWorld.Enter();
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.PRESET_CHAT_EDIT);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<OptionChatSettingInputBar>().Length > 1, 5f));
                // the first preset is typed in and submitted, then the window closes and saves
                OptionChatSettingInputBar first = window.GetComponentsInChildren<OptionChatSettingInputBar>().First(b => b.CountLabel == "1");
                first.GetComponent<UIInput>().text = "need a healer";
                first.gameObject.SendMessage("OnSubmit");
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.Equal("need a healer", GameSystem.inst.fixedChatMessageList.datas[0].message);

                var cell = Object.FindObjectOfType<UGUI.ChatMenuPanel>().transform.Find("FixedChatCell0").GetComponent<UGUI.FixedChatCell>();
                Assert.Equal("need a healer", cell.message);
                int before = GameSystem.inst.chatDatas.allLogDatas.Count(l => l.message == "need a healer");
                Player.Click(cell.button.gameObject);
                Assert.True(FieldWorld.Run(() => GameSystem.inst.chatDatas.allLogDatas.Count(l => l.message == "need a healer") > before, 5f));

                // opened again, its default button asks and puts the first preset back as it came, which the HUD then says
                window = FieldWorld.Open(MainMenuExec.UIManagerKind.PRESET_CHAT_EDIT);
                Assert.True(FieldWorld.Run(() => window.GetComponentsInChildren<OptionChatSettingInputBar>().Length > 1, 5f));
                string preset = GameSystem.inst.fixedChatMessageList.GetDefaultFixedStrings()[0].message;
                Player.Click(window.transform.Find("DefaultButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(sure.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => window.activeInHierarchy && window.GetComponentsInChildren<OptionChatSettingInputBar>().First(b => b.CountLabel == "1").GetComponent<UIInput>().text == preset, 5f));
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => cell.message == preset, 5f));
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }
    }
}
