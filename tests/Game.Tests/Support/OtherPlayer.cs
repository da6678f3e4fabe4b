using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Game.Tests.Support
{
    // Another player's client: a new character of an account of its own, logged in to the field world's server over a
    // connection of its own as the game logs in (AUTH, CHRCHANGE, MOBFIELDIN: past the tutorial, it stands in the town, field 1,
    // on channel 1 unless told), sending
    // the requests its player makes (the game's request classes); what the server sends it is kept. Disposed, it logs out.
    public sealed class OtherPlayer : IDisposable
    {
        readonly TcpClient client;
        readonly Stream stream;
        readonly GameConnection connection = new GameConnection();
        readonly ConcurrentQueue<(PacketType type, byte[] body)> received = new ConcurrentQueue<(PacketType, byte[])>();

        public GameServer.Character Character { get; }

        public OtherPlayer(string name, short level, int channel = 1)
        {
            GameServer.Server server = FieldWorld.Server;
            string token = server.Accounts.IssueToken("norvelinpf_" + name);
            GameServer.Account account = server.Accounts.FindByToken(token);
            int no;
            server.Accounts.AddCharacter(account, new GameServer.Character { Name = name, Level = level, FieldNo = 1 }, 4, out no);
            Character = server.Accounts.FindCharacter(no);
            Assert.True(Character != null, name + " is the name of a character the server already keeps: another player needs a name no test took");
            client = new TcpClient("127.0.0.1", server.GamePort);
            stream = client.GetStream();
            new Thread(Receive) { IsBackground = true }.Start();
            Send(new AuthRequest(new AccountInfo { unique_id = account.GarnorexId, token = token }, null));
            Send(new CharaChangeRequest(no));
            Send(new MobfieldInRequest(false, false, channel, no));
            Assert.True(SpinWait.SpinUntil(() => Received(PacketType.PACKET_TYPE_MOBFIELDIN) != null, 10000), name + " did not log in");
        }

        public void Send(RequestPacket request)
        {
            byte[] frame = connection.MakeFullPacket(request);
            stream.Write(frame, 0, frame.Length);
        }

        // the body of the last packet of this type the server sent, or null
        public BinaryInputStream Received(PacketType type)
        {
            byte[] body = null;
            foreach (var packet in received) if (packet.type == type) body = packet.body;
            return body != null ? new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(body, body.Length))) : null;
        }

        void Receive()
        {
            var reader = new BinaryReader(stream);
            try
            {
                while (true)
                {
                    byte[] header = reader.ReadBytes(3);
                    if (header.Length < 3) break;
                    byte[] payload = reader.ReadBytes((header[1] << 8) | header[2]);
                    int type = payload[0], offset = 1;
                    if (type == (int)PacketType.PACKET_TYPE_2BYTE)
                    {
                        type = (payload[1] << 8) | payload[2];
                        offset = 3;
                    }
                    received.Enqueue(((PacketType)type, payload[offset..]));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
