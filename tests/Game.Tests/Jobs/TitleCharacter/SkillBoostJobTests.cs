using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.TitleCharacter
{
    // The skill menu's boost button: the confirmation shows the boost of the chosen setting (SkillBoostTable); using it
    // asks the server to boost all skills (BOOST_ALL_SKILL), then the boost state the server reports (SKILLBOOST_INFO)
    // becomes the character's.
    [Collection("Field")]
    public class SkillBoostJobTests
    {
        [Fact]
        public void SkillBoostFromTheSkillMenuBoostsAllSkillsAndTakesTheStateTheServerReports()
        {
            FieldWorld.Enter();
            TitleCharacterAnswers.SkillMenu();
            int askedTable = -1;
            bool boosted = false;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_BOOST_ALL_SKILL, PacketType.PACKET_TYPE_BOOST_ALL_SKILL, (rq, so) =>
            {
                askedTable = rq.ReadByte();
                boosted = true;
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(0);                        // job exp left
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_SKILLBOOST_INFO, PacketType.PACKET_TYPE_SKILLBOOST_INFO, (rq, so) =>
            {
                so.WriteByte((int)(boosted ? SKILLBOOST_STATE.VALID : SKILLBOOST_STATE.NONE));
                so.WriteInt(600);                      // effect time
                so.WriteInt(1800);                     // cool time
                so.WriteInt(boosted ? 600 : 0);        // remaining effect time
                so.WriteInt(0);                        // remaining cool time
                so.WriteShort(0);                      // boosted skills
            });
            try
            {
                Assert.True(NoBoost());
                FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
                SkillDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<SkillDetailWindow>()) != null && Object.FindObjectOfType<SkillItemBar>() != null, 10f));

                Player.Click(detail.transform.Find("SkillBoostButton").gameObject);
                SkillBoost.SkillBoostConfirmUseMenu confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<SkillBoost.SkillBoostConfirmUseMenu>()) != null, 5f));
                Assert.True(confirm.transform.Find("UseButton").GetComponent<BoxCollider>().enabled);
                Player.Click(confirm.transform.Find("UseButton").gameObject);

                OkWindowExec ok = null;
                Assert.True(FieldWorld.Run(() => (ok = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Equal(1, askedTable);
                Player.Click(ok.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => PlayerController.inst.skillBoostState == SKILLBOOST_STATE.VALID && detail.gameObject.activeSelf, 5f));
            }
            finally
            {
                SkillMenuWindow menu = Object.FindObjectOfType<SkillMenuWindow>();
                if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
                FieldWorld.Leave();
            }
        }

        // a setting whose boost costs more JEXP than the character holds leaves the use button off (a tap on it does
        // nothing); cancel asks nothing
        [Fact]
        public void SkillBoostCostingMoreJexpThanHeldCannotBeUsed()
        {
            FieldWorld.Enter();
            TitleCharacterAnswers.SkillMenu();
            bool asked = false;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_BOOST_ALL_SKILL, PacketType.PACKET_TYPE_BOOST_ALL_SKILL, (rq, so) =>
            {
                asked = true;
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_SKILLBOOST_INFO, PacketType.PACKET_TYPE_SKILLBOOST_INFO, (rq, so) =>
            {
                so.WriteByte((int)SKILLBOOST_STATE.NONE);
                so.WriteInt(0);
                so.WriteInt(0);
                so.WriteInt(0);
                so.WriteInt(0);
                so.WriteShort(0);
            });
            int setting = CommonApi.LoadSkillBoostSetting();
            CommonApi.SetSkillBoostSetting(2);         // 500 JEXP; the new character holds none
            try
            {
                Assert.True(NoBoost());
                FieldWorld.Open(MainMenuExec.UIManagerKind.SKILL);
                SkillDetailWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<SkillDetailWindow>()) != null && Object.FindObjectOfType<SkillItemBar>() != null, 10f));

                Player.Click(detail.transform.Find("SkillBoostButton").gameObject);
                SkillBoost.SkillBoostConfirmUseMenu confirm = null;
                Assert.True(FieldWorld.Run(() => (confirm = Object.FindObjectOfType<SkillBoost.SkillBoostConfirmUseMenu>()) != null, 5f));
                Assert.False(confirm.transform.Find("UseButton").GetComponent<BoxCollider>().enabled);
                Player.Click(confirm.transform.Find("UseButton").gameObject);    // the switched-off button cannot be hit
                Player.Click(confirm.transform.Find("CancelButton").gameObject);
                Assert.True(FieldWorld.Run(() => confirm == null && detail.gameObject.activeSelf, 5f));
                Assert.False(asked);
                Assert.Equal(SKILLBOOST_STATE.NONE, PlayerController.inst.skillBoostState);
            }
            finally
            {
                CommonApi.SetSkillBoostSetting(setting);
                SkillMenuWindow menu = Object.FindObjectOfType<SkillMenuWindow>();
                if (menu != null) Player.Click(menu.transform.Find("CloseButton").gameObject);
                FieldWorld.Leave();
            }
        }

        // the character takes the boost state the server reports now (a test before may have boosted it)
        static bool NoBoost()
        {
            GameSystem.inst.StartCoroutine(PlayerController.inst.LoadSkillBoostList());
            return FieldWorld.Run(() => PlayerController.inst.skillBoostState == SKILLBOOST_STATE.NONE, 5f);
        }
    }
}
