/*
 * Builds the PACKET_TYPE_WVW_GET_OUT_WEAPON request, which has no constructor data and an empty
 * body.
 */
namespace WvWWeapon
{
	public class WvWWeaponGetOutRequestPacket : RequestPacket
	{
		public WvWWeaponGetOutRequestPacket()
		{
		}

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_WVW_GET_OUT_WEAPON;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
		}
	}
}
