using Game.Tests.Support;
using GameServer;
using UnityEngine;

namespace Game.Tests.Jobs.GuildRoom
{
    // the guilds of the server stand-in (GuildBook) as the guild jobs find them
    static class GuildWorld
    {
        // Alice belongs to the guild "Lions" that Bob (no. 900) founded: a new character cannot be accepted by another player
        // here, so the test puts her in; lead: Bob has handed her the lead
        public static Guild Belong(bool lead)
        {
            GuildBook book = GuildBook.Of(FieldWorld.Server);
            Guild guild = book.Found("Lions", 900, "Bob");
            guild.Members.Add(new GuildMember { No = PlayerController.inst.fieldPlayer.playerNo, Name = "Alice" });
            if (lead) guild.LeaderNo = PlayerController.inst.fieldPlayer.playerNo;
            return guild;
        }

        // the guilds a test made are gone
        public static void Forget(params Guild[] guilds)
        {
            foreach (Guild guild in guilds) GuildBook.Of(FieldWorld.Server).Remove(guild);
        }

        // the windows the guild menu opens beside itself (the next menu would find them again)
        public static readonly string[] GuildMenuWindows = { "GuildInfoWindow", "GuildStatusWindow", "GuildLevelUpInfoWindow", "GuildLevelUpWindow", "GuildStyleListDetailWindow" };

        // destroys the windows a test opened outside the main menu
        public static void Close(params string[] names)
        {
            foreach (string name in names)
            {
                GameObject go;
                while ((go = GameObject.Find(name)) != null) Object.DestroyImmediate(go);
            }
        }
    }
}
