using System.Linq;
using Game.Tests.Support;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    [Collection("Field")]
    public class BankDebugJobTests
    {
        // the gold warehouse's answers are the test's until the server stand-in answers BANK_GET_STATUS / BANK_DEPOSIT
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
            // the host's --debug-page draws the page in the field; --click-gui presses its buttons
            var runner = new Runner();
            runner.clicks.Enqueue(new Runner.DebugPage { name = "BankDebug" });
            foreach (string button in new[] { ">", "振込金額+10", "振込金額+1", "ゴールド保管庫\n振り込み通信\n(11)" })
                runner.clicks.Enqueue(new Runner.GuiClick { text = button });
            try
            {
                Assert.True(runner.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(e => e.message.Contains("money=1,011")), 10f));
                Assert.Equal(11, deposited);
            }
            finally
            {
                Object.Destroy(GameObject.Find("BankDebug"));
                Object.Destroy(Object.FindObjectOfType<SimpleDebugControl>().gameObject);
                FieldWorld.Server.ClearAnswers();
                FieldWorld.Leave();
            }
        }
    }
}
