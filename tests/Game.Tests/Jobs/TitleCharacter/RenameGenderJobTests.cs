using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The name-change item used from the item bag's detail window: the server lets the character change its name
    // (CAN_CHANGE_NAME), the name input refuses an empty name with the job's own message, the confirmation shows the old
    // and the new name, and Apply changes it (CHANGE_NAME_BY_ITEM), told in an OK window; the profile's name history then lists
    // the change (CHANGE_NAME_GET_HISTORY). The gender-change item changes the gender after a question, then the game logs in
    // again.
    [Collection("Field")]
    public class RenameGenderJobTests
    {
        [Fact]
        public void TheNameChangeItemRenamesTheCharacterAfterRefusingAnEmptyName()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((5080, 1));
            Character alice = ItemServer.Alice;
            bool mainUIVisible = UIManager.MainUIVisible;
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == held[0].Uid).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("UseButton").gameObject);

                // an empty name: the job's own message, then the input again
                NameInputWindow input = NameInput();
                Player.Click(input.transform.Find("OKButton").gameObject);
                OKWindow told = Told(StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_EMPTY_NAME));
                Player.Click(told.transform.Find("OKButton").gameObject);

                input = NameInput();
                input.transform.Find("NameInput").GetComponent<UIInput>().text = "Dora";
                Player.Click(input.transform.Find("OKButton").gameObject);
                NameChangeConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<NameChangeConfirmWindow>()) != null, 5f), "no confirmation");
                Assert.Equal("Alice", confirm.transform.Find("BeforeText").GetComponent<UILabel>().text);
                Assert.Equal("Dora", confirm.transform.Find("AfterText").GetComponent<UILabel>().text);
                Player.Click(confirm.transform.Find("ApplyButton").gameObject);

                told = Told(StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_COMPLETE));
                Assert.Equal("Dora", alice.Name);
                Assert.Equal("Dora", PlayerController.inst.fieldPlayer.playerName);
                Assert.Empty(alice.Bag);                // the ticket used up, and the next change waits 30 days
                Assert.InRange(alice.NextNameChange, System.DateTime.UtcNow.AddDays(29.9), System.DateTime.UtcNow.AddDays(30));
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => told == null && bag.gameObject.activeSelf, 5f));

                // the profile's name history lists the change (CHANGE_NAME_GET_HISTORY)
                FieldWorld.Leave();
                ProfileWindow profile = FieldWorld.Open(MainMenuExec.UIManagerKind.PROFILE).GetComponent<ProfileWindow>();
                Assert.Equal("名前の変更履歴", profile.transform.Find("NameChangeHistoryButton/Label").GetComponent<UILabel>().text);
                FieldWorld.Tap(profile.transform.Find("NameChangeHistoryButton").gameObject);
                NameChangeHistoryWindow history = null;
                Assert.True(FieldWorld.Run(() => (history = Object.FindObjectOfType<NameChangeHistoryWindow>()) != null && history.GetComponentInChildren<NameChangeHistoryBar>() != null, 10f), "no name history");
                Assert.Equal(("名前の変更履歴", "Alice様の変更履歴"), (history.transform.Find("TitleLabel").GetComponent<UILabel>().text, history.transform.Find("BaseNameLabel").GetComponent<UILabel>().text));
                NameChangeHistoryBar change = Assert.Single(history.GetComponentsInChildren<NameChangeHistoryBar>());
                Assert.Equal(("「Dora」に変更", System.DateTime.Now.ToString("yyyy/MM/dd")), (change.nameText, change.dateText));
                FieldWorld.Tap(history.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => history == null && profile.gameObject.activeSelf, 5f), "the profile did not come back");
            }
            finally
            {
                foreach (CharacterNameChange task in Object.FindObjectsOfType<CharacterNameChange>()) Object.Destroy(task.gameObject);
                foreach (NameChangeHistoryWindow window in Object.FindObjectsOfType<NameChangeHistoryWindow>()) Object.Destroy(window.gameObject);
                alice.NameChanges.Clear();
                FieldWorld.Server.Accounts.Rename(alice, "Alice");
                PlayerController.inst.fieldPlayer.playerName = "Alice";
                alice.NextNameChange = default(System.DateTime);
                ItemServer.Leave();
                FieldWorld.Server.ClearAnswers();
                UIManager.MainUIVisible = mainUIVisible;
            }
        }

        // a name changed 10 days ago: the name-change item is refused while the waiting time runs (CAN_CHANGE_NAME), the days
        // left told, and the ticket stays
        [Fact]
        public void TheNameChangeItemWaitsForTheTimeAfterTheLastChange()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((5080, 1));
            Character alice = ItemServer.Alice;
            alice.NextNameChange = System.DateTime.UtcNow.AddDays(20);   // what the last change kept
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == held[0].Uid).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("UseButton").gameObject);

                OKWindow told = Told(string.Format(StringTable.GetStringTable(StringTable.TableData.NAME_CHANGE_REST_COOL_TIME), 20));
                Assert.Equal("Alice", alice.Name);
                Assert.Single(alice.Bag);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => told == null && Object.FindObjectOfType<NameInputWindow>() == null, 5f));
            }
            finally
            {
                foreach (CharacterNameChange task in Object.FindObjectsOfType<CharacterNameChange>()) Object.Destroy(task.gameObject);
                alice.NextNameChange = default(System.DateTime);
                ItemServer.Leave();
                UIManager.MainUIVisible = true;
            }
        }

        // the gender-change ticket asks first; yes changes the gender on the server (CHANGE_GENDER_BY_ITEM: the other
        // gender's first hair style, the ticket used up), told in an OK window, after which the game logs in again
        [Fact]
        public void TheGenderChangeItemChangesTheGenderAndLogsInAgain()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((5088, 1));
            Character alice = ItemServer.Alice;
            int gender = alice.Gender, hair = alice.HairStyle;
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == held[0].Uid).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("UseButton").gameObject);

                YesNoWindow question = null;
                Assert.True(FieldWorld.Run(() => (question = Object.FindObjectOfType<YesNoWindow>()) != null && question.gameObject.activeSelf, 5f), "not asked");
                Player.Click(question.transform.Find("YesButton").gameObject);
                OkWindowExec changed = null;
                string told = StringTable.GetStringTable(StringTable.TableData.HAIR_AND_FACE_15);
                Assert.NotEqual(string.Empty, told);
                Assert.True(FieldWorld.Run(() => (changed = Object.FindObjectOfType<OkWindowExec>()) != null && changed.transform.Find("MessageLabel").GetComponent<UILabel>().text == told, 10f), "the change was not told");
                Assert.Equal(1 - gender, alice.Gender);
                Assert.Empty(alice.Bag);
                Player.Click(changed.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && PlayerController.inst != null && PlayerController.inst.GetAvatar.sex_no == 1 - gender, 30f), "not logged in again");
            }
            finally
            {
                // the character as it was, on the server and in the field
                alice.Gender = (byte)gender;
                alice.HairStyle = (byte)hair;
                AvatarDisplay avatar = PlayerController.inst.GetAvatar;
                avatar.sex_no = gender;
                avatar.hairId = hair;
                avatar.SetFromIds();
                ItemServer.Leave();
                UIManager.MainUIVisible = true;
            }
        }

        static NameInputWindow NameInput()
        {
            NameInputWindow input = null;
            Assert.True(FieldWorld.Run(() => (input = Object.FindObjectsOfType<NameInputWindow>().FirstOrDefault(w => w.gameObject.activeInHierarchy)) != null, 10f), "no name input");
            Player.RunFrames(1);
            return input;
        }

        // the OK window telling this text (not empty)
        static OKWindow Told(string text)
        {
            Assert.NotEqual(string.Empty, text);
            OKWindow told = null;
            Assert.True(FieldWorld.Run(() => (told = Object.FindObjectsOfType<OKWindow>().FirstOrDefault(w => w.gameObject.activeSelf && w.transform.Find("Message").GetComponent<UILabel>().text == text)) != null, 10f), "not told: " + text);
            return told;
        }
    }
}
