using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.FieldBattle
{
    [Collection("Field")]
    public class UserRaidJobTests
    {
        // the raid reception of field 1 (NPC 4) asks the server which raid is open; nobody started one (a raid's starting
        // item does), so the reception says so and gives the field back
        [Fact]
        public void RaidReceptionSaysNoRaidIsOpen()
        {
            FieldWorld.Enter();
            try
            {
                FieldNpc.Talk(4);
                FieldNpc.ReadToTheEnd();
                OkWindowExec none = null;
                Assert.True(FieldWorld.Run(() => (none = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "no answer shown");
                Assert.Equal("受付中のレイドがありません。", none.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(none.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<UserRaidTransfer>() == null && UIManager.MainUIVisible && !SceneManager.invalidGamePlay, 5f),
                    "the field was not given back");
            }
            finally
            {
                FieldWorld.Leave();
            }
        }

        // the raid's starting item (5300, UserRaids use_chr_item of raid 7) used from the bag in field 1 (Fields userraid_start)
        // opens raid 7 and is used up; the reception then offers the challenge, and on "yes" the server makes a raid room on
        // the raid's field (UserRaids: 30004) and takes the player in, where the raid's controller runs with the HUD back and
        // the raid's boss (UserRaids mob_no: 巨大スライム) stands, which the attack key hits (the server takes its HP); its play
        // begins, and when the boss falls the server ends the raid: the reward box (Consts UserRaidRewardNPCNo, NPC 136) comes
        // up where the boss stood, its talk key shows the reward of the player's share of the boss (all of it: rank S, the
        // raid's 100 exp and 500 G, rank 1's 3 スライムゼリー), and the portal back (UserRaids portal_x/y/z) takes the player home
        [Fact]
        public void RaidReceptionTakesThePlayerIntoTheOpenRaid()
        {
            FieldWorld.Enter();
            // a new character holds no starting item: the test puts one in the bag on the server
            BagItem[] held = ItemServer.Hold((5300, 1));
            GameServer.Character alice = ItemServer.Alice;
            (int exp, short level, int money) = (alice.Exp, alice.Level, alice.Money);
            try
            {
                ItemBagWindow bag = ItemBagJobTests.OpenBag(1);
                ItemDetailWindow detail = ItemBagJobTests.ClickBar(bag, held[0].Uid);
                Player.Click(detail.transform.Find("UseButton").gameObject);
                YesNoExec use = null;
                Assert.True(FieldWorld.Run(() => (use = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the use was not asked");
                Player.Click(use.transform.Find("Yes").gameObject);
                OkWindowExec used = null;
                Assert.True(FieldWorld.Run(() => (used = Object.FindObjectOfType<OkWindowExec>()) != null, 10f), "the use was not answered");
                Assert.Equal("「レイド開始の証」を使いました。", used.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(0, held[0].Count);
                Player.Click(used.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => !bag.IsUseClick && bag.GetItemBagInfos().Length == 0, 10f), "the bag did not come back");
                Player.Click(bag.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => bag == null && ItemBagUIManager.m_inst == null && UIManager.MainUIVisible, 5f), "the bag did not close");

                FieldNpc.Talk(4);
                FieldNpc.ReadToTheEnd();
                YesNoExec offer = null;
                Assert.True(FieldWorld.Run(() => (offer = Object.FindObjectOfType<YesNoExec>()) != null, 5f), "the challenge was not offered");
                Assert.Equal("レイドに挑戦しますか？", offer.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(offer.transform.Find("Yes").gameObject);

                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 30004 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the raid was not entered");
                Assert.Equal("レイドの戦場", SceneManager.currentField.field_jname);
                Assert.NotNull(UserRaidMapController.instance);
                Assert.True(FieldPalette.Fill(), "the palette was not filled");
                FieldPlayerController boss = BattleJobTests.CameUp("巨大スライム");
                BattleJobTests.Strike(boss);
                GameServer.FieldMob kept = GameServer.MobBook.Of(FieldWorld.Server).Find((int)boss.fieldPlayer.SeatId);
                Assert.True(kept.Hp < kept.MaxHp, "the boss was not hit");

                // entering ends the room's waiting (the controller's start request); the server starts the raid: its play
                // begins and the HUD's exit button (its text the string table's) comes back
                GameObject exit = null;
                Assert.True(FieldWorld.Run(() => UserRaidMapController.instance.GetState() == UGUI.DungeonController.PvController.PvState.Playing
                    && (exit = Object.FindObjectOfType<UGUI.MainUI>().transform.Find("ExitButton").gameObject).activeInHierarchy, 10f), "the raid's play did not begin");
                string label = StringTable.GetStringTable(StringTable.TableData.System_UI_2957);
                Assert.NotEqual(string.Empty, label);
                Assert.Equal(label, exit.GetComponentInChildren<UnityEngine.UI.Text>().text);
                // the raid's count runs the raid's time (UserRaids limit_time: 30 minutes), after which the server ends it
                UGUI.DungeonController.CountPanel count = null;
                Assert.True(FieldWorld.Run(() => (count = Object.FindObjectsOfType<UGUI.DungeonController.CountPanel>().FirstOrDefault(p => p.gameObject.activeInHierarchy)) != null
                    && count.countLabel.text != string.Empty, 5f), "no count shown");
                Assert.Matches("^00:(29:[0-5][0-9]|30:00)$", count.countLabel.text);

                for (int i = 0; i < 10 && boss != null && !boss.IsDead; i++) BattleJobTests.Strike(boss);
                Assert.Equal(0, kept.Hp);
                Assert.True(FieldWorld.Run(() => UserRaidMapController.instance.GetState() == UGUI.DungeonController.PvController.PvState.ExitWait
                    && Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.text == "10分後にレイドマップから出ます。" && t.GetComponentInParent<UGUI.InformTextWindow>() != null), 10f),
                    "the raid did not end");
                FieldNpc.Talk(136);
                UserRaidRewardWindow reward = null;
                Assert.True(FieldWorld.Run(() => (reward = Object.FindObjectOfType<UserRaidRewardWindow>()) != null
                    && reward.transform.Find("OKButton").gameObject.activeInHierarchy, 10f), "the reward was not shown");
                Assert.Equal("S", reward.transform.Find("RankLabel").GetComponent<UILabel>().text);
                Assert.Equal("\n100EXP\n500G\nスライムゼリーx3\n", reward.transform.Find("RewardPanel/RewardLabel").GetComponent<UILabel>().text);
                Assert.Equal(money + 500, alice.Money);
                Player.Click(reward.transform.Find("OKButton").gameObject);
                Assert.True(FieldWorld.Run(() => reward == null && UIManager.MainUIVisible, 5f), "the reward did not close");

                // the stick walks the player into the portal back (UserRaids portal 10, 20)
                Assert.True(BattleJobTests.Walk(new Vector3(10f, 0f, 20f), () => !NetManager.inst.isLogin, 20f), "the portal was not reached");
                Assert.True(FieldWorld.Run(() => NetManager.inst.channelFieldNo == 1 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && UIManager.MainUIVisible, 30f), "the raid was not left");
            }
            finally
            {
                (alice.Exp, alice.Level, alice.Money) = (exp, level, money);
                lock (alice.RoomClears) alice.RoomClears.Clear();
                FieldWorld.Server.OpenRaid = 0;
                ItemServer.Hold();
                FieldWorld.ReturnHome();
                FieldWorld.Leave();
            }
        }
    }
}
