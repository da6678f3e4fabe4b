using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.FieldBattle;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class SyvoDexJobTests
    {
        // the market navigator NPC (179) opens the market menu; "deposit" shows the market box the server reports: no
        // place in use of its 20, and the character's bag to deposit from
        [Fact]
        public void MarketNpcDepositShowsTheMarketBoxTheServerKeeps()
        {
            FieldWorld.Enter();
            SyvoDexDepositWindow window = null;
            try
            {
                FieldNpc.Talk(179);
                FieldNpc.ReadToTheEnd();
                SyvoDexSelectWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<SyvoDexSelectWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("DepositButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<SyvoDexDepositWindow>()) != null
                    && window.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "m_LimitLabel" && l.text == "20"), 10f));
                Assert.Equal("0", window.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_UseSlotLabel").text);
                // the bag's items to deposit: those the server keeps in the character's bag (the jobs before may have given some)
                Assert.Equal(FieldWorld.Server.Accounts.FindCharacter(PlayerController.inst.fieldPlayer.playerNo).Bag.Count,
                    SyvoDexUIManager.inst.GetItemBagInfosCount(SyvoDexUIManager.ItemKind.ALL));
            }
            finally
            {
                if (SyvoDexUIManager.inst != null) SyvoDexUIManager.inst.AllDelete();
                if (window != null) Object.Destroy(window.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}
