/// <summary>
/// Loads transport routes from a binary blob into a list-based container keyed by source field
/// number, so one field can have several destinations. Create passes the base class the key reader,
/// element reader and key extractor. find_list turns the matches FindInternal returns for a field
/// number into an array.
/// </summary>
public class WvWTransportData : Avabel.DataListAbstract<int, WvWTransportElement>
{
    public WvWTransportData()
    {
    }

    public override bool Create(byte[] bytes)
    {
        return Create( bytes, ReadKey, ReadElement, KeyGet );
    }

    int KeyGet( WvWTransportElement element )
    {
        return element.field_no;
    }

    private int ReadKey( Avabel.BinaryStreamReader reader )
    {
        return reader.ReadInt();
    }

    private WvWTransportElement ReadElement( Avabel.BinaryStreamReader reader )
    {
        // Initializer assignments run in written order, so the reads follow the record layout:
        // source field, destination field, entrance, cost, then the menu flag.
        return new WvWTransportElement
        {
            field_no = reader.ReadInt(),
            trans_field = reader.ReadInt(),
            trans_entrance = reader.ReadInt(),
            cost = reader.ReadInt(),
            transport_menu_enable = reader.ReadBool()
        };
    }

    public WvWTransportElement[] find_list( int field_no )
    {
        return FindInternal(field_no).ToArray();
    }
}

public class WvWTransportElement
{
    public int field_no;
    public int trans_field;
    public int trans_entrance;
    public int cost;
    public bool transport_menu_enable;
}
