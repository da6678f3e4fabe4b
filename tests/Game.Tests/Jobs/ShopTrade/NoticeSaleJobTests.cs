using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class NoticeSaleJobTests
    {
        // the pickup-event notice (made after a login in a town) lists the running events for the player's language and level;
        // a banner opens its event (title, term, text, OK; no details page, so no 詳細), whose OK gives the list back, and the list's close
        // button closes it, the HUD back
        [Fact]
        public void PickupEventNoticeListsTheEventsForThePlayersLanguageAndLevel()
        {
            FieldWorld.Enter();
            PickupEventListWindow window = null;
            try
            {
                PickupEventListExec.Create();
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<PickupEventListWindow>()) != null
                    && window.GetComponentsInChildren<PickupEventListBanner>().Any(b => b.element != null), 5f));
                // the event for level 50 and up and the Korean one are not shown to a new Japanese character
                PickupEventListBanner banner = Assert.Single(window.GetComponentsInChildren<PickupEventListBanner>(), b => b.element != null);
                Assert.Equal(1, banner.element.eventNo);
                Assert.Equal("冬の感謝祭", banner.transform.Find("textLabel").GetComponent<UILabel>().text);
                // the banner opens its event in place of the list
                Player.Click(banner.gameObject);
                PickupEventWindow detail = null;
                Assert.True(FieldWorld.Run(() => (detail = Object.FindObjectOfType<PickupEventWindow>()) != null && !window.gameObject.activeSelf, 5f), "the event did not open");
                Assert.Equal("冬の感謝祭", detail.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(("2026/12/01 00:00", "2027/02/28 23:59"), (detail.transform.Find("DragPanel/EventTerm/StartDateLabel").GetComponent<UILabel>().text,
                    detail.transform.Find("DragPanel/EventTerm/EndDateLabel").GetComponent<UILabel>().text));
                Assert.Equal("冬のあいだ、町じゅうで冒険者への感謝を祝うお祭りです。", detail.transform.Find("DragPanel/DescriptionLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.Common_OK), detail.transform.Find("CloseButton/Label").GetComponent<UILabel>().text);
                Assert.True(FieldWorld.Run(() => detail.transform.Find("DetailsButton") == null, 1f), "詳細 shown without a page");
                Assert.False(UIManager.MainUIVisible);
                // its OK gives the list back, whose close button closes it and gives the HUD back
                Player.Click(detail.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => detail == null && window.gameObject.activeSelf, 5f), "the event did not close to the list");
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f), "the notice did not close");
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                if (Object.FindObjectOfType<PickupEventWindow>() != null) Object.Destroy(Object.FindObjectOfType<PickupEventWindow>().gameObject);
                if (PickupEventListExec.Instance != null) Object.Destroy(PickupEventListExec.Instance.gameObject);
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }
    }
}
