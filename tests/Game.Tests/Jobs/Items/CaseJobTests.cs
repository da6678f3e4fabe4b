using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Jobs.ShopTrade;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class CaseJobTests
    {
        // a new character (level 1) is below the release level of both cases (20 without a Consts row): the main menu's
        // case button is switched off (MainMenuExec.GetEnable) and a tap on it opens nothing
        [Fact]
        public void CaseMenuIsOffBelowTheReleaseLevelOfBothCases()
        {
            FieldWorld.Enter();
            try
            {
                Assert.Null(FieldWorld.Open(MainMenuExec.UIManagerKind.CASE_SELECT));
                Player.RunFrames(5);
                Assert.Null(Object.FindObjectOfType<CaseSelectMenu>());
            }
            finally { FieldWorld.Leave(); }
        }

        // the case menu from the main menu's launcher: its button is off below both release levels (above); a player
        // reaches it when only one of the two levels (Consts rows) is reached, and the other case is refused
        static GameObject Launch()
        {
            MainMenuExec.CreateUIManager(MainMenuExec.UIManagerKind.CASE_SELECT);
            FieldWorld.Run(() => GameSystem.inst.nowWindowManager != null, 10f);
            return GameSystem.inst.nowWindowManager;
        }

        [Fact]
        public void CrystalCaseFromTheMenuIsRefusedBelowTheReleaseLevelAndClosesTheCaseMenu()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((2001, 1));
            try
            {
                GameObject select = Launch();
                Assert.NotNull(select.GetComponent<CaseSelectMenu>());
                Player.Click(select.transform.Find("CrystaCaseButton").gameObject);

                // a new character (level 1) is below the crystal case's release level (20 without a Consts row)
                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.NotNull(Object.FindObjectOfType<CrystalCaseManager>());
                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<CrystalCaseManager>() == null && select == null, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        // the crystal case NPC 138 at the release level (20 without a Consts row), which a new character has not reached (the
        // server's character is raised to it): its words say the case is open; the empty place of the case takes the rune
        // sword of the bag (the server keeps it in the case), and the case then lists it crystallized
        [Fact]
        public void CrystalCaseNpcCrystallizesTheRuneSwordOfTheBag()
        {
            FieldWorld.Enter();
            ItemServer.Hold((2010, 1));
            Character alice = ItemServer.Alice;
            alice.Level = 20;
            try
            {
                CommonApi.GetCharaStatusStart(res => { });
                Assert.True(FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 20, 5f));
                FieldNpc.Talk(138);
                CaseSelectMenu select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<CaseSelectMenu>()) != null, 10f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(select.transform.Find("CrystaCaseButton").gameObject);

                // the NPC's words for an open case (NpcTexts.json 1382), then the notice of the first opening (once a character)
                string words = GlobalResources.instance.npcTextData.GetText(138, 2);
                Assert.NotEmpty(words);
                Assert.True(FieldWorld.Run(() => GameObject.Find("messageText")?.GetComponent<UnityEngine.UI.Text>()?.text == words, 10f));
                FieldNpc.ReadToTheEnd();
                OkWindowExec notice = null;
                if (FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null, 3f))
                {
                    Player.Click(notice.transform.Find("Button").gameObject);
                }
                CrystalCaseSelectMenu menu = null;
                CrystalItemInfoBar[] places = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<CrystalCaseSelectMenu>()) != null
                    && (places = menu.GetComponentsInChildren<CrystalItemInfoBar>()).Length > 0, 10f));
                Assert.Equal(0, places[0].CrystalItemInfo.ItemNo);

                // the empty place: the bag's rune items; the sword, OK
                Player.Click(places[0].gameObject);
                CrystalCaseItemSelectMenu items = null;
                CrystalItemBar sword = null;
                Assert.True(FieldWorld.Run(() => (items = Object.FindObjectOfType<CrystalCaseItemSelectMenu>()) != null
                    && (sword = items.GetComponentInChildren<CrystalItemBar>()) != null && sword.CostItemInfo != null, 10f));
                Assert.Equal(2010, sword.CostItemInfo.ItemElement.itemNo);
                Player.Click(items.transform.Find("OKButton").gameObject);
                string done = StringTable.GetStringTable(4508u);
                Assert.NotEmpty(done);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<UnityEngine.UI.Text>()
                    .Any(t => t.text == done && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 10f));
                Assert.Equal(2010, Assert.Single(alice.CrystalCase).No);
                Assert.Empty(alice.Bag);

                // back to the case: the sword crystallized in it; its close button closes the case and the menu
                Assert.True(FieldWorld.Run(() => items.gameObject.activeInHierarchy && items.transform.Find("CloseButton").gameObject.activeInHierarchy, 10f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(items.transform.Find("CloseButton").gameObject);
                ItemBarBase kept = null;
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeInHierarchy && (kept = menu.GetComponentsInChildren<CrystalItemInfoBar>()
                    .Where(b => b.CrystalItemInfo != null && b.CrystalItemInfo.ItemNo == 2010).Select(b => b.GetComponent<ItemBarBase>()).FirstOrDefault()) != null, 10f));
                Assert.StartsWith("ルーンソード" + StringTable.GetStringTable(4510u), kept.NameLabel.text);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => CrystalCaseManager.inst == null && select == null, 10f));
            }
            finally
            {
                lock (alice.CrystalCase) alice.CrystalCase.Clear();
                alice.Level = 1;
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
                ItemServer.Leave();
            }
        }

        // the element case at NPC 138 at its release level (the server's character is raised to it): the case's empty place
        // lists the astra sword of the bag; OK puts it into the server's element case, and the case then lists it; the kept
        // sword's restore window gives it back to the bag
        [Fact]
        public void ElementCaseNpcKeepsTheAstraSwordAndRestoresIt()
        {
            FieldWorld.Enter();
            ItemServer.Hold((2020, 1));
            Character alice = ItemServer.Alice;
            alice.Level = 20;
            try
            {
                CommonApi.GetCharaStatusStart(res => { });
                Assert.True(FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 20, 5f));
                FieldNpc.Talk(138);
                CaseSelectMenu select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<CaseSelectMenu>()) != null, 10f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(select.transform.Find("ElementCaseButton").gameObject);
                Assert.True(FieldWorld.Run(() => UGUI.PagedMessageWindow.IsCreated(), 10f));
                FieldNpc.ReadToTheEnd();
                OkWindowExec notice = null;
                if (FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null, 3f))
                {
                    Assert.Contains("属性ケースが使えるようになりました。", notice.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                    Player.Click(notice.transform.Find("Button").gameObject);
                }
                ElementCaseSelectMenu menu = null;
                ElementItemInfoBar place = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<ElementCaseSelectMenu>()) != null && menu.gameObject.activeInHierarchy
                    && (place = menu.GetComponentsInChildren<ElementItemInfoBar>().FirstOrDefault(b => b.ElementItemInfo != null && b.ElementItemInfo.ItemNo == 0)) != null, 10f));

                // the empty place: the bag's astra equipment; the sword, OK
                Player.Click(place.gameObject);
                ElementCaseItemSelectMenu items = null;
                ElementItemBar sword = null;
                Assert.True(FieldWorld.Run(() => (items = Object.FindObjectOfType<ElementCaseItemSelectMenu>()) != null
                    && (sword = items.GetComponentInChildren<ElementItemBar>()) != null && sword.CostItemInfo != null, 10f));
                Assert.Equal("アステラソード", sword.CostItemInfo.ItemElement.jpName);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(items.transform.Find("OKButton").gameObject);
                string kept = "属性ケースに入れました。";
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<UnityEngine.UI.Text>()
                    .Any(t => t.text == kept && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 10f));
                Assert.Equal(2020, Assert.Single(alice.ElementCase).No);
                Assert.Empty(alice.Bag);

                // back to the case: its list holds the sword; the sword's restore window, OK
                Assert.True(FieldWorld.Run(() => items.gameObject.activeInHierarchy && items.transform.Find("CloseButton").gameObject.activeInHierarchy, 10f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(items.transform.Find("CloseButton").gameObject);
                ElementItemInfoBar keptBar = null;
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeInHierarchy && (keptBar = menu.GetComponentsInChildren<ElementItemInfoBar>()
                    .FirstOrDefault(b => b.ElementItemInfo != null && b.ElementItemInfo.ItemNo == 2020)) != null, 10f));
                Assert.StartsWith("アステラソード", keptBar.GetComponent<ItemBarBase>().NameLabel.text);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(keptBar.gameObject);
                ElementCaseItemRestoreMenu restore = null;
                Assert.True(FieldWorld.Run(() => (restore = Object.FindObjectOfType<ElementCaseItemRestoreMenu>()) != null && restore.gameObject.activeInHierarchy
                    && restore.transform.Find("OKButton").gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f));
                Assert.Contains(restore.GetComponentsInChildren<ItemBarBase>(), b => b.NameLabel.text.StartsWith("アステラソード"));
                Assert.Equal("取り出す", restore.transform.Find("OKButton/Label").GetComponent<UILabel>().text);
                Player.Click(restore.transform.Find("OKButton").gameObject);
                string restored = "アイテムを取り出しました。";
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<UnityEngine.UI.Text>()
                    .Any(t => t.text == restored && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 10f));
                Assert.Empty(alice.ElementCase);
                Assert.Equal(2020, Assert.Single(alice.Bag).No);
            }
            finally
            {
                lock (alice.ElementCase) alice.ElementCase.Clear();
                if (ElementCaseManager.inst != null) Object.Destroy(ElementCaseManager.inst.gameObject);
                alice.Level = 1;
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
                ItemServer.Leave();
            }
        }

        // the element case from the menu (no NPC: the code reads no NPC's name then) is refused below its release level too
        [Fact]
        public void ElementCaseFromTheMenuIsRefusedBelowTheReleaseLevel()
        {
            FieldWorld.Enter();
            ItemServer.Hold((2001, 1));
            try
            {
                GameObject select = Launch();
                Player.Click(select.transform.Find("ElementCaseButton").gameObject);
                OkWindowExec refusal = null;
                Assert.True(FieldWorld.Run(() => (refusal = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.NotNull(Object.FindObjectOfType<ElementCaseManager>());
                Player.Click(refusal.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<ElementCaseManager>() == null && select == null, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        // the element case from the main menu at its release level (20 without a Consts row; the server's character is raised
        // to it): the case menu's element case button opens the case; with no element item held the first opening says so,
        // and the case then shows what it adds (ELEMENTCASE_GET_STATUS: nothing is kept in it, so +0% each); its expansion
        // bar offers the AC shop's expansion ticket (Consts ElementCaseLimitExtendItem, inventory_expand) for 200 coins,
        // and back leads to the case again; with the ticket held, the bar asks whether to use it, and yes uses it: the case
        // then holds its limit of places (Consts ElementCaseLimitExtendMax) and offers no more expansion
        [Fact]
        public void ElementCaseFromTheMainMenuShowsWhatItAdds()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            Character alice = ItemServer.Alice;
            alice.Level = 20;
            try
            {
                CommonApi.GetCharaStatusStart(res => { });
                Assert.True(FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 20, 5f));
                // the menu's category closed, as a tap beside it does: its buttons check their level again when it reopens
                ((UGUI.MainUI)UIManager.inst.mainUI).transform.Find("MainMenuPanel").GetComponent<UGUI.MainMenuCategory>().CloseCurrentCategory(true);
                GameObject select = FieldWorld.Open(MainMenuExec.UIManagerKind.CASE_SELECT);
                Assert.NotNull(select);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(select.transform.Find("ElementCaseButton").gameObject);
                OkWindowExec notice = null;
                if (FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null, 3f))
                {
                    Assert.Contains("属性ケースが使えるようになりました。", notice.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                    Player.Click(notice.transform.Find("Button").gameObject);
                }
                ElementCaseSelectMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<ElementCaseSelectMenu>()) != null && menu.gameObject.activeInHierarchy, 10f));
                string added = ElementCaseManager.inst.GetTotalAddStatusString();
                Assert.Contains(StringTable.GetStringTable(StringTable.TableData.CRYSTALCASE_EL_FLAME) + " +0% +0%", added);
                Assert.True(FieldWorld.Run(() => menu.transform.Find("SynthesisMode/ItemDescPanel").GetComponent<ItemDescPanel>().DescText == added, 5f));
                // the item detail's and the addition's pages, then the close button ends the case
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null, 5f));
                Player.Click(menu.GetComponentsInChildren<ElementItemInfoBar>().Single(b => b.Type == ElementItemInfoBar.BarType.Expand).gameObject);
                AcShopBuy.AsksForCoinsAndGoesBack(AcShopBuy.Shows<AcShopItemBuyDialog>("属性の石保管枠拡張チケット", 200));
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 5f), "the case did not come back");
                Assert.EndsWith(" 0/10", menu.transform.Find("AmountLabel").GetComponent<UILabel>().text);
                BagItem ticket = ItemServer.Hold((5132, 1))[0];    // bought before
                Player.Click(menu.GetComponentsInChildren<ElementItemInfoBar>().Single(b => b.Type == ElementItemInfoBar.BarType.Expand).gameObject);
                YesNoExec use = null;
                Assert.True(FieldWorld.Run(() => (use = Object.FindObjectOfType<YesNoExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the ticket's use was not asked");
                Player.Click(use.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => menu.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null
                    && menu.transform.Find("AmountLabel").GetComponent<UILabel>().text.EndsWith(" 0/15"), 10f), "the case was not expanded");
                Assert.Null(alice.FindItem(ticket.Uid));
                Assert.DoesNotContain(menu.GetComponentsInChildren<ElementItemInfoBar>(), b => b.Type == ElementItemInfoBar.BarType.Expand);
                Player.Click(menu.transform.Find("ButtonMode2/DetailButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.transform.Find("DetailMode").gameObject.activeSelf && !menu.transform.Find("SynthesisMode").gameObject.activeSelf, 5f));
                Player.Click(menu.transform.Find("ButtonMode2/SynthesisButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu.transform.Find("SynthesisMode").gameObject.activeSelf, 5f));
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && ElementCaseManager.inst == null, 5f), "the case did not close");
            }
            finally
            {
                if (ElementCaseManager.inst != null) Object.Destroy(ElementCaseManager.inst.gameObject);
                alice.Level = 1;
                alice.ElementCasePlaces = 0;
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
                ItemServer.Leave();
            }
        }
    }
}
