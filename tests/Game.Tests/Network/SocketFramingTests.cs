using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Game.Tests.Network
{
    // A request goes out as GameConnection.MakeFullPacket frames it (sequence, size, type, body); answers framed the same
    // way, with a one- or a two-byte packet type, come back as the response classes of their types.
    public class SocketFramingTests
    {
        [Fact]
        public void RequestGoesOutFramedAndAnswersOfOneAndTwoByteTypesComeBackAsTheirResponses()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var socket = new TcpSocketWrapper();
            try
            {
                Assert.True(socket.setupSocket("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port));
                using (TcpClient server = listener.AcceptTcpClient())
                {
                    Stream stream = server.GetStream();
                    socket.sendPacket(new ChrAddRequestPacket("Alice", 1, 2, 3, 4, 5, 6, 7), true);

                    byte[] header = ReadBytes(stream, 3);
                    Assert.Equal(1, header[0]);                       // the first sequence number
                    byte[] payload = ReadBytes(stream, (header[1] << 8) | header[2]);
                    Assert.Equal((byte)PacketType.PACKET_TYPE_CHRADD, payload[0]);
                    var body = new BinaryInputStream(new DataInputStream(new ByteArrayInputStream(payload[1..], payload.Length - 1)));
                    Assert.Equal("Alice", body.ReadStdString(false));
                    Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, new[] { body.ReadByte(), body.ReadByte(), body.ReadByte(), body.ReadByte(), body.ReadByte(), body.ReadByte() });
                    Assert.Equal(7, body.ReadInt());
                    Assert.True(body.EndOfStream());

                    // CHRADD: success, character no 0x01020304; COLLECTBOOK_ANALYZE (0x102): OK, rate 55
                    stream.Write(new byte[] { 1, 0, 6, (byte)PacketType.PACKET_TYPE_CHRADD, 0x10, 1, 2, 3, 4 });
                    stream.Write(new byte[] { 0, 0, 8, 0x01, 0x01, 0x02, 0, 0, 0, (byte)ServerApiResult.GAMEAPIRESULT_OK, 55 });

                    PacketType type = 0;
                    var added = Assert.IsType<ChrAddResponsePacket>(Pop(socket, ref type));
                    Assert.Equal(PacketType.PACKET_TYPE_CHRADD, type);
                    Assert.Equal((byte)ChrAddResponsePacket.ChrAddResult.SUCCESS, added.inResult);
                    Assert.Equal(0x01020304, added.CharacterNo);
                    var analyzed = Assert.IsType<CollectBookAnalyzeResponse>(Pop(socket, ref type));
                    Assert.Equal(PacketType.PACKET_TYPE_COLLECTBOOK_ANALYZE, type);
                    Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, analyzed.info.api_result);
                    Assert.Equal(55, analyzed.info.analyze_rate);
                }
            }
            finally
            {
                socket.closeSocket();
                listener.Stop();
            }
        }

        static byte[] ReadBytes(Stream stream, int size)
        {
            byte[] buffer = new byte[size];
            int total = 0;
            while (total < size)
            {
                int n = stream.Read(buffer, total, size - total);
                Assert.True(n > 0);
                total += n;
            }
            return buffer;
        }

        static ResponsePacket Pop(TcpSocketWrapper socket, ref PacketType type)
        {
            var clock = Stopwatch.StartNew();
            ResponsePacket packet;
            while ((packet = socket.popPacketTry(ref type)) == null && clock.Elapsed < TimeSpan.FromSeconds(5))
            {
                System.Threading.Thread.Sleep(5);
            }
            return packet;
        }
    }
}
