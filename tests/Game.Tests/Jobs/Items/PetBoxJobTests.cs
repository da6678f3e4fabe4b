using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class PetBoxJobTests
    {
        // the pet keeper (131), first visit: the first-pet notice, then the gift lists the pets of Consts FirstGiftPetNo
        // with the first one's status; enter, OK: the slime is the character's; the pet box opens with it and closes; the next
        // visit opens the box at once (the first-pet title cleared)
        [Fact]
        public void PetKeeperGivesTheFirstPet()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            ItemServer.Alice.FirstPet = 0;
            try
            {
                FieldNpc.Talk(131);
                FieldNpc.ReadToTheEnd();
                OkWindowExec notice = null;
                Assert.True(FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(notice.transform.Find("Button").gameObject);

                PetGiftWindow gift = null;
                Assert.True(FieldWorld.Run(() => (gift = Object.FindObjectOfType<PetGiftWindow>()) != null
                    && gift.transform.Find("StatusWindow/StateDescPanel").GetComponent<ItemDescPanel>().DescText.Contains("ぷるぷる"), 10f));
                Assert.Equal(new[] { 1, 2 }, gift.GetComponentsInChildren<PetBar>().Select(b => b.PetData.pet_no).ToArray());
                Assert.Contains(":120\n", gift.transform.Find("StatusWindow/StateDescPanel").GetComponent<ItemDescPanel>().DescText);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(gift.transform.Find("StatusWindow/EnterButton").gameObject);

                PetStatusWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectsOfType<PetStatusWindow>().FirstOrDefault(w => w.transform.parent.GetComponent<PetGiftWindow>() == null)) != null, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(confirm.transform.Find("OkButton").gameObject);

                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                string given = StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Window_Over_Message);
                Assert.NotEmpty(given);
                Assert.Equal(given, done.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.Pet_Gift_Window_Over_Title), done.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(1, ItemServer.Alice.FirstPet);
                Assert.Equal(new[] { 1 }, ItemServer.Alice.Pets.Select(p => p.No).ToArray());
                Assert.Contains(1, ItemServer.Alice.PetCollection);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(done.transform.Find("Button").gameObject);

                PetManageWindow box = null;
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<PetManageWindow>()) != null && ConnectingDialogBase.Inst == null, 5f));
                FieldWorld.Run(() => false, 0.5f);
                string count = string.Format(StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_BOX_COUNT), 1);
                Assert.NotEqual(string.Format(StringTable.GetStringTable(StringTable.TableData.PET_MANAGE_BOX_COUNT), 0), count);
                Assert.Equal(count, box.transform.Find("BoxButton/Label").GetComponent<UILabel>().text);
                Player.Click(box.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => box == null && !SceneManager.invalidGamePlay, 5f));

                FieldNpc.Talk(131);
                FieldNpc.ReadToTheEnd();
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<PetManageWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                Assert.Null(Object.FindObjectOfType<OkWindowExec>());
                Assert.Null(Object.FindObjectOfType<PetGiftWindow>());
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(box.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => box == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                ItemServer.Alice.FirstPet = 0;
                lock (ItemServer.Alice.Pets) ItemServer.Alice.Pets.Clear();
                ItemServer.Leave();
            }
        }

        // the pet box's food: the slime walking with Alice (the server's pet, given and taken out of the box, which a new
        // character has not) eats the 6 slime jellies of the bag (PetFoodItems.json, 10 exp each): the server takes them and
        // gives the pet 60 exp, which raises it to level 2 (PetLevels.json: 50 exp to level 2, 120 to level 3), and the
        // result shows it at level 2 with 10 of the 70 exp to level 3 (14 %)
        [Fact]
        public void PetBoxFeedsTheSlimeSixJellies()
        {
            FieldWorld.Enter();
            ItemServer.Hold((4001, 6));
            Character alice = ItemServer.Alice;
            alice.FirstPet = 1;
            Pet slime = new Pet { Uid = 1, No = 1, Taken = true };
            lock (alice.Pets) alice.Pets.Add(slime);
            try
            {
                FieldNpc.Talk(131);
                FieldNpc.ReadToTheEnd();
                PetManageWindow box = null;
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<PetManageWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(box.transform.Find("FoodButton").gameObject);

                PetFoodChooseMenu choose = null;
                PetFoodBar jellies = null;
                Assert.True(FieldWorld.Run(() => (choose = Object.FindObjectOfType<PetFoodChooseMenu>()) != null
                    && (jellies = choose.GetComponentsInChildren<PetFoodBar>().FirstOrDefault(b => b.ItemInfo.itemNo == 4001)) != null, 10f));
                Assert.Equal(6, jellies.ItemInfo.itemCount);
                Player.Click(jellies.gameObject);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(choose.transform.Find("OKButton").gameObject);
                PetFoodUseConfirmMenu confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<PetFoodUseConfirmMenu>()) != null, 5f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(confirm.transform.Find("OKButton").gameObject);

                PetSynthesisResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<PetSynthesisResultWindow>()) != null, 10f));
                Assert.Equal((2, 10), (slime.Level, slime.Exp));
                Assert.Empty(alice.Bag);
                Assert.Equal("結果", result.transform.Find("m_TitleLabel").GetComponent<UILabel>().text);
                Assert.True(FieldWorld.Run(() => result.transform.Find("m_ResultPetBar").GetComponentInChildren<ItemDescPanel>().DescText.Contains("Lv[FFFF00]2[FFFFFF]([FFFF00]14[FFFFFF]%)"), 5f));
                Player.Click(result.transform.Find("OkButton").gameObject);

                // back in the box, which closes
                Assert.True(FieldWorld.Run(() => box.gameObject.activeInHierarchy && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(box.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => box == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                alice.FirstPet = 0;
                lock (alice.Pets) alice.Pets.Clear();
                ItemServer.Leave();
            }
        }

        // the pet box (the manage window's box button) lists the slime in the box, 1 of its 20 frames; its walk button takes it
        // out (PET_CHANGE_STATE), told in an OK window; back gives the manage window, whose synthesis button opens the
        // synthesis / evolution menu listing the slime (below its highest level); back closes both
        [Fact]
        public void PetBoxTakesTheSlimeOutAndTheSynthesisMenuListsIt()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            Character alice = ItemServer.Alice;
            alice.FirstPet = 1;                        // the slime in the box, which a new character has not
            Pet slime = new Pet { Uid = 1, No = 1 };
            lock (alice.Pets) alice.Pets.Add(slime);
            try
            {
                FieldNpc.Talk(131);
                FieldNpc.ReadToTheEnd();
                PetManageWindow manage = null;
                Assert.True(FieldWorld.Run(() => (manage = Object.FindObjectOfType<PetManageWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(manage.transform.Find("BoxButton").gameObject);

                PetBoxWindow box = null;
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<PetBoxWindow>()) != null && ConnectingDialogBase.Inst == null
                    && box.transform.Find("Right/TitleLabel").GetComponent<UILabel>().text != string.Empty, 10f), "no pet box");
                Assert.Equal(string.Format(StringTable.GetStringTable((StringTable.TableData)3994), 1, FieldWorld.Server.Settings.NewCharacter.PetBoxFrames),
                    box.transform.Find("Left/TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(new[] { 1 }, box.GetComponentsInChildren<PetBar>().Select(b => b.PetData.pet_no).ToArray());
                Player.Click(box.transform.Find("Right/StrollButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the walk was not told");
                Assert.Contains(string.Format(StringTable.GetStringTable((StringTable.TableData)4003), "スライム"), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.True(slime.Taken);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => box.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the box did not come back");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(box.transform.Find("Left/BackButton").gameObject);

                Assert.True(FieldWorld.Run(() => box == null && manage.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the manage window did not come back");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(manage.transform.Find("CreEvoButton").gameObject);
                PetSynEvoMenuWindow synthesis = null;
                Assert.True(FieldWorld.Run(() => (synthesis = Object.FindObjectOfType<PetSynEvoMenuWindow>()) != null, 10f), "no synthesis menu");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.PET_RISP_WORD_41), synthesis.transform.Find("Text").GetComponent<UILabel>().text);
                Assert.Equal(new[] { 1 }, synthesis.GetComponentsInChildren<PetBar>().Select(b => b.PetData.pet_no).ToArray());
                Player.Click(synthesis.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => synthesis == null && manage.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the manage window did not come back");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(manage.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => manage == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                alice.FirstPet = 0;
                lock (alice.Pets) alice.Pets.Clear();
                ItemServer.Leave();
            }
        }

        // selling a pet from the pet box: Alice keeps the slime and a wolf (which a new character has not); the wolf chosen,
        // its sell button asks with its price (Pets.json sell_price 200); sold: the server takes the wolf and pays 200 G, which
        // the client's money holds too (the status it is told), the OK window says so, and the box gives the manage window
        // back; its sell button lists the pets for sale (the slime and a second wolf) with the money held, the wolf tapped goes
        // to the sale list with its price, sold the same way the list closes and shows the new money when opened again
        [Fact]
        public void PetBoxSellsTheWolfForItsPrice()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            Character alice = ItemServer.Alice;
            alice.FirstPet = 1;
            alice.Money = 0;
            lock (alice.Pets) { alice.Pets.Add(new Pet { Uid = 1, No = 1 }); alice.Pets.Add(new Pet { Uid = 2, No = 2 }); alice.Pets.Add(new Pet { Uid = 3, No = 2 }); }
            try
            {
                FieldNpc.Talk(131);
                FieldNpc.ReadToTheEnd();
                PetManageWindow manage = null;
                Assert.True(FieldWorld.Run(() => (manage = Object.FindObjectOfType<PetManageWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(manage.transform.Find("BoxButton").gameObject);
                PetBoxWindow box = null;
                Assert.True(FieldWorld.Run(() => (box = Object.FindObjectOfType<PetBoxWindow>()) != null && ConnectingDialogBase.Inst == null
                    && box.GetComponentsInChildren<PetBar>().Length == 3, 10f), "no pet box");
                Player.Click(box.GetComponentsInChildren<PetBar>().Single(b => b.PetData.pet_uid == 2).gameObject);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && box.transform.Find("Right/SellButton").GetComponent<Collider>().enabled, 10f));
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(box.transform.Find("Right/SellButton").gameObject);

                PetSellConfirmMenu sell = null;
                Assert.True(FieldWorld.Run(() => (sell = Object.FindObjectOfType<PetSellConfirmMenu>()) != null, 5f), "no sale question");
                Assert.Equal("200G", sell.transform.Find("SellPriceValLabel").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(sell.transform.Find("OKButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the sale was not told");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.PET_SELL_RESULT_MSG), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(new long[] { 1, 3 }, alice.Pets.Select(p => p.Uid).ToArray());
                Assert.Equal(200, alice.Money);
                Assert.True(FieldWorld.Run(() => PlayerController.inst.playerStatus.money == 200, 5f), "the client's money did not change");
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => box == null && sell == null && manage.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the manage window did not come back");

                PetChooseMenu list = SellList(manage, "200G");
                Player.Click(list.GetComponentsInChildren<PetBar>().Single(b => b.PetData.pet_uid == 3).gameObject);
                Assert.Equal("200G", list.transform.Find("RightParamValLabel1").GetComponent<UILabel>().text);
                FieldWorld.Tap(list.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (sell = Object.FindObjectOfType<PetSellConfirmMenu>()) != null, 5f), "no sale question");
                FieldWorld.Tap(sell.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the sale was not told");
                FieldWorld.Tap(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => list == null && manage.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the list did not close");
                Assert.Equal(new long[] { 1 }, alice.Pets.Select(p => p.Uid).ToArray());
                list = SellList(manage, "400G");
                FieldWorld.Tap(list.transform.Find("CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => list == null && manage.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the list did not close");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(manage.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => manage == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                alice.FirstPet = 0;
                lock (alice.Pets) alice.Pets.Clear();
                ItemServer.Leave();
            }
        }

        // the manage window's sell button: the pets for sale, the money held shown
        static PetChooseMenu SellList(PetManageWindow manage, string money)
        {
            FieldWorld.Run(() => false, 0.5f);
            Player.Click(manage.transform.Find("SellButton").gameObject);
            PetChooseMenu list = null;
            Assert.True(FieldWorld.Run(() => (list = Object.FindObjectOfType<PetChooseMenu>()) != null && ConnectingDialogBase.Inst == null, 10f), "no sale list");
            Assert.Equal(money, list.transform.Find("RightParamValLabel2").GetComponent<UILabel>().text);
            FieldWorld.Run(() => false, 0.3f);
            return list;
        }

        // synthesis of two pets: Alice keeps the slime, a wolf of level 2 with 16 exp and a second wolf (which a new character
        // has not) and 1000 G; the synthesis menu lists them, the slime chosen and confirmed is the pet raised, the wolf the
        // material: its bar shows the exp it gives, its material_exp (Pets.json 20) and a third of the 66 exp it gathered
        // (PetLevels 50 to level 2), 42, and the server's calculation the same for its price, 200 G; the second wolf chosen too
        // and taken back out goes back to the list; synthesized, the server takes the wolf and the gold and gives the slime the
        // exp, which the result window shows; its OK ends in the pet box (the manage window), which closes
        [Fact]
        public void PetSynthesisFeedsTheWolfToTheSlime()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            Character alice = ItemServer.Alice;
            alice.FirstPet = 1;
            alice.Money = 1000;
            Pet slime = new Pet { Uid = 1, No = 1 };
            lock (alice.Pets) { alice.Pets.Add(slime); alice.Pets.Add(new Pet { Uid = 2, No = 2, Level = 2, Exp = 16 }); alice.Pets.Add(new Pet { Uid = 3, No = 2 }); }
            try
            {
                FieldNpc.Talk(131);
                FieldNpc.ReadToTheEnd();
                PetManageWindow manage = null;
                Assert.True(FieldWorld.Run(() => (manage = Object.FindObjectOfType<PetManageWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(manage.transform.Find("CreEvoButton").gameObject);
                PetSynEvoMenuWindow synEvo = null;
                Assert.True(FieldWorld.Run(() => (synEvo = Object.FindObjectOfType<PetSynEvoMenuWindow>()) != null
                    && synEvo.GetComponentsInChildren<PetBar>().Length == 3, 10f), "the synthesis menu did not list the pets");
                Player.Click(synEvo.GetComponentsInChildren<PetBar>().Single(b => b.PetData.pet_uid == 1).gameObject);
                PetStatusWindow status = null;
                Assert.True(FieldWorld.Run(() => (status = Object.FindObjectOfType<PetStatusWindow>()) != null, 5f));
                Assert.Equal("このペットを配合しますか？", status.transform.Find("Text").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(status.transform.Find("OkButton").gameObject);

                PetSynthesisMenu menu = null;
                MaterialPetBar wolf = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PetSynthesisMenu>()) != null && ConnectingDialogBase.Inst == null
                    && (wolf = menu.transform.Find("HavingPets").GetComponentsInChildren<MaterialPetBar>().FirstOrDefault(b => b.PetData.pet_uid == 2)) != null, 10f), "the wolf is not offered as material");
                Assert.Equal("42 Exp", wolf.transform.Find("ExpLabel").GetComponent<UILabel>().text);
                Player.Click(wolf.gameObject);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && menu.transform.Find("CostLabel").GetComponent<UILabel>().text == "200G", 10f), "no calculation");
                Assert.Equal("42Exp", menu.transform.Find("ExpLabel").GetComponent<UILabel>().text);
                Player.Click(menu.transform.Find("HavingPets").GetComponentsInChildren<MaterialPetBar>().Single(b => b.PetData.pet_uid == 3).gameObject);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && menu.transform.Find("CostLabel").GetComponent<UILabel>().text == "400G", 10f), "the second wolf was not chosen");
                Player.Click(menu.transform.Find("SelectedPets").GetComponentsInChildren<MaterialPetBar>().Single(b => b.PetData.pet_uid == 3).gameObject);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && menu.transform.Find("CostLabel").GetComponent<UILabel>().text == "200G", 10f), "the second wolf was not taken out");
                Assert.Equal(new long[] { 2 }, menu.transform.Find("SelectedPets").GetComponentsInChildren<MaterialPetBar>().Select(b => b.PetData.pet_uid).ToArray());
                Assert.Equal(new long[] { 3 }, menu.transform.Find("HavingPets").GetComponentsInChildren<MaterialPetBar>().Select(b => b.PetData.pet_uid).ToArray());
                Assert.Equal(3, alice.Pets.Count);
                Player.Click(menu.transform.Find("OKButton").gameObject);
                PetSynthesisConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<PetSynthesisConfirmWindow>()) != null, 5f), "no confirmation");
                Assert.Equal("200G", confirm.transform.Find("CostLabel").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(confirm.transform.Find("SynthesisButton").gameObject);

                PetSynthesisResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<PetSynthesisResultWindow>()) != null, 10f), "no result");
                Assert.Equal(new long[] { 1, 3 }, alice.Pets.Select(p => p.Uid).ToArray());
                Assert.Equal((1, 42), (slime.Level, slime.Exp));
                Assert.Equal(800, alice.Money);
                Assert.Equal("結果", result.transform.Find("m_TitleLabel").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(result.transform.Find("OkButton").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && menu == null && synEvo == null && manage.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the manage window did not come back");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(manage.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => manage == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                alice.FirstPet = 0;
                lock (alice.Pets) alice.Pets.Clear();
                ItemServer.Leave();
            }
        }

        // a slime at level 3, the last of its exp table (PetLevels.json, no level 4), fed the wolf: the synthesis menu shows it,
        // the server gives it the 42 exp (it stays at level 3) and the result window shows the slime before, Lv3 (0 %), and after
        [Fact]
        public void PetSynthesisFeedsTheWolfToASlimeAtItsTablesLastLevel()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            Character alice = ItemServer.Alice;
            alice.FirstPet = 1;
            alice.Money = 1000;
            Pet slime = new Pet { Uid = 1, No = 1, Level = 3 };
            lock (alice.Pets) { alice.Pets.Add(slime); alice.Pets.Add(new Pet { Uid = 2, No = 2, Level = 2, Exp = 16 }); }
            try
            {
                FieldNpc.Talk(131);
                FieldNpc.ReadToTheEnd();
                PetManageWindow manage = null;
                Assert.True(FieldWorld.Run(() => (manage = Object.FindObjectOfType<PetManageWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Tap(manage.transform.Find("CreEvoButton").gameObject);
                PetSynEvoMenuWindow synEvo = null;
                Assert.True(FieldWorld.Run(() => (synEvo = Object.FindObjectOfType<PetSynEvoMenuWindow>()) != null
                    && synEvo.GetComponentsInChildren<PetBar>().Length == 2, 10f), "the synthesis menu did not list the pets");
                Player.Click(synEvo.GetComponentsInChildren<PetBar>().Single(b => b.PetData.pet_uid == 1).gameObject);
                PetStatusWindow status = null;
                Assert.True(FieldWorld.Run(() => (status = Object.FindObjectOfType<PetStatusWindow>()) != null, 5f));
                FieldWorld.Tap(status.transform.Find("OkButton").gameObject);

                PetSynthesisMenu menu = null;
                MaterialPetBar wolf = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<PetSynthesisMenu>()) != null && ConnectingDialogBase.Inst == null
                    && (wolf = menu.transform.Find("HavingPets").GetComponentsInChildren<MaterialPetBar>().FirstOrDefault(b => b.PetData.pet_uid == 2)) != null, 10f), "the wolf is not offered as material");
                Player.Click(wolf.gameObject);
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && menu.transform.Find("CostLabel").GetComponent<UILabel>().text == "200G", 10f), "no calculation");
                Player.Click(menu.transform.Find("OKButton").gameObject);
                PetSynthesisConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<PetSynthesisConfirmWindow>()) != null, 5f), "no confirmation");
                FieldWorld.Tap(confirm.transform.Find("SynthesisButton").gameObject);

                PetSynthesisResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<PetSynthesisResultWindow>()) != null, 10f), "no result");
                Assert.Equal((3, 42), (slime.Level, slime.Exp));
                ItemDescPanel before = result.transform.Find("m_BasePetBar").GetComponentInChildren<ItemDescPanel>();
                ItemDescPanel after = result.transform.Find("m_ResultPetBar").GetComponentInChildren<ItemDescPanel>();
                Assert.True(FieldWorld.Run(() => before.DescText.StartsWith("スライム\nLv3(0%)") && after.DescText.StartsWith("スライム\nLv[FFFFFF]3"), 5f),
                    "the result window did not fill the slime's bars: '" + before.DescText + "' -> '" + after.DescText + "'");
                FieldWorld.Tap(result.transform.Find("OkButton").gameObject);
                Assert.True(FieldWorld.Run(() => result == null && manage.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f), "the manage window did not come back");
                FieldWorld.Tap(manage.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => manage == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally
            {
                alice.FirstPet = 0;
                lock (alice.Pets) alice.Pets.Clear();
                ItemServer.Leave();
            }
        }
    }
}
