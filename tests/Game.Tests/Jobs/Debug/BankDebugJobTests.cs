using System.Linq;
using Game.Tests.Support;
using GameServer;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.Debug
{
    [Collection("Field")]
    public class BankDebugJobTests
    {
        // the page's deposit of 100 G: the server stand-in keeps it in the account's gold warehouse (less its 5 % commission)
        [Fact]
        public void BankDebugPageDepositsTheAmountSetWithItsButtonsAndLogsTheNewBalance()
        {
            FieldWorld.Enter();
            Character alice = Items.ItemServer.Alice;
            Account account = FieldWorld.Server.Accounts.FindSignedIn(AccountInfo.inst.unique_id, AccountInfo.inst.token);
            int money = alice.Money;
            long kept = account.BankMoney;
            // a new character has no money to deposit: the server is given 1000 G for her and 1000 G in the warehouse
            alice.Money = 1000;
            account.BankMoney = 1000;
            // the host's --debug-page draws the page in the field; --click-gui presses its buttons
            var runner = new Runner();
            runner.steps.Enqueue(new Runner.DebugPage { name = "BankDebug" });
            foreach (string button in new[] { ">", "振込金額\n++(100)", "ゴールド保管庫\n振り込み通信\n(100)" })
                runner.steps.Enqueue(new Runner.GuiClick { text = button });
            try
            {
                Assert.True(runner.Run(() => GameSystem.inst.chatDatas.allLogDatas.Any(e => e.message.Contains("money=1,095")), 10f));
                Assert.Equal(900, alice.Money);
            }
            finally
            {
                Object.Destroy(GameObject.Find("BankDebug"));
                Object.Destroy(Object.FindObjectOfType<SimpleDebugControl>().gameObject);
                alice.Money = money;
                account.BankMoney = kept;
                FieldWorld.Leave();
            }
        }
    }
}
