using Game.Tests.Jobs.PvpWvw;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.QuestsEvents
{
    [Collection("Field")]
    public class CampaignJobTests
    {
        // the campaign NPC (shop 30) lists the campaigns of its shop held now (Campaign.json) with the first in detail; its
        // apply, after the yes, applies it, and the refreshed list shows it applied
        [Fact]
        public void CampaignNpcAppliesTheHeldCampaignOfItsShop()
        {
            FieldWorld.Enter();
            try
            {
                NpcTalk.To(172);
                global::UI.CampaignApplyWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<global::UI.CampaignApplyWindow>()) != null, 10f));
                Player.RunFrames(2);
                Assert.Equal("冬のキャンペーン", window.transform.Find("_rightTitleLabel").GetComponent<UILabel>().text);
                Assert.Contains("すべての冒険者に贈り物をお届けします。", window.transform.Find("_detailLabel").GetComponent<UILabel>().text);
                Assert.True(window.transform.Find("ApplyButton").GetComponent<BoxCollider>().enabled);
                Player.Click(window.transform.Find("ApplyButton").gameObject);
                YesNoExec yesNo = null;
                Assert.True(FieldWorld.Run(() => (yesNo = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(yesNo.transform.Find("Yes").gameObject);
                OkWindowExec ok = null;
                Assert.True(FieldWorld.Run(() => (ok = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Player.Click(ok.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => window.gameObject.activeSelf && !window.transform.Find("ApplyButton").GetComponent<BoxCollider>().enabled, 5f));
            }
            finally
            {
                var control = Object.FindObjectOfType<global::UI.CampaignApplyControl>();
                if (control != null) Object.Destroy(control.gameObject);
                FieldWorld.Leave();
            }
        }

        // the unit (virtual currency) campaign desk (shop 31) lists the campaigns of VirtualCurrencyEvent held now; apply asks
        // first, then offers the campaign menu (address, apply, cancel), whose cancel gives the list back; close ends the talk
        [Fact]
        public void UnitCampaignNpcListsTheVirtualCurrencyCampaignsOpenToApply()
        {
            FieldWorld.Enter();
            try
            {
                NpcTalk.To(173);
                UnitCampaignWindow window = null;
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<UnitCampaignWindow>()) != null
                    && window.transform.Find("RightTitleLabel").GetComponent<UILabel>().text != "", 10f));
                Assert.Equal("コイン回収イベント", window.transform.Find("RightTitleLabel").GetComponent<UILabel>().text);
                Assert.Contains("コインを集めて景品と交換しましょう。", window.transform.Find("DetailPanel/DetailLabel").GetComponent<UILabel>().text);
                Assert.True(window.transform.Find("ApplyButton").GetComponent<BoxCollider>().enabled);

                Player.Click(window.transform.Find("ApplyButton").gameObject);
                YesNoExec sure = null;
                Assert.True(FieldWorld.Run(() => (sure = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the apply was not asked");
                Player.Click(sure.transform.Find("Yes").gameObject);
                UnitCampaignMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<UnitCampaignMenu>()) != null, 5f), "no campaign menu");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.UNITCAMPAIGN_MENU_APPLY), menu.transform.Find("ApplyButton/Label").GetComponent<UILabel>().text);
                Player.Click(menu.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => menu == null && window.gameObject.activeSelf, 5f), "the list did not come back");

                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && Object.FindObjectOfType<UnitCampaignControl>() == null, 5f), "the list did not close");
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
