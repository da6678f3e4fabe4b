// Stand-in for the game's servers: one client connection of the TCP game server (framing, then one answer per request).
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace GameServer
{
    // Frames both ways as GameConnection.MakeFullPacket writes them: u8 sequence, u16 (BE) size of what follows,
    // the packet type (u8 when <= 0xFF, else 0x01 then u16 BE), the body. Request bodies are read in the order the
    // game's request classes write them; answers are written in the order the game's response classes read them.
    public partial class GameSession
    {
        readonly Server m_Server;
        readonly GameListener m_Listener;
        readonly TcpClient m_Client;
        readonly Stream m_Stream;
        readonly object m_SendLock = new object();
        readonly string m_Name;
        Thread m_Thread;
        volatile bool m_Closed;
        byte m_Sequence;

        Account m_Account;

        // the character that CHRCHANGE / MOBFIELDIN chose, and its seat once it is in a field (0 = none)
        public Character Character { get; private set; }
        public int Seat { get; private set; }
        int m_Channel;

        internal GameSession(Server server, GameListener listener, TcpClient client)
        {
            m_Server = server;
            m_Listener = listener;
            m_Client = client;
            m_Client.NoDelay = true;
            m_Stream = client.GetStream();
            m_Name = client.Client.RemoteEndPoint.ToString();
        }

        internal void Start()
        {
            m_Thread = new Thread(ReceiveLoop);
            m_Thread.IsBackground = true;
            m_Thread.Name = "GameServer " + m_Name;
            m_Thread.Start();
        }

        internal void Close()
        {
            m_Closed = true;
            m_Client.Close();
        }

        void ReceiveLoop()
        {
            m_Server.Log("[game] " + m_Name + " connected");
            byte[] header = new byte[3];
            try
            {
                while (!m_Closed)
                {
                    if (!ReadFully(header, 3))
                    {
                        break;
                    }
                    int size = (header[1] << 8) | header[2];
                    byte[] payload = new byte[size];
                    if (!ReadFully(payload, size))
                    {
                        break;
                    }
                    int type = payload[0];
                    int offset = 1;
                    if (type == (int)PacketType.PACKET_TYPE_2BYTE)
                    {
                        type = (payload[1] << 8) | payload[2];
                        offset = 3;
                    }
                    byte[] body = new byte[size - offset];
                    Buffer.BlockCopy(payload, offset, body, 0, body.Length);
                    m_Sequence = header[0];
                    Handle((PacketType)type, body);
                }
            }
            catch (Exception e)
            {
                if (!m_Closed)
                {
                    m_Server.Log("[game] " + m_Name + " " + e.GetType().Name + ": " + e.Message);
                }
            }
            m_Closed = true;
            m_Client.Close();
            TellLeft();
            m_Listener.Remove(this);
            Seat = 0;
            m_Server.Log("[game] " + m_Name + " closed");
        }

        bool ReadFully(byte[] buffer, int size)
        {
            int total = 0;
            while (total < size)
            {
                int n = m_Stream.Read(buffer, total, size - total);
                if (n <= 0)
                {
                    return false;
                }
                total += n;
            }
            return true;
        }

        // ---- dispatch ----

        void Handle(PacketType type, byte[] body)
        {
            m_Server.Log("[game] " + m_Name + " <- " + type + " (" + body.Length + " bytes)");
            var request = new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length)));

            if (type == PacketType.PACKET_TYPE_AUTH)
            {
                Auth(request);
                return;
            }
            if (type == PacketType.PACKET_TYPE_PING)
            {
                // keep-alive: answered with a ping of its own
                Send(PacketType.PACKET_TYPE_PING, so => { });
                return;
            }
            if (m_Account == null)
            {
                SendError(type, ServerApiResult.GAMEAPIRESULT_INVAILD_STATE);
                return;
            }
            (PacketType, Action<BinaryInputStream, BinaryOutputStream>) answer;
            if (type != PacketType.PACKET_TYPE_COMMAND && m_Server.TryAnswer(type, out answer))
            {
                // a test plays the server's part of this request
                Send(answer.Item1, so => answer.Item2(request, so));
                return;
            }
            switch (type)
            {
                case PacketType.PACKET_TYPE_KPIEVENT: KpiEvent(request); break;
                case PacketType.PACKET_TYPE_CHRLIST: ChrList(); break;
                case PacketType.PACKET_TYPE_GET_SERVER_VERSION: ServerVersion(); break;
                case PacketType.PACKET_TYPE_COMMAND: Command(request); break;
                case PacketType.PACKET_TYPE_FACEBOOK_GAIN_CHECK: FacebookGainCheck(); break;
                case PacketType.PACKET_TYPE_WVW_GET_SERVER_INFO: WvWGetServerInfo(); break;
                case PacketType.PACKET_TYPE_CHRADD: ChrAdd(request); break;
                case PacketType.PACKET_TYPE_CHRCHANGE: ChrChange(request); break;
                case PacketType.PACKET_TYPE_MOBFIELDIN_V2: MobfieldIn(request); break;
                case PacketType.PACKET_TYPE_CHRSTAT: ChrStat(); break;
                case PacketType.PACKET_TYPE_CHRINFO: ChrInfo(request); break;
                case PacketType.PACKET_TYPE_SHOP_COURSE_AFFECT: ShopCourseAffect(); break;
                case PacketType.PACKET_TYPE_PVP_GET_ROOM_DETAIL: PvpRoomDetail(request); break;
                case PacketType.PACKET_TYPE_PVP_GET_ROOM_PLAYER_DETAIL: PvpRoomPlayerDetail(request); break;
                case PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST: QuestAcceptList(); break;
                case PacketType.PACKET_SKILL_STATUS_INFO: SkillStatusInfo(); break;
                case PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST: AchieveClearList(request); break;
                case PacketType.PACKET_TYPE_SIEGE_INFO_LIST: SiegeInfoList(); break;
                case PacketType.PACKET_TYPE_FRIENDINFO: FriendInfo(request); break;
                case PacketType.PACKET_TYPE_BLACKLIST_LOAD: BlackListLoad(); break;
                case PacketType.PACKET_TYPE_INVENTRYLIST: InventoryList(); break;
                case PacketType.PACKET_TYPE_STAMP_LIST: StampList(); break;
                case PacketType.PACKET_TYPE_CHR_SPECIAL_BONUS: CharSpecialBonus(); break;
                case PacketType.PACKET_TYPE_QUEST_CLEAR_LIST: QuestClearList(); break;
                case PacketType.PACKET_TYPE_EQUIPLIST: EquipList(); break;
                case PacketType.PACKET_TYPE_GET_FRIEND_MAIL: FriendMail(request); break;
                case PacketType.PACKET_TYPE_EV201509_GET_REWARD_ICON: Event201509RewardIcon(request); break;
                case PacketType.PARTY_INFO: PartyInfo(); break;
                case PacketType.PACKET_TYPE_PARTY_GET_BONUS_INFO: PartyBonusInfo(); break;
                case PacketType.PACKET_TYPE_BUFFEX_LIST: BuffExList(); break;
                case PacketType.PACKET_TYPE_COMEBACK_CHECK: ComeBackCheck(); break;
                case PacketType.PACKET_TYPE_RADAR_SHORT: MapRadar(request); break;
                case PacketType.PACKET_TYPE_EMOTION_KBN: Emotion(request); break;
                case PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE: InventoryListByPage(request); break;
                case PacketType.PACKET_TYPE_LOGIN_BONUS_GET: LoginBonusGet(); break;
                case PacketType.PACKET_TYPE_PET_LISTING: PetListing(); break;
                case PacketType.PACKET_TYPE_MOVE_DETAIL: MoveDetail(request); break;
                case PacketType.PACKET_TYPE_JUMP:
                case PacketType.PACKET_TYPE_ROLLING: TellLeap(type, request); break;
                case PacketType.PACKET_TYPE_MAIL_LOAD: MailLoad(request); break;
                case PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN: LerningSkillLoad(request); break;
                case PacketType.PACKET_TYPE_ACHIEVE_EVENT: AchieveEventTaken(request); break;
                case PacketType.PACKET_TYPE_EMOTION_LIST: EmotionList(); break;
                case PacketType.PACKET_TYPE_MOBFIELDOUT: MobfieldOut(); break;
                case PacketType.PACKET_TYPE_AUTO_HUNT_CHANGE_STATUS: AutoHuntChangeStatus(request); break;
                case PacketType.PACKET_TYPE_MOBFIELD_INFO: MobfieldInfo(request); break;
                case PacketType.PACKET_TYPE_PORTALTOUCH: PortalTouch(request); break;
                case PacketType.PACKET_TYPE_MAINTOWER_TRANSPORT: MainTowerTransport(request); break;
                case PacketType.PACKET_TYPE_MOBFIELD_DEADRETURN: MobfieldDeadReturn(request); break;
                case PacketType.PACKET_TYPE_REFIEF_MOVE_MAP: ReliefMoveMap(request); break;
                case PacketType.PACKET_TYPE_PVP_MAKE_ROOM: PvpMakeRoom(request); break;
                case PacketType.PACKET_TYPE_PVP_LIST_ROOM: PvpListRoom(request); break;
                case PacketType.PACKET_TYPE_PVP_FORCE_START: PvpForceStart(request); break;
                default:
                    if (HandleState(type, request) || HandleShortcuts(type, request)) break;
                    bool handled = false;
                    HandleTitle(type, request, ref handled);
                    HandleGrowth(type, request, ref handled);
                    HandleField(type, request, ref handled);
                    HandleItems(type, request, ref handled);
                    HandleGuild(type, request, ref handled);
                    HandleShopSocial(type, request, ref handled);
                    HandlePvpQuests(type, request, ref handled);
                    HandleOfficialPvp(type, request, ref handled);
                    HandleMonsters(type, request, ref handled);
                    if (!handled) SendError(type, ServerApiResult.GAMEAPIRESULT_FAIL);
                    break;
            }
        }

        // the requests of one area's jobs, answered in GameSession.<area>.cs; each sets handled when it answered the request
        partial void HandleTitle(PacketType type, BinaryInputStream request, ref bool handled);
        partial void HandleGrowth(PacketType type, BinaryInputStream request, ref bool handled);
        partial void HandleField(PacketType type, BinaryInputStream request, ref bool handled);
        partial void HandleItems(PacketType type, BinaryInputStream request, ref bool handled);
        partial void HandleGuild(PacketType type, BinaryInputStream request, ref bool handled);
        partial void HandleShopSocial(PacketType type, BinaryInputStream request, ref bool handled);
        partial void HandlePvpQuests(PacketType type, BinaryInputStream request, ref bool handled);
        partial void HandleOfficialPvp(PacketType type, BinaryInputStream request, ref bool handled);
        partial void HandleMonsters(PacketType type, BinaryInputStream request, ref bool handled);

        // the commands of one area's jobs, answered in GameSession.<area>.cs in the same way
        partial void CommandTitle(string command, string args, ref bool handled);
        partial void CommandGrowth(string command, string args, ref bool handled);
        partial void CommandItems(string command, string args, ref bool handled);
        partial void CommandGuild(string command, string args, ref bool handled);
        partial void CommandShopSocial(string command, string args, ref bool handled);
        partial void CommandPvpQuests(string command, string args, ref bool handled);

        // ---- requests ----

        // AuthRequest: 16 when the token is the one the sign-in service issued to this garnorex id, else 5 (bad token)
        void Auth(BinaryInputStream request)
        {
            request.ReadByte();                        // carrier
            request.ReadStdString(false);              // device name
            request.ReadStdString(false);              // os version
            string appVersion = request.ReadStdString(false);
            request.ReadStdString(true);               // device uid
            string uniqueId = request.ReadStdString(false);
            string token = request.ReadStdString(true);
            request.ReadStdString(false);              // app name
            request.ReadInt();                         // sim carrier
            request.ReadByte();                        // proxy web site code
            if (!request.EndOfStream())
            {
                request.ReadShort();                   // auth platform
            }

            Account account = m_Server.Accounts.FindSignedIn(uniqueId, token);
            if (account == null)
            {
                m_Server.Log("[game] " + m_Name + " AUTH refused: " + uniqueId + " has no such token");
                Send(PacketType.PACKET_TYPE_AUTH, so =>
                {
                    so.WriteByte(AuthResponse.RESULT_INVTOKEN);
                    so.WriteByte(0);                   // ban level
                });
                return;
            }
            m_Account = account;
            m_Server.Log("[game] " + m_Name + " AUTH " + uniqueId + " (app " + appVersion + ")");
            Send(PacketType.PACKET_TYPE_AUTH, so =>
            {
                so.WriteByte((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteByte(0);                       // ban level no
                so.WriteBool(false);                   // gm
                so.WriteBool(false);                   // account move banned
                so.WriteInt(0);                        // ban: playable hours lost
                so.WriteInt(0);                        // ban: trade hours lost
                so.WriteLongLong(0);                   // ban start (ms)
                so.WriteInt(0);                        // ban level
                so.WriteStdString(account.Created.ToString("yyyy-MM-dd HH:mm:ss"), false);
                so.WriteStdString(string.Empty, false); // terms of service: not agreed yet
                so.WriteBool(false);                   // inspection device
            });
        }

        // KpiEventRequest: the event is logged; answered with the result
        void KpiEvent(BinaryInputStream request)
        {
            int kind = request.ReadByte();
            m_Server.Log("[game] " + m_Name + " KPI event " + kind + " of " + m_Account.GarnorexId);
            Send(PacketType.PACKET_TYPE_KPIEVENT, so => so.WriteByte((int)ServerApiResult.GAMEAPIRESULT_OK));
        }

        // ChrListResponsePacket, then one ChrAvatar2ResponsePacket per character
        void ChrList()
        {
            Character[] list = OfWorld(m_Server.Accounts.CharactersOf(m_Account));
            Send(PacketType.PACKET_TYPE_CHRLIST, so =>
            {
                so.WriteByte(m_Server.Settings.MaxCharacters);
                so.WriteByte(list.Length);
                foreach (var c in list)
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name, false);
                    so.WriteByte(c.Gender);
                    so.WriteByte(c.HairStyle);
                    so.WriteByte(c.HairColor);
                    so.WriteByte(c.SkinColor);
                    so.WriteByte(c.Job);
                    so.WriteByte(0);                   // country
                    so.WriteShort(c.Level);
                }
                so.WriteInt(m_Account.LastLoginCharacterNo);
                foreach (var c in list)
                {
                    // last field (0: never entered one); a tutorial field (Fields field_type Tutorial) is told as none: the select
                    // then logs in straight into it, as the creation does, not through the channel choice, which offers the lobby
                    var field = FieldRow(c.FieldNo);
                    so.WriteInt(field != null && (int)field["field_type"] == (int)FieldType.Tutorial ? 0 : c.FieldNo);
                }
                foreach (var c in list)
                {
                    so.WriteBool(false);               // needs a new name
                }
                so.WriteBool(false);                   // no WvW clones
                foreach (var c in list)
                {
                    so.WriteShort(c.HairStyle);
                }
                foreach (var c in list)
                {
                    so.WriteInt(0);                    // reincarnations
                }
            });
            foreach (var c in list)
            {
                Send(PacketType.PACKET_TYPE_CHRAVATAR2, so =>
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name, false);
                    so.WriteInt(c.Gender);
                    so.WriteInt(c.Face);
                    so.WriteInt(c.HairStyle);
                    so.WriteInt(0);                    // tops (nothing equipped)
                    so.WriteInt(0);                    // bottoms
                    so.WriteInt(c.SkinColor);
                    so.WriteInt(c.HairColor);
                    so.WriteInt(0);                    // right weapon
                    so.WriteInt(0);                    // left weapon
                    so.WriteInt(0);                    // head
                });
            }
        }

        // ServerDebug.ServerDebugResponsePacket: the version in Resources "data/ServerSetting"
        void ServerVersion()
        {
            string version = m_Server.ServerVersion();
            Send(PacketType.PACKET_TYPE_GET_SERVER_VERSION, so => so.WriteStdString(version, false));
        }

        // CommandRequestPacket (command, arguments); answers are CommandPackets named like the command
        void Command(BinaryInputStream request)
        {
            string command = request.ReadStdString(false);
            string args = request.ReadStdString(true);
            Func<string, string> reply;
            if (m_Server.TryAnswerCommand(command, out reply))
            {
                // a test plays the server's part of this command (null: no answer)
                string replyArgs = reply(args);
                if (replyArgs != null) SendCommand(command, replyArgs);
                return;
            }
            switch (command)
            {
                case "GetSrvTime":
                    SendCommand(command, (DateTimeOffset.UtcNow + m_Server.ClockAhead).ToUnixTimeSeconds().ToString());
                    break;
                case "clientlog":
                case "clientlog2":
                    m_Server.Log("[game] " + m_Name + " client log: " + args);
                    break;
                case "EnSmartCh":
                    // the client leaves the channel choice to the server: MOBFIELDIN picks one
                    m_Channel = 0;
                    break;
                case "SetObjRecieveRadius":
                    // the distance within which the client wants others' moves: sent without an answer
                    break;
                case "GetHomeInfo":
                    // the home field and entrance (0: none saved yet; the client then saves the lobby)
                    SendCommand(command, Character == null ? "0 0" : Character.HomeFieldNo + " " + Character.HomeEntrance);
                    break;
                case "ChangeHome":
                    if (Character == null)
                    {
                        SendCommand(command, ((int)ServerApiResult.GAMEAPIRESULT_INVAILD_STATE).ToString());
                        break;
                    }
                    string[] home = args.Split(' ');
                    Character.HomeFieldNo = int.Parse(home[0]);
                    Character.HomeEntrance = int.Parse(home[1]);
                    // saved from a tutorial field (Consts TutorialFieldNo_*): the tutorial is not yet left, on which its exit
                    // door (TutorialExitTransfer) takes the character to the home
                    bool tutorial = Character.FieldNo == ConstNumber("TutorialFieldNo_Grassland", 0) || Character.FieldNo == ConstNumber("TutorialFieldNo_Mine", 0);
                    SendCommand(command, ((int)(tutorial ? ServerApiResult.TutorialNotYet : ServerApiResult.GAMEAPIRESULT_OK)).ToString());
                    break;
                case "mapchange":
                case "mapchange_rpos":
                    MapChangeCommand(command, args);
                    break;
                case "GuildRoomOpen":
                    GuildRoomOpen(command);
                    break;
                case "GuildRoomOpenCheck":
                    GuildRoomOpenCheck(command);
                    break;
                case "GetPetAmount":
                    GetPetAmount(command);
                    break;
                default:
                    bool handled = false;
                    CommandTitle(command, args, ref handled);
                    if (!handled) CommandGrowth(command, args, ref handled);
                    CommandItems(command, args, ref handled);
                    CommandGuild(command, args, ref handled);
                    CommandShopSocial(command, args, ref handled);
                    CommandPvpQuests(command, args, ref handled);
                    if (handled) break;
                    m_Server.Log("[game] " + m_Name + " command " + command + " not handled");
                    SendError(PacketType.PACKET_TYPE_COMMAND, ServerApiResult.GAMEAPIRESULT_FAIL);
                    break;
            }
        }

        // FacebookGainCheckResponse: which rewards the account already received
        void FacebookGainCheck()
        {
            Send(PacketType.PACKET_TYPE_FACEBOOK_GAIN_CHECK, so =>
            {
                so.WriteBool(m_Account.FacebookRewardGained);
                so.WriteBool(m_Account.GoogleReviewRewardGained);
                so.WriteBool(m_Account.IosReviewRewardGained);
            });
        }

        // WvWGetServerInfoResponsePacket: the WvW world's group and address
        void WvWGetServerInfo()
        {
            Send(PacketType.PACKET_TYPE_WVW_GET_SERVER_INFO, so =>
            {
                so.WriteInt(m_Server.Settings.WvWServerGroupNo);
                so.WriteStdString("127.0.0.1", true);
                so.WriteInt(m_Listener.Port);
            });
        }

        // ChrAddRequestPacket: the character is stored; ChrAddResponsePacket (result, its number on success)
        void ChrAdd(BinaryInputStream request)
        {
            var status = m_Server.Settings.NewCharacter;
            var c = new Character();
            c.Name = request.ReadStdString(false);
            c.Gender = request.ReadByte();
            c.HairStyle = request.ReadByte();
            c.HairColor = request.ReadByte();
            c.SkinColor = request.ReadByte();
            c.Job = request.ReadByte();
            c.Face = request.ReadByte();
            c.SetNo = request.ReadInt();
            c.Level = status.Level;
            c.Hp = c.MaxHp = status.MaxHp;
            c.Sp = c.MaxSp = status.MaxSp;
            c.Str = status.Str;
            c.Dex = status.Dex;
            c.Int = status.Int;
            c.Vit = status.Vit;
            c.Men = status.Men;
            c.MaxWeight = status.MaxWeight;
            c.ChargeSpeed = status.ChargeSpeed;
            c.MoveSpeedRate = status.MoveSpeedRate;
            c.StatusPoints = status.StatusPoints;

            int no;
            var result = m_Server.Accounts.AddCharacter(m_Account, c, m_Server.Settings.MaxCharacters, out no);
            m_Server.Log("[game] " + m_Name + " CHRADD \"" + c.Name + "\": " + result + (no != 0 ? " no " + no : string.Empty));
            Send(PacketType.PACKET_TYPE_CHRADD, so =>
            {
                so.WriteByte((int)result);
                if (result == ChrAddResponsePacket.ChrAddResult.SUCCESS)
                {
                    so.WriteInt(no);
                }
            });
        }

        // CharaChangeRequest: chooses the character that plays on this connection (no answer)
        void ChrChange(BinaryInputStream request)
        {
            int playerNo = request.ReadInt();
            Character c = OfWorld(m_Server.Accounts.FindCharacter(m_Account, playerNo));
            if (c == null)
            {
                SendError(PacketType.PACKET_TYPE_CHRCHANGE, ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
                return;
            }
            Character = c;
        }

        // MobfieldInRequest: the character enters its field (a new one the start field) on a free seat;
        // answered as MobfieldInResponse (type 0x83)
        void MobfieldIn(BinaryInputStream request)
        {
            request.ReadBool();                        // join the party
            bool isLogin = request.ReadBool();
            int channel = request.ReadByte();
            int characterNo = request.ReadInt();
            int room = request.ReadInt();              // room (the field change's)

            // character 0: the account's own character, the one this connection chose or the last one in a field (a field or
            // channel change logs in again on a new connection without CHRCHANGE)
            Character c = OfWorld(m_Server.Accounts.FindCharacter(m_Account, characterNo != 0 ? characterNo : Character != null ? Character.No : m_Account.LastLoginCharacterNo));
            int seat = c != null ? (Seat != 0 ? Seat : m_Listener.AllocateSeat(this)) : 0;
            if (c == null || seat == 0)
            {
                m_Server.Log("[game] " + m_Name + " MOBFIELDIN refused: character " + characterNo + (c == null ? " is not this account's" : ": no free seat"));
                Send(PacketType.PACKET_TYPE_MOBFIELDIN, so => so.WriteByte((int)(c == null ? MapApiResult.PACKET_RES_NG : MapApiResult.MOBFIELDIN_FULL)));
                return;
            }
            if (isLogin && channel > 0 && Character != null) LandFromTitle(c);
            if (c.FieldNo == 0)
            {
                var start = m_Server.Settings.Start;
                c.FieldNo = start.FieldNo;
                Array.Copy(start.Position, c.Position, 3);
                Array.Copy(start.Rotation, c.Rotation, 3);
            }
            Character = c;
            Seat = seat;
            m_Channel = channel > 0 ? channel : 1;
            m_Account.LastLoginCharacterNo = c.No;
            m_Server.Log("[game] " + m_Name + " MOBFIELDIN " + c.Name + " field " + c.FieldNo + " seat " + seat + " channel " + m_Channel + (isLogin ? " (login)" : string.Empty));
            Send(PacketType.PACKET_TYPE_MOBFIELDIN, so =>
            {
                so.WriteByte((int)MapApiResult.PACKET_RES_OK);
                so.WriteInt(c.No);
                so.WriteByte(seat & 0xFF);             // seat (low byte)
                so.WriteInt(c.FieldNo);
                so.WriteJavaFloat(c.Position[0]);
                so.WriteJavaFloat(c.Position[1]);
                so.WriteJavaFloat(c.Position[2]);
                so.WriteJavaFloat(c.Rotation[0]);
                so.WriteJavaFloat(c.Rotation[1]);
                so.WriteJavaFloat(c.Rotation[2]);
                so.WriteByte(0);                       // portals
                so.WriteByte(0);                       // monsters
                so.WriteInt(0);                        // random floors
                so.WriteInt(0);                        // random floors 2
                so.WriteByte(m_Channel);               // world channel
                so.WriteInt(c.FieldNo);                // field geometry: the field's own
                so.WriteShort(GameListener.FirstMobSeat);
                so.WriteByte(seat >> 8);               // seat (high byte)
                so.WriteByte(FieldEventFlags(c.FieldNo));   // the field's events (GameSession.Guild.cs)
                so.WriteBool(HomeReturnAllowed(c.FieldNo));  // the HUD's return icon (GameSession.FieldChange.cs)
            });
            if (isLogin) EverydayLoginNotify(c);
            EnterField(c, room);
        }

        // ChrStatResponsePacket: the status of the character in the field
        void ChrStat()
        {
            Character c = Character;
            if (c == null || Seat == 0)
            {
                SendError(PacketType.PACKET_TYPE_CHRSTAT, ServerApiResult.GAMEAPIRESULT_INVAILD_STATE);
                return;
            }
            Send(PacketType.PACKET_TYPE_CHRSTAT, so => WriteChrStat(so, c, new short[5]));
        }

        // a ChrStatResponsePacket body: the character's status with points added to DEX, STR, INT, MEN, VIT (taken from its
        // status points), and the HP, SP and battle values they give
        void WriteChrStat(BinaryOutputStream so, Character c, short[] add)
        {
            so.WriteInt(c.Hp + HpPerVit * add[4]);
            so.WriteInt(c.MaxHp + HpPerVit * add[4]);
            so.WriteInt(c.Sp + SpPerMen * add[3]);
            so.WriteInt(c.MaxSp + SpPerMen * add[3]);
            so.WriteByte(0);                           // ban level
            so.WriteByte(c.Job);
            so.WriteInt(c.Money);
            so.WriteShort(c.StatusPoints - add[0] - add[1] - add[2] - add[3] - add[4]);
            so.WriteShort(c.Dex + add[0]);
            so.WriteShort(c.Str + add[1]);
            so.WriteShort(c.Int + add[2]);
            so.WriteShort(c.Vit + add[4]);
            so.WriteShort(c.Men + add[3]);
            for (int i = 0; i < 5; i++)
            {
                so.WriteShort(0);                      // DEX/STR/INT/VIT/MEN from equipment (none)
            }
            foreach (short value in BattleValues(c, add))
            {
                so.WriteShort(value);                  // ATK, MATK, DEF, MDEF, HIT (GameSession.Requests.cs)
            }
            so.WriteByte(0);                           // attack element
            so.WriteByte(0);                           // defence element
            so.WriteByte(0);                           // PK count
            so.WriteStdString(string.Empty, false);    // guild name (no guild)
            so.WriteShort(c.Level);
            so.WriteShort(1);                          // job level
            so.WriteInt(c.ExpToNextLevel);             // exp to the next level
            so.WriteInt(c.Exp);                        // exp
            so.WriteInt(0);                            // job exp to the next level
            so.WriteInt(c.JobExp);
            so.WriteInt(c.MaxWeight);
            so.WriteInt(WeightCarried(c));
            so.WriteByte(c.Dp);                        // adventure points
            so.WriteInt(0);                            // adventure point heal time (s)
            for (int i = 0; i < 10; i++)
            {
                so.WriteBool(false);                   // HP, SP, attacks and defences changed by the field (none)
            }
            so.WriteInt(c.ReincarnationCount);
            for (int i = 0; i < 5; i++)
            {
                so.WriteBool(false);                   // ATK, MATK, DEF, MDEF, HIT synced to a level (none)
            }
            so.WriteLongLong(c.ExpToNextLevel);
            so.WriteLongLong(c.Exp);
            so.WriteInt(c.WvWRank);
            so.WriteInt(Inspection(c, add));           // 戦闘力 (GameSession.Requests.cs)
            Character[] board = InspectionBoard();
            int rank = Array.IndexOf(board, c) + 1;
            so.WriteBool(true);                        // its 戦闘力 shown to others (the board ranks it)
            so.WriteInt(rank);                         // its place on the inspection board
            so.WriteInt(rank > 0 ? (rank * 100 + board.Length - 1) / board.Length : 100);   // the top percent of the board it is in
        }

        // the weight of the items in the character's bag (Items.json weight x count)
        static int WeightCarried(Character c)
        {
            int weight = 0;
            lock (c.Bag)
            {
                foreach (BagItem item in c.Bag)
                {
                    ItemRow row = ItemRows.Find(item.No);
                    if (row != null) weight += row.Weight * item.Count;
                }
            }
            return weight;
        }

        // ChrInfoRequestPacket (seat): ChrInfoResponsePacket of whoever sits there in this field, sent as type 0x20; for a
        // monster's seat its MobInfoResponsePacket (GameSession.Monsters.cs)
        void ChrInfo(BinaryInputStream request)
        {
            int seat = request.ReadByteAsInt();
            seat |= request.ReadByteAsInt() << 8;
            if (seat >= GameListener.FirstMobSeat)
            {
                MobInfo(seat);
                return;
            }
            GameSession owner = m_Listener.FindBySeat(seat);
            if (owner == null || Character == null || owner.Character.FieldNo != Character.FieldNo)
            {
                SendError(PacketType.PACKET_TYPE_CHRINFO, ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
                return;
            }
            Character c = owner.Character;
            int team = InWvWWorld ? c.WvWForce : PvpTeam(c);   // on the WvW world: the copy's force; in a PvP room: its side's
            SendAvatar(seat, c);
            Send(PacketType.PACKET_TYPE_CHRINFO_LIGHT, so =>
            {
                so.WriteByte(seat & 0xFF);
                so.WriteStdString(c.Name, false);
                so.WriteByte(c.Gender);
                so.WriteByte(c.HairStyle);
                so.WriteByte(c.HairColor);
                so.WriteByte(c.SkinColor);
                so.WriteByte(c.Job);
                so.WriteInt(c.No);
                so.WriteShort(c.Level);
                so.WriteInt(0);                        // guild no (none)
                so.WriteStdString(string.Empty, false); // guild name
                so.WriteByte(team);
                so.WriteJavaFloat(c.ChargeSpeed);
                so.WriteByte(c.MaxHp > 0 ? c.Hp * 100 / c.MaxHp : 0);
                so.WriteByte(0);                       // event staff role (none)
                so.WriteInt(0);                        // alliance no (none)
                so.WriteByte(seat >> 8);
                so.WriteInt(0);                        // reincarnations
                so.WriteJavaFloat(c.MoveSpeedRate);
                so.WriteInt(team);
                so.WriteShort(c.HairStyle);
            });
        }

        // ShopCourseAffectResponse: the account has no paid course, so there is nothing to apply
        void ShopCourseAffect()
        {
            Send(PacketType.PACKET_TYPE_SHOP_COURSE_AFFECT, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_INVAILD_STATE));
        }

        // QuestAcceptListResponse: the quests the character took, with the monsters it defeated for each (the field change asks
        // first)
        void QuestAcceptList()
        {
            Character c = Character;
            int[] quests = c != null ? c.AcceptedQuests.ToArray() : new int[0];
            Send(PacketType.PACKET_TYPE_QUEST_ACCEPT_LIST, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(quests.Length);
                foreach (int quest in quests)
                {
                    int[] defeats;
                    lock (c.QuestDefeats) if (!c.QuestDefeats.TryGetValue(quest, out defeats)) defeats = new int[3];
                    so.WriteInt(quest);
                    so.WriteInt(defeats[0]); so.WriteInt(defeats[1]); so.WriteInt(defeats[2]);     // monsters defeated
                    so.WriteLongLong(0);                                // enabled from (always)
                    so.WriteBool(QuestMapReserved(c, quest));           // clear reserved (a quest map cleared)
                    so.WriteInt(0); so.WriteInt(0); so.WriteInt(0);     // world items collected
                    so.WriteBool(false);                                // world cleared
                    so.WriteBool(false);                                // accept reserved
                }
            });
        }

        // SkillAdjustStatusResponse: no skill of this character has its status adjusted
        void SkillStatusInfo()
        {
            Send(PacketType.PACKET_SKILL_STATUS_INFO, so => so.WriteShort(0));
        }

        // AchieveClearListRequest (own list?, character; 0: this one): AchieveClearListResponsePacket, the achievements the
        // character cleared (GameSession.Monsters.cs) with whether their rewards were gained, and the first-pet title (Consts
        // PetFirstGain.AchiveNo, 1012 without the row) once the first pet was given; none in progress
        void AchieveClearList(BinaryInputStream request)
        {
            request.ReadBool();
            int target = request.ReadInt();
            Character c = target != 0 ? m_Server.Accounts.FindCharacter(target) : Character;
            var firstPet = m_Server.Table("Consts").Find(r => (string)r["const_name"] == "PetFirstGain.AchiveNo");
            int firstPetTitle = firstPet != null ? int.Parse((string)firstPet["value0"]) : 1012;
            var cleared = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, bool>>();
            if (c != null) lock (c.Achievements) cleared.AddRange(c.Achievements);
            if (c != null && c.FirstPet != 0) cleared.Add(new System.Collections.Generic.KeyValuePair<int, bool>(firstPetTitle, true));
            Send(PacketType.PACKET_TYPE_ACHIEVE_CLEAR_LIST, so =>
            {
                so.WriteByte(0);                       // flags (none)
                so.WriteByte(0);                       // flags (none)
                so.WriteShort(cleared.Count);          // titles cleared
                foreach (var a in cleared)
                {
                    so.WriteInt(a.Key);
                    so.WriteBool(a.Value);             // gained
                }
                so.WriteBool(false);                   // no titles in progress
            });
        }

        // AchieveEventRequest (event, parameter: the NPC talked to, ...): AchieveEventResponsePacket; a talk to an NPC counts for
        // the achievements that count talks to it (Acheivements kind NpcTalk)
        void AchieveEventTaken(BinaryInputStream request)
        {
            int ev = request.ReadShort();
            long param = request.ReadLongLong();
            m_Server.Log("[game] " + m_Name + " achieve event " + ev + " " + param);
            if (ev == (int)AchieveEvent.NPC_TALK && Character != null) Achieve(Character, AchieveType.NpcTalk, (int)param);
            Send(PacketType.PACKET_TYPE_ACHIEVE_EVENT, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
        }

        // MobfieldInfoRequest (field, 0 = the character's): MobfieldInfoRespons, each channel of the field with its traffic
        // (the characters in it against the field's capacity in Fields.json)
        void MobfieldInfo(BinaryInputStream request)
        {
            int fieldNo = request.ReadInt();
            if (fieldNo == 0 && Character != null)
            {
                fieldNo = Character.FieldNo;
            }
            int capacity = 0;
            foreach (var row in m_Server.Table("Fields"))
            {
                if ((int)row["field_no"] == fieldNo) capacity = (int)row["capacity"];
            }
            int channels = m_Server.Settings.Channels;
            Send(PacketType.PACKET_TYPE_MOBFIELD_INFO, so =>
            {
                so.WriteShort(channels);
                for (int ch = 1; ch <= channels; ch++)
                {
                    int players = m_Listener.InField(fieldNo, null).Count(s => s.m_Channel == ch);
                    so.WriteByte(0);
                    so.WriteByte(ch);
                    so.WriteInt(fieldNo);
                    so.WriteShort(capacity > 0 ? Math.Min(100, players * 100 / capacity) : 100);
                }
            });
        }

        // AccountEmotionListResponsePacket: the item emotions (Emotion.json emotion_no) the account holds
        void EmotionList()
        {
            int[] emotions;
            lock (m_Account.Emotions) emotions = m_Account.Emotions.ToArray();
            Send(PacketType.PACKET_TYPE_EMOTION_LIST, so =>
            {
                so.WriteInt(emotions.Length);
                foreach (int emotion in emotions) so.WriteInt(emotion);
            });
        }

        // MobfieldOutRequest: the character leaves its field (logout, or before a world change); MobfieldOutResponse with
        // the seat it left
        void MobfieldOut()
        {
            TellLeft();
            int seat = Seat;
            Seat = 0;
            m_Server.Log("[game] " + m_Name + " MOBFIELDOUT seat " + seat);
            Send(PacketType.PACKET_TYPE_MOBFIELDOUT, so =>
            {
                so.WriteByte(seat & 0xFF);
                so.WriteByte(seat >> 8);
            });
        }

        // AutoHuntChangeStatusRequest (0 stopped, 1 hunting, 2 paused): the character's auto-hunt status; AutoHuntChageStatusResponse
        void AutoHuntChangeStatus(BinaryInputStream request)
        {
            byte status = request.ReadByte();
            if (Character == null)
            {
                Send(PacketType.PACKET_TYPE_AUTO_HUNT_CHANGE_STATUS, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_INVAILD_STATE));
                return;
            }
            Character.AutoHuntStatus = status;
            Send(PacketType.PACKET_TYPE_AUTO_HUNT_CHANGE_STATUS, so => so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK));
        }

        // FriendInfoRequestPacket (with logins?): FriendInfoResponsePacket, the character's friends (a yes to a friend request makes
        // them: GameSession.ShopSocial.cs) and, asked for, whether each plays now and on which channel, and its last login; then
        // whether each hunts automatically
        void FriendInfo(BinaryInputStream request)
        {
            bool withLogins = request.ReadBool();
            Character[] friends = Character != null ? Character.FriendList(m_Server) : new Character[0];
            GameSession[] sessions = friends.Select(c => m_Server.SessionOf(c.No)).ToArray();
            Send(PacketType.PACKET_TYPE_FRIENDINFO, so =>
            {
                so.WriteByte(friends.Length);
                foreach (Character c in friends)
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name);
                    so.WriteShort(c.Level);
                    so.WriteByte(c.Job);
                    so.WriteByte(0);                   // friendliness
                }
                so.WriteBool(withLogins);
                if (withLogins)
                {
                    foreach (GameSession s in sessions) so.WriteBool(s != null);
                    foreach (GameSession s in sessions) so.WriteByte(s != null ? s.m_Channel : 0);
                    foreach (Character c in friends) so.WriteLongLong(c.LastLoginDay.Ticks > 0 ? new DateTimeOffset(c.LastLoginDay).ToUnixTimeSeconds() : 0);
                }
                foreach (GameSession s in sessions) so.WriteByte(s != null && s.Character.AutoHuntStatus == 1 ? 1 : 0);
            });
        }

        // BlackListGetResponsePacket: the characters on the character's black list (BLACKLIST_CHANGE keeps it), their names,
        // then their levels and jobs; none before CHRCHANGE
        void BlackListLoad()
        {
            var listed = new System.Collections.Generic.List<Character>();
            if (Character != null)
            {
                lock (Character.BlackList)
                {
                    foreach (int no in Character.BlackList)
                    {
                        Character c = m_Server.Accounts.FindCharacter(no);
                        if (c != null) listed.Add(c);
                    }
                }
            }
            Send(PacketType.PACKET_TYPE_BLACKLIST_LOAD, so =>
            {
                so.WriteShort(listed.Count);
                foreach (Character c in listed)
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name, false);
                }
                foreach (Character c in listed)
                {
                    so.WriteShort(c.Level);
                    so.WriteByte(c.Job);
                }
            });
        }

        // InventoryListResponsePacket: the bag's frames and the items in the character's bag (none before CHRCHANGE)
        void InventoryList()
        {
            Character c = Character;
            Send(PacketType.PACKET_TYPE_INVENTRYLIST, so =>
            {
                if (c != null)
                {
                    WriteInventoryList(so, c, BagFramesOf(c));
                    return;
                }
                so.WriteInt(m_Server.Settings.NewCharacter.BagFrames);
                so.WriteInt(0);                        // items
            });
        }

        // StampListResponsePacket: no stamps owned
        void StampList()
        {
            Send(PacketType.PACKET_TYPE_STAMP_LIST, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteInt(0);
            });
        }

        // CharSpecialBonusInfoResponsePacket: this seat's paid bonuses; nothing bought, so all are 0 (asked once the login is
        // done: the achievements reached on entering the field follow)
        void CharSpecialBonus()
        {
            Send(PacketType.PACKET_TYPE_CHR_SPECIAL_BONUS, so =>
            {
                so.WriteByte(Seat & 0xFF);
                for (int i = 0; i < 6; i++)
                {
                    so.WriteJavaFloat(0f);             // drop/exp/status up: rate, seconds left
                }
                so.WriteByte(Seat >> 8);
            });
            TellArrivals();
        }

        // QuestClearListResponse: no quest cleared yet
        void QuestClearList()
        {
            int[] quests = Character != null ? Character.ClearedQuests.ToArray() : new int[0];
            Send(PacketType.PACKET_TYPE_QUEST_CLEAR_LIST, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(quests.Length);
                foreach (int quest in quests)
                {
                    so.WriteInt(quest);
                }
            });
        }

        // LerningSkillLoadRequest (all, gauges): LerningSkillLoadResponsePacket, the skills the character learnt
        // (LERNING_SKILL_LERN_KBN) and its reincarnation bonus skills; no charge gauges, none set in slots
        void LerningSkillLoad(BinaryInputStream request)
        {
            request.ReadBool();                        // all
            bool gauges = request.ReadBool();
            Character c = Character;
            int playerNo = c != null ? c.No : 0;
            int[] learnt = c != null ? c.LearntSkills.ToArray() : new int[0];
            int[] bonus = c != null ? c.ReincarnationBonusSkills.ToArray() : new int[0];
            Send(PacketType.PACKET_TYPE_LERNING_SKILL_LOAD_KBN, so =>
            {
                so.WriteShort(learnt.Length);          // skills learnt
                foreach (int skill in learnt)
                {
                    so.WriteInt(skill);
                }
                so.WriteBool(gauges);
                if (gauges)
                {
                    so.WriteShort(0);                  // charge gauges
                }
                so.WriteInt(playerNo);
                so.WriteInt(0);                        // skills set in slots
                so.WriteInt(bonus.Length);             // reincarnation bonus skills
                foreach (int skill in bonus)
                {
                    so.WriteInt(skill);
                }
            });
        }

        // EquipListResponsePacket: the items the character wears in each part (0: none; nothing before CHRCHANGE)
        void EquipList()
        {
            Character c = Character;
            if (c != null)
            {
                Send(PacketType.PACKET_TYPE_EQUIPLIST, so => WriteEquipList(so, c));
                return;
            }
            Send(PacketType.PACKET_TYPE_EQUIPLIST, so =>
            {
                for (int i = 0; i < 7; i++)
                {
                    so.WriteLongLong(0);               // right, left, head, top, under, accessory 1, 2
                }
                for (int i = 0; i < 4; i++)
                {
                    so.WriteLongLong(0);               // avatar top, under, head, right
                }
                so.WriteLongLong(0);                   // jewel
                for (int i = 0; i < 3; i++)
                {
                    so.WriteLongLong(0);               // avatar left, accessory 1, 2
                }
                so.WriteInt(2);                        // accessory slots open (the two every character has)
                so.WriteInt(2);                        // avatar accessory slots open
                for (int i = 0; i < 4; i++)
                {
                    so.WriteLongLong(0);               // accessory 3, 4, avatar accessory 3, 4
                }
            });
        }

        // FriendMailRequest (from, how many): FriendMailResponsePacket, the mails other characters sent this one
        // (GameSession.ShopSocial.cs keeps them), numbered from 1 in the order they came
        void FriendMail(BinaryInputStream request)
        {
            int from = request.ReadShort();
            int count = request.ReadShort();
            Character c = Character;
            FriendMail[] mails = new FriendMail[0];
            if (c != null) lock (c.Mails) mails = c.Mails.Skip(from).Take(count).ToArray();
            Send(PacketType.PACKET_TYPE_GET_FRIEND_MAIL, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(mails.Length);
                for (int i = 0; i < mails.Length; i++)
                {
                    Character sender = m_Server.Accounts.FindCharacter(mails[i].From);
                    so.WriteInt(from + i + 1);
                    so.WriteInt(mails[i].From);
                    so.WriteStdString(sender != null ? sender.Name : string.Empty, false);
                    so.WriteStdString(mails[i].Text, true);
                    so.WriteBool(mails[i].Protected);  // protected
                    so.WriteInt(mails[i].ItemNo);      // the item attached, and its count
                    so.WriteShort(mails[i].ItemCount);
                    so.WriteStdString(mails[i].Subject, false);
                    so.WriteBool(mails[i].Read);       // opened
                    so.WriteLongLong(new DateTimeOffset(mails[i].Sent).ToUnixTimeMilliseconds());
                }
            });
        }

        // Event201509GetRewardIconResponse: the 2015-09 event's reward icon over a character (0: none; the event is not held)
        void Event201509RewardIcon(BinaryInputStream request)
        {
            request.ReadInt();                         // character
            Send(PacketType.PACKET_TYPE_EV201509_GET_REWARD_ICON, so => so.WriteInt(0));
        }

        // PartyInfoResponse: the character's party (GameSession.Field.cs: a leader and those who joined its recruitment), its
        // leader and members (the seat of those who play now), then whether each plays now and on which channel (as the guild's
        // member list); in none: no leader, no members
        void PartyInfo()
        {
            Character leader = Character != null ? Character.PartyLeader : null;
            Character[] members = leader != null ? PartyMembers(leader) : new Character[0];
            Send(PacketType.PARTY_INFO, so =>
            {
                so.WriteInt(leader != null ? leader.No : 0);   // leader
                so.WriteInt(0);
                so.WriteByte(members.Length);          // members
                foreach (Character m in members)
                {
                    GameSession s = m_Server.SessionOf(m.No);
                    so.WriteInt(m.No);
                    so.WriteByte(s != null ? s.Seat & 0xFF : 0);
                    so.WriteStdString(m.Name, false);
                    so.WriteInt(m.Job);
                    so.WriteInt(m.Level);
                    so.WriteByte(m.MaxHp > 0 ? m.Hp * 100 / m.MaxHp : 0);
                    so.WriteByte(m.MaxSp > 0 ? m.Sp * 100 / m.MaxSp : 0);
                }
                so.WriteBool(true);                    // the members' logins follow
                GameSession[] sessions = members.Select(m => m_Server.SessionOf(m.No)).ToArray();      // online while its session lasts
                foreach (GameSession s in sessions) so.WriteBool(s != null);
                foreach (GameSession s in sessions) so.WriteByte(s != null ? s.m_Channel : 0);
            });
        }

        // ComeBackCheckResponsePacket: one returning-player bonus per answer until a non-OK result; a new character has none
        void ComeBackCheck()
        {
            Send(PacketType.PACKET_TYPE_COMEBACK_CHECK, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_INVAILD_STATE);
                so.WriteStdString(string.Empty, true);
            });
        }

        // EmotionRequest (loop, the effect's random value, the emotion; 0 ends it): EmotionResponsePacket to every character in
        // this field, this one too (the client plays an emotion when the server tells it, its own as well)
        void Emotion(BinaryInputStream request)
        {
            request.ReadByte();
            bool loop = request.ReadBool();
            int random = request.ReadInt();
            int emotion = request.ReadInt();
            int seat = Seat;
            foreach (GameSession s in m_Listener.InField(Character.FieldNo, null))
            {
                s.Send(PacketType.PACKET_TYPE_EMOTION_KBN, so =>
                {
                    so.WriteByte(seat & 0xFF);
                    so.WriteByte(0);
                    so.WriteBool(loop);
                    so.WriteByte(seat >> 8);
                    so.WriteInt(random);
                    so.WriteInt(emotion);
                });
            }
        }

        // MapRadarRequest (max, min radius): MapRadarResponsePacket, the other characters in this field within the ring
        void MapRadar(BinaryInputStream request)
        {
            float max = request.ReadJavaFloat();
            float min = request.ReadJavaFloat();
            var found = new System.Collections.Generic.List<GameSession>();
            if (Character != null && Seat != 0)
            {
                foreach (GameSession other in m_Listener.InField(Character.FieldNo, this))
                {
                    float dx = other.Character.Position[0] - Character.Position[0];
                    float dz = other.Character.Position[2] - Character.Position[2];
                    float d = (float)Math.Sqrt(dx * dx + dz * dz);
                    if (d <= max && d >= min)
                    {
                        found.Add(other);
                    }
                }
            }
            Send(PacketType.PACKET_TYPE_RADAR_SHORT, so =>
            {
                so.WriteByte(found.Count);
                foreach (GameSession o in found)
                {
                    so.WriteByte((int)GameConstants.TeamType.Pc);
                    so.WriteByte(o.Seat & 0xFF);
                    for (int i = 0; i < 3; i++)
                    {
                        so.WriteShort((int)(o.Character.Position[i] * 10f));
                    }
                }
                foreach (GameSession o in found)
                {
                    so.WriteByte(o.Seat >> 8);
                }
                foreach (GameSession o in found)
                {
                    so.WriteInt((int)GameConstants.TeamType.Pc);
                }
            });
        }

        // GarageListByPageRequest (inventory, page, version): InventoryListByPageResponsePacket in the asked version, the
        // character's bag on one page (before CHRCHANGE: one page without items)
        void InventoryListByPage(BinaryInputStream request)
        {
            request.ReadByte();                        // inventory type
            int page = request.ReadInt();
            int version = request.ReadShort();
            Character c = Character;
            Send(PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE, so =>
            {
                if (c != null)
                {
                    WriteBagPage(so, c, BagFramesOf(c), version, page);
                    return;
                }
                so.WriteShort(version);
                so.WriteInt(m_Server.Settings.NewCharacter.BagFrames);
                so.WriteInt(0);                        // items in the bag
                so.WriteInt(page);
                so.WriteInt(1);                        // pages
                so.WriteInt(0);                        // items on this page
            });
        }

        // PetListingResponse: the character's pets (Character.Pets); a new character owns none
        void PetListing()
        {
            Pet[] pets;
            if (Character != null) lock (Character.Pets) pets = Character.Pets.ToArray();
            else pets = new Pet[0];
            Send(PacketType.PACKET_TYPE_PET_LISTING, so =>
            {
                so.WriteShort(pets.Length);
                foreach (Pet pet in pets)
                {
                    so.WriteLongLong(pet.Uid);
                    so.WriteInt(pet.No);
                    so.WriteBool(pet.Locked);
                    so.WriteShort(pet.Level);
                    so.WriteInt(pet.Exp);
                    so.WriteByte((byte)(pet.Taken ? 1 : 0));       // taking mode (kept in the box / walking)
                    so.WriteInt(pet.Taken ? Character.No : 0);     // taken by (nobody / the character)
                }
            });
        }

        // MoveDetailRequest (position, rotation): the character's place in its field (not answered to the mover)
        void MoveDetail(BinaryInputStream request)
        {
            Character c = Character;
            float[] place = new float[6];
            for (int i = 0; i < 6; i++)
            {
                place[i] = request.ReadJavaFloat();
            }
            if (c == null || Seat == 0 || m_FieldLeft)
            {
                return;
            }
            Array.Copy(place, 0, c.Position, 0, 3);
            Array.Copy(place, 3, c.Rotation, 0, 3);
            TellMoved();
        }

        // MailLoadRequest (mail group): MailLoadResponse; the shop group holds the shop mails kept for the character
        // (GameSession.ShopSocial.cs), each with its item; the other groups are empty
        void MailLoad(BinaryInputStream request)
        {
            int group = request.ReadByte();
            ShopMail[] mails = group == (int)MailGroup.Shop && Character != null ? Character.ShopMails.ToArray() : new ShopMail[0];
            Send(PacketType.PACKET_TYPE_MAIL_LOAD, so =>
            {
                so.WriteByte(group);
                so.WriteShort(mails.Length);
                foreach (ShopMail m in mails)
                {
                    so.WriteLongLong(m.No); so.WriteInt(0); so.WriteStdString(string.Empty, false); so.WriteStdString(string.Empty, false);
                    so.WriteBool(false);               // protected
                    so.WriteBool(true); so.WriteInt(m.ItemNo); so.WriteShort(m.Count);
                }
            });
        }

        // ---- answers ----

        void SendCommand(string command, string args)
        {
            Send(PacketType.PACKET_TYPE_COMMAND, so =>
            {
                so.WriteStdString(command, false);
                so.WriteStdString(args, true);
            });
        }

        // ErrorResponsePacket: the request type, the reason, this seat, and where in this server it was refused
        void SendError(PacketType requestType, ServerApiResult code, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
        {
            Send(PacketType.PACKET_TYPE_ERROR, so =>
            {
                so.WriteByte((int)requestType & 0xFF);
                so.WriteInt((int)code);
                so.WriteInt(Seat);
                so.WriteStdString(Path.GetFileName(file), true);
                so.WriteInt(line);
                so.WriteShort((int)requestType);
            });
        }

        // a packet this connection did not ask for (Server.Push)
        internal void Push(PacketType type, Action<BinaryOutputStream> writeBody)
        {
            Send(type, writeBody);
        }

        // frames one packet as GameConnection.MakeFullPacket does (with the sequence of the request it answers)
        void Send(PacketType type, Action<BinaryOutputStream> writeBody)
        {
            var bytes = new ByteArrayOutputStream();
            var so = new BinaryOutputStream(new DataOutputStream(bytes));
            so.WriteByte(m_Sequence);
            so.WriteShort(0);
            so.WritePacketType(type);
            writeBody(so);
            byte[] buf = bytes.toByteArray();
            BinUtil.SetShortBe(buf, 1, buf.Length - 3);

            m_Server.CheckAnswer(type, buf);
            lock (m_SendLock)
            {
                if (m_Closed)
                {
                    return;
                }
                try
                {
                    m_Stream.Write(buf, 0, buf.Length);
                    m_Stream.Flush();
                }
                catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException)
                {
                    // the peer's connection broke: its own receive loop ends it; the sender (often another session) goes on
                    m_Server.Log("[game] " + m_Name + " " + type + " not sent: " + e.Message);
                }
            }
        }
    }
}
