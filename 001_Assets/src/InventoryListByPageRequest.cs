/// <summary>
/// Requests one inventory page of the given type, passing 5 to the base when
/// GameSystemBase.isOldVerServer is set, otherwise 6.
/// </summary>
public class InventoryListByPageRequest : GarageListByPageRequest
{
	public InventoryListByPageRequest(InventoryType type, int page_) : base(type, page_, GameSystemBase.isOldVerServer? (short)5 : (short)6)
	{
	}
	
	/// <summary>
	/// 通信項番を取得する
	/// </summary>
	/// <value>通信項番</value>
	public override PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_INVENTRYLIST_BY_PAGE;
		}
	}
}
