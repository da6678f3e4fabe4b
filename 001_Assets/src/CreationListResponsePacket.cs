/// <summary>
/// Reads an int count of creation results, each a result code, a short amount widened to int and a
/// garage flag, followed by the recipe and item numbers.
/// </summary>
public class CreationListResponsePacket : ResponsePacket
{
    public int item_no;
    public int recipe_no;
    public CreationList[] list;

    public override bool ReadResponse(BinaryInputStream response)
    {
        int num = response.ReadInt();
        this.list = new CreationList[num];
        for (int i = 0; i < num; i++)
        {
            this.list[i] = new CreationList();
            this.list[i].result = (ServerApiResult) response.ReadInt();
            this.list[i].amount = response.ReadShortAsInt();
            this.list[i].created_in_garage = response.ReadBool();
        }
        // The recipe number comes before the item number, and both come after the whole list.
        this.recipe_no = response.ReadInt();
        this.item_no = response.ReadInt();
        return true;
    }

    public struct CreationList
    {
        public ServerApiResult result;
        public int amount;
        public bool created_in_garage;
    }
}
