/*
 * Loads hair salon skin color rows from a master file through the MasterData base and finds one by
 * skin_color_id. Create allocates the array, hands it to the base, then seeks to each row and
 * reads five ints in a fixed order. The element presents those ints through the
 * IHairSatonTypeElement properties.
 */
using UnityEngine;

public class HairSalonSkinColorListData : MasterData<HairSalonSkinColorListElement>
{
    public HairSalonSkinColorListData()
    {
    }

    public HairSalonSkinColorListElement[] elements
    {
        get
        {
            return base.elements;
        }
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        HairSalonSkinColorListElement[] _elements;
        HairSalonSkinColorListElement[] __elements = new HairSalonSkinColorListElement[element_count];
        base.elements = __elements;
        _elements = __elements;

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            HairSalonSkinColorListElement _element = _elements[i] = new HairSalonSkinColorListElement();

            // Each row must be read in this exact order after its seek; a mismatch with the file
            // layout shifts every later field.
            _element.skin_color_id = dis.readInt();
            _element.clear_quest = dis.readInt();
            _element.item_no = dis.readInt();
            _element.item_cnt = dis.readInt();
            _element.price = dis.readInt();

            _elements[i] = _element;
        }
    }


    /// <summary>
    /// Loops from the last row to the first, so the last row in the file with a duplicate
    /// skin_color_id is returned. Returns null when nothing is loaded or no row matches.
    /// </summary>
    public HairSalonSkinColorListElement find(int id)
    {
        HairSalonSkinColorListElement[] __elements = base.elements;
        if (__elements == null)
        {
            return null;
        }
        for (int i = __elements.Length - 1; i >= 0; i--)
        {
            if (__elements[i].skin_color_id == id)
            {
                return __elements[i];
            }
        }

        return null;
    }

}


public class HairSalonSkinColorListElement : IHairSatonTypeElement
{
    public int skin_color_id;
    public int clear_quest;
    public int item_no;
    public int item_cnt;
    public int price;
    public HairSalonSkinColorListElement()
    {
    }
    public int ID { get { return skin_color_id; } }
    public int ClearQuest { get { return clear_quest; } }
    public int ItemNo { get { return item_no; } }
    public int ItemCount { get { return item_cnt; } }
    public int Price { get { return price; } }
}
