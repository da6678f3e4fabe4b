/*
 * Builds the PACKET_TYPE_WVW_GET_INTO_WEAPON request, whose body is the WvW object id given to the
 * constructor, written as one int.
 */
namespace WvWWeapon
{
	public class WvWWeaponGetIntoRequestPacket : RequestPacket
	{
		public WvWWeaponGetIntoRequestPacket(int WvwObjectId)
		{
			this.WvwObjectId = WvwObjectId;
		}

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_WVW_GET_INTO_WEAPON;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			request.WriteInt(this.WvwObjectId);
		}

		private int WvwObjectId;
	}
}
