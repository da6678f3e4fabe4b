/*
 * Loads hair salon face rows from a master file through the MasterData base and finds one by
 * face_type_id. Create allocates the array, stores it in the base, and reads the id, quest, item,
 * count and price ints of each row after seeking to it. The element maps those fields onto the
 * IHairSatonTypeElement properties.
 */
using UnityEngine;

public class HairSalonFaceListData : MasterData<HairSalonFaceListElement>
{
    public HairSalonFaceListData()
    {
    }

    public HairSalonFaceListElement[] elements
    {
        get
        {
            return base.elements;
        }
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        HairSalonFaceListElement[] _elements;
        HairSalonFaceListElement[] __elements = new HairSalonFaceListElement[element_count];
        base.elements = __elements;
        _elements = __elements;

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            HairSalonFaceListElement _element = _elements[i] = new HairSalonFaceListElement();

            // The read order must match the file's column order; reordering these reads would put
            // each value in the wrong field.
            _element.face_type_id = dis.readInt();
            _element.clear_quest = dis.readInt();
            _element.item_no = dis.readInt();
            _element.item_cnt = dis.readInt();
            _element.price = dis.readInt();

            _elements[i] = _element;
        }
    }


    /// <summary>
    /// Searches backward, so the last row carrying a repeated face_type_id wins. Returns null when
    /// the base array is null or no row matches.
    /// </summary>
    public HairSalonFaceListElement find(int id)
    {
        HairSalonFaceListElement[] __elements = base.elements;
        if (__elements == null)
        {
            return null;
        }
        for (int i = __elements.Length - 1; i >= 0; i--)
        {
            if (__elements[i].face_type_id == id)
            {
                return __elements[i];
            }
        }

        return null;
    }

}


public class HairSalonFaceListElement : IHairSatonTypeElement
{
    public int face_type_id;
    public int clear_quest;
    public int item_no;
    public int item_cnt;
    public int price;
    public HairSalonFaceListElement()
    {
    }
    public int ID { get { return face_type_id; } }
    public int ClearQuest { get { return clear_quest; } }
    public int ItemNo { get { return item_no; } }
    public int ItemCount { get { return item_cnt; } }
    public int Price { get { return price; } }
}
