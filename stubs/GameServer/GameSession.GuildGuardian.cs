// Stand-in for the game's servers: the guild's guardians (the GuildGuardian rows employed for their delivered items, raised
// with the guild's points, appointed, released) and their facilities (GuildGuardianFacility, raised by delivered items).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // the requests of the guild's guardians; false for any other
        bool GuildGuardians(PacketType type, BinaryInputStream request)
        {
            switch (type)
            {
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO: GuardianInfo(); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_FACILITY_INFO: GuardianFacilityInfo(); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_DELIVE: GuardianDeliveries(); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_DELIVE: GuardianDeliver(request); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET: GuardianEmploy(request); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_LV_UP: GuardianLevelUp(request); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_ST_UP_CONFIRM: GuardianStatusUp(request, type); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_ST_UP: GuardianStatusUp(request, type); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_FACILITY_UP: GuardianFacilityUp(request); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_CHANGE: GuardianAppoint(request); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_RELEASE: GuardianRelease(request); return true;
                case PacketType.PACKET_TYPE_GUILD_GUARDIAN_REBIRTH: GuardianRebirth(request); return true;
            }
            return false;
        }

        // the guardian of the own guild with that unique number, or null (under Guilds.Lock)
        GuildGuardian OwnGuardian(Guild guild, long uid)
        {
            return guild != null ? guild.Guardians.Find(g => g.Uid == uid) : null;
        }

        // GuildGuardianGetInfoRequest: GuildGuardianGetInfoResponse, the guardians the own guild employed with their status
        // points and the points raised into them
        void GuardianInfo()
        {
            Guild guild = OwnGuild;
            GuildGuardian[] guardians;
            lock (Guilds.Lock) guardians = guild != null ? guild.Guardians.ToArray() : new GuildGuardian[0];
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_INFO, so =>
            {
                so.WriteInt(guardians.Length);
                foreach (GuildGuardian g in guardians)
                {
                    so.WriteLongLong(g.Uid);
                    so.WriteInt(g.MobNo);
                    so.WriteStdString(g.Name, false);
                    so.WriteInt(0);                    // not locked
                    so.WriteInt(g.Taken ? 1 : 0);
                    foreach (int point in g.Points) so.WriteInt(point);
                    so.WriteInt(g.Exp);
                }
            });
        }

        // GuildGuardianGetFacilityInfoResponse: each facility kind of GuildGuardianFacility as the own guild built it, its highest
        // row whose exp the guild delivered (a kind's level-0 row at first) and the exp delivered
        void GuardianFacilityInfo()
        {
            Guild guild = OwnGuild;
            var facilities = new List<long[]>();
            if (guild != null)
            {
                foreach (var kind in m_Server.Table("GuildGuardianFacility").GroupBy(r => (int)r["type"]))
                {
                    long exp;
                    lock (Guilds.Lock) guild.GuardianFacilities.TryGetValue(kind.Key, out exp);
                    var reached = kind.Where(r => (long)r["exp_long"] <= exp).OrderBy(r => (long)r["exp_long"]).LastOrDefault();
                    if (reached != null) facilities.Add(new[] { (long)reached["no"], exp });
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_FACILITY_INFO, so =>
            {
                so.WriteInt(facilities.Count);
                foreach (long[] f in facilities)
                {
                    so.WriteInt((int)f[0]);
                    so.WriteLongLong(f[1]);
                }
            });
        }

        // GuildGuardianGetDeliveRequest: GuildGuardianGetDeliveResponse, the items the own guild's members delivered towards
        // employing each guardian (item, count, GuildGuardian id)
        void GuardianDeliveries()
        {
            Guild guild = OwnGuild;
            int[][] deliveries;
            lock (Guilds.Lock) deliveries = guild != null ? guild.GuardianDeliveries.Select(d => (int[])d.Clone()).ToArray() : new int[0][];
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET_DELIVE, so =>
            {
                so.WriteInt(deliveries.Length);
                foreach (int[] d in deliveries)
                {
                    so.WriteInt(d[1]);
                    so.WriteInt(d[2]);
                    so.WriteInt(d[0]);
                }
            });
        }

        // takes count of the item out of the session character's bag (its stacks not worn) and then its warehouse, as the
        // delivery window counts them; false when it holds fewer
        bool TakeItems(int itemNo, int count)
        {
            lock (Character.Bag) lock (Character.Garage)
            {
                BagItem[] bag = Character.Bag.Where(b => b.No == itemNo && !Character.IsWorn(b.Uid)).ToArray();
                BagItem[] garage = Character.Garage.Where(b => b.No == itemNo).ToArray();
                if (count <= 0 || bag.Sum(b => b.Count) + garage.Sum(b => b.Count) < count) return false;
                foreach (BagItem b in bag.Concat(garage))
                {
                    int take = Math.Min(b.Count, count);
                    if (Character.Bag.Contains(b)) Character.Take(b, take);
                    else if ((b.Count -= take) <= 0) Character.Garage.Remove(b);
                    count -= take;
                    if (count == 0) break;
                }
                return true;
            }
        }

        // GuildGuardianDeliveRequest (item, count, GuildGuardian id): a member of the guild delivers items its GuildGuardian row
        // asks for from the bag, up to the count the row asks (GA_GUILD_GUARDIAN_APPEND_LIMIT when it asked fewer: only those
        // are taken). GuildGuardianDeliveResponse
        void GuardianDeliver(BinaryInputStream request)
        {
            int itemNo = request.ReadInt();
            int count = request.ReadInt();
            int guardianId = request.ReadInt();
            Guild guild = OwnGuild;
            var row = m_Server.Table("GuildGuardian").Find(r => (int)r["id"] == guardianId);
            int asked = row == null ? 0 : Enumerable.Range(1, 5).Where(i => (int)row["item" + i + "_no"] == itemNo).Sum(i => (int)row["item" + i + "_amount"]);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                int[] delivered = guild != null ? guild.GuardianDeliveries.Find(d => d[0] == guardianId && d[1] == itemNo) : null;
                int take = Math.Min(count, asked - (delivered != null ? delivered[2] : 0));
                if (guild != null && take > 0 && TakeItems(itemNo, take))
                {
                    if (delivered == null) guild.GuardianDeliveries.Add(delivered = new[] { guardianId, itemNo, 0 });
                    delivered[2] += take;
                    result = take < count ? ServerApiResult.GA_GUILD_GUARDIAN_APPEND_LIMIT : ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_GUARDIAN_DELIVE " + itemNo + " x" + count + " to " + guardianId + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_DELIVE, so => so.WriteInt((int)result));
        }

        // the cages of the own guild: Consts GuildGuardianCageCount and its cage facility's value (type 6); under Guilds.Lock
        int GuardianCages(Guild guild)
        {
            var row = m_Server.Table("Consts").Find(r => (string)r["const_name"] == "GuildGuardianCageCount");
            long exp;
            var cage = guild.GuardianFacilities.TryGetValue(6, out exp)
                ? m_Server.Table("GuildGuardianFacility").Where(r => (int)r["type"] == 6 && (long)r["exp_long"] <= exp).OrderBy(r => (long)r["exp_long"]).LastOrDefault() : null;
            return (row != null ? int.Parse((string)row["value0"]) : 0) + (cage != null ? (int)cage["value"] : 0);
        }

        // GuildGuardianGetRequest (GuildGuardian id): the leader or a sub-leader employs the guardian whose items were all
        // delivered, into a free cage, not appointed (the cage's appointing, GUILD_GUARDIAN_CHANGE, does that); the items are
        // used. GuildGuardianGetResponse: its monster and whether it is the
        // guild's first (monster 0: not employed)
        void GuardianEmploy(BinaryInputStream request)
        {
            int guardianId = request.ReadInt();
            Guild guild = OwnGuild;
            var row = m_Server.Table("GuildGuardian").Find(r => (int)r["id"] == guardianId);
            int mobNo = 0;
            bool first = false;
            lock (Guilds.Lock)
            {
                bool delivered = guild != null && row != null && Enumerable.Range(1, 5).All(i => (int)row["item" + i + "_no"] == 0
                    || guild.GuardianDeliveries.Exists(d => d[0] == guardianId && d[1] == (int)row["item" + i + "_no"] && d[2] >= (int)row["item" + i + "_amount"]));
                if (LeadsGuild(guild) && delivered && guild.Guardians.Count < GuardianCages(guild))
                {
                    first = guild.Guardians.Count == 0;
                    mobNo = (int)row["mob_no"];
                    guild.Guardians.Add(new GuildGuardian { Uid = guild.NextGuardianUid++, MobNo = mobNo, Name = (string)row["name"] });
                    guild.GuardianDeliveries.RemoveAll(d => d[0] == guardianId);
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_GUARDIAN_GET " + guardianId + ": monster " + mobNo);
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_GET, so =>
            {
                so.WriteInt(mobNo);
                so.WriteBool(first);
            });
        }

        // GuildGuardianLvUpRequest (guardian): the leader or a sub-leader raises the guardian to its next GuardianLevels row,
        // paid from the guild's points (the exp it lacks). GuildGuardianLvUpResponse
        void GuardianLevelUp(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            Guild guild = OwnGuild;
            var levels = m_Server.Table("GuardianLevels");
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                GuildGuardian guardian = OwnGuardian(guild, uid);
                var next = guardian != null ? levels.Where(l => (int)l["exp"] > guardian.Exp).OrderBy(l => (int)l["exp"]).FirstOrDefault() : null;
                if (next == null) { }
                else if (!LeadsGuild(guild)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                else if (guild.Points < (int)next["exp"] - guardian.Exp) result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
                else
                {
                    guild.Points -= (int)next["exp"] - guardian.Exp;
                    guardian.Exp = (int)next["exp"];
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_GUARDIAN_LV_UP " + uid + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_LV_UP, so => so.WriteInt((int)result));
        }

        // GuildGuardianStUpRequest / StUpConfirmRequest (guardian, hp, atk, matk, def, mdef, cri): the leader or a sub-leader
        // places the guardian's status points (none taken back, no more than its GuardianLevels row gives); the confirmation
        // only checks them and answers no text of its own. GuildGuardianStUpResponse / StUpConfirmResponse
        void GuardianStatusUp(BinaryInputStream request, PacketType type)
        {
            long uid = request.ReadLongLong();
            int[] points = new int[6];
            for (int i = 0; i < points.Length; i++) points[i] = request.ReadInt();
            Guild guild = OwnGuild;
            var levels = m_Server.Table("GuardianLevels");
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                GuildGuardian guardian = OwnGuardian(guild, uid);
                var level = guardian != null ? levels.Where(l => (int)l["exp"] <= guardian.Exp).OrderBy(l => (int)l["exp"]).LastOrDefault() : null;
                if (level == null || points.Sum() > (int)level["point"] || points.Where((p, i) => p < guardian.Points[i]).Any()) { }
                else if (!LeadsGuild(guild)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                else
                {
                    if (type == PacketType.PACKET_TYPE_GUILD_GUARDIAN_ST_UP) guardian.Points = points;
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            m_Server.Log("[game] " + m_Name + " " + type + " " + uid + " " + string.Join(",", points) + ": " + result);
            Send(type, so =>
            {
                so.WriteInt((int)result);
                if (type == PacketType.PACKET_TYPE_GUILD_GUARDIAN_ST_UP_CONFIRM) so.WriteStdString(string.Empty, true);
            });
        }

        // GuildGuardianFacilityUpRequest (n, n x (item, count), n x facility type): a member of the guild delivers items from the
        // bag to a facility; each item's GuildGuardianFacilityExp of that type times its count is added to the facility's exp.
        // GuildGuardianFacilityUpResponse
        void GuardianFacilityUp(BinaryInputStream request)
        {
            int n = request.ReadInt();
            var items = new int[n][];
            for (int i = 0; i < n; i++) items[i] = new[] { request.ReadInt(), request.ReadInt(), 0 };
            for (int i = 0; i < n; i++) items[i][2] = request.ReadInt();
            Guild guild = OwnGuild;
            var expRows = m_Server.Table("GuildGuardianFacilityExp");
            string[] expColumns = { "exp_hp", "exp_atk", "exp_matk", "exp_def", "exp_mdef", "exp_cri", "exp_cage", "exp_revival_gp" };
            ServerApiResult result = guild != null && n > 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                foreach (int[] item in items)
                {
                    var row = expRows.Find(r => (int)r["item_no"] == item[0]);
                    int exp = row != null && item[2] >= 0 && item[2] < expColumns.Length ? (int)row[expColumns[item[2]]] : 0;
                    if (guild == null || exp <= 0 || !TakeItems(item[0], item[1]))
                    {
                        result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
                        continue;
                    }
                    long had;
                    guild.GuardianFacilities.TryGetValue(item[2], out had);
                    guild.GuardianFacilities[item[2]] = had + (long)exp * item[1];
                }
            }
            m_Server.Log("[game] " + m_Name + " GUILD_GUARDIAN_FACILITY_UP " + n + ": " + result);
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_FACILITY_UP, so => so.WriteInt((int)result));
        }

        // GuildGuardianChangeRequest (guardian): the leader or a sub-leader appoints the guardian to guard (the others stand
        // down). GuildGuardianChangeResponse
        void GuardianAppoint(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                if (OwnGuardian(guild, uid) == null) { }
                else if (!LeadsGuild(guild)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                else
                {
                    guild.Guardians.ForEach(g => g.Taken = g.Uid == uid);
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_CHANGE, so => so.WriteInt((int)result));
        }

        // GuildGuardianReleaseRequest (guardian): the leader or a sub-leader lets the guardian go. GuildGuardianReleaseResponse
        void GuardianRelease(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                GuildGuardian guardian = OwnGuardian(guild, uid);
                if (guardian == null) { }
                else if (!LeadsGuild(guild)) result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                else
                {
                    guild.Guardians.Remove(guardian);
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_RELEASE, so => so.WriteInt((int)result));
        }

        // GuildGuardianRebirthRequest (guardian, the fort's object): a fallen guardian is raised again for its GuildGuardianInfoList
        // cost less the guild's revival facility (type 7), paid from the guild's points. GuildGuardianRebirthResponse
        void GuardianRebirth(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            request.ReadInt();                         // the fort's object
            Guild guild = OwnGuild;
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            lock (Guilds.Lock)
            {
                GuildGuardian guardian = OwnGuardian(guild, uid);
                var info = guardian != null ? m_Server.Table("GuildGuardianInfoList").Find(r => (int)r["mob_no"] == guardian.MobNo) : null;
                long exp;
                var revival = guild != null && guild.GuardianFacilities.TryGetValue(7, out exp)
                    ? m_Server.Table("GuildGuardianFacility").Where(r => (int)r["type"] == 7 && (long)r["exp_long"] <= exp).OrderBy(r => (long)r["exp_long"]).LastOrDefault() : null;
                int cost = Math.Max(0, (info != null ? (int)info["cost_gp"] : 0) - (revival != null ? (int)revival["value"] : 0));
                if (guardian == null) { }
                else if (guild.Points < cost) result = ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY;
                else
                {
                    guild.Points -= cost;
                    result = ServerApiResult.GAMEAPIRESULT_OK;
                }
            }
            Send(PacketType.PACKET_TYPE_GUILD_GUARDIAN_REBIRTH, so => so.WriteInt((int)result));
        }
    }
}
