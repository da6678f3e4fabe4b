using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Social
{
    [Collection("Field")]
    public class EmotionJobTests
    {
        // the emotion menu lists the emotions open to the player: the free one, the one a cleared quest releases and the
        // item emotion the account holds (the account's emotion and the cleared quest, which a new character lacks, are set
        // on the server stand-in); its close gives the field back
        [Fact]
        public void EmotionMenuListsTheEmotionsTheAccountAndItsClearedQuestsRelease()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            GameServer.Account account = FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
            lock (account.Emotions) account.Emotions.Add(3);      // Dance (an item emotion)
            alice.ClearedQuests.Add(900);                         // the quest that releases Bow
            try
            {
                // the login's check of the account's emotions, again now that the account holds one
                CommonUtilBase.StartCoroutine(EmotionMenuExec.EmotionReleaseCheckTask());
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.EMOTION);
                UILabel name = window.transform.Find("EmotionNameLabel").GetComponent<UILabel>();
                Assert.True(FieldWorld.Run(() => name.text == "Wave", 10f));
                var shown = window.GetComponentsInChildren<EmotionBar>().Where(b => b.Element != null).Select(b => b.Element.emotion_name);
                Assert.Equal(new[] { "Wave", "Bow", "Dance" }, shown);
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                lock (account.Emotions) account.Emotions.Clear();
                alice.ClearedQuests.Remove(900);
                FieldWorld.Leave();
            }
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
                Assert.True(FieldWorld.Run(() => name.text == "Wave", 10f));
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
                Assert.Equal("「Wave」\nを登録しました。", GameObject.Find("OkWindow/MessageLabel").GetComponent<UILabel>().text);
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
