/*
 * Declares a callback type that takes a response packet, or a subtype of one, and returns a
 * boolean.
 */
namespace Outburst3
{
    public delegate bool PacketTrapHandler<T>(T packet) where T : ResponsePacket;
}
