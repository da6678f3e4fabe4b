/// <summary>
/// Sets collect-book access permission using the AccessPermission enum nested in
/// CollectBookPermissionGetResponse; the value is cast to a byte, making the body one byte long.
/// </summary>
public class CollectBookPermissionSetRequest : RequestPacket
{
	private CollectBookPermissionGetResponse.AccessPermission permission;

	public CollectBookPermissionSetRequest(CollectBookPermissionGetResponse.AccessPermission permission)
	{
		this.permission = permission;
	}

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_COLLECTBOOK_PERMISSION_SET;
		}
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteByte((byte)permission);
	}
}
