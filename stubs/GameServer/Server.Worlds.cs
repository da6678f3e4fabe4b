// Stand-in for the game's servers: the WvW world, a second world of this server on a port of its own (127.0.0.1).
using System.IO;
using System.Text;
using System.Xml;

namespace GameServer
{
    // The client tells its worlds apart by their server group (ServerInfo.serverGroupNo) and connects to the host and port
    // the settings XML's ServerInfoList gives the group; this server tells them apart by the port a connection came to: the
    // home world on GamePort, the WvW world (group Settings.WvWServerGroupNo) on WvWPort.
    public sealed partial class Server
    {
        GameListener m_WvW;

        public int WvWPort { get { return m_WvW.Port; } }

        void StartWvWWorld()
        {
            m_WvW = new GameListener(this, Settings.WvWPort);
            m_WvW.Start();
            Log("[server] WvW world (group " + Settings.WvWServerGroupNo + ") on 127.0.0.1:" + WvWPort);
        }

        // a connection of this listener plays on the WvW world
        internal bool IsWvWWorld(GameListener listener)
        {
            return listener == m_WvW;
        }

        // the settings XML (PokebelSetting*.xml) as served: each ServerInfo of its ServerInfoList gets the port of its world
        // on this server (the WvW world's group: WvWPort, any other: GamePort)
        HttpResponseData WithWorldPorts(string urlPath, HttpResponseData file)
        {
            string name = Path.GetFileName(urlPath);
            if (file == null || !name.StartsWith("PokebelSetting") || !name.EndsWith(".xml"))
            {
                return file;
            }
            var document = new XmlDocument();
            document.LoadXml(Encoding.UTF8.GetString(file.Body));
            foreach (XmlNode info in document.SelectNodes("AvabelSetting/ServerInfoList/ServerInfo"))
            {
                XmlNode group = info.SelectSingleNode("serverGroupNo");
                XmlNode port = info.SelectSingleNode("port");
                if (group == null || port == null) continue;
                port.InnerText = (group.InnerText.Trim() == Settings.WvWServerGroupNo.ToString() ? WvWPort : GamePort).ToString();
            }
            file.Body = Encoding.UTF8.GetBytes(document.OuterXml);
            return file;
        }
    }
}
