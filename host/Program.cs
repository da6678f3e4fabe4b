using System;
using System.IO;

namespace Host
{
	/// <summary>
	/// The start: reads the settings, points the game at the local servers, loads SceneStart and runs the frame loop.
	///   dotnet run --project host -- [--settings FILE] [--server] [--seconds N] [--sign-in-random] [--click NAME]... [--talk N]... [--type NAME=TEXT]... [--walk X,Z]... [--key KEY]... [--debug-page NAME] [--click-gui TEXT]... [--type-gui LABEL=TEXT]... [--name NAME]
	/// --server: run the server stand-in (stubs/GameServer) in this process, on the settings' ports. --seconds: stop after
	/// N seconds (game time; frames keep to the clock). --sign-in-random: sign in through the platform SDK's "random" entry.
	/// --click: click the object of that name or path once it can be hit ("NAME[N]": the Nth object of that name). --talk: in the field, walk up to NPC N of
	/// ServerResources/dat/NPCs.json and press the talk key. --type: type TEXT into the input (uGUI InputField or NGUI
	/// UIInput) of that name or path once it can be hit. --walk: in the field, walk with the stick to the point X,Z. --key:
	/// press the key of that KeyCode name (Escape: the back key) for one frame. Clicks, talks, typings, walks and keys run in
	/// the order given. --debug-page: in the field, open the debug menu and draw the debug
	/// page of that class (BankDebug, LeagueDebug, ...). --click-gui: press that page's button of that label once it is drawn.
	/// --type-gui: type TEXT into that page's text field that follows the button LABEL, once it is drawn. --name: the
	/// name to type when the game asks for a character's name.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			string settingsPath = Path.Combine(AppContext.BaseDirectory, "settings.json");
			float seconds = 0f;
			bool startServer = false;
			Runner runner = new Runner();
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : null;
				switch (args[i])
				{
				case "--settings": settingsPath = value; i++; break;
				case "--seconds": seconds = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); i++; break;
				case "--click": runner.steps.Enqueue(value); i++; break;
				case "--talk": runner.steps.Enqueue(new Runner.Talk { npcNo = int.Parse(value) }); i++; break;
				case "--type": runner.steps.Enqueue(new Runner.Typing { name = value.Substring(0, value.IndexOf('=')), text = value.Substring(value.IndexOf('=') + 1) }); i++; break;
				case "--key": runner.steps.Enqueue(new Runner.Key { key = (UnityEngine.KeyCode)Enum.Parse(typeof(UnityEngine.KeyCode), value) }); i++; break;
				case "--walk": runner.steps.Enqueue(new Runner.Walk { x = float.Parse(value.Split(',')[0], System.Globalization.CultureInfo.InvariantCulture), z = float.Parse(value.Split(',')[1], System.Globalization.CultureInfo.InvariantCulture) }); i++; break;
				case "--debug-page": runner.steps.Enqueue(new Runner.DebugPage { name = value }); i++; break;
				case "--click-gui": runner.steps.Enqueue(new Runner.GuiClick { text = value.Replace("\\n", "\n") }); i++; break;
				case "--type-gui": runner.steps.Enqueue(new Runner.GuiTyping { label = value.Substring(0, value.IndexOf('=')), text = value.Substring(value.IndexOf('=') + 1) }); i++; break;
				case "--name": runner.characterName = value; i++; break;
				case "--sign-in-random": runner.signInRandom = true; break;
				case "--server": startServer = true; break;
				default:
					Console.Error.WriteLine("unknown option " + args[i]);
					return 2;
				}
			}

			HostSettings settings = HostSettings.Load(settingsPath);
			GameServer.Server server = startServer ? Boot.StartServer(settings) : null;
			// the server of this process is a new one, its characters numbered from 1 again: the game's PlayerPrefs of an earlier
			// run are of that run's characters (the tutorial's steps done, kept per character number), not of this server's
			if (startServer) UnityEngine.PlayerPrefs.DeleteAll();
			Runner.Log("game server 127.0.0.1:" + settings.gamePort + ", HTTP server 127.0.0.1:" + settings.httpPort + ", language " + settings.language);
			Boot.Start(settings);
			runner.Run(null, seconds);
			Runner.Log("stopped at " + UnityEngine.Time.realtimeSinceStartup.ToString("0.0") + " s");
			if (server != null) server.Stop();
			return 0;
		}
	}
}
