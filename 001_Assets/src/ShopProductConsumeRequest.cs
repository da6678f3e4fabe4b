/// <summary>
/// Consumes a shop product for a target character. Both constructors fill the same four-field body:
/// product_no, target_character_no, at_offline, then game_product_id. The three-argument form sets
/// game_product_id to zero, while the four-argument form sends product_no as zero and uses
/// game_product_id, whatever product_no it is handed.
/// </summary>
public class ShopProductConsumeRequest : RequestPacket
{
	private int product_no;

	private int target_character_no;

	private bool at_offline;

	private int game_product_id;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SHOP_PRODUCT_CONSUME;
		}
	}

	public ShopProductConsumeRequest(int product_no, int target_character_no, bool at_offline)
	{
		this.product_no = product_no;
		this.target_character_no = target_character_no;
		this.at_offline = at_offline;
		game_product_id = 0;
	}

	public ShopProductConsumeRequest(int product_no, int target_character_no, bool at_offline, int game_product_id)
	{
		this.product_no = 0;
		this.target_character_no = target_character_no;
		this.at_offline = at_offline;
		this.game_product_id = game_product_id;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(product_no);
		request.WriteInt(target_character_no);
		request.WriteBool(at_offline);
		request.WriteInt(game_product_id);
	}
}
