using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    // the days of login are the tests' answers: a new account has logged in on one day only
    [Collection("Field")]
    public class LoginBonusJobTests
    {
        [Fact]
        public void LoginBonusOpensFromTheMenuOnThePageOfTheTotalLoginDayTheServerSent()
        {
            FieldWorld.Enter();
            int asked = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, (rq, so) =>
            {
                asked++;
                so.WriteInt(3);     // chain_total_gain_count
                so.WriteInt(3);     // chain_total_login_count
                so.WriteInt(33);    // total_login_gain_count
                so.WriteInt(40);    // total_login_count
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.BORNUS);
                Assert.NotNull(window);
                LoginBonusTotalChip[] chips = null;
                Assert.True(FieldWorld.Run(() => (chips = window.GetComponentsInChildren<LoginBonusTotalChip>(true)).Length == 30 && chips[0].Day != 0, 10f));
                // 33 bonuses gained: the total list shows its 2nd page of 30 days, 31..60
                Assert.Equal(2, asked);
                Assert.Equal(31, chips[0].Day);
                Assert.Equal(60, chips.Last().Day);
                // it opens on the continued-login page
                Assert.True(FieldWorld.Run(() => window.transform.Find("m_LoginContinueRootObj").gameObject.activeSelf, 2f));
                Assert.False(window.transform.Find("m_LoginTotalRootObj").gameObject.activeSelf);
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }

        // the continued-login page lists the seven days of Consts EverydayLoginBonusItem1..7 under their day names
        // (LoginBonusUI3..9); the server stand-in counts one login: the first day's bonus is gained, the others not yet
        [Fact]
        public void TheContinuedLoginPageListsTheSevenDaysWithTheirBonuses()
        {
            FieldWorld.Enter();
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
            finally { FieldWorld.Leave(); }
        }

        // a login (NetManager's, as the channel change does it) on the day's first login is told the day's bonus by the
        // server (EVERYDAYLOGIN_NOTIFY, one login in a row: the first day's potion); Alice's last login is put on the day
        // before on the server, since the field world logged her in today already
        [Fact]
        public void TheDaysFirstLoginTellsTheBonusOfTheDay()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.LastLoginDay = System.DateTime.Today.AddDays(-1);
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
                FieldWorld.Run(() => !NetManager.inst.isLoginWorking && NetManager.inst.isLogin, 30f);
                FieldWorld.Leave();
            }
        }

        // LoginBonuss: day 40 is the final day; day 3 gives 500 coins, 800 from the second cycle on
        [Fact]
        public void AfterTheFinalDayTheTotalLoginListStartsOverWithTheSecondCycleRewards()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, PacketType.PACKET_TYPE_EVERYDAYLOGIN_INFO, (rq, so) =>
            {
                so.WriteInt(3); so.WriteInt(3);
                so.WriteInt(45);    // 45 bonuses gained: the 5th day of the second cycle
                so.WriteInt(50);
            });
            try
            {
                GameObject window = FieldWorld.Open(MainMenuExec.UIManagerKind.BORNUS);
                LoginBonusTotalChip[] chips = null;
                Assert.True(FieldWorld.Run(() => (chips = window.GetComponentsInChildren<LoginBonusTotalChip>(true)).Length == 30 && chips[0].Day != 0, 10f));
                Assert.Equal(41, chips[0].Day);
                Assert.Equal("800", chips[2].transform.Find("m_CountLabel").GetComponent<UILabel>().text);
            }
            finally { FieldWorld.Server.ClearAnswers(); FieldWorld.Leave(); }
        }

        // what the login does once in the field (NetManager): a daily bonus to receive puts the login bonus icon on the
        // menu and tells of the new delivery
        [Fact]
        public void DailyBonusAtLoginPutsTheBonusIconOnTheMenuAndTellsOfTheDelivery()
        {
            FieldWorld.Enter();
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_COMEBACK_CHECK, PacketType.PACKET_TYPE_COMEBACK_CHECK, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_FAIL);    // no come-back bonus
                so.WriteStdString("", true);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_LOGIN_BONUS_GET, PacketType.PACKET_TYPE_LOGIN_BONUS_GET, (rq, so) =>
            {
                so.WriteBool(true); so.WriteBool(false); so.WriteInt(4); so.WriteInt(4);   // daily: the 4th day's bonus
                so.WriteBool(false); so.WriteBool(false); so.WriteInt(0); so.WriteInt(0);  // total: nothing today
            });
            MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LoginBonus);
            try
            {
                GameSystem.inst.loginBonusReceive.ClearLoginBonusInfo();
                GameSystem.inst.loginBonusReceive.StartLoginBonusRequest(false);
                Assert.True(FieldWorld.Run(() => MenuIconExec.IsExistsIcon(MenuIconDatas.IconKind.LoginBonus), 10f));
                Assert.Equal(4, GameSystem.inst.loginBonusReceive.loginBonusResponse.dailyLoginBonusInfo.chainGainCount);
                Assert.True(FieldWorld.Run(() => Object.FindObjectsOfType<UnityEngine.UI.Text>()
                    .Any(t => t.text == "新しい配達物が届きました。" && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 5f));
            }
            finally
            {
                FieldWorld.Server.ClearAnswers();
                MenuIconExec.DeleteIcon(MenuIconDatas.IconKind.LoginBonus);
                GameSystem.inst.loginBonusReceive.ClearLoginBonusInfo();
                FieldWorld.Leave();
            }
        }
    }
}
