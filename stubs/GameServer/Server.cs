// Stand-in for the game's servers: starts and stops the game server (TCP) and the HTTP server, both on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    // var server = GameServer.Server.Start(settings); ... server.Stop();
    // The HTTP server answers, in this order: the sign-in services, the web API, the resource files, else 404.
    // Requests for any host are answered here (a client with HTTP_PROXY=http://127.0.0.1:<HttpPort> sends the
    // fixed *.example hosts' requests here); nothing is ever forwarded.
    public sealed partial class Server : IDisposable
    {
        public ServerSettings Settings { get; private set; }
        public AccountStore Accounts { get; private set; }

        public int GamePort { get { return m_Game.Port; } }
        public int HttpPort { get { return m_Http.Port; } }

        // the folder the resource files come from
        public string ResourceDir { get; private set; }

        GameListener m_Game;
        HttpServer m_Http;
        ResourceFiles m_Files;
        WebApi m_WebApi;
        SignInService m_SignIn;
        string m_ProjectDir;

        // answers given from outside (a test playing the server's part of a job) for requests this server does not handle:
        // request type -> the answer's type and what writes its body from the request
        readonly System.Collections.Concurrent.ConcurrentDictionary<PacketType, (PacketType, Action<BinaryInputStream, BinaryOutputStream>)> m_Answers
            = new System.Collections.Concurrent.ConcurrentDictionary<PacketType, (PacketType, Action<BinaryInputStream, BinaryOutputStream>)>();

        readonly System.Collections.Concurrent.ConcurrentDictionary<string, Func<string, string>> m_CommandAnswers
            = new System.Collections.Concurrent.ConcurrentDictionary<string, Func<string, string>>();

        // the rooms made (PVP_MAKE_ROOM), by uid
        readonly Dictionary<long, Room> m_Rooms = new Dictionary<long, Room>();
        long m_NextRoomUid = 1;

        Server()
        {
        }

        public static Server Start(ServerSettings settings)
        {
            var server = new Server();
            server.Settings = settings ?? new ServerSettings();
            server.Accounts = new AccountStore();
            server.m_ProjectDir = server.Settings.ResolveProjectDir();
            server.ResourceDir = server.Settings.ResolveResourceDir();
            server.m_Files = new ResourceFiles(server.ResourceDir);
            server.m_WebApi = new WebApi(server);
            server.m_SignIn = new SignInService(server);
            server.m_Game = new GameListener(server, server.Settings.GamePort);
            server.m_Http = new HttpServer(server.Settings.HttpPort, server.HandleHttp, server.Log);
            server.m_Game.Start();
            server.StartWvWWorld();
            try
            {
                server.m_Http.Start();
            }
            catch (Exception)
            {
                server.m_Game.Stop();
                server.m_WvW.Stop();
                throw;
            }
            server.Log("[server] game server on 127.0.0.1:" + server.GamePort + ", HTTP on 127.0.0.1:" + server.HttpPort
                + ", resources from " + (server.ResourceDir ?? "(none)"));
            return server;
        }

        public void Stop()
        {
            m_Http.Stop();
            m_Game.Stop();
            m_WvW.Stop();
            Log("[server] stopped");
        }

        public void Dispose()
        {
            Stop();
        }

        // from now on a request of this type is answered with a packet of the answer type, its body written by writeBody
        public void Answer(PacketType request, PacketType answer, Action<BinaryInputStream, BinaryOutputStream> writeBody)
        {
            m_Answers[request] = (answer, writeBody);
        }

        // from now on a command (COMMAND packet) of this name is answered with the CommandPacket of the same name whose
        // arguments reply gives from the request's arguments (null: no answer)
        public void AnswerCommand(string command, Func<string, string> reply)
        {
            m_CommandAnswers[command] = reply;
        }

        // sends a packet unasked to every client whose character is in a field, as the server does for what others do
        // there (another player's blow, a revive)
        public void Push(PacketType type, Action<BinaryOutputStream> writeBody)
        {
            m_Game.Push(type, writeBody);
        }

        // forgets the answers and command answers given from outside
        public void ClearAnswers()
        {
            m_Answers.Clear();
            m_CommandAnswers.Clear();
        }

        internal bool TryAnswerCommand(string command, out Func<string, string> reply)
        {
            return m_CommandAnswers.TryGetValue(command, out reply);
        }

        internal bool TryAnswer(PacketType request, out (PacketType, Action<BinaryInputStream, BinaryOutputStream>) answer)
        {
            return m_Answers.TryGetValue(request, out answer);
        }

        public void AddRoom(Room room)
        {
            lock (m_Rooms)
            {
                room.Uid = m_NextRoomUid++;
                m_Rooms[room.Uid] = room;
            }
        }

        internal Room FindRoom(long uid)
        {
            lock (m_Rooms)
            {
                Room room;
                return m_Rooms.TryGetValue(uid, out room) ? room : null;
            }
        }

        // the room goes (given up by its maker)
        public void RemoveRoom(long uid)
        {
            lock (m_Rooms)
            {
                m_Rooms.Remove(uid);
            }
        }

        internal Room[] Rooms(Predicate<Room> match)
        {
            lock (m_Rooms)
            {
                return new List<Room>(m_Rooms.Values).FindAll(match).ToArray();
            }
        }

        // the guilds whose guild room is open (GuildRoomOpen), and those that made a siege alliance (SIEGE_MAKE_ALLIANCE)
        readonly HashSet<int> m_OpenGuildRooms = new HashSet<int>();
        readonly HashSet<int> m_Alliances = new HashSet<int>();

        // false when it was open already
        internal bool OpenGuildRoom(int guildNo)
        {
            lock (m_OpenGuildRooms)
            {
                return m_OpenGuildRooms.Add(guildNo);
            }
        }

        internal bool IsGuildRoomOpen(int guildNo)
        {
            lock (m_OpenGuildRooms)
            {
                return m_OpenGuildRooms.Contains(guildNo);
            }
        }

        internal void AddAlliance(int guildNo)
        {
            lock (m_Alliances)
            {
                m_Alliances.Add(guildNo);
            }
        }

        internal bool HasAlliance(int guildNo)
        {
            lock (m_Alliances)
            {
                return m_Alliances.Contains(guildNo);
            }
        }

        internal void Log(string text)
        {
            (Settings.Log ?? Console.WriteLine)(text);
        }

        HttpResponseData HandleHttp(HttpRequestData request)
        {
            return m_SignIn.Handle(request)
                ?? m_WebApi.Handle(request)
                ?? WithWorldPorts(request.Path, m_Files.Get(request.Path))
                ?? HttpResponseData.Text(404, "Not found: " + request.Path + "\n");
        }

        // the version in Resources "data/ServerSetting" (XML ServerSetting/Version), the one the client compares with
        internal string ServerVersion()
        {
            string dir = m_ProjectDir != null ? Path.Combine(m_ProjectDir, "Resources", "data") : null;
            if (dir != null && Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir))
                {
                    if (string.Equals(Path.GetFileNameWithoutExtension(file), "ServerSetting", StringComparison.OrdinalIgnoreCase)
                        && !file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                    {
                        var document = new XmlDocument();
                        document.Load(file);
                        XmlNode version = document.SelectSingleNode("ServerSetting/Version");
                        if (version != null)
                        {
                            return version.InnerText.Trim();
                        }
                    }
                }
            }
            Log("[server] no Resources/data/ServerSetting with a Version: answering 0.0.0.0");
            return "0.0.0.0";
        }

        // the rows of the master-data table ServerResources/dat/<name>.json (none when there is no such file), read when asked
        internal List<Dictionary<string, JToken>> Table(string name)
        {
            string file = ResourceDir != null ? Path.Combine(ResourceDir, "dat", name + ".json") : null;
            return file != null && File.Exists(file) ? DatTable.Rows(File.ReadAllText(file)) : new List<Dictionary<string, JToken>>();
        }

        // logs an answer as the client will see it: read back with the game's ResponsePacket.CreatePacket
        internal void CheckAnswer(PacketType type, byte[] frame)
        {
            int offset = frame[3] == (int)PacketType.PACKET_TYPE_2BYTE ? 6 : 4;
            int size = frame.Length - offset;
            byte[] body = new byte[size];
            Buffer.BlockCopy(frame, offset, body, 0, size);
            try
            {
                ResponsePacket packet = ResponsePacket.CreatePacket(type, new DataInputStream(new ByteArrayInputStream(body, size)), size);
                Log("[game] -> " + type + " " + packet.GetType().Name + " (" + size + " bytes)");
            }
            catch (Exception e)
            {
                Log("[game] -> " + type + " does not read back (" + e.GetType().Name + ": " + e.Message + ")");
            }
        }
    }
}
