using Game.Tests.Jobs.PvpWvw;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class CampaignJobTests
    {
        [Fact]
        public void CampaignNpcListsTheServersCampaignsKnownToTheMasterDataWithTheFirstInDetail()
        {
            FieldWorld.Enter();
            int askedShop = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST, PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST, (rq, so) =>
            {
                askedShop = rq.ReadInt();
                so.WriteShort(2);
                so.WriteInt(99); so.WriteBool(false);   // not in the master data: left out
                so.WriteInt(7); so.WriteBool(false);    // "Spring campaign", not applied yet
            });
            try
            {
                NpcTalk.To(172);
                global::UI.CampaignApplyWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<global::UI.CampaignApplyWindow>()) != null, 10f));
                Player.RunFrames(2);
                Assert.Equal(30, askedShop);
                Assert.Equal("Spring campaign", window.transform.Find("_rightTitleLabel").GetComponent<UILabel>().text);
                Assert.Contains("A gift for every adventurer.", window.transform.Find("_detailLabel").GetComponent<UILabel>().text);
                Assert.True(window.transform.Find("ApplyButton").GetComponent<BoxCollider>().enabled);
            }
            finally
            {
                var control = Object.FindObjectOfType<global::UI.CampaignApplyControl>();
                if (control != null) Object.Destroy(control.gameObject);
                FieldWorld.Leave();
            }
        }

        [Fact]
        public void ApplyingACampaignSendsItsNumberAfterTheYesAndTheRefreshedListShowsItApplied()
        {
            FieldWorld.Enter();
            int applied = 0;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST, PacketType.PACKET_TYPE_GET_CAMPAIGN_LIST, (rq, so) =>
            {
                so.WriteShort(1);
                so.WriteInt(7); so.WriteBool(applied == 7);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_APPLY_CAMPAIGN, PacketType.PACKET_TYPE_APPLY_CAMPAIGN, (rq, so) =>
            {
                applied = rq.ReadInt();
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
            });
            try
            {
                NpcTalk.To(172);
                global::UI.CampaignApplyWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<global::UI.CampaignApplyWindow>()) != null, 10f));
                Player.RunFrames(2);
                Player.Click(window.transform.Find("ApplyButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Assert.Equal(0, applied);       // nothing is sent before the yes
                Player.Click(yesNo.transform.Find("Yes").gameObject);
                OkWindowExec ok = null;
                Assert.True(FieldWorld.Run(() => applied == 7 && (ok = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Player.Click(ok.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => window.gameObject.activeSelf, 5f));
                Assert.False(window.transform.Find("ApplyButton").GetComponent<BoxCollider>().enabled);
            }
            finally
            {
                var control = Object.FindObjectOfType<global::UI.CampaignApplyControl>();
                if (control != null) Object.Destroy(control.gameObject);
                FieldWorld.Leave();
            }
        }

        // the unit (virtual currency) campaign desk lists the server's campaigns known to VirtualCurrencyEvent
        [Fact]
        public void UnitCampaignNpcListsTheVirtualCurrencyCampaignsOpenToApply()
        {
            FieldWorld.Enter();
            int askedShop = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_LIST, PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_LIST, (rq, so) =>
            {
                askedShop = rq.ReadInt();
                so.WriteInt(1);
                so.WriteInt(12); so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);   // "Coin drive", nobody applied yet
                so.WriteStdString("2026/03/01", true); so.WriteStdString("2026/04/30", true);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_REGISTERED_ADDRESS, PacketType.PACKET_TYPE_VIRTUAL_CURRENCY_REGISTERED_ADDRESS, (rq, so) =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteStdString("", true);
            });
            try
            {
                NpcTalk.To(173);
                UnitCampaignWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<UnitCampaignWindow>()) != null
                    && window.transform.Find("_rightTitleLabel").GetComponent<UILabel>().text != "", 10f));
                Assert.Equal(31, askedShop);
                Assert.Equal("Coin drive", window.transform.Find("_rightTitleLabel").GetComponent<UILabel>().text);
                Assert.Contains("Hand in coins for a prize.", window.transform.Find("_detailLabel").GetComponent<UILabel>().text);
                Assert.True(window.transform.Find("_applyButtonCollider").GetComponent<BoxCollider>().enabled);
            }
            finally
            {
                var control = Object.FindObjectOfType<UnitCampaignControl>();
                if (control != null) Object.Destroy(control.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}
