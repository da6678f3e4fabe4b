// Stand-in for the game's servers: the TCP game server's listener on 127.0.0.1 (one GameSession per connection, seats).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServer
{
    public class GameListener
    {
        // player seats are 1..FirstMobSeat-1; seats from FirstMobSeat on would be the field's monsters (MOBFIELDIN tells it)
        public const int FirstMobSeat = 1000;

        readonly Server m_Server;
        readonly TcpListener m_Listener;
        readonly List<GameSession> m_Sessions = new List<GameSession>();
        Thread m_AcceptThread;
        volatile bool m_Running;

        public int Port { get; private set; }

        internal GameListener(Server server, int port)
        {
            m_Server = server;
            m_Listener = new TcpListener(IPAddress.Loopback, port);
        }

        internal void Start()
        {
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            m_Running = true;
            m_AcceptThread = new Thread(AcceptLoop);
            m_AcceptThread.IsBackground = true;
            m_AcceptThread.Name = "GameServer accept";
            m_AcceptThread.Start();
        }

        internal void Stop()
        {
            m_Running = false;
            m_Listener.Stop();
            GameSession[] sessions;
            lock (m_Sessions)
            {
                sessions = m_Sessions.ToArray();
            }
            foreach (var session in sessions)
            {
                session.Close();
            }
        }

        void AcceptLoop()
        {
            while (m_Running)
            {
                TcpClient client;
                try
                {
                    client = m_Listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    break;
                }
                try
                {
                    var session = new GameSession(m_Server, this, client);
                    lock (m_Sessions)
                    {
                        m_Sessions.Add(session);
                    }
                    session.Start();
                }
                catch (Exception e)
                {
                    // the client went away before its session started
                    m_Server.Log("[game] " + e.GetType().Name + ": " + e.Message);
                    client.Close();
                }
            }
        }

        internal void Remove(GameSession session)
        {
            lock (m_Sessions)
            {
                m_Sessions.Remove(session);
            }
        }

        // the lowest player seat no session holds
        internal int AllocateSeat(GameSession owner)
        {
            lock (m_Sessions)
            {
                for (int seat = 1; seat < FirstMobSeat; seat++)
                {
                    if (m_Sessions.Find(s => s != owner && s.Seat == seat) == null)
                    {
                        return seat;
                    }
                }
            }
            return 0;
        }

        // a packet to every session whose character sits in a field
        internal void Push(PacketType type, Action<BinaryOutputStream> writeBody)
        {
            GameSession[] sessions;
            lock (m_Sessions)
            {
                sessions = m_Sessions.FindAll(s => s.Seat != 0 && s.Character != null).ToArray();
            }
            foreach (var session in sessions)
            {
                session.Push(type, writeBody);
            }
        }

        // the session whose character sits on this seat, or null
        internal GameSession FindBySeat(int seat)
        {
            lock (m_Sessions)
            {
                return m_Sessions.Find(s => s.Seat == seat && s.Character != null);
            }
        }

        // the sessions whose characters sit in a field of the world
        internal GameSession[] InWorld()
        {
            lock (m_Sessions)
            {
                return m_Sessions.FindAll(s => s.Seat != 0 && s.Character != null).ToArray();
            }
        }

        // the sessions whose characters sit in this field, but the one asking
        internal GameSession[] InField(int fieldNo, GameSession except)
        {
            lock (m_Sessions)
            {
                return m_Sessions.FindAll(s => s != except && s.Seat != 0 && s.Character != null && s.Character.FieldNo == fieldNo).ToArray();
            }
        }
    }
}
