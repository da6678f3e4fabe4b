using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.ShopTrade
{
    [Collection("Field")]
    public class TradeJobTests
    {
        static void EmptyList(BinaryOutputStream so)
        {
            so.WriteShort(6); so.WriteInt(100); so.WriteInt(0); so.WriteInt(0); so.WriteInt(1); so.WriteInt(0);
        }

        // the trade menu (the street stall's trade button) shows the trade the player offered and to whom
        [Fact]
        public void TradeMenuShowsTheOfferedTradeAndItsPartner()
        {
            FieldWorld.Enter();
            int me = PlayerController.inst.fieldPlayer.playerNo;
            int askedProfile = -1;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, (rq, so) => EmptyList(so));
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_EQUIPLIST, PacketType.PACKET_TYPE_EQUIPLIST, (rq, so) =>
            {
                for (int i = 0; i < 7; i++) so.WriteLongLong(0L);
            });
            FieldWorld.Server.AnswerCommand("GuildStyleUseCheck", args => "0 0 0 0");
            FieldWorld.Server.AnswerCommand("GetTradeDailyUpCnt", args => "1 0");
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST, PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST, (rq, so) =>
            {
                // one offer of mine to character 4242, not yet answered: display, request, owner, partner, exchange, date, money, items
                so.WriteBool(false); so.WriteShort(1);
                so.WriteLongLong(77L); so.WriteLongLong(0L); so.WriteInt(me); so.WriteInt(4242); so.WriteLongLong(0L); so.WriteInt(0); so.WriteInt(500);
                so.WriteByte(0);
            });
            FieldWorld.Server.Answer(PacketType.PARTY_CHARACTER_PROFILE_GET, PacketType.PARTY_CHARACTER_PROFILE_GET, (rq, so) =>
            {
                askedProfile = rq.ReadInt();
                so.WriteInt(askedProfile); so.WriteStdString("Bob", false); so.WriteByte(1); so.WriteShort(40); so.WriteShort(1);
                so.WriteInt(0); so.WriteStdString("", false); so.WriteShort(0); so.WriteInt(0); so.WriteStdString("", true); so.WriteInt(0);
            });
            TradeMenuWindow window = null;
            try
            {
                window = TradeMenuWindow.Create(res => { });
                TradeSendStateWindow sent = window.GetComponentInChildren<TradeSendStateWindow>(true);
                Assert.True(FieldWorld.Run(() => sent.transform.Find("NameLabel").GetComponent<UILabel>().text == "Bob", 10f));
                Assert.Equal(4242, askedProfile);
                Assert.Contains("4,242", sent.transform.Find("PlayerNoLabel").GetComponent<UILabel>().text);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                FieldWorld.Leave();
            }
        }
    }
}
