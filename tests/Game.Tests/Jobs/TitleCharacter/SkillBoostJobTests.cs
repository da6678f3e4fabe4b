using System;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The skill menu's detail shows the boost of the saved setting (SkillBoostTable: its time, cool time and job exp) as soon
    // as the menu opens. Its boost button: the confirmation shows the boost of the chosen setting; using it
    // asks the server to boost all skills (BOOST_ALL_SKILL) for that setting's job exp, the success is told and the boost
    // the server then reports (SKILLBOOST_INFO) becomes the character's; a setting costing more job exp than held leaves
    // the use button off.
    [Collection("Field")]
    public class SkillBoostJobTests
    {
        [Fact]
        public void SkillBoostFromTheSkillMenuBoostsAllSkillsOfTheChosenSetting()
        {
            FieldWorld.Enter();
            GameServer.Character alice = NoBoost();
            int setting = CommonApi.LoadSkillBoostSetting();
            CommonApi.SetSkillBoostSetting(1);         // the boost of no job exp
            try
            {
                SkillDetailWindow detail;
                SkillBoost.SkillBoostConfirmUseMenu confirm = OpenConfirmation(out detail, "600秒", "1800秒", "0");
                Assert.True(confirm.transform.Find("UseButton").GetComponent<BoxCollider>().enabled);
                Player.Click(confirm.transform.Find("UseButton").gameObject);

                OkWindowExec ok = null;
                Assert.True(FieldWorld.Run(() => (ok = UnityEngine.Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                string used = StringTable.GetStringTable(StringTable.TableData.NORMALTEXT_SKILLBOOST_USE_SUC_MSG);
                Assert.NotEqual(string.Empty, used);
                Assert.Equal(used, ok.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(1, alice.SkillBoostTable);
                Assert.True(alice.SkillBoostUntil > DateTime.UtcNow);
                Player.Click(ok.transform.Find("Button").gameObject);
                // the boost the server reports now (SKILLBOOST_INFO) is the character's
                Assert.True(FieldWorld.Run(() => ok == null && detail.gameObject.activeSelf && PlayerController.inst.skillBoostState == SKILLBOOST_STATE.VALID, 5f));
            }
            finally
            {
                CommonApi.SetSkillBoostSetting(setting);
                NoBoost();
                GameSystem.inst.StartCoroutine(PlayerController.inst.LoadSkillBoostList());
                FieldWorld.Run(() => PlayerController.inst.skillBoostState == SKILLBOOST_STATE.NONE, 5f);
                CloseMenu();
            }
        }

        // a setting whose boost costs more JEXP than the character holds leaves the use button off; cancel asks nothing
        [Fact]
        public void SkillBoostCostingMoreJexpThanHeldCannotBeUsed()
        {
            FieldWorld.Enter();
            GameServer.Character alice = NoBoost();
            int setting = CommonApi.LoadSkillBoostSetting();
            CommonApi.SetSkillBoostSetting(2);         // 500 JEXP; the new character holds none
            try
            {
                SkillDetailWindow detail;
                SkillBoost.SkillBoostConfirmUseMenu confirm = OpenConfirmation(out detail, "1200秒", "3600秒", "500");
                Assert.False(confirm.transform.Find("UseButton").GetComponent<BoxCollider>().enabled);
                Player.Click(confirm.transform.Find("UseButton").gameObject);    // the switched-off button cannot be hit
                Player.Click(confirm.transform.Find("CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => confirm == null && detail.gameObject.activeSelf, 5f));
                Assert.Equal(DateTime.MinValue, alice.SkillBoostUntil);
            }
            finally
            {
                CommonApi.SetSkillBoostSetting(setting);
                CloseMenu();
            }
        }

        // the skill menu from the main menu, its detail window showing the saved setting's boost at once, then its boost button
        static SkillBoost.SkillBoostConfirmUseMenu OpenConfirmation(out SkillDetailWindow detail, string effectTime, string coolTime, string jobExp)
        {
            FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
            SkillDetailWindow found = null;
            Assert.True(FieldWorld.Run(() => (found = UnityEngine.Object.FindObjectOfType<SkillDetailWindow>()) != null && UnityEngine.Object.FindObjectOfType<SkillItemBar>() != null, 10f));
            detail = found;
            Assert.Equal(effectTime, detail.transform.Find("m_SkillBoostEffectTimeLabel").GetComponent<UILabel>().text);
            Assert.Equal(coolTime, detail.transform.Find("m_SkillBoostCoolTimeLabel").GetComponent<UILabel>().text);
            Assert.Equal(jobExp, detail.transform.Find("m_SkillBoostNeedJexpLabel").GetComponent<UILabel>().text);
            Player.Click(detail.transform.Find("SkillBoostButton").gameObject);
            SkillBoost.SkillBoostConfirmUseMenu confirm = null;
            Assert.True(FieldWorld.Run(() => (confirm = UnityEngine.Object.FindObjectOfType<SkillBoost.SkillBoostConfirmUseMenu>()) != null, 5f));
            return confirm;
        }

        static void CloseMenu()
        {
            SkillMenuWindow menu = UnityEngine.Object.FindObjectOfType<SkillMenuWindow>();
            if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
            FieldWorld.Leave();
        }

        // the server's character with no boost running or cooling down (a test before may have boosted it), and the game
        // told so as at the login (the boost state it reads from SKILLBOOST_INFO)
        static GameServer.Character NoBoost()
        {
            GameServer.Character alice = ItemServer.Alice;
            alice.SkillBoostUntil = alice.SkillBoostCoolUntil = DateTime.MinValue;
            bool loaded = false;
            PlayerController.inst.StartCoroutine(PlayerController.inst.LoadSkillBoost(() => loaded = true));
            FieldWorld.Run(() => loaded, 5f);
            return alice;
        }
    }
}
