/// <summary>
/// Loads per-field records from a binary blob into a dictionary keyed by field number and answers
/// lookups about them. Create hands the base class a key reader, an element reader and a key
/// extractor. Lookups go either by key or by scanning elements with a predicate, and they return 0
/// or false when nothing matches.
/// </summary>
public class WvWFieldData : Avabel.DataDicAbstract<int, WvWFieldElement>
{
    public WvWFieldData()
    {
    }

    public override bool Create(byte[] bytes)
    {
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }

    int KeyGet(WvWFieldElement element)
    {
        return element.field_no;
    }

    private int ReadKey( Avabel.BinaryStreamReader reader )
    {
        return reader.ReadInt();
    }

    private WvWFieldElement ReadElement( Avabel.BinaryStreamReader reader )
    {
        WvWFieldElement element = new WvWFieldElement();
        element.field_no = reader.ReadInt();
        element.field_name = reader.ReadShortString();
        // These values are read and thrown away so that the fields after them stay aligned with
        // the record layout. Dropping any one of these reads would shift every later field.
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        reader.ReadInt();
        // Any nonzero byte counts as true.
        element.core_with_occupy = reader.ReadByte() != 0;
        element.lobby_enter_team = reader.ReadInt();
        reader.ReadInt();
        reader.ReadByte();  // 使用停止フィールドフラグ(1:使用停止)
        reader.ReadInt();   // 使用停止理由用ノードID

        return element;
    }

    public WvWFieldElement find(int id)
    {
        return FindInternal( id );
    }

    public int GetLobbyRoomFieldNo(int teamNo)
    {
        // Scans for an element whose lobby team equals teamNo. When none matches, 0 is returned,
        // so callers must treat 0 as no field.
        WvWFieldElement element = FindInternal(
            (WvWFieldElement check) => check.lobby_enter_team == teamNo);
        return element != null ? element.field_no : 0;
    }

    public bool IsLobbyField(int fieldNo)
    {
        WvWFieldElement element = find(fieldNo);
        // A lobby field is one with a nonzero team. An unknown field number gives false.
        return element != null ? (element.lobby_enter_team != 0) : false;
    }

    public bool IsAffectedByCoreField(int field_no)
    {
        WvWFieldElement ret = find(field_no);

        if (ret != null)
        {
            return ret.core_with_occupy;
        }
        return false;
    }
}

public class WvWFieldElement
{
    public int field_no;
    public string field_name;
    public bool core_with_occupy;
    public int lobby_enter_team;
}
