using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    [Collection("Field")]
    public class BankDebugJobTests
    {
        [Fact]
        public void BankDebugPageDepositsTheAmountSetWithItsButtonsAndLogsTheNewBalance()
        {
            FieldWorld.Enter();
            int deposited = -1;
            long balance = 1000;
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_BANK_DEPOSIT, PacketType.PACKET_TYPE_BANK_DEPOSIT, (rq, so) =>
            {
                deposited = rq.ReadInt();
                balance += deposited;
                so.WriteInt(0);
            });
            FieldWorld.Server.Answer(PacketType.PACKET_TYPE_BANK_GET_STATUS, PacketType.PACKET_TYPE_BANK_GET_STATUS, (rq, so) =>
            {
                so.WriteLongLong(balance);
            });
            var page = new GameObject("BankDebug").AddComponent<BankDebug>();
            try
            {
                // the developer menu draws the page each GUI pass; the user presses its buttons
                foreach (string button in new[] { ">", "振込金額+10", "振込金額+1", "ゴールド保管庫\n振り込み通信\n(11)" })
                {
                    Player.ClickGUI(button);
                    page.OnGUI_Draw(480f, 120f, 8f, 60f, 40f);
                }
                Assert.True(FieldWorld.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(e => e.message.Contains("money=1,011")), 10f));
                Assert.Equal(11, deposited);
            }
            finally { Object.Destroy(page.gameObject); FieldWorld.Leave(); }
        }
    }
}
