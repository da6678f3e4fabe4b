using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // Character select: after a logout (the back key in the field, yes; the title shows without the HUD) the title's start lists the account's characters
    // (CHRLIST / CHRAVATAR2); its new-character bar leads to the creation, its delete button deletes the chosen character
    // after three questions and the count (CHRDEL), and its login button logs in through the channel choice; the
    // restoration ticket from the bag brings the deleted character back.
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

                // the last bar extends the character frames: its AC shop dialog offers the frame extension ticket (Consts
                // ChrFrameExtensionItemNo, a product of the shop's pages) for 500 coins; buy asks the server at once (this
                // dialog skips the coin question), which finds the coins short; OK leads back to the list
                Assert.Equal(CharacterSelectWindow.ChrSelectBarType.Extension, bars.Last().BarType);
                Player.Click(bars.Last().gameObject);
                ChrFrameExtensionItemBuyDialog extension = AcShopBuy.Shows<ChrFrameExtensionItemBuyDialog>("キャラクター枠拡張チケット", 500);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(extension.transform.Find("BuyButton").gameObject);
                OkWindowExec refused = null;
                Assert.True(FieldWorld.Run(() => (refused = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the purchase was not answered");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.BUY_MARKET_2), refused.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Player.Click(refused.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => extension == null && refused == null, 5f), "the dialog did not close");

                // the new-character bar: the creation of Carol leads back to the list
                Player.Click(bars[1].gameObject);
                Runner create = new Runner { characterName = "Carol" };
                create.steps.Enqueue("CompleteButton");
                create.steps.Enqueue("OKButton");
                create.steps.Enqueue("YesButton");
                Assert.True(create.Run(() => Window() != null && (bars = Bars()).Length > 0 && Name(bars[1]) == "Carol" && UGUI.FadeView.instance.isIdle, 60f), "Carol was not listed");
                Assert.Equal("Alice", Name(bars[0]));

                // Carol chosen and deleted: the list keeps Alice
                Player.Click(bars[1].gameObject);
                Player.RunFrames(1);
                Player.Click(Window().transform.Find("DeleteButton").gameObject);
                for (int i = 0; i < 3; i++) Yes();
                Assert.True(FieldWorld.Run(() => GameObject.Find("CharacterDeleteCountWindow") == null, 10f));
                Yes();
                GameObject ok = null;
                Assert.True(FieldWorld.Run(() => (ok = GameObject.Find("OKWindow")) != null, 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(StringTable.TableData.CHR_SELECT_DELETE_AFTER_CONFERM), "Carol"),
                    ok.transform.Find("Message").GetComponent<UILabel>().text);
                Player.Click(ok.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (bars = Bars()).Length > 0 && Name(bars[1]) == "", 10f));

                // Alice logs in through the channel choice, which offers the lobby's channels (she stood in the town, not in a
                // guerrilla field): she enters the lobby
                Player.Click(Window().transform.Find("LoginButton").gameObject);
                ChannelSelectWindow channels = null;
                Assert.True(FieldWorld.Run(() => (channels = Object.FindObjectOfType<ChannelSelectWindow>()) != null
                    && Object.FindObjectsOfType<ChannelSelectBar>().Length == 3, 10f));
                string lobby = GlobalResources.instance.fieldData.find(FieldSpecialInfo.SystemFieldLoby.fieldId).field_jname;
                Assert.All(Object.FindObjectsOfType<ChannelSelectBar>(), b => Assert.StartsWith(lobby, b.Label));
                Player.Click(channels.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && PlayerController.inst != null, 30f), "Alice did not log in");
                Assert.Equal("Alice", PlayerController.inst.fieldPlayer.playerName);
                Assert.Equal(FieldSpecialInfo.SystemFieldLoby.fieldId, NetManager.inst.channelFieldNo);
                Assert.Equal(FieldSpecialInfo.SystemFieldLoby.fieldId, ItemServer.Alice.FieldNo);

                // the restoration ticket used from the bag offers Carol (DELETE_CHARACTER_LIST); yes brings her back
                // (DELETE_CHARACTER_RESURRECTION), the ticket used up
                BagItem[] held = ItemServer.Hold((5081, 1));
                FieldWorld.Open(MainMenuExec.UIManagerKind.ITEM_BAG);
                ItemBagWindow bag = null;
                Assert.True(FieldWorld.Run(() => (bag = Object.FindObjectOfType<ItemBagWindow>()) != null && bag.GetItemBagInfos().Length == 1 && !bag.IsUseClick, 10f));
                Player.Click(bag.GetComponentsInChildren<ItemInfoBar>().First(b => b.gameObject.activeSelf && b.Bag.itemUniqueNo == held[0].Uid).gameObject);
                ItemDetailWindow detail = Object.FindObjectOfType<ItemDetailWindow>();
                Assert.True(FieldWorld.Run(() => !detail.IsUseClick, 5f));
                Player.Click(detail.transform.Find("UseButton").gameObject);
                YesNoWindow offer = null;
                Assert.True(FieldWorld.Run(() => (offer = Object.FindObjectOfType<YesNoWindow>()) != null && offer.gameObject.activeSelf, 10f), "Carol was not offered");
                Assert.Equal("Carol Lv1", offer.MessageLabel.text);
                Player.Click(offer.transform.Find("YesButton").gameObject);
                string told = string.Format(StringTable.GetStringTable(StringTable.TableData.ST8_ItemBag_UseItem_OK_Message), "Carol");
                OkWindowExec result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<OkWindowExec>()) != null && result.transform.Find("MessageLabel").GetComponent<UILabel>().text == told, 10f), "the restoration was not told");
                Assert.Contains(Account().Characters, c => c.Name == "Carol");
                Assert.Empty(ItemServer.Alice.Bag);
                Player.Click(result.transform.Find("Button").gameObject);
            }
            finally
            {
                Account account = Account();
                lock (account.Characters) account.Characters.RemoveAll(c => c.Name == "Carol");
                ItemServer.Leave();
                FieldWorld.ReturnHome();
            }
        }

        // the back key in the field asks whether to log out (pressed again while the field does not take it yet); yes leads
        // to the title, whose start lists the characters (bars, once all are made)
        static CharacterSelectBar[] LogoutAndStart()
        {
            Assert.True(FieldWorld.Run(() => UIManager.mainMenuActive && GameSystem.inst.nowWindowManager == null, 30f));
            GameObject question = null;
            for (int i = 0; i < 5 && question == null; i++)
            {
                Input.SetKey(KeyCode.Escape, true);
                Player.RunFrames(1);
                Input.SetKey(KeyCode.Escape, false);
                FieldWorld.Run(() => (question = GameObject.Find("YesNoWindow")) != null, 2f);
            }
            Assert.NotNull(question);
            Assert.Equal(StringTable.GetStringTable(StringTable.TableData.LogoutConfirmMessage) + "\n" + StringTable.GetStringTable(StringTable.TableData.LogoutConfirmNote),
                question.transform.Find("MessageLabel").GetComponent<UILabel>().text);
            Player.Click(question.transform.Find("Yes").gameObject);
            // the title without the field's HUD (its status, channel, party and guide buttons, its fixed chat and palette; nothing
            // of it drawn: its minimap, chat log, status effects and web view hide with it)
            Assert.True(FieldWorld.Run(() => TitleWindowExec.m_instance != null, 30f), "no title");
            Transform hud = ((UGUI.MainUI)UIManager.inst.mainUI).transform;
            Assert.Empty(hud.GetComponentsInChildren<UnityEngine.UI.Graphic>());
            Assert.False(hud.Find("TopUiRoot/StatusBar").gameObject.activeInHierarchy);
            Assert.False(hud.Find("TopUiRoot/SystemIcon").gameObject.activeInHierarchy);
            Assert.Empty(hud.GetComponentsInChildren<UGUI.FixedChatCell>());
            Assert.Empty(hud.GetComponentsInChildren<UGUI.SkillTouchButton>());
            Assert.Empty(hud.GetComponentsInChildren<UGUI.ChangeTouchButton>());
            Runner title = new Runner();
            title.steps.Enqueue("GameStartButton");
            CharacterSelectBar[] found = null;
            Assert.True(title.Run(() => Window() != null && (found = Bars()).Length > 0 && UGUI.FadeView.instance.isIdle, 60f), "the list did not show");
            Assert.Empty(hud.GetComponentsInChildren<UnityEngine.UI.Graphic>());
            return found;
        }

        static Account Account()
        {
            return FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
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
