/*
 * Builds the crystal case requests and decodes their replies. Crystallize moves a quantity of an
 * item from a source inventory into the case, and restore moves it out to a destination inventory.
 * Both also send the uid of a cost item. The list and add-status requests have empty bodies and
 * are told apart only by their packetType. On the reply side, the crystallize and restore replies
 * hold just a result code. The list reply hands decoding to the shared inventory list reader. The
 * add-status reply holds stat bonuses and can carry an optional soul gem block.
 */
using UnityEngine;

/// <リクエスト
public class CrystalCaseCrystallizeRequest : RequestPacket {
	/// <summary>
	/// Set once by the constructor and written out by WriteRequestBody; the class offers no way to
	/// change them afterwards.
	/// </summary>
	private long item_uid;
	private int amount;
	private InventoryType src_inventory;
	private long cost_item_uid;

	public CrystalCaseCrystallizeRequest(long item_uid, int amount, InventoryType src_inventory, long cost_item_uid) {
		this.item_uid = item_uid;
		this.amount = amount;
		this.src_inventory = src_inventory;
		this.cost_item_uid = cost_item_uid;
	}

	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_CRYSTALCASE_CRYSTALLIZE; } }

	/// <summary>
	/// Field order and widths are the wire format: a 64-bit uid, a 32-bit amount, one byte for the
	/// inventory, then a 64-bit cost uid.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		// The inventory enum is narrowed to a byte, so only values from 0 to 255 go out unchanged.
		request.WriteByte((byte)src_inventory);
		request.WriteLongLong(cost_item_uid);
	}

	#endregion
}

/// <リクエスト
public class CrystalCaseRestoreRequest : RequestPacket {
	private long item_uid;
	private int amount;
	private InventoryType dst_inventory;
	private long cost_item_uid;

	public CrystalCaseRestoreRequest(long item_uid, int amount, InventoryType dst_inventory, long cost_item_uid) {
		this.item_uid = item_uid;
		this.amount = amount;
		this.dst_inventory = dst_inventory;
		this.cost_item_uid = cost_item_uid;
	}

	#region RequestPacket member
	public PacketType packetType { get { return PacketType.PACKET_TYPE_CRYSTALCASE_RESTORE; } }

	/// <summary>
	/// Same layout as the crystallize request; here the byte names the destination inventory rather
	/// than the source.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request) {
		request.WriteLongLong(item_uid);
		request.WriteInt(amount);
		request.WriteByte((byte)dst_inventory);
		request.WriteLongLong(cost_item_uid);
	}

	#endregion
}

/// <リクエスト
public class CrystalCaseListRequest : RequestPacket {
	public CrystalCaseListRequest() {
	}
	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_CRYSTALCASE_LIST; } }
	/// <summary>
	/// The list request has no body, so its packetType alone tells the server what is being asked.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request) {
	}
	#endregion
}

/// <リクエスト
public class CrystalCaseGetAddStatusRequest : RequestPacket {
	public CrystalCaseGetAddStatusRequest() {
	}
	#region RequestPacket member

	public PacketType packetType { get { return PacketType.PACKET_TYPE_CRYSTALCASE_GET_STATUS; } }
	public void WriteRequestBody(BinaryOutputStream request) {
	}
	#endregion
}


/// <レスポンス
public class CrystalCaseCrystallizeResponse : ResponsePacket {
	public ServerApiResult result;	/// <APIレスポンス

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	#endregion
}

/// <レスポンス
public class CrystalCaseRestoreResponse : ResponsePacket {
	public ServerApiResult result;	/// <APIリザルト

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response) {
		this.result = (ServerApiResult)response.ReadInt();
		return true;
	}

	#endregion
};

/// <レスポンス
public class CrystalCaseListResponse : ResponsePacket {
	/// <summary>
	/// Starts as an empty array, so code that reads dataS before a reply arrives sees zero bags
	/// instead of null.
	/// </summary>
	public InventoryListResponsePacket.Bag[] dataS = new InventoryListResponsePacket.Bag[0];
	public int capacity;	/// <装備品最大個数
	public ServerApiResult result;

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response) {
		// The shared reader fills capacity and dataS through out parameters, and its return value
		// is passed straight back as this reply's success.
		return InventoryListResponsePacket.Read(out capacity, out dataS, response);
	}

	#endregion
}

/// <レスポンス
public class CrystalCaseGetAddStatusResponse : ResponsePacket {
	public int add_mhp;
	public int add_msp;
	public int add_min_atk;
	public int add_max_atk;
	public int add_min_matk;
	public int add_max_matk;
	public int add_def;
	public int add_mdef;
	public int add_str;
	public int add_vit;
	public int add_int;
	public int add_men;
	public int add_dex;

	public int soulgem_add_mhp;
	public int soulgem_add_msp;
	public int soulgem_add_min_atk;
	public int soulgem_add_max_atk;
	public int soulgem_add_min_matk;
	public int soulgem_add_max_matk;
	public int soulgem_add_def;
	public int soulgem_add_mdef;
	public int soulgem_add_str;
	public int soulgem_add_vit;
	public int soulgem_add_int;
	public int soulgem_add_men;
	public int soulgem_add_dex;
	public float soulgem_add_weapon_critical;
	public float soulgem_add_protector_critical;
	public float soulgem_add_gem_dmg_player_rate;
	public float soulgem_add_gem_dmg_mob_rate;
	public float soulgem_add_move_speed_rate;
	public float soulgem_add_cool_speed_rate;
	public int soulgem_add_bag_weight_limit;
	public float soulgem_add_exp_rate;
	public float soulgem_add_jexp_rate;
	public float soulgem_add_drop_rate;

	#region ResponsePacket member

	public override bool ReadResponse(BinaryInputStream response) {
		// The thirteen base bonuses are always present and are read as 32-bit integers in this
		// fixed order.
		add_mhp = response.ReadInt();
		add_msp = response.ReadInt();
		add_min_atk = response.ReadInt();
		add_max_atk = response.ReadInt();
		add_min_matk = response.ReadInt();
		add_max_matk = response.ReadInt();
		add_def = response.ReadInt();
		add_mdef = response.ReadInt();
		add_str = response.ReadInt();
		add_vit = response.ReadInt();
		add_int = response.ReadInt();
		add_men = response.ReadInt();
		add_dex = response.ReadInt();

		// The soul gem block is optional; if the reply ends after the base bonuses, every soulgem_
		// field stays zero.
		if( !response.EndOfStream() ) {
			soulgem_add_mhp = response.ReadInt();
			soulgem_add_msp = response.ReadInt();
			soulgem_add_min_atk = response.ReadInt();
			soulgem_add_max_atk = response.ReadInt();
			soulgem_add_min_matk = response.ReadInt();
			soulgem_add_max_matk = response.ReadInt();
			soulgem_add_def = response.ReadInt();
			soulgem_add_mdef = response.ReadInt();
			soulgem_add_str = response.ReadInt();
			soulgem_add_vit = response.ReadInt();
			soulgem_add_int = response.ReadInt();
			soulgem_add_men = response.ReadInt();
			soulgem_add_dex = response.ReadInt();
			// Widths change within this block: the critical and rate values are floats, while
			// soulgem_add_bag_weight_limit further down is an int, so the read order must match
			// the server exactly.
			soulgem_add_weapon_critical = response.ReadFloat();
			soulgem_add_protector_critical = response.ReadFloat();
			soulgem_add_gem_dmg_player_rate = response.ReadFloat();
			soulgem_add_gem_dmg_mob_rate = response.ReadFloat();
			soulgem_add_move_speed_rate = response.ReadFloat();
			soulgem_add_cool_speed_rate = response.ReadFloat();
			soulgem_add_bag_weight_limit = response.ReadInt();
			soulgem_add_exp_rate = response.ReadFloat();
			soulgem_add_jexp_rate = response.ReadFloat();
			soulgem_add_drop_rate = response.ReadFloat();
		}

		// Always reports success, whether or not the soul gem block was present.
		return true;
	}

	#endregion
}
