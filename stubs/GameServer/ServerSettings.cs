// Stand-in for the game's servers: the settings of the stand-in (ports, folders, keys, the new character's start).
using System;
using System.IO;
using Newtonsoft.Json;

namespace GameServer
{
    // Every listener binds 127.0.0.1; a port of 0 takes a free port (Server.GamePort / HttpPort tell which).
    public class ServerSettings
    {
        // TCP game server (the title/login server and the field server are one here)
        public int GamePort = 32200;

        // HTTP: resource files, web API, sign-in service; also the proxy for the fixed hosts (HTTP_PROXY)
        public int HttpPort = 32280;

        // the folder holding Game.csproj; null = found upward from the program (env GAME_PROJECT_DIR first)
        public string ProjectDir;

        // the files the resource server hands out; null = <ProjectDir>/ServerResources
        public string ResourceDir;

        // the server group of the WvW world (told to the client by WVW_GET_SERVER_INFO; the client takes the server whose group
        // it is for the WvW world, so it differs from this server's group, the preset 120)
        public int WvWServerGroupNo = 110;

        // TCP game server of the WvW world (the settings XML served names it for that group; 0: a free port)
        public int WvWPort = 0;

        // the channels of every field (1..Channels; MOBFIELD_INFO lists them)
        public int Channels = 3;

        // how many characters one account may make (CHRLIST max, CHRADD refuses past it)
        public int MaxCharacters = 4;

        // keys of the sign-in hash SHA1(gid + key): the Norvelin SDK's SHA1 key and AuthManager's salt as the client ships them
        public string[] HashKeys = new string[] { "YOUR_SHA1_KEY", "YOUR_HASH_SALT" };

        // AES key of the Norvelin account service bodies (the SDK's AES key as the client ships it)
        public string AesKey = "YOUR_AES_KEY";

        // where a new character enters the world (the field must be in the served dat "Fields")
        public StartPoint Start = new StartPoint();

        // the status a new character starts with
        public NewCharacterStatus NewCharacter = new NewCharacterStatus();

        // where the log goes (null = the console)
        [JsonIgnore]
        public Action<string> Log;

        public class StartPoint
        {
            public int FieldNo = 40;           // the tutorial's grassland, left by its exit door for the town
            public float[] Position = new float[] { 0f, 0f, 0f };
            public float[] Rotation = new float[] { 0f, 0f, 0f };
        }

        public class NewCharacterStatus
        {
            public short Level = 1;
            public int MaxHp = 100;
            public int MaxSp = 50;
            public short Str = 5;
            public short Dex = 5;
            public short Int = 5;
            public short Vit = 5;
            public short Men = 5;
            public int MaxWeight = 1000;
            public float ChargeSpeed = 1f;
            public float MoveSpeedRate = 1f;
            public int BagFrames = 100;
            public int StatusPoints = 5;       // status points to place
            public int GarageFrames = 50;      // frames of each garage (warehouse, furniture garage ...)
            public int PetBoxFrames = 20;      // places in the pet box
        }

        // reads a settings file (JSON with the fields above; missing fields keep their defaults)
        public static ServerSettings Load(string path)
        {
            var settings = new ServerSettings();
            if (path != null && File.Exists(path))
            {
                JsonConvert.PopulateObject(File.ReadAllText(path), settings,
                    new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            }
            return settings;
        }

        internal string ResolveProjectDir()
        {
            if (!string.IsNullOrEmpty(ProjectDir))
            {
                return Path.GetFullPath(ProjectDir);
            }
            string env = Environment.GetEnvironmentVariable("GAME_PROJECT_DIR");
            if (!string.IsNullOrEmpty(env))
            {
                return Path.GetFullPath(env);
            }
            return FindUp(AppContext.BaseDirectory) ?? FindUp(Directory.GetCurrentDirectory());
        }

        internal string ResolveResourceDir()
        {
            if (!string.IsNullOrEmpty(ResourceDir))
            {
                return Path.GetFullPath(ResourceDir);
            }
            string root = ResolveProjectDir();
            return root != null ? Path.Combine(root, "ServerResources") : null;
        }

        static string FindUp(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                if (File.Exists(Path.Combine(d.FullName, "Game.csproj")))
                {
                    return d.FullName;
                }
            }
            return null;
        }
    }
}
