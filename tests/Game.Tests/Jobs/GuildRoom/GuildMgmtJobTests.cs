using Game.Tests.Support;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    [Collection("Field")]
    public class GuildMgmtJobTests
    {
        // the guild NPC's create button checks the money and level a guild costs (5000 G, level 10 without const rows): a new
        // character (level 1, no money) sees both conditions unmet and no create button; one that meets them founds its guild
        [Fact]
        public void GuildNpcCreateTellsANewCharacterTheUnmetConditionsAndFoundsTheGuildOfOneMeetingThem()
        {
            FieldWorld.Enter();
            GameServer.Character alice = Game.Tests.Jobs.Items.ItemServer.Alice;
            try
            {
                GuildWorld.Talk(104);
                GuildNpcMenu menu = null;
                Assert.True(FieldWorld.Run(() => (menu = Object.FindObjectOfType<GuildNpcMenu>()) != null && ConnectingDialogBase.Inst == null
                    && menu.transform.Find("CreateButton").gameObject.activeInHierarchy, 10f), "the guild NPC's menu did not open");
                Assert.False(menu.m_belongFlag);
                FieldWorld.Tap(menu.transform.Find("CreateButton").gameObject);
                GuildCreateExec create = null;
                Assert.True(FieldWorld.Run(() => (create = Object.FindObjectOfType<GuildCreateExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "no create window");
                FieldWorld.Run(() => false, 0.2f);
                Assert.Equal("使えない言葉を含むギルド名は作成できません。", create.transform.Find("Wording6").GetComponent<UILabel>().text);
                Assert.StartsWith("[FF0000]", create.transform.Find("Conditions2").GetComponent<UILabel>().text);
                Assert.StartsWith("[FF0000]", create.transform.Find("Conditions3").GetComponent<UILabel>().text);
                Assert.False(create.transform.Find("CreateButton").gameObject.activeSelf);
                Player.Click(create.transform.Find("BackButton").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildCreateExec>() == null && menu.transform.Find("CreateButton").gameObject.activeInHierarchy, 5f), "back did not return to the menu");

                // a character of level 10 with 5000 G (a new character has neither: put on the server, and the client reads its
                // status again) meets both; the typed name is founded, told, and the character belongs to it
                alice.Level = 10;
                alice.Money = 5000;
                CommonApi.GetCharaStatusStart(res => { });
                Assert.True(FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 10 && PlayerController.inst.playerStatus.money == 5000, 5f));
                Player.Click(menu.transform.Find("CreateButton").gameObject);
                Assert.True(FieldWorld.Run(() => (create = Object.FindObjectOfType<GuildCreateExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "no create window");
                Assert.Equal(StringTable.GetStringTable(797), create.transform.Find("Conditions2").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(797), create.transform.Find("Conditions3").GetComponent<UILabel>().text);
                create.transform.Find("Input").GetComponent<InputCheck>().text = "Tigers";
                Player.Click(create.transform.Find("CreateButton").gameObject);
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the founding was not told");
                Assert.Equal(string.Format(StringTable.GetStringTable(789), "Tigers") + "\n" + StringTable.GetStringTable(790), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(StringTable.GetStringTable(790));
                Assert.Equal(0, alice.Money);
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => PlayerController.inst.guildName == "Tigers" && Object.FindObjectOfType<GuildCreateExec>() == null, 10f), "the character is not in the guild");
            }
            finally
            {
                GuildWorld.Close("GuildNpcMenu", "GuildCreateWindow", "OkWindow");
                GameServer.Guild founded = GameServer.GuildBook.Of(FieldWorld.Server).FindByName("Tigers");
                if (founded != null) GuildWorld.Forget(founded);
                alice.Level = 1;
                alice.Money = 0;
                CommonApi.GetCharaStatusStart(res => { });
                FieldWorld.Run(() => PlayerController.inst.playerStatus.level == 1, 3f);
                FieldWorld.Leave();
            }
        }

        // the main menu's guild button shows the guild the character belongs to; its member button lists the members
        [Fact]
        public void GuildMenuShowsTheGuildAndItsMembers()
        {
            FieldWorld.Enter();
            GameServer.Guild guild = GuildWorld.Belong(false);
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Assert.Equal("Lions", menu.m_guildInfo.name);
                Assert.False(menu.m_masterFlag);
                Player.Click(menu.guildInfo.transform.Find("MemberButton").gameObject);
                GuildMemberBar[] bars = null;
                Assert.True(FieldWorld.Run(() => (bars = Object.FindObjectsOfType<GuildMemberBar>()).Length == 2 && ConnectingDialogBase.Inst == null, 10f), "the members were not listed");
                Assert.Equal("2/10", Object.FindObjectOfType<GuildMemberInfoExec>().transform.Find("MemberCount").GetComponent<UILabel>().text);
            }
            finally
            {
                GuildWorld.Close("GuildMemberInfoWindow");
                GuildWorld.Close(GuildWorld.GuildMenuWindows);
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }

        // the master (Alice) taps a member who plays now (Cora, another player: online on her channel) in the member list; her
        // profile shows her 戦闘力 (ATK 8~8 of her STR); its マスター委任 asks, and the entrust is sent and told; Cora's client is
        // asked and her yes makes her the master
        [Fact]
        public void GuildMasterEntrustsAnOnlineMemberFromTheMembersProfile()
        {
            FieldWorld.Enter();
            using var cora = new OtherPlayer("Cora", 12);
            cora.Character.Str = 8;
            GameServer.Guild guild = GuildWorld.Belong(true);
            guild.Members.Add(new GameServer.GuildMember { No = cora.Character.No, Name = "Cora", Level = 12 });
            try
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                Assert.True(FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f), "the guild info window did not open");
                Player.Click(menu.guildInfo.transform.Find("MemberButton").gameObject);
                GuildMemberBar bar = null;
                Assert.True(FieldWorld.Run(() => (bar = System.Array.Find(Object.FindObjectsOfType<GuildMemberBar>(), b => b.GetMemberInfo().name == "Cora")) != null
                    && ConnectingDialogBase.Inst == null, 10f), "Cora was not listed");
                Assert.Equal("1ch", bar.transform.Find("onlineLabel").GetComponent<UILabel>().text);
                FieldWorld.Tap(bar.gameObject);
                GuildProfileExec profile = null;
                Assert.True(FieldWorld.Run(() => (profile = Object.FindObjectOfType<GuildProfileExec>()) != null && ConnectingDialogBase.Inst == null
                    && profile.transform.Find("TrustButton").gameObject.activeInHierarchy, 10f), "the member's profile did not open");
                Assert.Equal("Cora", profile.transform.Find("LeftTitleLabel").GetComponent<UILabel>().text);
                Assert.Equal("16", profile.transform.Find("InspectionLabel").GetComponent<UILabel>().text);
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.WORD_GUILD_TRUST_BUTTON), profile.transform.Find("TrustButton/Label").GetComponent<UILabel>().text);
                Player.Click(profile.transform.Find("TrustButton").gameObject);
                Assert.True(FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f), "the entrust was not asked");
                OkWindowExec told = null;
                Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OkWindowExec>()) != null && ConnectingDialogBase.Inst == null, 10f), "the entrust was not told");
                Assert.StartsWith(string.Format(StringTable.GetStringTable(StringTable.TableData.ERROR_GUILD_TRUST), "Cora"), told.transform.Find("MessageLabel").GetComponent<UILabel>().text);
                Assert.Equal(guild.LeaderNo, PlayerController.inst.fieldPlayer.playerNo);

                // Cora's client is asked, and she says yes there
                Assert.True(System.Threading.SpinWait.SpinUntil(() =>
                {
                    BinaryInputStream command = cora.Received(PacketType.PACKET_TYPE_COMMAND);
                    return command != null && command.ReadStdString(false) == "syschatlog" && command.ReadStdString(true) == "notify_new_guild_master_ask Alice";
                }, 5000), "Cora was not asked");
                cora.Send(new GuildChangeMasterAnsRequest(1));
                Assert.True(System.Threading.SpinWait.SpinUntil(() => guild.LeaderNo == cora.Character.No, 5000), "Cora did not take the lead");
                Player.Click(told.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildProfileExec>() == null && Object.FindObjectOfType<OkWindowExec>() == null, 5f), "the profile did not close");

                // Cora, the master now, entrusts the lead to the player on her client: the player is told
                Social.FriendJobTests.NoticesEnded();
                cora.Send(new GuildChangeMasterAskRequest(PlayerController.inst.fieldPlayer.playerNo));
                ApplyMessage entrusted = null;
                Assert.True(FieldWorld.Run(() => (entrusted = Object.FindObjectOfType<ApplyMessage>()) != null, 10f), "the entrust was not told");
                Assert.Equal("ギルドマスターの委任が届きました。\nフレンドメニューから確認してください。", entrusted.GetComponentInChildren<UnityEngine.UI.Text>().text);
                Object.Destroy(entrusted.gameObject);      // not left on the HUD of the next test
            }
            finally
            {
                FriendManager.m_inst.ApplyListRemoveGuildMaster();
                GuildWorld.Close("GuildProfileWindow", "GuildMemberInfoWindow", "YesNoWindow", "OkWindow");
                GuildWorld.Close(GuildWorld.GuildMenuWindows);
                GuildWorld.Forget(guild);
                FieldWorld.Leave();
            }
        }

        // the main menu's guild button tells a character in no guild that it has none (the menu's notice) and gives the main UI back
        [Fact]
        public void GuildMenuTellsACharacterInNoGuildItHasNone()
        {
            FieldWorld.Enter();
            try
            {
                FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD);
                OkWindowExec notice = null;
                Assert.True(FieldWorld.Run(() => (notice = Object.FindObjectOfType<OkWindowExec>()) != null && GuildManager.m_inst.guildMenu == null, 10f), "no notice");
                Assert.Equal(StringTable.GetStringTable(StringTable.TableData.GUILD_MENU_CLOSED_MESSAGE1), notice.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.NotEmpty(notice.transform.Find("TitleLabel").GetComponent<UILabel>().text);
                Assert.Null(Object.FindObjectOfType<GuildInfoExec>());
                Player.Click(notice.transform.Find("Button").gameObject);
                Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<OkWindowExec>() == null && UIManager.MainUIVisible, 5f), "the notice did not close");
            }
            finally
            {
                GuildWorld.Close("OkWindow");
                FieldWorld.Leave();
            }
        }
    }
}
