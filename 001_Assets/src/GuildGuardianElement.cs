/// <summary>
/// Holds one guild guardian row. The constructor allocates five ItemInfo slots, each starting at no
/// 0 and amount 0, so Create can fill them without creating them first.
/// </summary>
public class GuildGuardianElement
{
    public int id;

    public string name;

    public bool rare;

    public ItemInfo[] items;

    public int mob_no;

    public GuildGuardianElement()
    {
        this.name = string.Empty;
        this.items = new ItemInfo[5];
        for (int i = 0; i < this.items.Length; i++)
        {
            this.items[i] = new ItemInfo();
        }
    }

    public class ItemInfo
    {
        public int no;

        public int amount;

        public ItemInfo()
        {
            this.no = 0;
            this.amount = 0;
        }
    }
}
