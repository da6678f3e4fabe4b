using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The host's settings file: the local game server's port, the local HTTP server's port and the player's language.
	/// </summary>
	public class HostSettings
	{
		public int gamePort = 32200;
		public int httpPort = 32280;
		public SystemLanguage language = SystemLanguage.Japanese;

		public static HostSettings Load(string path)
		{
			return JsonConvert.DeserializeObject<HostSettings>(File.ReadAllText(path));
		}
	}
}
