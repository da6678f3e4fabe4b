/// <summary>
/// Defines three requests: renaming a character with an item, asking whether renaming is allowed,
/// and fetching a character's past names. Each request has a matching response. The rename and
/// eligibility responses share one layout, a result code followed by rest_sec. The history response
/// reads a count and then that many entries.
/// </summary>
public class ChangeNameByItemRequest : RequestPacket
{
	private long item_uid;
	private string new_name;

	public ChangeNameByItemRequest( long item_uid, string new_name )
	{
		this.item_uid = item_uid;
		this.new_name = new_name;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHANGE_NAME_BY_ITEM; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// The item uid goes out as a 64-bit value, followed by the new name.
		request.WriteLongLong( item_uid );
		request.WriteStdString( new_name, true );
	}
}

public class CanChangeNameRequest : RequestPacket
{
	public CanChangeNameRequest()
	{
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CAN_CHANGE_NAME; }
	}

	/// <summary>
	/// The body is empty; the packet type alone carries the question.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}


public class ChangeNameGetHistoryRequest : RequestPacket
{
	private int character_no;
	
	public ChangeNameGetHistoryRequest( int character_no)
	{
		this.character_no = character_no;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_CHANGE_NAME_GET_HISTORY; }
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		// Only the character number is sent; the entries come back in
		// ChangeNameGetHistoryResponse.
		request.WriteInt( character_no );
	}
}

public class CanChangeNameResponse : ResponsePacket
{
	public ServerApiResult result;
	public int rest_sec;

	public CanChangeNameResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		// rest_sec is read after the result code whatever that code is.
		rest_sec = response.ReadInt();
		return true;
	}
}

public class ChangeNameByItemResponse : ResponsePacket
{
	public ServerApiResult result;
	public int rest_sec;

	public ChangeNameByItemResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		result = (ServerApiResult)response.ReadInt();
		rest_sec = response.ReadInt();
		return true;
	}
}

public class ChangeNameGetHistoryResponse : ResponsePacket
{
	public int count;

	public struct NameHistory
	{
		public int timestamp;
		public string old_name;
		public string new_name;
	}

	/// <summary>
	/// Starts as an empty array, so before ReadResponse runs readers see a zero-length list rather
	/// than null.
	/// </summary>
	public NameHistory[] name_histroy = new NameHistory[0];

	public ChangeNameGetHistoryResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		count = response.ReadInt();
		// The array is sized from the wire count. A count of 0 gives an empty array and the loop
		// reads nothing, while a negative count makes the array allocation throw.
		name_histroy = new NameHistory[count];
		for (int i = 0; i < count; ++i)
		{
			// Each entry is an int timestamp, then the old name, then the new name.
			name_histroy[i].timestamp = response.ReadInt();
			name_histroy[i].old_name = response.ReadStdString(true);
			name_histroy[i].new_name = response.ReadStdString(true);
		}
		return true;
	}
}
