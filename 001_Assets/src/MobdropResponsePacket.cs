/// <summary>
/// Reads a dropped item number and, when a byte remains, the inventory type it goes to; otherwise
/// gainInventoryType keeps its default.
/// </summary>
public class MobdropResponsePacket : ResponsePacket
{
	public int item_no;
	public InventoryType gainInventoryType;

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
			this.item_no = response.ReadInt();
			if(!response.EndOfStream()) {
				this.gainInventoryType = (InventoryType)response.ReadByte();
			}
		return true;
	}
#endregion
}
