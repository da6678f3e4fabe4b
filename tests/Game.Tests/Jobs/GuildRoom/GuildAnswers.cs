using System;
using Game.Tests.Support;
using GameServer;
using UnityEngine;

namespace Game.Tests.Jobs.GuildRoom
{
    // the server's answers about guilds (the server stand-in knows of none)
    static class GuildAnswers
    {
        public const int GuildNo = 7;
        public const long Created = 1434369600; // 2015-06-15 12:00 UTC
        public const long Points = 4321;

        // GUILD_INFO_GET: the character belongs to the guild "name" (no. GuildNo, level 3), led by leaderNo, its only member
        public static void AnswerGuild(Server server, string name, int leaderNo)
        {
            server.Answer(PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, (rq, so) => WriteGuild(so, name, leaderNo, "Alice"));
            server.Answer(PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST, PacketType.PACKET_TYPE_GUILD_MESSAGE_LIST, (rq, so) =>
            {
                so.WriteShort(0);
            });
        }

        // a GuildInfoGetRespons body: the guild with its leader as only member
        public static void WriteGuild(BinaryOutputStream so, string name, int leaderNo, string leaderName)
        {
            so.WriteBool(true);
            so.WriteInt(GuildNo);
            so.WriteStdString(name);
            so.WriteShort(3);
            so.WriteInt(0);
            so.WriteInt(leaderNo);
            so.WriteStdString("welcome", true);
            so.WriteByte(1);
            so.WriteInt(leaderNo);
            so.WriteStdString(leaderName);
            so.WriteShort(1);
            so.WriteByte(0);
            so.WriteShort(1);
            so.WriteBool(true);
            so.WriteByte(1);
            so.WriteBool(false);            // no login states
            so.WriteBool(false);            // no abilities
            so.WriteByte(0);                // not a sub-leader
            so.WriteLongLong(0);            // last login
            so.WriteInt(0);                 // payment
            so.WriteLongLong(Points);       // delivery point
            so.WriteLongLong(0);            // payment (new)
            so.WriteLongLong(12345);        // inspection index
            so.WriteLongLong(Created);      // established
        }

        // a GuildInfoGetRespons body for a character in no guild
        public static void WriteNoGuild(BinaryOutputStream so)
        {
            so.WriteBool(false);
            so.WriteInt(0);
            so.WriteStdString("");
            so.WriteShort(0);
            so.WriteInt(0);
            so.WriteInt(0);
            so.WriteStdString("", true);
            so.WriteByte(0);
        }

        // a character in no guild looks at the guild board: the guild "Lions" (master Bob, no. 900) recruits levels minLv..maxLv;
        // asked: the board asked for the character's application; applied: the guild no. an application was sent for
        public static void AnswerRecruiting(Server server, int minLv, int maxLv, Action asked, Action<int> applied)
        {
            server.Answer(PacketType.PACKET_TYPE_GUILD_LIST_RECRUITMENT_RECOMMENDED, PacketType.PACKET_TYPE_GUILD_LIST_RECRUITMENT_RECOMMENDED, (rq, so) =>
            {
                so.WriteByte(1);
                so.WriteInt(GuildNo);
                so.WriteStdString("Lions");
                so.WriteShort(3);
                so.WriteByte(10);
                so.WriteShort(minLv);
                so.WriteShort(maxLv);
                so.WriteStdString("join us", true);
                so.WriteInt(900);
                so.WriteInt(1);
            });
            server.Answer(PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, PacketType.PACKET_TYPE_GUILD_INFO_GET_KBN, (rq, so) =>
            {
                if (rq.ReadInt() == GuildNo) WriteGuild(so, "Lions", 900, "Bob");
                else WriteNoGuild(so);
            });
            server.Answer(PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN, PacketType.PACKET_TYPE_GUILD_APPLICATION_GET_KBN, (rq, so) =>
            {
                asked();
                so.WriteBool(false);
                so.WriteInt(0);
                so.WriteByte(-1);
            });
            server.Answer(PacketType.PARTY_CHARACTER_PROFILE_GET, PacketType.PARTY_CHARACTER_PROFILE_GET, (rq, so) =>
            {
                so.WriteInt(rq.ReadInt());
                so.WriteStdString("Bob");
                so.WriteByte(0);
                so.WriteShort(30);
                so.WriteShort(1);
                so.WriteInt(GuildNo);
                so.WriteStdString("Lions");
                so.WriteShort(3);
                so.WriteInt(900);
                so.WriteStdString("", true);
                so.WriteInt(0);
            });
            server.Answer(PacketType.PACKET_TYPE_GUILD_APPLICATION_SET_KBN, PacketType.PACKET_TYPE_GUILD_APPLICATION_SET_KBN, (rq, so) =>
            {
                rq.ReadInt();
                bool apply = rq.ReadBool();
                int guild = rq.ReadInt();
                if (apply) applied(guild);
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
            });
        }

        // INVENTRYLIST_BY_PAGE, GARAGE_LIST_BY_PAGE: the bag and the storage are empty (one page)
        public static void AnswerEmptyBags(Server server)
        {
            foreach (PacketType type in new[] { PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, PacketType.PACKET_TYPE_GARAGE_LIST_BY_PAGE })
            {
                server.Answer(type, type, (rq, so) =>
                {
                    so.WriteShort(3);       // version
                    so.WriteInt(100);       // capacity
                    so.WriteInt(0);         // items in all
                    so.WriteInt(0);         // page
                    so.WriteInt(1);         // pages
                    so.WriteInt(0);         // items on this page
                });
            }
        }

        // the windows the guild menu opens beside itself (the next menu would find them again)
        public static readonly string[] GuildMenuWindows = { "GuildInfoWindow", "GuildStatusWindow", "GuildLevelUpInfoWindow", "GuildLevelUpWindow", "GuildStyleListDetailWindow" };

        // destroys the windows a test opened outside the main menu
        public static void Close(params string[] names)
        {
            UIManager.MainUIVisible = true;
            SceneManager.invalidGamePlay = false;
            FieldWorld.Server.ClearAnswers();
            foreach (string name in names)
            {
                GameObject go;
                while ((go = GameObject.Find(name)) != null) UnityEngine.Object.DestroyImmediate(go);
            }
        }
    }
}
