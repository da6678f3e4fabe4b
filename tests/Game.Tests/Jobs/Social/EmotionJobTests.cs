using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class EmotionJobTests
    {
        // the emotion menu lists the emotions open to the player: the free one (手を振る) and, once the quest that releases it
        // is cleared (スライム退治, set on the server stand-in: a new character has cleared none), おじぎ; its close gives the
        // field back
        [Fact]
        public void EmotionMenuListsTheEmotionsTheClearedQuestsRelease()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            bool cleared = alice.ClearedQuests.Contains(1001);
            alice.ClearedQuests.Remove(1001);
            try
            {
                Assert.Equal(new[] { "手を振る" }, Listed());
                alice.ClearedQuests.Add(1001);
                Assert.Equal(new[] { "手を振る", "おじぎ" }, Listed());
            }
            finally
            {
                if (!cleared) alice.ClearedQuests.Remove(1001);
                FieldWorld.Leave();
            }
        }

        // the emotions the menu lists, the menu then closed by its button
        static string[] Listed()
        {
            GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.EMOTION);
            UILabel name = window.transform.Find("EmotionNameLabel").GetComponent<UILabel>();
            Assert.True(FieldWorld.Run(() => name.text == "手を振る", 10f));
            string[] shown = window.GetComponentsInChildren<EmotionBar>().Where(b => b.Element != null).Select(b => b.Element.emotion_name).ToArray();
            Player.Click(window.transform.Find("CloseButton").gameObject);
            Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            return shown;
        }

        // an emotion put on the palette from the emotion menu (its shortcut button, the palette's first slot, the change
        // window's enter) is played by the palette's button (its key): the request goes to the server stand-in, which tells the
        // field, the player too, and the player plays it; the slot is emptied after (the palette is kept in PlayerPrefs)
        [Fact]
        public void EmotionPutOnThePaletteIsPlayedByItsButton()
        {
            FieldWorld.Enter();
            UGUI.SkillTouchButtonController[] buttons = ShortCutManager.m_inst.shortcutControllers;
            try
            {
                Assert.True(FieldBattle.FieldPalette.Fill(), "the palette was not filled");
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.EMOTION);
                UILabel name = window.transform.Find("EmotionNameLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => name.text == "手を振る", 10f));
                FieldWorld.Tap(window.transform.Find("ShortcutButton").gameObject);
                Transform grid = null;
                Assert.True(FieldWorld.Run(() => (grid = GameObject.Find("ShortCutRegistWindow")?.transform.Find("ListPanel/Grid")) != null
                    && grid.childCount == ShortCutManager.POKET_ITEM_COUNT, 10f), "the palette's slots are not listed");
                FieldWorld.Tap(grid.GetChild(0).gameObject);
                GameObject enter = null;
                Assert.True(FieldWorld.Run(() => (enter = GameObject.Find("ShortCutChangeWindow/EnterButton")) != null, 5f));
                FieldWorld.Tap(enter);
                GameObject ok = null;
                Assert.True(FieldWorld.Run(() => (ok = GameObject.Find("OkWindow/Button")) != null, 5f));
                Assert.Equal("「手を振る」\nを登録しました。", GameObject.Find("OkWindow/MessageLabel").GetComponent<UILabel>().text);
                FieldWorld.Tap(ok);
                FieldWorld.Tap(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && buttons[0].kind == ShortcutKind.Emotion, 5f), "the palette does not hold the emotion");
                Assert.Equal(1, buttons[0].emotionElement.emotion_no);

                Assert.False(PlayerController.inst.getIsEmotioning());
                // the palette's first button, by its key (ControlPad: V)
                Input.SetKey(KeyCode.V, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey(KeyCode.V, false);
                Assert.True(FieldWorld.Run(() => PlayerController.inst.getIsEmotioning(), 5f), "the player does not play the emotion");
            }
            finally
            {
                ShortCutManager.m_inst.ShortcutReset(0);
                ShortCutManager.m_inst.ShortCutButtonUpdate();
                FieldWorld.Leave();
            }
        }
    }
}
