/// <summary>
/// Callback type that receives a packet type together with its response packet.
/// </summary>
public delegate void PacketRecieveHandler(PacketType paketType, ResponsePacket packet);
