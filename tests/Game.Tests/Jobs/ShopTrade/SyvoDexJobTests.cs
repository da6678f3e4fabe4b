using System.Linq;
using Game.Tests.Support;
using Game.Tests.Jobs.PvpWvw;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class SyvoDexJobTests
    {
        // the market navigator NPC opens the SyvoDex menu; "deposit" opens the box state the server reports (slots used / limit)
        [Fact]
        public void MarketNpcDepositShowsTheBoxSlotsTheServerSent()
        {
            FieldWorld.Enter();
            bool opened = false;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_SYVODEX_UI_OPEN, PacketType.PACKET_TYPE_SYVODEX_UI_OPEN, (rq, so) =>
            {
                opened = true;
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK); so.WriteInt(3); so.WriteInt(20);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) =>
            {
                so.WriteShort(6); so.WriteInt(100); so.WriteInt(0); so.WriteInt(0); so.WriteInt(1); so.WriteInt(0);
            });
            SyvoDexDepositWindow window = null;
            try
            {
                NpcTalk.Start(NPCType.SyvoDexSend);
                SyvoDexSelectWindow menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<SyvoDexSelectWindow>()) != null, 5f));
                Player.Click(menu.transform.Find("DepositButton").gameObject);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<SyvoDexDepositWindow>()) != null
                    && window.GetComponentsInChildren<UILabel>(true).Any(l => l.name == "m_LimitLabel" && l.text == "20"), 10f));
                Assert.True(opened);
                Assert.Equal("3", window.GetComponentsInChildren<UILabel>(true).Single(l => l.name == "m_UseSlotLabel").text);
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
