using System.Linq;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class LeagueJobTests
    {
        // the league NPC opens the league menu with the new player's record (no matches, full stamina, not ranked); a rank
        // match entry waits for an opponent and can be taken back
        [Fact]
        public void LeagueNpcShowsTheRecordAndEntersARankMatch()
        {
            FieldWorld.Enter();
            LeagueMenuWindow window = null;
            try
            {
                NpcTalk.To(163);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<LeagueMenuWindow>()) != null
                    && window.transform.Find("TotalRankingRankLabel").GetComponent<UILabel>().text == "－", 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(5027), 5, 5), window.transform.Find("StaminaInfoLabel").GetComponent<UILabel>().text);
                Assert.Contains(string.Format(StringTable.GetStringTable(5031), 0, 0, 0), window.transform.Find("ResultInfoLabel").GetComponent<UILabel>().text);

                Player.Click(window.transform.Find("Buttons/RankMatchButton").gameObject);
                LeagueMatchDialog dialog = null;
                Assert.True(FieldWorld.Run(() => (dialog = Object.FindObjectOfType<LeagueMatchDialog>()) != null, 10f));
                FieldWorld.Run(() => false, 1f);
                // the 3 minutes the entry waits, counting down
                Assert.StartsWith("02:5", dialog.transform.Find("WaitTimeValLabel").GetComponent<UILabel>().text);
                // while it looks, its one button cancels the entry; the retry and close of a time-up are not shown
                Assert.DoesNotContain(dialog.GetComponentsInChildren<UILabel>(), l => l.text == StringTable.GetStringTable(StringTable.TableData.LEAGUE_MATCH_RETRY));
                Player.Click(dialog.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<LeagueMatchDialog>() == null, 10f));
                FieldWorld.Run(() => false, 0.5f);
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);   // as its close button does
                FieldWorld.Run(() => window == null, 2f);
                FieldWorld.Leave();
            }
        }

        // the league menu's rule button tells the league's rules, its reward button lists this week's ranking rewards (its
        // close gives the menu back), and its close button closes the menu
        [Fact]
        public void LeagueMenuTellsTheRulesListsTheRewardsAndCloses()
        {
            FieldWorld.Enter();
            LeagueMenuWindow window = null;
            try
            {
                NpcTalk.To(163);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<LeagueMenuWindow>()) != null
                    && window.transform.Find("TotalRankingRankLabel").GetComponent<UILabel>().text == "－" && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal(StringTable.GetStringTable(2145), window.transform.Find("Buttons/RuleDescButton/Label").GetComponent<UILabel>().text);

                Player.Click(window.transform.Find("Buttons/RuleDescButton").gameObject);
                OkWindowExec rules = null;
                Assert.True(FieldWorld.Run(() => (rules = Object.FindObjectOfType<OkWindowExec>()) != null, 5f), "no rules");
                Assert.StartsWith("\nランクマッチの結果に応じてポイントが変わります。", rules.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(rules.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => rules == null, 5f), "the rules did not close");

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(window.transform.Find("Buttons/RewardButton").gameObject);
                LeagueRewardWindow rewards = null;
                Assert.True(FieldWorld.Run(() => (rewards = Object.FindObjectOfType<LeagueRewardWindow>()) != null && !window.gameObject.activeSelf, 5f), "no rewards");
                Assert.True(FieldWorld.Run(() => rewards.transform.Find("RewardDetailLabel").GetComponent<UILabel>().text == StringTable.GetStringTable(StringTable.TableData.League5050), 5f));
                // the total ranking's rewards (LeagueRankingReward.json)
                Assert.Equal(new[] { "1位: 覚醒石,強化石x5", "2位～3位: 強化石x5", "4位～10位: 強化石x2" }, rewards.GetComponentsInChildren<LeagueRewardBar>()
                    .Select(b => b.transform.Find("PointLabel").GetComponent<UILabel>().text + ": " + b.transform.Find("ItemLabel").GetComponent<UILabel>().text).ToArray());
                Player.Click(rewards.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => rewards == null && window.gameObject.activeSelf, 5f), "the menu did not come back");

                FieldWorld.Run(() => false, 0.2f);
                Player.Click(window.transform.Find("Buttons/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f), "the menu did not close");
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                FieldWorld.Run(() => window == null, 2f);
                FieldWorld.Leave();
            }
        }

        // a rank match entered at the league NPC meets another player's entry of the same rule (Hana, on her own client, enters
        // while the player's matching looks): the next look takes the player into the league room with her, where each is one
        // side; the room starts after its waiting, Hana's blows defeat the player and the room ends. The player's league result
        // shows the lost match and the points it took, Hana reads her won one; back in town the player stands alive, the menu
        // shows the stamina the match used, the record and the place in the league ranking, whose list ranks the two by their
        // points (ジョブ別, ソードマン系: Hana, a knight, alone), and the profile's league result the points and the record
        [Fact]
        public void RankMatchMeetsAnotherPlayersEntryAndEachReadsItsResult()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            using var hana = new OtherPlayer("Hana", 30);
            hana.Character.Job = 4;                    // a knight (ナイト), of the swordsman's line
            LeagueMenuWindow window = null;
            long room = 0;
            try
            {
                NpcTalk.To(163);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<LeagueMenuWindow>()) != null
                    && window.transform.Find("TotalRankingRankLabel").GetComponent<UILabel>().text == "－" && ConnectingDialogBase.Inst == null, 10f));
                Player.Click(window.transform.Find("Buttons/RankMatchButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<LeagueMatchDialog>() != null, 10f));
                FieldWorld.Run(() => false, 1f);

                // Hana enters the rank match on her client and looks at her matching: she is taken into the league room
                hana.Send(new LeagueEntryRequest((int)LeagueUtil.EntryRule.RankMatch));
                Assert.True(FieldWorld.Run(() => hana.Received(PacketType.PACKET_TYPE_LEAGUE_ENTRY_START) != null, 10f), "Hana's entry was not answered");
                hana.Send(new LeagueMatchingInfoRequest());
                Assert.True(FieldWorld.Run(() => hana.Received(PacketType.PACKET_TYPE_MOBFIELDCHANGE) != null, 10f), "Hana was not taken to the match");
                var change = new MobfieldChangeResponsePacket();
                change.ReadResponse(hana.Received(PacketType.PACKET_TYPE_MOBFIELDCHANGE));
                room = change.charactor_room_no;
                hana.Send(new MobfieldInRequest(false, false, 1, hana.Character.No, (int)room));

                // the player's matching finds the match and takes her into the same league room
                Assert.True(FieldWorld.Run(() => NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && UGUI.DungeonController.PvController.m_inst != null, 30f), "the player was not taken to the match");
                Assert.Equal(room, SceneManager.roomDetailInfo.Value.room_uid);
                Assert.True(UGUI.DungeonController.PvController.m_inst.isLeagueMode);
                Assert.True(FieldWorld.Run(() => UGUI.DungeonController.PvController.m_inst.GetPvState() == UGUI.DungeonController.PvController.PvState.Playing, 30f), "the match was not played");
                SeatNo seat = PlayerController.inst.fieldPlayer.SeatId;
                for (int i = 0; i < 100 && alice.Hp > 0; i++)
                {
                    hana.Send(new BattleMode.HitAttackRequestPacket(101, 0, seat, 0f, Vector3.zero, Vector3.zero, 0));
                    FieldWorld.Run(() => false, 0.05f);
                }
                Assert.Equal(0, alice.Hp);

                // the player's league result: lost, the points it took, their total labelled 合計LP
                LeagueBattleResultDetail result = null;
                Assert.True(FieldWorld.Run(() => (result = Object.FindObjectOfType<LeagueBattleResultDetail>()) != null && ConnectingDialogBase.Inst == null
                    && result.GetComponentsInChildren<PvResultPlayerBar>().Length == 1, 20f), "no league result");
                Assert.Equal("pvp_f_lose", result.transform.Find("ResultSprite").GetComponent<UISprite>().spriteName);
                Assert.Contains(result.GetComponentsInChildren<UILabel>(), l => l.text == "対戦結果");
                Assert.Equal(string.Format(StringTable.GetStringTable(5026), "-5"), result.transform.Find("ResultValueLabel").GetComponent<UILabel>().text.Split('\n')[0]);
                Assert.Equal(("合計LP", "-5ポイント"), (result.transform.Find("ResultTitleLabel").GetComponent<UILabel>().text.Split('\n').Last(),
                    result.transform.Find("ResultValueLabel").GetComponent<UILabel>().text.Split('\n').Last()));
                Assert.Equal(string.Format(StringTable.GetStringTable(5026), -5), result.transform.Find("TotalValueLabel").GetComponent<UILabel>().text);
                Assert.Equal("Alice 0/1", string.Join(" ", result.GetComponentInChildren<PvResultPlayerBar>().GetComponentsInChildren<UILabel>()
                    .Where(l => l.name == "NameLabel" || l.name == "RecordLabel").Select(l => l.text)));

                // Hana reads hers on her client: won, the points she gained
                hana.Send(new PvpRoomPlayerDetailRequest(0));
                Assert.True(FieldWorld.Run(() => hana.Received(PacketType.PACKET_TYPE_PVP_GET_ROOM_PLAYER_DETAIL) != null, 10f));
                var players = new PvpRoomPlayerDetailResponsePacket();
                players.ReadResponse(hana.Received(PacketType.PACKET_TYPE_PVP_GET_ROOM_PLAYER_DETAIL));
                Assert.Equal(10, players.infoS.Single(p => p.character_no == hana.Character.No).leagueExtention.getTotalLP);
                hana.Send(new LeagueResultGetRequest(-1));
                Assert.True(FieldWorld.Run(() => hana.Received(PacketType.PACKET_TYPE_LEAGUE_GET_RESULT) != null, 10f));
                var record = new LeagueResultGetResponse();
                record.ReadResponse(hana.Received(PacketType.PACKET_TYPE_LEAGUE_GET_RESULT));
                Assert.Equal((1, 1, 0), (record.rankMatchTotalTotalPlay, record.rankMatchTotalWin, record.rankMatchTotalLose));

                // its exit leads back to town, alive
                Player.Click(result.transform.Find("Buttons/ExitButton").gameObject);
                Assert.True(FieldWorld.Run(() => UGUI.DungeonController.PvController.m_inst == null && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking
                    && !SceneManager.roomDetailInfo.HasValue, 30f), "not back in town");
                FieldWorld.Run(() => false, 1f);
                Assert.False(PlayerController.inst.IsDead);

                // the menu: one stamina used, one match lost, second in the league ranking; its ranking lists Hana with the points
                // she won first, then the player, whose own row below the list is her place and points
                NpcTalk.To(163);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<LeagueMenuWindow>()) != null
                    && window.transform.Find("TotalRankingRankLabel").GetComponent<UILabel>().text == "2" && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(5027), 4, 5), window.transform.Find("StaminaInfoLabel").GetComponent<UILabel>().text);
                Assert.Contains(string.Format(StringTable.GetStringTable(5031), 0, 1, 0), window.transform.Find("ResultInfoLabel").GetComponent<UILabel>().text);
                Player.Click(window.transform.Find("Buttons/RankingButton").gameObject);
                PvPRanking.RankingWindow ranking = null;
                Assert.True(FieldWorld.Run(() => (ranking = Object.FindObjectOfType<PvPRanking.RankingWindow>()) != null && ConnectingDialogBase.Inst == null
                    && ranking.transform.Find("MyRankingBar/m_name_label").GetComponent<UILabel>().text == "Alice", 10f), "no league ranking");
                string lp = StringTable.GetStringTable(StringTable.TableData.RANKING_LEAGUE_SCORE);
                System.Func<Component, string> row = b => string.Join(" ", new[] { "m_ranking_label", "m_name_label", "m_score_label" }.Select(l => b.transform.Find(l).GetComponent<UILabel>().text));
                Assert.Equal(new[] { "1 Hana " + string.Format(lp, 10), "2 Alice " + string.Format(lp, -5) },
                    ranking.transform.Find("RankingList").GetComponentsInChildren<PvPRanking.RankingBar>().Select(row).ToArray());
                Assert.Equal("2 Alice " + string.Format(lp, -5), row(ranking.transform.Find("MyRankingBar")));
                // ジョブ別, its first line ソードマン系: Hana alone
                PvPRankingJobTests.Choose(ranking, "SearchType", "ジョブ別");
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null && ranking.transform.Find("m_right_title_label").GetComponent<UILabel>().text == "リーグソードマン系ランキング"
                    && ranking.transform.Find("RankingList").GetComponentsInChildren<PvPRanking.RankingBar>().Select(row).SequenceEqual(new[] { "1 Hana " + string.Format(lp, 10) }), 10f), "no job ranking");
                // last week's, chosen from the period's drop-down: nobody ranked, the own row says so
                PvPRankingJobTests.Choose(ranking, "PeriodType", "先週");
                Assert.True(FieldWorld.Run(() => ConnectingDialogBase.Inst == null
                    && ranking.transform.Find("RankingList").GetComponentsInChildren<PvPRanking.RankingBar>().Length == 0, 10f), "last week listed rows");
                Assert.Equal("ランク外 ランク外 ランク外", row(ranking.transform.Find("MyRankingBar")));
                ranking.OnBackKey();
                Assert.True(FieldWorld.Run(() => ranking == null && window.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 5f), "the menu did not come back");
                Player.Click(window.transform.Find("Buttons/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null, 5f), "the menu did not close");

                // the profile's league result: the points and the record
                FieldWorld.Open(MainMenuExec.UIManagerKind.PROFILE);
                ProfileWindow profile = null;
                Assert.True(FieldWorld.Run(() => (profile = Object.FindObjectOfType<ProfileWindow>()) != null, 10f), "no profile");
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(profile.transform.Find("LeagueResultButton").gameObject);
                LeagueResultWindow leagueResult = null;
                Assert.True(FieldWorld.Run(() => (leagueResult = Object.FindObjectOfType<LeagueResultWindow>()) != null && leagueResult.gameObject.activeSelf
                    && leagueResult.transform.Find("PointLabel").GetComponent<UILabel>().text != "", 10f), "no league result in the profile");
                Assert.Equal(string.Format(StringTable.GetStringTable(5026), -5), leagueResult.transform.Find("PointLabel").GetComponent<UILabel>().text);
                Assert.Equal(string.Format(StringTable.GetStringTable(5031), 0, 1, 0) + " (0%)", leagueResult.transform.Find("TotalResultLabel").GetComponent<UILabel>().text);
                Player.Click(leagueResult.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => leagueResult == null && profile.gameObject.activeSelf, 5f), "the profile did not come back");
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                alice.LeagueStaminaUsed = alice.LeaguePoints = alice.LeagueLosses = 0;
                alice.Hp = alice.MaxHp;
                FieldWorld.ReturnHome();
                if (room != 0) FieldWorld.Server.RemoveRoom(room);
                FieldWorld.Leave();
            }
        }

        // with the league's stamina used up (on the server: a new player has played no match), the menu's stamina recovery offers
        // the AC shop's recovery item (the web API's dp_repair product 5121: 100 coins; the account holds none), whose back gives
        // the menu back; with the item in the bag (the test gives it) it asks to use it, and its yes: the server fills the stamina
        // and takes the item, the menu shows the stamina full, and its close gives the HUD back
        [Fact]
        public void StaminaRecoveryOffersItsItemAndFillsTheStaminaWithIt()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Items.ItemServer.Alice;
            alice.LeagueStaminaUsed = 5;
            LeagueMenuWindow window = null;
            try
            {
                NpcTalk.To(163);
                Assert.True(FieldWorld.Run(() => (window = Object.FindObjectOfType<LeagueMenuWindow>()) != null
                    && window.transform.Find("TotalRankingRankLabel").GetComponent<UILabel>().text == "－" && ConnectingDialogBase.Inst == null, 10f));
                Assert.Equal(string.Format(StringTable.GetStringTable(5027), "[ff0000]0[ffffff]", 5), window.transform.Find("StaminaInfoLabel").GetComponent<UILabel>().text);
                FieldWorld.Tap(window.transform.Find("Buttons/StaminaRecoverButton").gameObject);
                AcShopItemBuyDialog shop = ShopTrade.AcShopBuy.Shows<AcShopItemBuyDialog>("スタミナ回復薬", 100);
                Assert.Equal("リーグ戦のスタミナを全回復する", shop.transform.Find("m_BuyItemDetailLabel").GetComponent<UILabel>().text);
                ShopTrade.AcShopBuy.AsksForCoinsAndGoesBack(shop);
                Assert.True(FieldWorld.Run(() => window.gameObject.activeSelf && ConnectingDialogBase.Inst == null, 5f), "the menu did not come back");

                alice.Give(5121, 1);
                FieldWorld.Tap(window.transform.Find("Buttons/StaminaRecoverButton").gameObject);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the item held was not offered");
                Assert.Equal(StringTable.GetStringTable(4995), ask.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.ShopBuyMsg_24) + "\n\nスタミナ回復薬", ask.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(ask.transform.Find("Yes").gameObject);
                Assert.True(FieldWorld.Run(() => window.gameObject.activeSelf && ConnectingDialogBase.Inst == null
                    && window.transform.Find("StaminaInfoLabel").GetComponent<UILabel>().text == string.Format(StringTable.GetStringTable(5027), 5, 5), 10f), "the stamina was not filled");
                Assert.Equal((0, 1), (alice.LeagueStaminaUsed, alice.LeagueStaminaItemUses));
                lock (alice.Bag) Assert.DoesNotContain(alice.Bag, b => b.No == 5121);
                FieldWorld.Tap(window.transform.Find("Buttons/CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => window == null && UIManager.MainUIVisible, 5f), "the HUD did not come back");
            }
            finally
            {
                if (window != null) Object.Destroy(window.gameObject);
                alice.LeagueStaminaUsed = alice.LeagueStaminaItemUses = 0;
                lock (alice.Bag) alice.Bag.RemoveAll(b => b.No == 5121);
                FieldWorld.Run(() => window == null, 2f);
                FieldWorld.Leave();
            }
        }
    }
}
