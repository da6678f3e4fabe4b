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
        // its close button closes it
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
                Assert.Equal("春の収穫祭", banner.transform.Find("textLabel").GetComponent<UILabel>().text);
                // its close button closes it
                Player.Click(window.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f), "the notice did not close");
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                if (PickupEventListExec.Instance != null) Object.Destroy(PickupEventListExec.Instance.gameObject);
                UIManager.MainUIVisible = true;
                FieldWorld.Leave();
            }
        }
    }
}
