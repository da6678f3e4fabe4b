/// <summary>
/// Reads a single creation reply in fixed order: result code, recipe number, item number, a short
/// amount widened to int, and whether it was made in the garage.
/// </summary>
public class CreationResponsePacket : ResponsePacket
{
    public ServerApiResult result;
    public int item_no;
    public int amount;
    public int recipe_no;
    public bool created_in_garage;

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        this.recipe_no = response.ReadInt();
        this.item_no = response.ReadInt();
        this.amount = response.ReadShortAsInt();
        this.created_in_garage = response.ReadBool();
        return true;
    }
}
