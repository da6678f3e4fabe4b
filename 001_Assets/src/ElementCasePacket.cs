/*
 * Builds the element case requests and decodes their replies. The in request and the out request
 * each send an item uid, an amount and an inventory byte: for in it names the source inventory,
 * for out the destination. The list and add-status requests carry no body. The list reply uses the
 * shared inventory list reader. The add-status reply reads six elemental resistance floats, then
 * an optional soul gem set of the same six.
 */
using UnityEngine;

/// <リクエスト
public class ElementCaseInRequest : RequestPacket {
	private long item_uid;
	private int amount;
	private InventoryType src_inventory;

	public ElementCaseInRequest(long item_uid, int amount, InventoryType src_inventory) {
		this.item_uid = item_uid;
		this.amount = amount;
		this.src_inventory = src_inventory;
	}

	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_ELEMENTCASE_IN; } }

	/// <summary>
	/// Wire order is a 64-bit uid, a 32-bit amount, then the inventory enum narrowed to one byte.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteByte((byte)src_inventory);
	}

	#endregion
}

/// <リクエスト
public class ElementCaseOutRequest : RequestPacket {
	private long item_uid;
	private int amount;
	private InventoryType dst_inventory;

	public ElementCaseOutRequest(long item_uid, int amount, InventoryType dst_inventory) {
		this.item_uid = item_uid;
		this.amount = amount;
		this.dst_inventory = dst_inventory;
	}

	#region RequestPacket member
	public PacketType packetType { get { return PacketType.PACKET_TYPE_ELEMENTCASE_OUT; } }

	/// <summary>
	/// Same layout as the in request, but here the byte names the inventory that receives the
	/// items.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteByte((byte)dst_inventory);
	}

	#endregion
}

/// <リクエスト
public class ElementCaseListRequest : RequestPacket {
	public ElementCaseListRequest() {
	}
	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_ELEMENTCASE_LIST; } }
	public void WriteRequestBody(BinaryOutputStream request) {
	}
	#endregion
}

/// <リクエスト
public class ElementCaseGetAddStatusRequest : RequestPacket {
	public ElementCaseGetAddStatusRequest() {
	}
	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_ELEMENTCASE_GET_STATUS; } }
	public void WriteRequestBody(BinaryOutputStream request) {
	}
	#endregion
}


/// <レスポンス
public class ElementCaseInResponse : ResponsePacket {
	public ServerApiResult result;	/// <APIレスポンス

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	#endregion
}

/// <レスポンス
public class ElementCaseOutResponse : ResponsePacket {
	public ServerApiResult result;	/// <APIリザルト

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	#endregion
};

/// <レスポンス
public class ElementCaseListResponse : ResponsePacket {
	/// <summary>
	/// Starts empty so dataS is never null, even before a reply has been read.
	/// </summary>
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];
	public int capacity;	/// <装備品最大個数
	public ServerApiResult result;

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response) {
		// Capacity and bags are filled by the shared inventory list reader, whose return value
		// becomes this reply's success.
		return InventoryListResponsePacket.Read(out capacity, out dataS, response);
	}
	#endregion
}

/// <レスポンス
public class ElementCaseGetAddStatusResponse : ResponsePacket {
	public float regist_fire;
	public float regist_water;
	public float regist_wind;
	public float regist_earth;
	public float regist_light;
	public float regist_dark;

	public float soulgem_regist_fire;
	public float soulgem_regist_water;
	public float soulgem_regist_wind;
	public float soulgem_regist_earth;
	public float soulgem_regist_light;
	public float soulgem_regist_dark;

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response) {
		// The six base resistances are always sent, as floats, in fire, water, wind, earth, light,
		// dark order.
		regist_fire = response.ReadFloat();
		regist_water = response.ReadFloat();
		regist_wind = response.ReadFloat();
		regist_earth = response.ReadFloat();
		regist_light = response.ReadFloat();
		regist_dark = response.ReadFloat();

		// The soul gem resistances follow only when bytes remain; otherwise those six fields stay
		// 0.
		if( !response.EndOfStream() ) {
			soulgem_regist_fire = response.ReadFloat();
			soulgem_regist_water = response.ReadFloat();
			soulgem_regist_wind = response.ReadFloat();
			soulgem_regist_earth = response.ReadFloat();
			soulgem_regist_light = response.ReadFloat();
			soulgem_regist_dark = response.ReadFloat();
		}

		return true;
	}

	#endregion
}
