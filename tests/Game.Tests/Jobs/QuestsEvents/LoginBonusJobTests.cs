using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the days of login a test needs past the one a new account has are set on the server stand-in's character, and put back
    [Collection("Field")]
    public class LoginBonusJobTests
    {
        [Fact]
        public void LoginBonusOpensFromTheMenuOnThePageOfTheTotalLoginDayTheServerSent()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            int gained = alice.TotalBonuses, logins = alice.LoginDays;
            alice.TotalBonuses = 33;
            alice.LoginDays = 40;
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.BORNUS);
                Assert.NotNull(window);
                // it opens on the continued-login page; the total button turns to the total list
                Transform continued = window.transform.Find("LoginContinueRoot"), total = window.transform.Find("LoginTotalRoot");
                Assert.True(FieldWorld.Run(() => continued.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 10f));
                Assert.False(total.gameObject.activeSelf);
                FieldWorld.Tap(window.transform.Find("LoginTotalButton").gameObject);
                Assert.True(total.gameObject.activeSelf);
                Assert.False(continued.gameObject.activeSelf);
                // 33 bonuses gained: the total list shows its 2nd page of 30 days, 31..60
                LoginBonusTotalChip[] chips = window.GetComponentsInChildren<LoginBonusTotalChip>();
                Assert.Equal(30, chips.Length);
                Assert.Equal(31, chips[0].Day);
                Assert.Equal(60, chips.Last().Day);
                Assert.Equal("31", chips[0].transform.Find("DayLabel").GetComponent<UILabel>().text);
                // the continued-login button turns back, the OK button closes and gives the field back
                FieldWorld.Tap(window.transform.Find("LoginContinueButton").gameObject);
                Assert.True(continued.gameObject.activeSelf);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.OKBUTTON), window.transform.Find("CloseButton/Label").GetComponent<UILabel>().text);
                FieldWorld.Tap(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f));
            }
            finally { alice.TotalBonuses = gained; alice.LoginDays = logins; FieldWorld.Leave(); }
        }

        // the continued-login page lists the seven days of Consts EverydayLoginBonusItem1..7 under their day names
        // (LoginBonusUI3..9); one daily bonus gained in a row (set on the server stand-in, whatever day the run crossed into):
        // the first day's bonus is gained, the others not yet
        [Fact]
        public void TheContinuedLoginPageListsTheSevenDaysWithTheirBonuses()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            int inRow = alice.DailyBonusesInRow;
            alice.DailyBonusesInRow = 1;
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.BORNUS);
                LoginRewardBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = window.GetComponentsInChildren<LoginRewardBar>(true)).Length == 7, 10f));
                string[] days = Enumerable.Range(3, 7).Select(n => StringTable.StringTableGetValue("LoginBonusUI" + n)).ToArray();
                Assert.DoesNotContain(days, d => string.IsNullOrEmpty(d));
                Assert.Equal(days, bars.Select(b => b.transform.Find("DaysLabel").GetComponent<UILabel>().text).ToArray());
                Assert.Equal("ポーション ×1", bars[0].transform.Find("RewardLabel").GetComponent<UILabel>().text);
                Assert.True(bars[0].Icon.enabled);
                Assert.False(bars[1].Icon.enabled);
            }
            finally { alice.DailyBonusesInRow = inRow; FieldWorld.Leave(); }
        }

        // a login (NetManager's, as the channel change does it) on the day's first login is told the day's bonus by the
        // server (EVERYDAYLOGIN_NOTIFY, one login in a row: the first day's potion); Alice's last login is put on the day
        // before on the server, since the field world logged her in today already, and her last daily bonus long before
        // (a new row), whatever day the run crossed into
        [Fact]
        public void TheDaysFirstLoginTellsTheBonusOfTheDay()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            System.DateTime lastBonus = alice.LastBonusDay;
            alice.LastLoginDay = System.DateTime.Today.AddDays(-1);
            alice.LastBonusDay = default(System.DateTime);
            string told = StringTable.StringTableGetValue("LoginBonusUI3") + StringTable.GetStringTable(StringTable.TableData.HINT_MESSAGE5) + "\nポーション ×1\n";
            System.Func<bool> shown = () => Object.FindObjectsOfType<UnityEngine.UI.Text>()
                .Any(t => t.text.StartsWith(told) && t.GetComponentInParent<UGUI.InformTextWindow>() != null);
            try
            {
                Assert.True(FieldWorld.Run(() => !shown(), 10f));
                NetManager.inst.StartCoroutine(NetManager.inst.ChannelChange(NetManager.inst.channelNo));
                Assert.True(FieldWorld.Run(shown, 30f));
                Assert.Equal("1日目", StringTable.StringTableGetValue("LoginBonusUI3"));
                Assert.Equal(System.DateTime.Today, alice.LastLoginDay);
            }
            finally
            {
                alice.LastBonusDay = lastBonus;
                FieldWorld.Run(() => !NetManager.inst.isLoginWorking && NetManager.inst.isLogin, 30f);
                FieldWorld.Leave();
            }
        }

        // LoginBonuss: day 40 is the final day; day 3 gives 500 coins, 800 from the second cycle on
        [Fact]
        public void AfterTheFinalDayTheTotalLoginListStartsOverWithTheSecondCycleRewards()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            int gained = alice.TotalBonuses, logins = alice.LoginDays;
            alice.TotalBonuses = 45;    // the 5th day of the second cycle
            alice.LoginDays = 50;
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.BORNUS);
                LoginBonusTotalChip[] chips = null;
                Assert.True(FieldWorld.Run(() => (chips = window.GetComponentsInChildren<LoginBonusTotalChip>(true)).Length == 30 && chips[0].Day != 0, 10f));
                Assert.Equal(41, chips[0].Day);
                Assert.Equal("800", chips[2].transform.Find("CountLabel").GetComponent<UILabel>().text);
            }
            finally { alice.TotalBonuses = gained; alice.LoginDays = logins; FieldWorld.Leave(); }
        }

        // what the login does once in the field (NetManager): a daily bonus to receive puts the login bonus icon on the
        // menu and tells of the new delivery; the server gives it into the bag, once a day. Alice gained her last on the day
        // before, the third in a row (set on the server stand-in): today's is the fourth day's potion
        [Fact]
        public void DailyBonusAtLoginPutsTheBonusIconOnTheMenuAndTellsOfTheDelivery()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            Items.ItemServer.Hold();
            System.DateTime lastBonus = alice.LastBonusDay;
            int inRow = alice.DailyBonusesInRow, gained = alice.TotalBonuses;
            alice.LastBonusDay = System.DateTime.Today.AddDays(-1);
            alice.DailyBonusesInRow = 3;
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LoginBonus);
            try
            {
                GameSystem.inst.loginBonusReceive.ClearLoginBonusInfo();
                GameSystem.inst.loginBonusReceive.StartLoginBonusRequest(false);
                Assert.True(FieldWorld.Run(() => MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.LoginBonus), 10f));
                Assert.Equal(4, GameSystem.inst.loginBonusReceive.loginBonusResponse.dailyLoginBonusInfo.chainGainCount);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<UnityEngine.UI.Text>()
                    .Any(t => t.text == "新しい配達物が届きました。" && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 5f));
                // the potion (Consts EverydayLoginBonusItem4) is in the bag; a second ask the same day gives nothing
                Assert.Equal(new[] { (1001, 1) }, alice.Bag.Select(b => (b.No, b.Count)));
                Assert.Equal(System.DateTime.Today, alice.LastBonusDay);
                Assert.Equal(gained + 1, alice.TotalBonuses);
                // the icon tapped shows the continued login's seven days and tells the day's bonus; OK, then the window's OK (and the
                // total login's, for a total bonus) give the field back without the icon
                UGUI.MenuIcon icon = Object.FindObjectsOfType<UGUI.MenuIcon>().First(i => i.gameObject.activeInHierarchy && i.type == MenuIconDatas.IconKind.LoginBonus);
                Player.Click(icon.gameObject);
                NotifyLoginContinueWindow week = null;
                Assert.True(FieldWorld.Run(() => (week = Object.FindObjectOfType<NotifyLoginContinueWindow>()) != null, 5f), "the continued login was not shown");
                Assert.True(FieldWorld.Run(() => week.GetComponentsInChildren<LoginRewardBar>().Length == 7, 5f));
                OkWindowLoginBonusNotify told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowLoginBonusNotify>()) != null, 10f), "the bonus was not told");
                Assert.Equal(StringTable.GetStringTable((StringTable.TableData)382), told.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal("次回のボーナス", told.transform.Find("NextBonusMessage").GetComponent<UILabel>().text);
                FieldWorld.Tap(told.transform.Find("Button").gameObject);
                FieldWorld.Tap(week.transform.Find("OKButton").gameObject);
                NotifyLoginTotalWindow total = null;
                if (FieldWorld.Run(() => (total = Object.FindObjectOfType<NotifyLoginTotalWindow>()) != null, 2f))
                {
                    Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowLoginBonusNotify>()) != null, 10f), "the total bonus was not told");
                    FieldWorld.Tap(told.transform.Find("Button").gameObject);
                    FieldWorld.Tap(total.transform.Find("OKButton").gameObject);
                }
                Assert.True(FieldWorld.Run(() => !MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.LoginBonus) && UIManager.MainUIVisible
                    && Object.FindObjectOfType<NotifyLoginTotalWindow>() == null, 5f), "the field did not come back");
                GameSystem.inst.loginBonusReceive.ClearLoginBonusInfo();
                GameSystem.inst.loginBonusReceive.StartLoginBonusRequest(false);
                FieldWorld.Run(() => false, 1f);
                Assert.Null(GameSystem.inst.loginBonusReceive.loginBonusResponse);
                Assert.Single(alice.Bag);
            }
            finally
            {
                Items.ItemServer.Hold();
                alice.LastBonusDay = lastBonus;
                alice.DailyBonusesInRow = inRow;
                alice.TotalBonuses = gained;
                MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LoginBonus);
                GameSystem.inst.loginBonusReceive.ClearLoginBonusInfo();
                FieldWorld.Leave();
            }
        }
    }
}
