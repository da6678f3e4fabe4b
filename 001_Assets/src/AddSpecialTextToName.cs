/// <summary>
/// Parses a binary table that pairs an integer id with a text to add, and looks texts up by id.
/// Create wraps the bytes in a stream. create(InputStream) first clears previous data through
/// dispose, then reads the header and a count, and then seeks to each row and reads an int id and a
/// length-prefixed string. Find does a linear scan and returns the first row with a matching id, or
/// null when none matches or no table is loaded.
/// </summary>
public class AddSpecialTextToName : Avabel.ICreate
{
    public int info_count;
    public AddSpecialTextInfo[] infos;

    public AddSpecialTextToName() {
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

        info_count = fdis.readInt();
        if (info_count > 0) infos = new AddSpecialTextInfo[info_count];

        for (int i = 0; i < info_count; i++)
        {
            fdis.seekElementAt(i);
            AddSpecialTextInfo info = infos[i] = new AddSpecialTextInfo();
            info.id = fdis.readInt();
            info.add_text = fdis.readUtf8Len1();
        }
        return true;
    }
    public void dispose()
    {
        if (infos != null)
        {
            for (int i = 0; i < info_count; i++)
            {
                if (infos[i] != null)
                    infos[i] = null;
            }
            infos = null;
            info_count = 0;
        }
    }

    public AddSpecialTextInfo Find(int id)
    {
        if (infos == null) return null;
        foreach (var info in infos)
        {
            if (id == info.id) return info;
        }
        return null; 
    }
}
