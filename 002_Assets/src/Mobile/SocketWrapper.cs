namespace Mobile
{
	/// <summary>
	/// Socket通信のラップクラス（NetManagerが保持する接続）
	/// </summary>
	public abstract class SocketWrapper
	{
		/// <summary>
		/// 接続中か
		/// </summary>
		public abstract bool Connected { get; }

		/// <summary>
		/// 切断
		/// </summary>
		public abstract void closeSocket();

		/// <summary>
		/// パケット送信
		/// </summary>
		public abstract void sendPacket(RequestPacket request, bool flush);

		/// <summary>
		/// 受信済みのパケットを1つ取り出す。無ければnull
		/// </summary>
		public abstract ResponsePacket popPacketTry(ref PacketType packetType);
	}
}
