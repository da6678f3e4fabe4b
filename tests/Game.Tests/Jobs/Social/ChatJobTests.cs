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

        [Fact]
        public void ChatFromABlackListedPlayerStaysOutOfTheLog()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_BLACKLIST_LOAD, PacketType.PACKET_TYPE_BLACKLIST_LOAD, (rq, so) =>
            {
                so.WriteShort(1);
                so.WriteInt(501); so.WriteStdString("Mallory", false);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_CHAT, PacketType.PACKET_TYPE_CHAT, (rq, so) =>
            {
                rq.ReadStdString(false);
                string text = rq.ReadStdString(true);
                // the server passes on what the nearby players say: here Mallory, who is on the player's black list
                so.WriteByte(0);
                so.WriteByte(0);
                so.WriteSeatNoLo(new SeatNo());
                so.WriteStdString(text == "ping" ? "Mallory" : "Bob", false);
                so.WriteStdString(text == "ping" ? "spam from mallory" : "hi from bob", true);
                so.WriteByte((int)ChatType.SAY);
                so.WriteInt(text == "ping" ? 501 : 701);
            });
            try
            {
                CommonUtilBase.StartCoroutine(BlackListManager.GetBlackListInfo());
                Assert.True(FieldWorld.Run(() => BlackListManager.Contains(501), 10f));
                CommonApi.ChatSay(ChatType.SAY, "ping");
                CommonApi.ChatSay(ChatType.SAY, "pong");
                Assert.True(FieldWorld.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(l => l.message == "hi from bob"), 10f));
                Assert.DoesNotContain(GameSystem.inst.chatDatas.allLogDatas, l => l.message == "spam from mallory");
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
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
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }
    }
}
