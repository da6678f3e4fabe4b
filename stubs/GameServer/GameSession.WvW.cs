// Stand-in for the game's servers: the WvW world's side of a connection (the characters copied there by WORLDOVER_COPY).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // this connection came to the WvW world's port
        bool InWvWWorld { get { return m_Server.IsWvWWorld(m_Listener); } }

        // the characters of this connection's world: on the WvW world the copies of those that have one
        Character[] OfWorld(Character[] characters)
        {
            return InWvWWorld ? Array.FindAll(Array.ConvertAll(characters, c => c.WvWCopy), c => c != null) : characters;
        }

        // the WvW world's field objects a player uses (WvWObjects.json rows of varName ObjectControl on the character's field)
        // are shown as the WvW console NPC (NPC 100 + NPCType.WvWConsoleObject), those of WeaponCreate as the build-weapon
        // console NPC (100 + NPCType.WvWBuildWeaponConsole), those of WeaponControl as the installed weapon's seat (100 +
        // NPCType.InstallationWeapon), with the command ShowWvWObj (object, NPC);
        // told with the area information, which the client asks for once it stands in the field
        void ShowWvWObjects()
        {
            if (!InWvWWorld || Character == null) return;
            foreach (var row in m_Server.Table("WvWObjects"))
            {
                if ((string)row["varName"] == "ObjectControl" && (int)row["field_no"] == Character.FieldNo)
                {
                    SendCommand("ShowWvWObj", (int)row["id"] + " " + (100 + (int)NPCType.WvWConsoleObject));
                }
                if ((string)row["varName"] == "WeaponCreate" && (int)row["field_no"] == Character.FieldNo)
                {
                    SendCommand("ShowWvWObj", (int)row["id"] + " " + (100 + (int)NPCType.WvWBuildWeaponConsole));
                }
                if ((string)row["varName"] == "WeaponControl" && (int)row["field_no"] == Character.FieldNo)
                {
                    SendCommand("ShowWvWObj", (int)row["id"] + " " + (100 + (int)NPCType.InstallationWeapon));
                }
            }
        }

        // WorldOverInfoSetRequest (force, field; 0: unchanged): OK for the character's copy, which takes the force and enters
        // the WvW world at the field asked for (a field of WvWfield.json: its force's lobby, or the field it left), at the
        // field's entrance; FAIL without a copy
        void WorldOverInfoSet(BinaryInputStream request)
        {
            int force = request.ReadInt();
            int fieldNo = request.ReadInt();
            Character c = Character;
            if (force != 0 && c.WvWForce != 0)
            {
                c.WvWForce = force;
                if (c.WvWCopy != null) c.WvWCopy.WvWForce = force;
            }
            if (c.WvWCopy != null && m_Server.Table("WvWfield").Exists(r => (int)r["field_no"] == fieldNo))
            {
                c.WvWCopy.FieldNo = fieldNo;
                Array.Copy(Entrance(fieldNo, 0, out c.WvWCopy.Rotation[1]), c.WvWCopy.Position, 3);
            }
            Send(PacketType.PACKET_TYPE_WORLDOVER_INFO_SET, so => so.WriteInt((int)(c.WvWForce != 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_FAIL)));
        }

        // WvWReturnLobbyRequest (the HUD's return icon on the WvW world): the copy goes back to its force's lobby (WvWfield.json
        // lobby_enter_team; without a lobby row the WvW field's entrance, where it came in) for the WvWTransport cost of that way
        // from its field, paid from its money (the crystals it brought); WvWReturnLobbyResponsePacket OK, then the field change
        // (INVAILD_STATE off the WvW world, TOO_LOW_MONEY)
        void WvWReturnLobby()
        {
            Character c = Character;
            var lobby = m_Server.Table("WvWfield").Find(r => c != null && (int)r["lobby_enter_team"] == c.WvWForce);
            int to = lobby != null ? (int)lobby["field_no"] : WvWFieldNo;
            var way = m_Server.Table("WvWTransport").Find(r => c != null && (int)r["field_no"] == c.FieldNo && (int)r["trans_field"] == to);
            int cost = way != null ? (int)way["cost"] : 0;
            ServerApiResult result = !InWvWWorld || c == null ? ServerApiResult.GAMEAPIRESULT_INVAILD_STATE
                : c.Money < cost ? ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY : ServerApiResult.GAMEAPIRESULT_OK;
            Send(PacketType.PACKET_TYPE_WVW_RETURN_LOBBY, so => so.WriteInt((int)result));
            if (result != ServerApiResult.GAMEAPIRESULT_OK) return;
            c.Money -= cost;
            float angle;
            float[] position = Entrance(to, way != null ? (int)way["trans_entrance"] : 0, out angle);
            ChangeField(to, position, angle, 0);
        }

        // WvWObjectMenuInfoGetResponsePacket: the state of the console of the character's field (Server.WvWConsoles); no force has
        // scored or holds the field; its object's HP and max HP (raised by the max HP menu), the defence and magic defence added
        // and the crystals stocked towards each level of that addition; the crystals of its charge menu were last taken at
        // Character.WvWChargeTime
        void WvWObjectMenuInfo()
        {
            WvWConsole console = WvWConsoleHere();
            Send(PacketType.PACKET_TYPE_WVW_OBJECT_MENU_INFO_GET, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(3);
                for (int f = 1; f <= 3; f++) { so.WriteInt(f); so.WriteInt(0); so.WriteInt(0); }
                so.WriteLongLong(0);                                        // held since
                lock (m_Server.WvWConsoles)
                {
                    so.WriteBool(console != null && console.Hp <= 0);       // dead
                    so.WriteInt(console != null ? console.MaxHp + console.AddMhp : 0);
                    so.WriteInt(console != null ? console.Hp : 0);
                    so.WriteInt(console != null ? console.AddMhp : 0);
                    so.WriteInt(console != null ? console.AddDef : 0);
                    so.WriteInt(console != null ? console.AddMdef : 0);
                    so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);         // summon stocks
                    so.WriteLongLong(Character.WvWChargeTime);              // last charge (msec)
                    so.WriteInt(console != null ? console.DefLevel : 0);
                    for (int lv = 0; lv < 3; lv++) so.WriteInt(console != null ? console.DefStock[lv] : 0);
                }
            });
        }

        // the console of the character's field (the WvWObjects row of ObjectControl there; its object's max HP is its addAttr1),
        // kept from its first use at full HP; null off the WvW world's fields
        WvWConsole WvWConsoleHere()
        {
            var row = Character == null ? null : m_Server.Table("WvWObjects").Find(r => (string)r["varName"] == "ObjectControl" && (int)r["field_no"] == Character.FieldNo);
            if (row == null) return null;
            lock (m_Server.WvWConsoles)
            {
                if (!m_Server.WvWConsoles.TryGetValue((int)row["id"], out WvWConsole console))
                {
                    int.TryParse((string)row["addAttr1"], out int maxHp);
                    m_Server.WvWConsoles[(int)row["id"]] = console = new WvWConsole { MaxHp = maxHp, Hp = maxHp };
                }
                return console;
            }
        }

        // the console's menu of that type (WvWControlObjectMenu.json) for the console of the character's field, or null
        Dictionary<string, JToken> WvWConsoleMenu(int objectId, WvWControlObjectMenuElement.CONTROL_MENU_TYPE type)
        {
            var obj = m_Server.Table("WvWObjects").Find(r => (int)r["id"] == objectId);
            return obj == null || Character == null || (int)obj["field_no"] != Character.FieldNo ? null
                : m_Server.Table("WvWControlObjectMenu").Find(r => (int)r["object_control_id"] == objectId && (int)r["type"] == (int)type);
        }

        // WvWObjectHealRequest (object, crystals): the console's heal menu (type CLEANING) gives its object an HP a crystal, up to
        // its max HP, for the crystals taken from the character's money; WvWObjectHealResponsePacket OK, _LIMITED_MAX at full HP,
        // TOO_LOW_MONEY, INVAILD_PARAMETER for a console or menu not of the character's field
        void WvWObjectHeal(BinaryInputStream request)
        {
            int objectId = request.ReadInt();
            int crystals = request.ReadInt();
            WvWConsole console = WvWConsoleMenu(objectId, WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CLEANING) != null ? WvWConsoleHere() : null;
            ServerApiResult result;
            lock (m_Server.WvWConsoles)
            {
                int missing = console != null ? console.MaxHp + console.AddMhp - console.Hp : 0;
                result = SpendCrystals(console, crystals, missing, out int spent);
                if (spent > 0) console.Hp += spent;
            }
            Send(PacketType.PACKET_TYPE_WVW_OBJECT_HEAL, so => so.WriteInt((int)result));
        }

        // WvWObjectAddStatusRequest (object, crystals, false): the console's max HP menu (type ADD_MHP: up to 3 pairs of value1..6,
        // the max HP that may be added and the minutes the field must be held; the field counts as held since ever, so the last
        // pair set) adds a max HP a crystal, up to that; WvWObjectAddStatusResponsePacket OK, _LIMITED_MAX when all is added,
        // TOO_LOW_MONEY, INVAILD_PARAMETER for a console or menu not of the character's field
        void WvWObjectAddMhp(BinaryInputStream request)
        {
            int objectId = request.ReadInt();
            int crystals = request.ReadInt();
            request.ReadBool();
            var menu = WvWConsoleMenu(objectId, WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_MHP);
            WvWConsole console = menu != null ? WvWConsoleHere() : null;
            int max = 0;
            for (int i = 1; menu != null && i <= 5; i += 2)
            {
                if (int.TryParse((string)menu["value" + i], out int add) && add > 0) max = add;
            }
            ServerApiResult result;
            lock (m_Server.WvWConsoles)
            {
                int room = console != null ? max - console.AddMhp : 0;
                result = SpendCrystals(console, crystals, room, out int spent);
                if (spent > 0) console.AddMhp += spent;
            }
            Send(PacketType.PACKET_TYPE_WVW_OBJECT_ADD_STATUS, so => so.WriteInt((int)result));
        }

        // WvWObjectAddStatus2Request (object, crystals, level, true): the console's defence menu of that level (type
        // ADD_DEF_MDEF_LV1..3: value1 the crystals it needs, value3 the defence and magic defence it adds) stocks the crystals,
        // taken from the character's money, up to those it needs; once they are all there the object's defence and magic defence
        // rise by its value and that level is reached; WvWObjectAddStatus2ResponsePacket OK, _LIMITED_MAX when the stock is full,
        // TOO_LOW_MONEY, INVAILD_PARAMETER for a console, menu or level not of the character's field
        void WvWObjectAddDefMdef(BinaryInputStream request)
        {
            int objectId = request.ReadInt();
            int crystals = request.ReadInt();
            int level = request.ReadInt();
            request.ReadBool();
            var type = level == 1 ? WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV1
                : level == 2 ? WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV2 : WvWControlObjectMenuElement.CONTROL_MENU_TYPE.ADD_DEF_MDEF_LV3;
            var menu = level >= 1 && level <= 3 ? WvWConsoleMenu(objectId, type) : null;
            WvWConsole console = menu != null ? WvWConsoleHere() : null;
            ServerApiResult result;
            lock (m_Server.WvWConsoles)
            {
                int need = menu != null ? int.Parse((string)menu["value1"]) : 0;
                int room = console != null ? need - console.DefStock[level - 1] : 0;
                result = SpendCrystals(console, crystals, room, out int spent);
                if (spent > 0)
                {
                    console.DefStock[level - 1] += spent;
                    if (console.DefStock[level - 1] == need)
                    {
                        console.AddDef += int.Parse((string)menu["value3"]);
                        console.AddMdef += int.Parse((string)menu["value3"]);
                        console.DefLevel = Math.Max(console.DefLevel, level);
                    }
                }
            }
            Send(PacketType.PACKET_TYPE_WVW_OBJECT_ADD_STATUS2, so => so.WriteInt((int)result));
        }

        // crystals of the character's money go to the console's object, as many as it has room for: OK and the crystals spent;
        // INVAILD_PARAMETER (no console of the field, no crystals), _LIMITED_MAX (no room), TOO_LOW_MONEY, none spent
        ServerApiResult SpendCrystals(WvWConsole console, int crystals, int room, out int spent)
        {
            ServerApiResult result = console == null || crystals <= 0 ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER
                : room <= 0 ? ServerApiResult._LIMITED_MAX
                : Character.Money < Math.Min(crystals, room) ? ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY : ServerApiResult.GAMEAPIRESULT_OK;
            spent = result == ServerApiResult.GAMEAPIRESULT_OK ? Math.Min(crystals, room) : 0;
            Character.Money -= spent;
            return result;
        }

        // WvWTransportFieldRequest (field): the console's transport takes the copy from its field to a field of its own force (a
        // WvWTransport row of the transport menu from the field to there, to its entrance, for its cost in crystals);
        // WvWTransportFieldResponsePacket OK, then the field change; TOO_LOW_MONEY, INVAILD_PARAMETER for a way there is not
        void WvWTransportField(BinaryInputStream request)
        {
            int to = request.ReadInt();
            Character c = Character;
            var way = c == null ? null : m_Server.Table("WvWTransport").Find(r => (int)r["field_no"] == c.FieldNo && (int)r["trans_field"] == to
                && (bool)r["transport_menu_enable"] && WvWHolder(to) == c.WvWForce);
            ServerApiResult result = way == null ? ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER
                : c.Money < (int)way["cost"] ? ServerApiResult.GAMEAPIRESULT_TOO_LOW_MONEY : ServerApiResult.GAMEAPIRESULT_OK;
            Send(PacketType.PACKET_TYPE_WVW_TRANSPORT_FIELD, so => so.WriteInt((int)result));
            if (result != ServerApiResult.GAMEAPIRESULT_OK) return;
            c.Money -= (int)way["cost"];
            float angle;
            float[] position = Entrance(to, (int)way["trans_entrance"], out angle);
            ChangeField(to, position, angle, 0);
        }

        // the force holding a field of the WvW world (WvWfield.json): a force's lobby is its own (lobby_enter_team); no force
        // holds the WvW field yet
        int WvWHolder(int fieldNo)
        {
            var row = m_Server.Table("WvWfield").Find(r => (int)r["field_no"] == fieldNo);
            return row != null ? (int)row["lobby_enter_team"] : 0;
        }

        // WvWChargeRequest (object): WvWChargeResponsePacket; the console's charge menu (WvWControlObjectMenu.json, type
        // CHARGE: value2 crystals, value3 minutes between charges) gives its crystals into the character's money once its
        // interval has passed since the last charge
        void WvWCharge(BinaryInputStream request)
        {
            int objectId = request.ReadInt();
            var row = m_Server.Table("WvWControlObjectMenu").Find(r => (int)r["object_control_id"] == objectId
                && (int)r["type"] == (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CHARGE);
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            int crystals = 0;
            if (row != null && now - Character.WvWChargeTime >= int.Parse((string)row["value3"]) * 60000L)
            {
                crystals = int.Parse((string)row["value2"]);
                Character.Money += crystals;
                Character.WvWChargeTime = now;
            }
            Send(PacketType.PACKET_TYPE_WVW_CHARGE, so =>
            {
                so.WriteInt((int)(crystals > 0 ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE));
                so.WriteInt(crystals);
            });
        }

        // WvWGetforceInfoResponse: the three forces (1 red, 2 blue, 3 green) with the points their battles scored in all and
        // today (Server.WvWForcePoints)
        void WvWForceInfo()
        {
            int[,] points;
            lock (m_Server.WvWForcePoints) points = (int[,])m_Server.WvWForcePoints.Clone();
            Send(PacketType.PACKET_TYPE_WVW_GET_FORCE_INFO, so =>
            {
                so.WriteShort(3);
                for (int f = 1; f <= 3; f++) { so.WriteInt(f); so.WriteInt(points[f, 0]); so.WriteInt(points[f, 1]); }
            });
        }

        // the seconds a built weapon stands before it leaves the field, and that a weapon is boarded for
        const int WvWWeaponLifeSeconds = 300;

        // the installed weapons of the character's WvW field (the Weapon rows of WvWObjects that a WeaponControl seat of the
        // field names in its addAttr1) stand there as monsters of their WvWWeapon row, placed with the field's monsters
        void PlaceWvWWeapons(MobBook book)
        {
            Character c = Character;
            foreach (var seat in m_Server.Table("WvWObjects").FindAll(r => (string)r["varName"] == "WeaponControl" && (int)r["field_no"] == c.FieldNo))
            {
                int objectId;
                if (!int.TryParse((string)seat["addAttr1"], out objectId)) continue;
                var obj = m_Server.Table("WvWObjects").Find(r => (int)r["id"] == objectId && (string)r["varName"] == "Weapon");
                var weapon = m_Server.Table("WvWWeapon").Find(r => (int)r["wvwObjID"] == objectId);
                if (obj == null || weapon == null) continue;
                book.Add(c.FieldNo, 0, WvWWeaponMob(weapon, 0), 0, WvWObjectPlace(obj), 0, null, objectId);
            }
        }

        // the weapon's monster for a force (WvWWeapon mob of the force: 1 red, 2 blue, 3 green; its wvwMobNo otherwise)
        static int WvWWeaponMob(Dictionary<string, JToken> weapon, int force)
        {
            string[] columns = { "wvwMobNo", "wvwRedMobNo", "wvwBlueMobNo", "wvwGreenMobNo" };
            return (int)weapon[columns[force >= 1 && force <= 3 ? force : 0]];
        }

        static float[] WvWObjectPlace(Dictionary<string, JToken> obj)
        {
            return new[] { (float)obj["x"], (float)obj["y"], (float)obj["z"] };
        }

        // WvWWeaponCreateRequestPacket (the build menu's WvWControlObjectMenu row, type CREATE_WEAPON: value1 the weapon's
        // WvWObjects row, value2 its WvWWeapon row, value3 the crystals it costs): the crystals are taken from the character's
        // money and the weapon stands at its object as a monster, the builder aboard; WvWWeaponCreateResponsePacket
        // WVW_PASSIVE_OBJ_CREATE with its seat, its WvWWeapon row and the seconds it stands (then its crew is put off and it
        // leaves the field); WVW_OBJ_DISABLE for a menu or object not of the character's field, WVW_CAN_NOT_CREATE_WEAPON
        // without the crystals or while the object's weapon still stands
        void WvWCreateWeapon(BinaryInputStream request)
        {
            int menuId = request.ReadInt();
            Character c = Character;
            var menu = m_Server.Table("WvWControlObjectMenu").Find(r => (int)r["id"] == menuId
                && (int)r["type"] == (int)WvWControlObjectMenuElement.CONTROL_MENU_TYPE.CREATE_WEAPON);
            int objectId = 0, weaponId = 0, cost = 0;
            if (menu != null)
            {
                int.TryParse((string)menu["value1"], out objectId);
                int.TryParse((string)menu["value2"], out weaponId);
                int.TryParse((string)menu["value3"], out cost);
            }
            var obj = m_Server.Table("WvWObjects").Find(r => (int)r["id"] == objectId);
            var weapon = m_Server.Table("WvWWeapon").Find(r => (int)r["uniqueID"] == weaponId);
            ServerApiResult result = ServerApiResult.WVW_PASSIVE_OBJ_CREATE;
            if (!InWvWWorld || c == null || obj == null || weapon == null || (int)obj["field_no"] != c.FieldNo)
            {
                result = ServerApiResult.WVW_OBJ_DISABLE;
            }
            else if (c.Money < cost || Array.Exists(Mobs.In(c.FieldNo, 0), m => m.WvWObject == objectId))
            {
                result = ServerApiResult.WVW_CAN_NOT_CREATE_WEAPON;
            }
            m_Server.Log("[game] " + m_Name + " builds the weapon of WvW menu " + menuId + ": " + result);
            if (result != ServerApiResult.WVW_PASSIVE_OBJ_CREATE)
            {
                Send(PacketType.PACKET_TYPE_WVW_CREATE_WEAPON, so => so.WriteInt((int)result));
                return;
            }
            c.Money -= cost;
            FieldMob mob = Mobs.Add(c.FieldNo, 0, WvWWeaponMob(weapon, c.WvWForce), 0, WvWObjectPlace(obj), 0, null, objectId);
            mob.Crew = c.No;
            Send(PacketType.PACKET_TYPE_WVW_CREATE_WEAPON, so =>
            {
                so.WriteInt((int)result);
                so.WriteShort(mob.Seat);
                so.WriteInt(weaponId);
                so.WriteInt(WvWWeaponLifeSeconds);
            });
            System.Threading.Tasks.Task.Delay(WvWWeaponLifeSeconds * 1000).ContinueWith(t =>
            {
                lock (mob) mob.Hp = 0;
                foreach (GameSession s in m_Listener.InField(mob.FieldNo, null))
                {
                    // WvWWeaponForceGetOutResponsePacket: the crew is put off the weapon that leaves
                    if (s.Character.No == mob.Crew) s.Send(PacketType.PACKET_TYPE_WVW_FORCE_GET_OUT_WEAPON, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
                }
                Mobs.Defeated(mob);
            });
        }

        // WvWWeaponGetIntoRequestPacket (the weapon's object: the seat's addAttr1): WvWWeaponGetIntoResponsePacket OK with the
        // seat of the weapon standing at that object in the character's field, its WvWWeapon row and the seconds of the boarding;
        // the character is its crew; NotExistCharacter when no weapon stands there, MonsterActiveLimit while another character of the
        // field is aboard
        void WvWGetIntoWeapon(BinaryInputStream request)
        {
            int objectId = request.ReadInt();
            Character c = Character;
            FieldMob mob = c == null ? null : Array.Find(Mobs.In(c.FieldNo, MobRoom()), m => m.WvWObject == objectId);
            var weapon = m_Server.Table("WvWWeapon").Find(r => (int)r["wvwObjID"] == objectId);
            ServerApiResult result = ServerApiResult.NotExistCharacter;
            if (mob != null && weapon != null)
            {
                lock (mob)
                {
                    bool manned = mob.Crew != c.No && Array.Exists(m_Listener.InField(c.FieldNo, this), s => s.Character.No == mob.Crew);
                    result = manned ? ServerApiResult.MonsterActiveLimit : ServerApiResult.GAMEAPIRESULT_OK;
                    if (result == ServerApiResult.GAMEAPIRESULT_OK) mob.Crew = c.No;
                }
            }
            m_Server.Log("[game] " + m_Name + " boards the weapon of WvW object " + objectId + ": " + result);
            Send(PacketType.PACKET_TYPE_WVW_GET_INTO_WEAPON, so =>
            {
                so.WriteInt((int)result);
                if (result != ServerApiResult.GAMEAPIRESULT_OK) return;
                so.WriteShort(mob.Seat);
                so.WriteInt((int)weapon["uniqueID"]);
                so.WriteInt(WvWWeaponLifeSeconds);
            });
        }

        // WvWWeaponGetOutRequestPacket: the character leaves the weapon it is aboard; WvWWeaponGetOutResponsePacket OK
        void WvWGetOutWeapon()
        {
            Character c = Character;
            foreach (FieldMob mob in Mobs.In(c.FieldNo, MobRoom()))
            {
                lock (mob) if (mob.Crew == c.No) mob.Crew = 0;
            }
            Send(PacketType.PACKET_TYPE_WVW_GET_OUT_WEAPON, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
        }

        // WvWGetRankInfoResponsePacket: the character's WvW rank and what it has done in the WvW battles towards the next
        // (players defeated, obelisks and cores destroyed, seconds played)
        void WvWRankInfo()
        {
            Character c = Character;
            Send(PacketType.PACKET_TYPE_WVW_GET_RANK_INFO, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(c.WvWRank);
                so.WriteInt(c.WvWDefeatedPlayers);
                so.WriteInt(c.WvWObelisks);
                so.WriteInt(c.WvWCores);
                so.WriteInt(c.WvWSecondsPlayed);
            });
        }

        // WvWRegisterRankRequestPacket (rank): WvWRegisterRankResponsePacket; the rank of WvWRank.json that follows the
        // character's own (rank_condition) is taken once its counts reach the rank's and the play time its minutes, for its
        // crystals (the character's money); INVAILD_PARAMETER for another rank, INVAILD_STATE while a condition is not met
        void WvWRegisterRank(BinaryInputStream request)
        {
            int rank = request.ReadInt();
            Character c = Character;
            var row = m_Server.Table("WvWRank").Find(r => (int)r["rank_id"] == rank);
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (row == null || (int)row["rank_condition"] != c.WvWRank)
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            else if (c.WvWDefeatedPlayers < (int)row["defeat_player_count"] || c.WvWObelisks < (int)row["destroy_obelisk_count"]
                || c.WvWCores < (int)row["destroy_core_count"] || c.WvWSecondsPlayed / 60 < (int)row["play_time"] || c.Money < (int)row["cost_crystal"])
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            }
            else
            {
                c.Money -= (int)row["cost_crystal"];
                c.WvWRank = rank;
            }
            m_Server.Log("[game] " + m_Name + " WvW rank " + rank + " for " + c.Name + ": " + result);
            Send(PacketType.PACKET_TYPE_WVW_REGISTER_RANK_INFO, so => so.WriteInt((int)result));
        }

        // the character itself, or its copy on the WvW world (null when it has none)
        Character OfWorld(Character character)
        {
            return character != null && InWvWWorld ? character.WvWCopy : character;
        }
    }

    public sealed partial class Server
    {
        // the points each force's battles scored on the WvW world: [force 1 red, 2 blue, 3 green; 0 in all, 1 today]
        public readonly int[,] WvWForcePoints = new int[4, 2];

        // the WvW consoles' objects used so far: WvWObjects row of ObjectControl -> its state
        public readonly Dictionary<int, WvWConsole> WvWConsoles = new Dictionary<int, WvWConsole>();
    }

    // the object a WvW console guards: its HP (the other forces' blows take it) and max HP, the max HP added, the defence and
    // magic defence added, the highest level of that addition reached and the crystals stocked towards each level
    public sealed class WvWConsole
    {
        public int Hp, MaxHp, AddMhp, AddDef, AddMdef, DefLevel;
        public readonly int[] DefStock = new int[3];
    }

    public partial class Character
    {
        // the character's copy on the WvW world (null: not copied); it plays there under the character's number
        public Character WvWCopy;

        // the character's WvW rank (WvWRank.json; 1: none yet) and what it did in the WvW battles: players defeated, obelisks
        // and cores destroyed, seconds played
        public int WvWRank = 1;
        public int WvWDefeatedPlayers, WvWObelisks, WvWCores, WvWSecondsPlayed;

        // when the WvW console's crystals were last charged (unix msec; 0: never)
        public long WvWChargeTime;

        // a copy of the character as it is now (its number, looks and status) on the WvW world, at a place of a field there,
        // holding the items taken (of the character's bag) and the crystals bought as its money
        public Character CopyToWvW(long[] itemsTaken, int crystals, int fieldNo, float[] position, float angle)
        {
            var copy = new Character
            {
                No = No, Name = Name, Gender = Gender, HairStyle = HairStyle, HairColor = HairColor, SkinColor = SkinColor, Job = Job,
                Face = Face, SetNo = SetNo, Level = Level, Hp = MaxHp, MaxHp = MaxHp, Sp = MaxSp, MaxSp = MaxSp, Str = Str, Dex = Dex,
                Int = Int, Vit = Vit, Men = Men, Money = crystals, MaxWeight = MaxWeight, ChargeSpeed = ChargeSpeed,
                MoveSpeedRate = MoveSpeedRate, FieldNo = fieldNo, WvWForce = WvWForce, WvWRank = WvWRank,
            };
            Array.Copy(position, copy.Position, 3);
            copy.Rotation[1] = angle;
            foreach (long uid in itemsTaken)
            {
                BagItem item = FindItem(uid);
                if (item == null) continue;
                copy.Bag.Add(new BagItem { Uid = item.Uid, No = item.No, Count = item.Count, Upgrade = item.Upgrade, Exp = item.Exp, Element = item.Element, ElementFrom = item.ElementFrom, MonsterType = item.MonsterType });
            }
            return copy;
        }
    }
}
