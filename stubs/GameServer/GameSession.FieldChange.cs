// Stand-in for the game's servers: field changes of one connection's character (mapchange, portals, transport, the dead return).
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // A field change as the game does it: the client asks (a command or a request), the server moves the character and
    // pushes MOBFIELDCHANGE (this server's address, the field, the room); the client closes the connection, signs in on a
    // new one and enters with MOBFIELDIN of character 0, which answers the field the character is now in.
    public partial class GameSession
    {
        // the character was sent to another field: this connection's last position reports are of the field left (MoveDetail)
        bool m_FieldLeft;

        // the character goes to a field (its place there: position and facing) and the client is told to follow
        void ChangeField(int fieldNo, float[] position, float angle, int room)
        {
            Character c = Character;
            int from = c.FieldNo;
            TellLeft();
            if (room == 0) LeaveRoom();                // a field of no room: the character has left the room it was in
            m_FieldLeft = true;
            c.FieldNo = fieldNo;
            Array.Copy(position, c.Position, 3);
            c.Rotation[0] = 0f;
            c.Rotation[1] = angle;
            c.Rotation[2] = 0f;
            m_Server.Log("[game] " + m_Name + " field change of " + c.Name + ": field " + from + " -> " + fieldNo + (room != 0 ? " room " + room : string.Empty));
            Send(PacketType.PACKET_TYPE_MOBFIELDCHANGE, so =>
            {
                so.WriteStdString("127.0.0.1", false);
                so.WriteInt(m_Listener.Port);
                so.WriteInt(fieldNo);
                so.WriteInt(room);
            });
        }

        // the row of a field in Fields.json, or null
        Dictionary<string, JToken> FieldRow(int fieldNo)
        {
            return m_Server.Table("Fields").Find(row => (int)row["field_no"] == fieldNo);
        }

        // whether the HUD's return icon may take the character home from the field (MOBFIELDIN): the open fields, towns and
        // rooms of this world (Fields field_rule PvM, field_type Mob, Lobby or MyRoom); not the tutorial, left by its exit door,
        // nor the maps of a battle or a dungeon, nor the WvW world, whose own icon goes back to the force's lobby
        bool HomeReturnAllowed(int fieldNo)
        {
            var field = FieldRow(fieldNo);
            return !InWvWWorld && field != null && (int)field["field_rule"] == (int)FieldVsRule.PvM && (int)field["field_type"] <= (int)FieldType.MyRoom;
        }

        // where an entrance of a field puts the character: its row in FieldEntrances.json; without one the start point in
        // the start field, else the field's origin
        float[] Entrance(int fieldNo, int entrance, out float angle)
        {
            var row = m_Server.Table("FieldEntrances").Find(r => (int)r["field_no"] == fieldNo && (int)r["field_entrance_no"] == entrance);
            if (row != null)
            {
                angle = (float)row["angle"];
                return new float[] { (float)row["position_x"], (float)row["position_y"], (float)row["position_z"] };
            }
            var start = m_Server.Settings.Start;
            angle = fieldNo == start.FieldNo ? start.Rotation[1] : 0f;
            return fieldNo == start.FieldNo ? (float[])start.Position.Clone() : new float[3];
        }

        // "mapchange <field> [x y z [angle [room owner]]]" (a place left out: the field's entrance 0), "mapchange <2100000000 +
        // room uid>" (into a room's map: see RoomEntry), "mapchange_rpos <field> [x y z]"; nothing is answered, the field
        // change is pushed; a field not in Fields.json is refused
        void MapChangeCommand(string command, string args)
        {
            string[] a = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            long fieldNo;
            if (Character == null || Seat == 0 || a.Length == 0 || !long.TryParse(a[0], out fieldNo))
            {
                SendError(PacketType.PACKET_TYPE_COMMAND, ServerApiResult.GAMEAPIRESULT_INVAILD_STATE);
                return;
            }
            if (fieldNo >= RoomMapBase)
            {
                RoomEntry(fieldNo - RoomMapBase);
                return;
            }
            if (FieldRow((int)fieldNo) == null)
            {
                m_Server.Log("[game] " + m_Name + " " + command + " refused: no field " + fieldNo + " in Fields.json");
                SendError(PacketType.PACKET_TYPE_COMMAND, ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
                return;
            }
            float angle;
            float[] position = Entrance((int)fieldNo, 0, out angle);
            if (a.Length >= 4)
            {
                for (int i = 0; i < 3; i++)
                {
                    position[i] = float.Parse(a[1 + i], CultureInfo.InvariantCulture);
                }
            }
            if (command == "mapchange" && a.Length >= 5)
            {
                angle = float.Parse(a[4], CultureInfo.InvariantCulture);
            }
            int room = command == "mapchange" && a.Length >= 6 ? int.Parse(a[5]) : 0;
            ChangeField((int)fieldNo, position, angle, room);
        }

        // PortalTouchRequestPacket (the portal's position, password, entry): a portal of FieldPortals.json in the character's
        // field at that place takes it to its field and entrance (the lobby's portal in the quest-dungeon reception, 10001 to
        // 10001: back to the field and entrance the reception was entered from, which the client sends as password and
        // entry); else PortalTouchResposePacket with 1 (not taken)
        void PortalTouch(BinaryInputStream request)
        {
            float x = request.ReadJavaFloat();
            request.ReadJavaFloat();                   // y (the portal stands on the ground)
            float z = request.ReadJavaFloat();
            int password = request.ReadInt();
            int entry = request.ReadInt();
            if (FloorPortalTouch(x, z)) return;
            Dictionary<string, JToken> portal = null;
            if (Character != null && Seat != 0)
            {
                portal = m_Server.Table("FieldPortals").Find(p => (int)p["field_no"] == Character.FieldNo
                    && Math.Abs((float)p["x"] - x) < PortalReach && Math.Abs((float)p["z"] - z) < PortalReach);
            }
            if (portal == null || FieldRow((int)portal["to_field_no"]) == null)
            {
                Send(PacketType.PACKET_TYPE_PORTALTOUCH, so => so.WriteByte(1));
                return;
            }
            float angle;
            int to = (int)portal["to_field_no"], entrance = (int)portal["to_spwan_no"];
            if (to == QueDunReception && Character.FieldNo == QueDunReception && password != 0 && FieldRow(password) != null)
            {
                to = password;
                entrance = entry;
            }
            float[] position = Entrance(to, entrance, out angle);
            ChangeField(to, position, angle, 0);
        }

        // a login from the title's channel choice (CHRCHANGE, then MOBFIELDIN of a login in the channel chosen, on the home
        // world): the choice offered the channels of the lobby (ChannelSelectWindow.TitleGetChannelInfo) unless the character
        // stands in a guerrilla field below 30000; the character enters where the choice said: the lobby's entrance
        void LandFromTitle(Character c)
        {
            var field = FieldRow(c.FieldNo);
            if (InWvWWorld || c.FieldNo == QueDunReception || (field != null && c.FieldNo < 30000 && (int)field["field_rule"] == (int)FieldVsRule.GUERRILLA))
            {
                return;
            }
            float angle;
            float[] position = Entrance(QueDunReception, 0, out angle);
            m_Server.Log("[game] " + m_Name + " " + c.Name + " logs in from the title: field " + c.FieldNo + " -> the lobby " + QueDunReception);
            c.FieldNo = QueDunReception;
            Array.Copy(position, c.Position, 3);
            c.Rotation[0] = 0f;
            c.Rotation[1] = angle;
            c.Rotation[2] = 0f;
        }

        // the quest-dungeon reception, also the lobby (FieldSpecialInfo.SystemFieldQueDunReception / SystemFieldLoby)
        const int QueDunReception = 10001;

        // how far from a portal of the table a touch may be (m, on the ground)
        const float PortalReach = 2f;

        // MainTowerTransportRequest (transport, [item]): the transport of MainTowerTransport.json costs its price and DP and takes the
        // character to the transport's field; only a refusal is answered (MainTowerTransportResponsePacket: the client reads any
        // answer as one): TransportParamErr (no such transport, or one its quests still lock: this server clears none),
        // TransportOSaifuOverErr (too little money)
        void MainTowerTransport(BinaryInputStream request)
        {
            int id = request.ReadInt();
            var row = m_Server.Table("MainTowerTransport").Find(r => (int)r["transportId"] == id);
            ServerApiResult refusal = ServerApiResult.GAMEAPIRESULT_OK;
            if (Character == null || Seat == 0 || row == null || (int)row["unlock_quest_id1"] != 0 || (int)row["unlock_quest_id2"] != 0
                || FieldRow((int)row["mapId"]) == null)
            {
                refusal = ServerApiResult.TransportParamErr;
            }
            else if (Character.Money < (int)row["price"])
            {
                refusal = ServerApiResult.TransportOSaifuOverErr;
            }
            if (refusal != ServerApiResult.GAMEAPIRESULT_OK)
            {
                m_Server.Log("[game] " + m_Name + " transport " + id + " refused: " + refusal);
                Send(PacketType.PACKET_TYPE_MAINTOWER_TRANSPORT, so => so.WriteInt((int)refusal));
                return;
            }
            Character.Money -= (int)row["price"];
            Character.Dp -= (int)row["cost_dp"];
            float angle;
            int to = (int)row["mapId"];
            float[] position = Entrance(to, 0, out angle);
            ChangeField(to, position, angle, 0);
        }

        // ReliefMoveMapRequestPacket (the rescue's field on screen, its base field, entrance, room): the rescuer goes to the
        // rescue (the room's map when the room is one of this server's, else the field on screen at that entrance);
        // ReliefMoveMapResponsePacket OK, then the field change (INVAILD_PARAMETER and no change for a field not in
        // Fields.json)
        void ReliefMoveMap(BinaryInputStream request)
        {
            int crossField = request.ReadInt();
            request.ReadInt();                         // base field
            int entrance = request.ReadInt();
            long roomUid = request.ReadLongLong();
            bool room = roomUid != 0 && m_Server.FindRoom(roomUid) != null;
            bool ok = Character != null && Seat != 0 && (room || FieldRow(crossField) != null);
            Send(PacketType.PACKET_TYPE_REFIEF_MOVE_MAP, so => so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
            if (!ok)
            {
                return;
            }
            if (room)
            {
                RoomEntry(roomUid);
                return;
            }
            float angle;
            float[] position = Entrance(crossField, entrance, out angle);
            ChangeField(crossField, position, angle, 0);
        }

        // MobfieldDeadReturnRequest (to the home point?): the dead character is revived with full HP and taken to its home
        // (GetHomeInfo's field and entrance; none saved: the start field), or to its field's entrance; answered OK
        // (MobfieldDeadReturnResponse), then the field change
        void MobfieldDeadReturn(BinaryInputStream request)
        {
            bool home = request.ReadBool();
            Character c = Character;
            if (c == null || Seat == 0)
            {
                Send(PacketType.PACKET_TYPE_MOBFIELD_DEADRETURN, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_INVAILD_STATE));
                return;
            }
            int to = c.FieldNo, entrance = 0;
            if (home)
            {
                to = c.HomeFieldNo != 0 ? c.HomeFieldNo : m_Server.Settings.Start.FieldNo;
                entrance = c.HomeFieldNo != 0 ? c.HomeEntrance : 0;
            }
            c.Hp = c.MaxHp;
            Send(PacketType.PACKET_TYPE_MOBFIELD_DEADRETURN, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
            float angle;
            float[] position = Entrance(to, entrance, out angle);
            ChangeField(to, position, angle, 0);
        }
    }
}
