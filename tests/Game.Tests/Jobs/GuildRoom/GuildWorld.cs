using Game.Tests.Jobs.FieldBattle;
using Game.Tests.Support;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs.GuildRoom
{
    // the guilds of the server stand-in (GuildBook) as the guild jobs find them
    static class GuildWorld
    {
        // Bob (no. 900, another player) founded the guild "Lions", which recruits levels minLv..maxLv
        public static Guild Recruiting(int minLv, int maxLv)
        {
            Guild guild = GuildBook.Of(FieldWorld.Server).Found("Lions", 900, "Bob");
            guild.RecruitAmount = 10;
            guild.RecruitMinLevel = (short)minLv;
            guild.RecruitMaxLevel = (short)maxLv;
            guild.RecruitMessage = "join us";
            return guild;
        }

        // Alice belongs to the guild "Lions" that Bob (no. 900) founded: a new character cannot be accepted by another player
        // here, so the test puts her in; lead: Bob has handed her the lead
        public static Guild Belong(bool lead)
        {
            GuildBook book = GuildBook.Of(FieldWorld.Server);
            Guild guild = book.Found("Lions", 900, "Bob");
            guild.Members.Add(new GuildMember { No = PlayerController.inst.fieldPlayer.playerNo, Name = "Alice", MayScout = lead, MayUseGarage = lead });
            if (lead) guild.LeaderNo = PlayerController.inst.fieldPlayer.playerNo;
            return guild;
        }

        // the guilds a test made are gone: the client asks for the character's guild again, as a guild's end tells it to, and
        // forgets the open guild room, as leaving a guild does
        public static void Forget(params Guild[] guilds)
        {
            GuildBook book = GuildBook.Of(FieldWorld.Server);
            foreach (Guild guild in guilds) book.Remove(guild);
            book.Apply(PlayerController.inst.fieldPlayer.playerNo, 0);
            PlayerController.inst.GuildInfoUpdate();
            FieldWorld.Run(() => PlayerController.inst.guildName == string.Empty, 5f);
            NetManager.inst.isGuildRoomOpen = false;
        }

        // talks to the NPC with the talk key and reads its words to the end
        public static void Talk(int npcNo)
        {
            FieldNpc.Talk(npcNo);
            FieldNpc.ReadToTheEnd();
        }

        // into the guild room as its job test does it (the guild info's room button opens the room, pressed again enters it)
        public static void EnterGuildRoom()
        {
            for (int i = 0; i < 2 && NetManager.inst.channelFieldNo != 20; i++)
            {
                GuildMenuExec menu = FieldWorld.Open(MainMenuExec.UIManagerKind.GUILD).GetComponent<GuildMenuExec>();
                FieldWorld.Run(() => menu.guildInfo != null && ConnectingDialogBase.Inst == null, 10f);
                Player.Click(menu.guildInfo.transform.Find("GuildRoomButton").gameObject);
                FieldWorld.Run(() => Player.Click("OkWindow/Button") || Player.Click("YesNoWindow/Yes"), 10f);
                FieldWorld.Run(() => NetManager.inst.channelFieldNo == 20 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && Npc(144) != null, i == 0 ? 3f : 30f);
            }
        }

        // into the farm (field 25) as its job test does it: the guild rented it into its free frame for ten days, the guild
        // room's NPC lists that frame, which leads there
        public static void EnterFarm(Guild guild)
        {
            if (!guild.Frames.Exists(f => f.Facility == 1)) guild.Frames.Add(new GuildRoomFrame { Section = 1, Facility = 1, RentedUntil = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10 * 86400 });
            EnterGuildRoom();
            Talk(144);
            FieldWorld.Run(() => System.Array.Exists(Object.FindObjectsOfType<global::GuildRoom.FacilityRentalFrameBar>(),
                b => b.transform.Find("FacilityBar/NameLabel").GetComponent<UILabel>().text == "魔法属座") && ConnectingDialogBase.Inst == null, 10f);
            Player.Click(System.Array.Find(Object.FindObjectsOfType<global::GuildRoom.FacilityRentalFrameBar>(),
                b => b.transform.Find("FacilityBar/NameLabel").GetComponent<UILabel>().text == "魔法属座").gameObject);
            FieldWorld.Run(() => Player.Click("YesNoWindow2/Yes"), 5f);
            FieldWorld.Run(() => NetManager.inst.channelFieldNo == 25 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && Npc(148) != null, 30f);
        }

        // into the character's own room as its job test does it (the my-room door, then the own room)
        public static void EnterMyRoom()
        {
            Talk(155);
            FieldWorld.Run(() => Player.Click("m_go_my_room_button"), 10f);
            FieldWorld.Run(() => Player.Click("YesNoWindow/Yes"), 5f);
            FieldWorld.Run(() => NetManager.inst.channelFieldNo == 22 && NetManager.inst.isLogin && !NetManager.inst.isLoginWorking && Npc(154) != null, 30f);
        }

        // the NPC of that number in the field the player is in, or null
        public static NPCController Npc(int npcNo)
        {
            foreach (NPCController npc in Object.FindObjectsOfType<NPCController>())
                if (npc.NpcElement != null && npc.NpcElement.npcNo == npcNo) return npc;
            return null;
        }

        // in an edit map (the guild's or the room's, the same windows): the HUD's edit icon → the placement menu's floor → add →
        // the garage's first piece, the oak table → place → the floor list's close → publish → yes (asked with question); the
        // result window once the server answered
        public static OKWindowWithMultiMessage PlaceTableAndPublish(string question)
        {
            UGUI.RoomEditIcon icon = null;
            Assert.True(FieldWorld.Run(() => (icon = Object.FindObjectOfType<UGUI.RoomEditIcon>()) != null, 5f), "no edit icon on the HUD");
            Player.Click(icon.transform.Find("_button").gameObject);
            Assert.True(FieldWorld.Run(() => Player.Click("DeployFurnitureMenuWindow/FloorButton"), 10f), "the placement menu did not open");
            GuildRoomEdit.AddFurnitureBar add = null;
            Assert.True(FieldWorld.Run(() => (add = Object.FindObjectOfType<GuildRoomEdit.AddFurnitureBar>()) != null, 5f), "the floor's placement list did not open");
            Player.Click(add.gameObject);
            global::GuildRoom.FurnitureBar bar = null;
            Assert.True(FieldWorld.Run(() => (bar = Object.FindObjectOfType<GuildRoomEdit.SelectFurnitureWindow>()?.GetComponentInChildren<global::GuildRoom.FurnitureBar>()) != null, 5f), "the garage's furniture was not listed");
            Assert.Equal("オークのテーブル", bar.name_label_text);
            Assert.True(FieldWorld.Run(() => Player.Click("SelectFurnitureWindow/PlacementButton"), 5f), "the table could not be chosen");
            Assert.True(FieldWorld.Run(TableStands, 10f), "the table was not put up to be placed");
            Assert.True(FieldWorld.Run(() => Player.Click("FurnitureMovementUI/PlacementButton"), 5f), "the table could not be placed");
            Assert.True(FieldWorld.Run(() => Object.FindObjectOfType<GuildRoomEdit.FloorFurniturePlacementBar>() != null, 5f), "the table is not listed as placed");
            Player.Click("FloorFurniturePlacementWindow/CloseButton");
            Assert.True(FieldWorld.Run(() => Player.Click("DeployFurnitureMenuWindow/PublishMenuButton"), 5f), "the placement menu did not come back");
            Assert.True(FieldWorld.Run(() => Player.Click("PublishMenuWindow/PublishButton"), 5f), "the publish menu did not open");
            YesNoWindowWithMultiMessage ask = null;
            Assert.True(FieldWorld.Run(() => (ask = Object.FindObjectOfType<YesNoWindowWithMultiMessage>()) != null, 5f), "the publishing was not asked");
            Assert.Equal(question, ask.transform.Find("MessageLabel0").GetComponent<UILabel>().text);
            Player.Click(ask.transform.Find("Yes").gameObject);
            OKWindowWithMultiMessage told = null;
            Assert.True(FieldWorld.Run(() => (told = Object.FindObjectOfType<OKWindowWithMultiMessage>()) != null && ConnectingDialogBase.Inst == null, 10f), "the publishing was not told");
            return told;
        }

        // the oak table (furniture 7001) stands in the field as a furniture object
        public static bool TableStands()
        {
            return System.Array.Exists(Object.FindObjectsOfType<GuildRoomEdit.FurnitureObject>(), f => f.furniture != null && f.furniture.id == 7001);
        }

        // the windows the guild menu opens beside itself (the next menu would find them again)
        public static readonly string[] GuildMenuWindows = { "GuildInfoWindow", "GuildStatusWindow", "GuildLevelUpInfoWindow", "GuildLevelUpWindow", "GuildStyleListDetailWindow" };

        // destroys the windows a test left open, hidden ones too (which skips their closing, so the main UI is given back here)
        public static void Close(params string[] names)
        {
            UIManager.MainUIVisible = true;
            SceneManager.invalidGamePlay = false;
            Transform root = GameObject.Find(GameConstants.UI_ROOT_PATH).transform;
            for (int i = root.childCount - 1; i >= 0; i--)
            {
                GameObject go = root.GetChild(i).gameObject;
                if (System.Array.IndexOf(names, go.name) >= 0) Object.DestroyImmediate(go);
            }
        }
    }
}
