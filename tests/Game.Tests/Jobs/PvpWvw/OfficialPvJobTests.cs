using System.Linq;
using Game.Tests.Jobs.Items;
using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.PvpWvw
{
    [Collection("Field")]
    public class OfficialPvJobTests
    {
        // the official PvP NPC names the tournament held for its shop (OfficialPv.json) and opens its menu for a player
        // without a team; the entry makes the player's team, and the NPC then knows it: its team window reads the team's
        // status and members from the server; its leader alone finds another team recruiting and applies to it, and recruits
        // for its own, taking in a player who applied, and takes her out again from her profile
        [Fact]
        public void OfficialPvNpcEntersThePlayerInTheHeldTournament()
        {
            FieldWorld.Enter();
            OfficialPvMenu menu = null;
            OfficialPvTeamInfoWindow team = null;
            try
            {
                NpcTalk.To(119);
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<OfficialPvMenu>()) != null, 10f));
                Assert.Equal(StringTable.GetStringTable(3316), menu.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(3318), menu.transform.Find("EntryButton/Label").GetComponent<UILabel>().text);
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(menu.transform.Find("EntryButton").gameObject);
                YesNoExec ask = null;
                Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                Player.Click(ask.transform.Find("Yes").gameObject);
                OkWindowExec done = null;
                Assert.True(FieldWorld.Run(() => (done = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                Assert.Equal("エントリー完了", done.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Equal("エントリーしました。\n\n大会の開始までお待ちください。", done.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(done.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() == null && OfficialPvMenuManager.inst == null, 5f));

                // the player's team now: the menu offers to leave it
                NpcTalk.To(119);
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<OfficialPvMenu>()) != null, 10f));
                Assert.Equal(StringTable.GetStringTable(3319), menu.transform.Find("EntryButton/Label").GetComponent<UILabel>().text);

                // its button shows the team as the server keeps it: the player leads it alone, no points, not ranked
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(menu.transform.Find("EntryButton").gameObject);
                Assert.True(FieldWorld.Run(() => (team = Object.FindObjectOfType<OfficialPvTeamInfoWindow>()) != null
                    && Text(team, "StatusWindow/MemberLabel") == "1/3", 10f));
                string me = PlayerController.inst.fieldPlayer.playerName;
                Assert.Equal("チームステータス", Text(team, "RightTitleLabel"));
                Assert.Equal(me, Text(team, "StatusWindow/LeaderLabel"));
                Assert.Equal("0BP", Text(team, "StatusWindow/PointLabel"));
                Assert.Equal("-", Text(team, "StatusWindow/RankLabel"));
                Assert.Equal("チームを探す", Text(team, "TeamSearchButton/Label"));

                // its members: the player's own bar
                Player.Click(team.transform.Find("MemberButton").gameObject);
                Assert.True(FieldWorld.Run(() => team.transform.Find("MemberWindow/MemberGrid").childCount == 1, 5f));
                Assert.Equal("メンバー情報", Text(team, "RightTitleLabel"));
                Transform bar = team.transform.Find("MemberWindow/MemberGrid").GetChild(0);
                Assert.Equal(me, bar.Find("NameLabel").GetComponent<UILabel>().text);
                Assert.Equal(PlayerController.inst.playerStatus.level.ToString(), bar.Find("LevelLabel").GetComponent<UILabel>().text);

                using (var opal = new OtherPlayer("Opal", 12))
                {
                    try
                    {
                        // the player alone looks for another team: Opal's team recruits (another player), the player applies to it
                        opal.Send(new OfficialPvPTeamEntryRequestPacket("Opal", 1));
                        opal.Send(new OfficialPvPRecruitOnOffRequestPacket(1));
                        Assert.True(FieldWorld.Run(() => opal.Received(PacketType.PACKET_TYPE_OFFICIAL_PVP_RECRUIT_ON_OFF) != null, 5f));
                        Player.Click(team.transform.Find("StatusButton").gameObject);
                        Assert.True(FieldWorld.Run(() => Text(team, "TeamSearchButton/Label") == "チームを探す", 5f));
                        Player.Click(team.transform.Find("TeamSearchButton").gameObject);
                        OfficialPvTeamSearchWindow search = null;
                        Assert.True(FieldWorld.Run(() => (search = Object.FindObjectOfType<OfficialPvTeamSearchWindow>()) != null
                            && search.transform.Find("ParentDraggablePanel/Grid").childCount == 1, 10f));
                        Assert.Equal("募集中のチーム", Text(search, "RightTitleLabel"));
                        Transform opalBar = search.transform.Find("ParentDraggablePanel/Grid").GetChild(0);
                        Assert.Equal("Opal", opalBar.Find("NameLabel").GetComponent<UILabel>().text);
                        Assert.Equal("1/3", opalBar.Find("NumberLabel").GetComponent<UILabel>().text);
                        // applied twice (the second time from the same bar): the team holds the one application
                        OkWindowExec told = null;
                        for (int applied = 0; applied < 2; applied++)
                        {
                            Player.Click(opalBar.gameObject);
                            OfficialPvJoinFormalitiesWindow join = null;
                            Assert.True(FieldWorld.Run(() => (join = Object.FindObjectOfType<OfficialPvJoinFormalitiesWindow>()) != null
                                && join.transform.Find("DraggablePanel/MemberGrid").childCount == 1, 10f));
                            Assert.Equal("Opal", Text(join, "LeaderLabel"));
                            Assert.Equal("1/3", Text(join, "MemberLabel"));
                            Assert.Equal("Opal", join.transform.Find("DraggablePanel/MemberGrid").GetChild(0).Find("NameLabel").GetComponent<UILabel>().text);
                            Player.Click(join.transform.Find("Buttons/ApplyButton").gameObject);
                            Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                            Player.Click(ask.transform.Find("Yes").gameObject);
                            Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                            Assert.Equal("参加申請しました。", told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                            Player.Click(told.transform.Find("Button").gameObject);
                            Assert.True(FieldWorld.Run(() => join == null && search.gameObject.activeSelf, 5f));
                        }
                        opal.Send(new OPvPGetAppListRequest(1));
                        BinaryInputStream applicants = null;
                        Assert.True(FieldWorld.Run(() => (applicants = opal.Received(PacketType.PACKET_TYPE_OFFICIAL_PVP_GET_APP_LIST)) != null, 5f));
                        Assert.Equal(1, applicants.ReadByte());
                        Assert.Equal(PlayerController.inst.fieldPlayer.playerNo, applicants.ReadInt());
                        Player.Click(search.transform.Find("CloseButton").gameObject);
                        Assert.True(FieldWorld.Run(() => search == null && team.gameObject.activeSelf, 5f));

                        // the leader recruits members; Opal applies, and the leader takes her into the team
                        Player.Click(team.transform.Find("RecruitButton").gameObject);
                        Assert.True(FieldWorld.Run(() => Text(team, "TeamSearchButton/Label") == "メンバー募集", 5f));
                        Player.Click(team.transform.Find("TeamSearchButton").gameObject);
                        Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                        Assert.Equal("メンバーの募集を開始しました。", told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                        opal.Send(new OPvPAppRequest(PlayerController.inst.fieldPlayer.playerNo, 1));
                        Assert.True(FieldWorld.Run(() => opal.Received(PacketType.PACKET_TYPE_OFFICIAL_PVP_APPLICATION) != null, 5f));
                        Player.Click(told.transform.Find("Button").gameObject);
                        Transform grid = team.transform.Find("RecruitWindow/ReqruitDraggablePanel/ReqruitGrid");
                        Assert.True(FieldWorld.Run(() => Text(team, "TeamSearchButton/Label") == "募集終了" && grid.childCount == 1
                            && grid.GetChild(0).Find("NameLabel").GetComponent<UILabel>().text == "Opal", 10f));
                        Player.Click(grid.GetChild(0).gameObject);
                        Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                        Assert.Equal("Opalさんから参加申請が届いています。", ask.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                        Player.Click(ask.transform.Find("Yes").gameObject);
                        Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                        Player.Click(told.transform.Find("Button").gameObject);
                        Assert.True(FieldWorld.Run(() => told == null && grid.childCount == 0, 5f));
                        Player.Click(team.transform.Find("MemberButton").gameObject);
                        Transform members = team.transform.Find("MemberWindow/MemberGrid");
                        Assert.True(FieldWorld.Run(() => members.childCount == 2, 5f));
                        Assert.Equal(new[] { me, "Opal" }, new[] { 0, 1 }.Select(i => members.GetChild(i).Find("NameLabel").GetComponent<UILabel>().text));
                        Player.Click(team.transform.Find("StatusButton").gameObject);
                        Assert.True(FieldWorld.Run(() => Text(team, "StatusWindow/MemberLabel") == "2/3", 5f));

                        // Opal's profile from the members: the leader takes her out of the team again
                        Player.Click(team.transform.Find("MemberButton").gameObject);
                        Assert.True(FieldWorld.Run(() => members.childCount == 2 && ConnectingDialogBase.Inst == null, 5f));
                        Player.Click(members.GetChild(1).gameObject);
                        OfficialPvProfileWindow profile = null;
                        Assert.True(FieldWorld.Run(() => (profile = Object.FindObjectOfType<OfficialPvProfileWindow>()) != null
                            && Text(profile, "LeftTitleLabel") == "Opal", 10f));
                        Assert.Equal("12", Text(profile, "LevelLabel"));
                        Assert.Equal("強制脱退", Text(profile, "ForcedLeaveButton/Label"));
                        Player.Click(profile.transform.Find("ForcedLeaveButton").gameObject);
                        Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoExec>()) != null, 5f));
                        Assert.Equal("Opalさんをチームから脱退させますか？", ask.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                        Player.Click(ask.transform.Find("Yes").gameObject);
                        Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 10f));
                        Assert.Equal("Opalさんをチームから脱退させました。", told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                        Player.Click(told.transform.Find("Button").gameObject);
                        Assert.True(FieldWorld.Run(() => profile == null && team.gameObject.activeSelf, 5f));
                        Player.Click(team.transform.Find("StatusButton").gameObject);
                        Assert.True(FieldWorld.Run(() => Text(team, "StatusWindow/MemberLabel") == "1/3", 5f));
                    }
                    finally
                    {
                        opal.Character.OfficialPvTeams.Clear();
                        opal.Character.OfficialPvRecruiting.Clear();
                        opal.Character.OfficialPvApplicants.Clear();
                        opal.Character.OfficialPvTeamOf.Clear();
                    }
                }

                // its close gives the menu back
                Player.Click(team.transform.Find("CloseButton").gameObject);
                Assert.True(FieldWorld.Run(() => team == null && menu.gameObject.activeSelf, 5f));
            }
            finally
            {
                if (team != null) team.OnBackKey();
                if (menu != null) menu.OnBackKey();
                ItemServer.Alice.OfficialPvTeams.Clear();
                ItemServer.Alice.OfficialPvRecruiting.Clear();
                FieldWorld.Leave();
            }
        }

        static string Text(Component window, string path)
        {
            return window.transform.Find(path).GetComponent<UILabel>().text;
        }

        // 観戦 outside the tournament's battles tells when they can be watched: the qualifying days with the times of its rule
        // (OfficialPvRules.json); its OK gives the menu back
        [Fact]
        public void WatchingOutsideTheBattlesTellsTheQualifyingDaysAndHours()
        {
            FieldWorld.Enter();
            OfficialPvMenu menu = null;
            try
            {
                NpcTalk.To(119);
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<OfficialPvMenu>()) != null, 10f));
                FieldWorld.Run(() => false, 0.5f);
                Player.Click(menu.transform.Find("WatchingButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null, 5f));
                Assert.Equal("予選期間（12/1 20:00～12/10 22:00）中に観戦できます。", told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => told == null && menu.gameObject.activeSelf, 5f));
            }
            finally
            {
                if (menu != null) menu.OnBackKey();
                FieldWorld.Leave();
            }
        }
    }
}
