/*
 * Builds the PACKET_TYPE_WVW_CREATE_WEAPON request, whose body is the control object menu id
 * passed to the constructor, written as one int.
 */
namespace WvWWeapon
{
	public class WvWWeaponCreateRequestPacket : RequestPacket
	{
		public WvWWeaponCreateRequestPacket(int WvwControlObjectMenuId)
		{
			this.WvwControlObjectMenuId = WvwControlObjectMenuId;
		}

		public PacketType packetType
		{
			get
			{
				return PacketType.PACKET_TYPE_WVW_CREATE_WEAPON;
			}
		}

		public void WriteRequestBody(BinaryOutputStream request)
		{
			request.WriteInt(this.WvwControlObjectMenuId);
		}

		private int WvwControlObjectMenuId;
	}
}
