using System;
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What the player does before the first scene: the local servers, the language, the scene table, then SceneStart.
	/// </summary>
	public static class Boot
	{
		[System.Runtime.InteropServices.DllImport("libc")]
		static extern int setenv(string name, string value, int overwrite);

		public static void Start(HostSettings settings)
		{
			// the code's fixed hosts (settings XML, sign-in) reach the local HTTP server as a proxy; nothing goes further
			string proxy = "http://127.0.0.1:" + settings.httpPort + "/";
			Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
			Environment.SetEnvironmentVariable("HTTPS_PROXY", proxy);
			Environment.SetEnvironmentVariable("NO_PROXY", "127.0.0.1,localhost");
			HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(proxy, true);
			// their https (the SDK's account service) ends in that server's TLS: its authority is the one trusted (in the
			// process's own environment, which the TLS library reads)
			string authority = GameServer.HttpServer.AuthorityFile(settings.httpPort);
			if (File.Exists(authority) && !OperatingSystem.IsWindows()) setenv("SSL_CERT_FILE", authority, 1);

			Application.systemLanguage = settings.language;

			// SceneStart keeps a server that is already set: the public one of the language, on 127.0.0.1
			StringTable.SetLanguageType(CommonUtilBase.GetTerminalLocale());
			ServerInfo info = GameConstants.PublicServerInfo;
			info.name = "127.0.0.1";
			info.host = "127.0.0.1";
			info.port = settings.gamePort;
			info.resourceServerUrl = "http://127.0.0.1:" + settings.httpPort + "/";
			info.webAPIHttpHost = "127.0.0.1:" + settings.httpPort;
			ServerInfo.currentServerInfo = info;

			SceneTable.Register();
			UnityEngine.SceneManagement.SceneManager.LoadScene("SceneStart");
		}

		// the server stand-in in this process, with its own settings file, on the ports of the host's settings (a port of 0:
		// a free one, written back to the settings)
		public static GameServer.Server StartServer(HostSettings settings)
		{
			GameServer.ServerSettings serverSettings = GameServer.ServerSettings.Load(Path.Combine(AppContext.BaseDirectory, "server.json"));
			serverSettings.GamePort = settings.gamePort;
			serverSettings.HttpPort = settings.httpPort;
			GameServer.Server server = GameServer.Server.Start(serverSettings);
			settings.gamePort = server.GamePort;
			settings.httpPort = server.HttpPort;
			return server;
		}
	}
}
