/*
 * Loads hair salon hair type rows from a master file through the MasterData base and looks one up
 * by hair_type_id. Create allocates the array, stores it in the base, and for each row seeks to it
 * and reads the id, clear quest, item number, item count and price. The element exposes these
 * fields through the IHairSatonTypeElement properties.
 */
using UnityEngine;

public class HairSalonTypeListData : MasterData<HairSalonTypeListElement>
{
    //----------------------------------------------------
    public HairSalonTypeListData()
    {
    }
    //--------------------------------------------
    public HairSalonTypeListElement[] elements
    {
        get
        {
            return base.elements;
        }
    }

    //--------------------------------------------
    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        HairSalonTypeListElement[] _elements;
        HairSalonTypeListElement[] __elements = new HairSalonTypeListElement[element_count];
        // The base takes the array before it is filled, so base.elements already refers to it
        // during reading.
        base.elements = __elements;
        _elements = __elements;

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            HairSalonTypeListElement _element = _elements[i] = new HairSalonTypeListElement();

            // The reads follow the file's column order, so adding or moving a field means changing
            // every read after it.
            _element.hair_type_id = dis.readInt();
            _element.clear_quest = dis.readInt();
            _element.item_no = dis.readInt();
            _element.item_cnt = dis.readInt();
            _element.price = dis.readInt();

            _elements[i] = _element;
        }
    }

    //--------------------------------------------
    public HairSalonTypeListElement find(int id)
    {
        // Walks backward from the last row, so when hair_type_id values repeat, the last one in
        // the file is returned. Returns null when no array is loaded or no id matches.
        HairSalonTypeListElement[] __elements = base.elements;
        if (__elements == null)
        {
            return null;
        }
        for (int i = __elements.Length - 1; i >= 0; i--)
        {
            if (__elements[i].hair_type_id == id)
            {
                return __elements[i];
            }
        }

        return null;
    }
}

public class HairSalonTypeListElement : IHairSatonTypeElement
{
    public int hair_type_id;
    public int clear_quest;
    public int item_no;
    public int item_cnt;
    public int price;
    public HairSalonTypeListElement()
    {
    }
    public int ID { get { return hair_type_id; } }
    public int ClearQuest { get { return clear_quest; } }
    public int ItemNo { get { return item_no; } }
    public int ItemCount { get { return item_cnt; } }
    public int Price { get { return price; } }
}
