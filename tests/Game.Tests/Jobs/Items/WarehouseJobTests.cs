using System.Linq;
using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Items
{
    [Collection("Field")]
    public class WarehouseJobTests
    {
        // the warehouse keeper (5001): the jellies' bar of the bag deposits all 7, the warehouse lists them; their bar there
        // draws them back to the bag; the close button closes the warehouse
        [Fact]
        public void WarehouseKeeperDepositsTheJelliesAndDrawsThemBack()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((1001, 3), (4001, 7));
            Character alice = ItemServer.Alice;
            lock (alice.Bag) alice.Garage.Clear();
            try
            {
                var (deposit, drawer) = OpenKeeper();
                string frames = "/" + FieldWorld.Server.Settings.NewCharacter.GarageFrames;
                UILabel kept = drawer.transform.Find("m_BagFrameValLabel").GetComponent<UILabel>();
                Assert.Equal(new long[] { held[0].Uid, held[1].Uid }, deposit.BagItemList.ConvertAll(b => b.itemUniqueNo).ToArray());
                Assert.Equal("0" + frames, kept.text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(Bar(deposit, held[1].Uid).gameObject);

                Assert.True(FieldWorld.Run(() => drawer.IsInit && kept.text == "1" + frames, 10f));
                Assert.Equal(new[] { held[0].Uid }, alice.Bag.Select(b => b.Uid).ToArray());
                ItemBarBase stored = Bar(drawer, held[1].Uid);
                Assert.Equal(7, stored.ItemInfo.itemCount);
                Assert.Equal(GlobalResources.instance.itemData.find(4001).jpName, stored.transform.Find("m_NameLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(stored.transform.Find("m_NameLabel").GetComponent<UILabel>().text);

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(stored.gameObject);
                Assert.True(FieldWorld.Run(() => drawer.IsInit && kept.text == "0" + frames && deposit.BagItemList.Count == 2, 10f));
                Assert.Empty(alice.Garage);
                Assert.Equal(7, alice.Bag.Single(b => b.No == 4001).Count);

                // its close button closes both windows and gives the field back
                Player.Click(deposit.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<WarehouseWindowManager>() == null && UIManager.MainUIVisible, 5f), "the warehouse did not close");
            }
            finally
            {
                WarehouseWindowManager manager = Object.FindObjectOfType<WarehouseWindowManager>();
                if (manager != null) manager.CloseAll();
                lock (alice.Bag) alice.Garage.Clear();
                ItemServer.Leave();
            }
        }

        // the warehouse keeper with the count choice ticked: the jellies' bar asks how many (all 7 first); two taps down and
        // OK deposit 5, and 2 stay in the bag
        [Fact]
        public void WarehouseKeeperDepositsTheCountChosen()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((4001, 7));
            Character alice = ItemServer.Alice;
            lock (alice.Bag) alice.Garage.Clear();
            try
            {
                var (deposit, drawer) = OpenKeeper();
                Player.Click(drawer.transform.Find("CountCheckBox").gameObject);
                Assert.True(drawer.IsSelectCount);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(Bar(deposit, held[0].Uid).gameObject);

                WarehouseCountOnlyWindow count = null;
                Assert.True(FieldWorld.Run(() => (count = Object.FindObjectOfType<WarehouseCountOnlyWindow>()) != null, 5f));
                UIInput number = count.transform.Find("CountInput").GetComponent<UIInput>();
                Assert.Equal("7", number.text);
                foreach (string tap in new[] { "DownButton", "DownButton", "OKButton" })
                {
                    FieldWorld.Run(() => false, 0.2f);
                    Player.Click(count.transform.Find(tap).gameObject);
                }
                Assert.True(FieldWorld.Run(() => drawer.IsInit && deposit.IsInit && alice.Garage.Count == 1, 10f));
                Assert.Equal(5, alice.Garage.Single().Count);
                Assert.Equal(2, alice.Bag.Single().Count);
                Assert.True(FieldWorld.Run(() => drawer.GetComponentsInChildren<ItemBarBase>().Any(b => b.gameObject.activeInHierarchy && !b.IsNoneBar && b.ItemInfo.itemCount == 5), 10f));
            }
            finally
            {
                WarehouseWindowManager manager = Object.FindObjectOfType<WarehouseWindowManager>();
                if (manager != null) manager.CloseAll();
                FieldWorld.Run(() => false, 0.2f);
                PlayerPrefs.SetInt("IsCountCheck", 0);    // the choice is kept for the next visit: unticked again
                lock (alice.Bag) alice.Garage.Clear();
                ItemServer.Leave();
            }
        }

        // the warehouse keeper in the detail mode (its tick taken off): the jellies' bar shows them with the count to deposit
        // (all 7 first); two taps down and OK deposit 5, which the keeper's window tells, and 2 stay in the bag; the stored
        // bar draws the 5 back the same way
        [Fact]
        public void WarehouseKeeperInTheDetailModeDepositsTheCountChosenAndDrawsItBack()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((4001, 7));
            Character alice = ItemServer.Alice;
            lock (alice.Bag) alice.Garage.Clear();
            try
            {
                var (deposit, drawer) = OpenKeeper();
                Player.Click(drawer.transform.Find("DetailCheckBox").gameObject);
                Assert.True(drawer.IsOpenDetail);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(Bar(deposit, held[0].Uid).gameObject);

                WarehouseDepositCountWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<WarehouseDepositCountWindow>()) != null, 5f));
                UILabel number = detail.transform.Find("CountInput/Input/Label").GetComponent<UILabel>();
                Assert.Equal("7", number.text);
                foreach (string tap in new[] { "CountInput/DownButton", "CountInput/DownButton", "OKButton" })
                {
                    FieldWorld.Run(() => false, 0.3f);
                    Player.Click(detail.transform.Find(tap).gameObject);
                }
                OKWindow told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindow>()) != null, 10f));
                Assert.Equal(5, alice.Garage.Single().Count);
                Assert.Equal(2, alice.Bag.Single().Count);
                string text = string.Format(Object.FindObjectOfType<WarehouseWindowManager>().m_TextDict[(int)WarehouseWindowManager.TEXT_KEY.DPCD_SUCCESS_MSG],
                    GlobalResources.instance.itemData.find(4001).jpName, 5);
                Assert.NotEmpty(text);
                Assert.Equal(text, told.transform.Find("Message").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(told.transform.Find("OKButton").gameObject);
                ItemBarBase stored = null;
                Assert.True(FieldWorld.Run(() => deposit.gameObject.activeInHierarchy && drawer.IsInit && (stored = drawer.GetComponentsInChildren<ItemBarBase>()
                    .FirstOrDefault(b => b.gameObject.activeInHierarchy && !b.IsNoneBar && b.ItemInfo.itemCount == 5)) != null, 10f));

                // drawn back the same way: the stored jellies' bar, all 5, OK
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(stored.gameObject);
                WarehouseDrawerCountWindow draw = null;
                Assert.True(FieldWorld.Run(() => (draw = Object.FindObjectOfType<WarehouseDrawerCountWindow>()) != null, 5f));
                Assert.Equal("5", draw.transform.Find("CountInput/Input/Label").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.ITEM_LOCK), draw.transform.Find("LockButton/Label").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.3f);
                Player.Click(draw.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindow>()) != null, 10f));
                Assert.Empty(alice.Garage);
                Assert.Equal(7, alice.Bag.Single().Count);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(told.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => deposit.gameObject.activeInHierarchy && drawer.IsInit && deposit.IsInit, 10f));
            }
            finally
            {
                WarehouseWindowManager manager = Object.FindObjectOfType<WarehouseWindowManager>();
                if (manager != null) manager.CloseAll();
                FieldWorld.Run(() => false, 0.2f);
                PlayerPrefs.SetInt("IsDetailCheck", 1);    // the mode is kept for the next visit: ticked again
                lock (alice.Bag) alice.Garage.Clear();
                ItemServer.Leave();
            }
        }

        // the talk key before the warehouse keeper (5001): its bag and warehouse windows, once both are ready
        static (WarehouseDepositWindow, WarehouseDrawerWindow) OpenKeeper()
        {
            FieldNpc.Talk(5001);
            WarehouseDepositWindow deposit = null;
            WarehouseDrawerWindow drawer = null;
            Assert.True(FieldWorld.Run(() => (deposit = Object.FindObjectOfType<WarehouseDepositWindow>()) != null && deposit.IsInit
                && (drawer = Object.FindObjectOfType<WarehouseDrawerWindow>()) != null && drawer.IsInit, 10f));
            return (deposit, drawer);
        }

        // the bar of a window listing the item
        static ItemBarBase Bar(Component window, long uid)
        {
            return window.GetComponentsInChildren<ItemBarBase>().Single(b => b.gameObject.activeInHierarchy && !b.IsNoneBar && b.ItemInfo.itemUniqueNo == uid);
        }

        // the gold warehouse keeper (168): deposit, 1000 G typed in, OK: the warehouse keeps 950 G (5 % commission)
        [Fact]
        public void GoldWarehouseKeepsTheMoneyDepositedLessItsCommission()
        {
            FieldWorld.Enter();
            ItemServer.Hold();
            Character alice = ItemServer.Alice;
            alice.Money = 3000;
            Account account = FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
            account.BankMoney = 0;
            try
            {
                FieldNpc.Talk(168);
                FieldNpc.ReadToTheEnd();
                Warehouse.UI.WarehouseSelectWindow select = null;
                Assert.True(FieldWorld.Run(() => (select = Object.FindObjectOfType<Warehouse.UI.WarehouseSelectWindow>()) != null, 10f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(select.transform.Find("OneButton").gameObject);

                // the first deposit tells the commission first
                GoldWarehouse.UI.GoldWarehouseInputWindow input = null;
                OkWindowExec notice = null;
                Assert.True(FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null || (input = Object.FindObjectOfType<GoldWarehouse.UI.GoldWarehouseInputWindow>()) != null, 10f));
                if (notice != null) Player.Click(notice.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => (input = Object.FindObjectOfType<GoldWarehouse.UI.GoldWarehouseInputWindow>()) != null && ConnectingDialogBase.Inst == null, 10f));

                // 1000 typed and entered: the OK button takes it
                UIInput money = input.transform.Find("InputMoney").GetComponent<UIInput>();
                money.selected = true;
                money.text = "1000";
                Input.SetKey((KeyCode)13, true);
                FieldWorld.Run(() => false, 0.1f);
                Input.SetKey((KeyCode)13, false);
                Assert.True(FieldWorld.Run(() => input.transform.Find("EnterButton").GetComponent<Collider>().enabled, 5f));
                Player.Click(input.transform.Find("EnterButton").gameObject);
                GoldWarehouse.UI.GoldWarehouseConfirmWindow confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<GoldWarehouse.UI.GoldWarehouseConfirmWindow>()) != null, 5f));
                Player.Click(confirm.transform.Find("YesButton").gameObject);

                GoldWarehouse.UI.GoldWarehouseResultWindow result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<GoldWarehouse.UI.GoldWarehouseResultWindow>()) != null, 10f));
                Assert.Equal(950, account.BankMoney);
                Assert.Equal(2000, alice.Money);

                // its OK ends the talk
                Player.Click(result.transform.Find("OkButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<Warehouse.UI.WarehouseSelectWindow>() == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        // the avatar warehouse keeper (162): deposit, the straw hat (an avatar of the bag), OK: the warehouse keeps it
        [Fact]
        public void AvatarWarehouseKeepsTheAvatarDeposited()
        {
            FieldWorld.Enter();
            BagItem[] held = ItemServer.Hold((6001, 1), (1001, 3));
            Account account = FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
            lock (account.AvatarGarage) account.AvatarGarage.Clear();
            try
            {
                FieldNpc.Talk(162);
                FieldNpc.ReadToTheEnd();
                AvatarWareHouse.AvatarWarehouseTopMenu top = null;
                Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseTopMenu>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(top.transform.Find("DepositButton").gameObject);

                // the bag's avatars: the hat only; chosen, OK
                AvatarWareHouse.AvatarWarehouseDepositMenu deposit = null;
                ItemBarBase[] bars = null;
                Assert.True(FieldWorld.Run(() => (deposit = Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseDepositMenu>()) != null
                    && (bars = deposit.GetComponentsInChildren<ItemBarBase>().Where(b => b.gameObject.activeInHierarchy && !b.IsNoneBar).ToArray()).Length > 0, 10f));
                Assert.Equal(new[] { held[0].Uid }, bars.Select(b => b.ItemInfo.itemUniqueNo).ToArray());
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(bars[0].gameObject);
                Assert.True(FieldWorld.Run(() => deposit.transform.Find("OKButton").gameObject.activeInHierarchy, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(deposit.transform.Find("OKButton").gameObject);

                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal(new[] { held[0].Uid }, account.AvatarGarage.Select(b => b.Uid).ToArray());
                Assert.DoesNotContain(ItemServer.Alice.Bag, b => b.Uid == held[0].Uid);
                Player.Click(done.transform.Find("Button").gameObject);

                // the close buttons end the talk
                Assert.True(FieldWorld.Run(() => deposit.gameObject.activeInHierarchy, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(deposit.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => deposit == null && top.gameObject.activeInHierarchy, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(top.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => top == null && !SceneManager.invalidGamePlay, 5f));
            }
            finally { ItemServer.Leave(); }
        }

        // the avatar warehouse keeper (162): draw, the straw hat kept in the warehouse, OK: it goes back into the bag, told in an
        // OK window; the close buttons end the talk
        [Fact]
        public void AvatarWarehouseDrawsTheAvatarBackIntoTheBag()
        {
            FieldWorld.Enter();
            ItemServer.Hold((1001, 3));
            Account account = FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
            lock (account.AvatarGarage)
            {
                account.AvatarGarage.Clear();
                account.AvatarGarage.Add(new BagItem { Uid = 88101, No = 6001, Count = 1 });   // deposited before
            }
            try
            {
                FieldNpc.Talk(162);
                FieldNpc.ReadToTheEnd();
                AvatarWareHouse.AvatarWarehouseTopMenu top = null;
                Assert.True(FieldWorld.Run(() => (top = Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseTopMenu>()) != null && ConnectingDialogBase.Inst == null, 10f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(top.transform.Find("DrawerButton").gameObject);

                AvatarWareHouse.AvatarWarehouseDrawerMenu drawer = null;
                ItemBarBase[] bars = null;
                Assert.True(FieldWorld.Run(() => (drawer = Object.FindObjectOfType<AvatarWareHouse.AvatarWarehouseDrawerMenu>()) != null
                    && (bars = drawer.GetComponentsInChildren<ItemBarBase>().Where(b => b.gameObject.activeInHierarchy && !b.IsNoneBar).ToArray()).Length > 0, 10f), "nothing to draw listed");
                Assert.Equal(new long[] { 88101 }, bars.Select(b => b.ItemInfo.itemUniqueNo).ToArray());
                Assert.Equal(GlobalResources.instance.itemData.find(6001).jpName, drawer.transform.Find("RightTitleLabel").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(drawer.transform.Find("OKButton").gameObject);

                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the draw was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable((StringTable.TableData)5458), GlobalResources.instance.itemData.find(6001).jpName),
                    done.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Empty(account.AvatarGarage);
                Assert.Contains(ItemServer.Alice.Bag, b => b.No == 6001);
                Player.Click(done.transform.Find("Button").gameObject);

                Assert.True(FieldWorld.Run(() => drawer.gameObject.activeInHierarchy, 5f));
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(drawer.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => drawer == null && top.gameObject.activeInHierarchy, 5f), "the top menu did not come back");
                FieldWorld.Run(() => false, 0.2f);
                Player.Click(top.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => top == null && !SceneManager.invalidGamePlay && UIManager.MainUIVisible, 5f));
            }
            finally
            {
                lock (account.AvatarGarage) account.AvatarGarage.Clear();
                ItemServer.Leave();
            }
        }
    }
}
