/// <summary>
/// Decodes two shop replies. ShopProductConsumeResponse holds only a 32-bit result code.
/// ShopRandomStatusProductGainResponse reads its result and then, only if bytes remain, a 16-bit
/// count followed by that many pairs of 32-bit status type and value. When the stream ends right
/// after the result, additional_status is not assigned and stays null for a new instance.
/// </summary>
public class ShopProductConsumeResponse : ResponsePacket
{
    /// ER_***
    public ServerApiResult result;

    public ShopProductConsumeResponse() { }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        return true;
    }
}

public class ShopRandomStatusProductGainResponse : ResponsePacket
{
    public ServerApiResult result;

    public InventoryListResponsePacket.AdditionalStatus_New[] additional_status;

    public ShopRandomStatusProductGainResponse() { }
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        if (!response.EndOfStream()) {

            int status_count = response.ReadShortAsInt();
        
            additional_status = new InventoryListResponsePacket.AdditionalStatus_New[status_count];

            for (var i = 0; i < additional_status.Length; i++) {
                additional_status[i].status_type = (InventoryListResponsePacket.RandomStatusType)response.ReadInt();
                additional_status[i].status_value = response.ReadInt();
            }
        }
        return true;
    }
}
