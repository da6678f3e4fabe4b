using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// ゲームサーバーとのTCP接続
/// 送信: GameConnection.MakeFullPacket の形式
///   u8 連番, u16(BE) 以降のサイズ, パケット種別 (0xFF以下は u8、それ以外は 0x01 + u16(BE)), 本体
/// 受信: 同じ形式。受信スレッドが1パケットずつキューに積み、popPacketTry でメインスレッドが取り出して ResponsePacket を作る
/// </summary>
public class TcpSocketWrapper : Mobile.SocketWrapper
{
	private struct ReceivedFrame
	{
		public PacketType type;
		public byte[] body;
	}

	private TcpClient client;
	private Stream input;
	private Stream output;
	private Thread receiveThread;
	private volatile bool connected;
	private readonly object sendLock = new object();
	private readonly GameConnection connection = new GameConnection();
	private readonly ConcurrentQueue<ReceivedFrame> receiveQueue = new ConcurrentQueue<ReceivedFrame>();

	private PacketRecieveHandler _packetRecieveEvent;
	private bool isPumping;

	/// <summary>
	/// 接続先
	/// </summary>
	public HostAndPort ConnectToHost { get; private set; }

	public override bool Connected
	{
		get { return connected; }
	}

	/// <summary>
	/// 受信したパケットの通知（登録中は毎フレーム受信キューを取り出して通知する）
	/// </summary>
	public event PacketRecieveHandler packetRecieveEvent
	{
		add
		{
			_packetRecieveEvent += value;
			if (!isPumping && _packetRecieveEvent != null)
			{
				isPumping = true;
				CommonUtilBase.StartCoroutine(PumpTask());
			}
		}
		remove
		{
			_packetRecieveEvent -= value;
		}
	}

	/// <summary>
	/// 接続する。失敗したらfalse
	/// </summary>
	public bool setupSocket(string host, int port)
	{
		closeSocket();
		ConnectToHost = new HostAndPort(host, port);
		try
		{
			client = new TcpClient();
			client.NoDelay = true;
			if (!client.ConnectAsync(host, port).Wait((int)UserAgentConstants.DEFAULT_CONNECT_TIMEOUT))
			{
				client.Close();
				client = null;
				return false;
			}
			input = client.GetStream();
			output = new BufferedStream(client.GetStream());
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogWarning("setupSocket " + ConnectToHost + " : " + e.Message);
			if (client != null)
			{
				client.Close();
			}
			client = null;
			return false;
		}
		connection.create();
		connected = true;
		receiveThread = new Thread(ReceiveLoop);
		receiveThread.IsBackground = true;
		receiveThread.Name = "TcpSocketWrapper " + ConnectToHost;
		receiveThread.Start();
		return true;
	}

	/// <summary>
	/// 切断
	/// </summary>
	public override void closeSocket()
	{
		connected = false;
		if (client != null)
		{
			client.Close();
			client = null;
		}
		input = null;
		output = null;
	}

	/// <summary>
	/// パケット送信。flushがfalseなら次の送信までまとめる
	/// </summary>
	public override void sendPacket(RequestPacket request, bool flush)
	{
		byte[] data = connection.MakeFullPacket(request);
		lock (sendLock)
		{
			if (!connected || output == null)
			{
				return;
			}
			try
			{
				output.Write(data, 0, data.Length);
				if (flush)
				{
					output.Flush();
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning("sendPacket " + request.packetType + " : " + e.Message);
				closeSocket();
			}
		}
	}

	/// <summary>
	/// 受信済みのパケットを1つ取り出す。無ければnull
	/// </summary>
	public override ResponsePacket popPacketTry(ref PacketType packetType)
	{
		ReceivedFrame frame;
		if (!receiveQueue.TryDequeue(out frame))
		{
			return null;
		}
		packetType = frame.type;
		var dis = new DataInputStream(new ByteArrayInputStream(frame.body, frame.body.Length));
		return ResponsePacket.CreatePacket(frame.type, dis, frame.body.Length);
	}

	/// <summary>
	/// リクエストを送信し、T型のレスポンスが届くかタイムアウト(秒)・切断まで待つ。
	/// dstには受け取ったレスポンス（無ければnull）と失敗理由（成功ならnull）を渡す
	/// </summary>
	public IEnumerator exchangePaketTask<T>(Action<T, Exception> dst, RequestPacket request, float timeout) where T : ResponsePacket
	{
		T response = null;
		PacketRecieveHandler handler = (type, packet) =>
		{
			if (response == null)
			{
				response = packet as T;
			}
		};
		packetRecieveEvent += handler;
		sendPacket(request, true);

		Exception error = null;
		var watch = Stopwatch.StartNew();
		while (response == null)
		{
			if (!connected && receiveQueue.IsEmpty)
			{
				error = new IOException("connection closed: " + ConnectToHost);
				break;
			}
			if (watch.Elapsed.TotalSeconds > timeout)
			{
				error = new TimeoutException(typeof(T).Name + " " + timeout + "s");
				break;
			}
			yield return null;
		}
		packetRecieveEvent -= handler;

		if (dst != null)
		{
			dst(response, error);
		}
	}

	public Coroutine exchangePaketStart<T>(Action<T, Exception> dst, RequestPacket request) where T : ResponsePacket
	{
		return exchangePaketStart<T>(dst, request, (int)UserAgentConstants.DEFAULT_RESPONSE_WAIT_TIMEOUT / 1000f);
	}

	public Coroutine exchangePaketStart<T>(Action<T, Exception> dst, RequestPacket request, float timeout) where T : ResponsePacket
	{
		return CommonUtilBase.StartCoroutine(exchangePaketTask<T>(dst, request, timeout));
	}

	// 通知先が登録されている間、受信キューを取り出して通知する
	private IEnumerator PumpTask()
	{
		while (_packetRecieveEvent != null)
		{
			PacketType type = 0;
			ResponsePacket packet;
			while (_packetRecieveEvent != null && (packet = popPacketTry(ref type)) != null)
			{
				_packetRecieveEvent(type, packet);
			}
			yield return null;
		}
		isPumping = false;
	}

	// 受信スレッド: 1パケットずつ読み込んでキューに積む
	private void ReceiveLoop()
	{
		Stream input = this.input;
		byte[] header = new byte[3];
		try
		{
			while (connected)
			{
				ReadFully(input, header, 3);
				int size = (header[1] << 8) | header[2];
				byte[] payload = new byte[size];
				ReadFully(input, payload, size);

				int type = payload[0];
				int offset = 1;
				if (type == (int)PacketType.PACKET_TYPE_2BYTE)
				{
					type = (payload[1] << 8) | payload[2];
					offset = 3;
				}
				byte[] body = new byte[size - offset];
				Buffer.BlockCopy(payload, offset, body, 0, body.Length);
				receiveQueue.Enqueue(new ReceivedFrame { type = (PacketType)type, body = body });
			}
		}
		catch (Exception)
		{
			// 切断された
		}
		connected = false;
	}

	private static void ReadFully(Stream input, byte[] buffer, int size)
	{
		int total = 0;
		while (total < size)
		{
			int n = input.Read(buffer, total, size - total);
			if (n <= 0)
			{
				throw new EndOfStreamException();
			}
			total += n;
		}
	}
}
