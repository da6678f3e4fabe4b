/// <summary>
/// Uses the same body layout as the command request, the command followed by its arguments, but is
/// sent under the debug-command packet type.
/// </summary>
public class DebugCommandRequestPacket : RequestPacket
{
  public string command;
  public string all_args;

  public DebugCommandRequestPacket(string command, string all_args)
  {
    this.command = command;
    this.all_args = all_args;
  }

  /// <summary>
  /// The format is expanded immediately, so a malformed fmt throws FormatException from the
  /// constructor rather than when the body is written.
  /// </summary>
  public DebugCommandRequestPacket(string command, string fmt, params object[] argS)
  {
    this.command = command;
    this.all_args = string.Format(fmt, argS);
  }

  public PacketType packetType
  {
    get
    {
      return PacketType.PACKET_TYPE_DEBUGCOMMAND;
    }
  }

  public void WriteRequestBody(BinaryOutputStream request)
  {
    request.WriteStdString(this.command, false);
    request.WriteStdString(this.all_args, true);
  }
}
