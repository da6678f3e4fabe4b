// Stand-in for the game's servers: the command that runs them until Ctrl+C (or SIGTERM).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer
{
    // dotnet run --project stubs/GameServer [-- --settings FILE] [--game-port N] [--http-port N] [--wvw-port N] [--resources DIR]
    // Settings come from FILE (default: server.json beside the program), the options override them.
    public static class Program
    {
        public static int Main(string[] args)
        {
            string settingsFile = Path.Combine(AppContext.BaseDirectory, "server.json");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--settings")
                {
                    settingsFile = args[i + 1];
                }
            }
            ServerSettings settings = ServerSettings.Load(settingsFile);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--settings": break;
                    case "--game-port": settings.GamePort = int.Parse(args[i + 1]); break;
                    case "--http-port": settings.HttpPort = int.Parse(args[i + 1]); break;
                    case "--wvw-port": settings.WvWPort = int.Parse(args[i + 1]); break;
                    case "--resources": settings.ResourceDir = args[i + 1]; break;
                    case "--project": settings.ProjectDir = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            if (args.Length % 2 != 0)
            {
                Console.Error.WriteLine("options: --settings FILE --game-port N --http-port N --wvw-port N --resources DIR --project DIR");
                return 2;
            }

            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            using PosixSignalRegistration term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
            {
                context.Cancel = true;
                stop.Set();
            });
            using (Server server = Server.Start(settings))
            {
                Console.WriteLine("[server] Ctrl+C stops it");
                stop.Wait();
            }
            return 0;
        }
    }
}
