/*
 * Loads buff effect rows and groups them by buff id, so one id can carry several effects.
 * create(InputStream) disposes earlier data, reads the header and the row count, and then reads
 * each row. Each row is appended to the BuffExElementList for its id, and that list is created the
 * first time the id appears. find returns the whole list for an id.
 */
using System.Collections.Generic;

public class BuffExData : Avabel.ICreate
{
    public CompactDictionary<int, BuffExElementList> elementsDictionary; 

    public BuffExData()
    { 
        elementsDictionary = null;
    }

    public bool Create(byte[] bytes){
        return create(bytes, bytes.Length);
    }

    public bool create(byte[] bytes,int size){
        ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
        if( bais == null ) return false;
        bool ret = create(bais);
        bais = null;
        return ret;
    }

    public bool create(InputStream ist){
        dispose();
        FileDataInputStream fdis = new FileDataInputStream(ist);
        short version;
        fdis.readHeader(out version);

        /////////////////////////////共通
        int elementsDicCount = fdis.readInt();//バフスキルElementDictionaryの個数

        elementsDictionary = new CompactDictionary<int, BuffExElementList>();

        int i = 0;
        //バフスキルElementDictionaryを回す
        for (i = 0; i < elementsDicCount; i++)
        {
            fdis.seekElementAt(i);
            BuffExElement elements = new BuffExElement();

            elements.id = fdis.readInt();
            elements.effect_type = fdis.readByte();
            elements.effect_value = fdis.readInt();
            elements.effect_time = fdis.readInt();
            // Fields added in later formats are read only when the header version reaches them:
            // the absolute-time flag from version 1 and the script from version 2. Older data does
            // not read them.
            if (version >= 1)
            {
                elements.effect_is_time_abs = fdis.readByteAsBool();
            }
            if (version >= 2)
            {
                elements.effect_script = fdis.readUtf8Len1();
            }

            if (elementsDictionary.ContainsKey(elements.id) == false)
            {
                BuffExElementList exElementList = new BuffExElementList();
                exElementList.id = elements.id;
                exElementList.list = new List<BuffExElement>();

                elementsDictionary[elements.id] = exElementList;
            }

            // Rows with the same id are appended in file order; for example rows (7,a), (9,b),
            // (7,c) give list 7 = [a, c] and list 9 = [b].
            elementsDictionary[elements.id].list.Add(elements);
        }
        return true;
    }
    public void dispose()
    {
        //バフスキルListを回し、ReleaseしてListのリストからは省く
        if (elementsDictionary != null)
        {
            foreach (BuffExElementList elements in elementsDictionary.Values)
            {
                for (int i = 0; i < elements.list.Count; i++)
                {
                    elements.list[i] = null;
                }

                elements.list.Clear();
                elements.list = null;
            }

            elementsDictionary.Clear();
            elementsDictionary = null;
        }
    }
    /// <summary>
    /// Returns null for an id with no rows, and otherwise the list for that id.
    /// </summary>
    public BuffExElementList find(int buffId)
    {
        if (elementsDictionary.ContainsKey(buffId) == false)
        {
            return null;
        }

        return elementsDictionary[buffId];
    }
}
