/// <summary>
/// Claims a random-status shop product under PACKET_TYPE_SHOP_RANDOMSTATUSPRODUCT_GAIN; the body is
/// game_product_id followed by target_character_no, both written as ints in that order.
/// </summary>
public class ShopRandomStatusProductGainRequest : RequestPacket
{
	private int game_product_id;

	private int target_character_no;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_SHOP_RANDOMSTATUSPRODUCT_GAIN;
		}
	}

	public ShopRandomStatusProductGainRequest(int game_product_id, int target_character_no)
	{
		this.game_product_id = game_product_id;
		this.target_character_no = target_character_no;
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(game_product_id);
		request.WriteInt(target_character_no);
	}
}
