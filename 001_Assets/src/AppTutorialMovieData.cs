/*
 * Loads tutorial movie rows from a binary stream and offers lookup by id or by index.
 * create(InputStream) clears earlier rows via dispose, reads the header and a row count, and then
 * reads each row at its seek position into an AppTutorialMovieElement.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class AppTutorialMovieData : Avabel.ICreate
{
    public int element_count;
    public AppTutorialMovieElement[] elements;

    public AppTutorialMovieData()
    {
        element_count = 0;
        elements = null;
    }

    public bool Create(byte[] bytes)
    {
        return create(bytes, bytes.Length);
    }

    public bool create(byte[] bytes, int size)
    {
        ByteArrayInputStream bais = new ByteArrayInputStream(bytes, size);
        if (bais == null) return false;
        bool ret = create(bais);
        bais = null;
        return ret;
    }

    public bool create(InputStream ist)
    {
        dispose();
        FileDataInputStream fdis = new FileDataInputStream(ist);
        short version;
        fdis.readHeader(out version);

        element_count = fdis.readInt();
        if (element_count > 0)
            elements = new AppTutorialMovieElement[element_count];

        for (int i = 0; i < element_count; i++)
        {
            fdis.seekElementAt(i);
            AppTutorialMovieElement elm = elements[i] = new AppTutorialMovieElement();

            // ID
            elm.id = fdis.readInt();
            // PATH
            elm.path = fdis.readUtf8Len1();
            // 放置レベル
            elm.neglectLevel = fdis.readInt();
            // 現象
            elm.phenomenon = fdis.readInt();
            // 未クリア
            elm.notClear = fdis.readInt();
            // 表示自キャラセリフ種別
            for (int j = 0; j < elm.expression.Length; j++)
            {
                // The loop length comes from the element's own expression array, which its
                // constructor sizes at 3, so each row stores three type-and-line pairs read
                // alternately: type 0, text 0, type 1, text 1, type 2, text 2.
                elm.expressionType[j] = fdis.readInt();
                // 表示自キャラセリフ
                elm.expression[j] = fdis.readUtf8Len1();
            }
        }
        return true;
    }

    public void dispose()
    {
        if (elements != null)
        {
            for (int i = 0; i < element_count; i++)
            {
                if (elements[i] != null) elements[i] = null;
            }
            elements = null;
            element_count = 0;
        }
    }

    /// <summary>
    /// Linear search over the loaded rows that returns the first row with this id, or null when
    /// none matches.
    /// </summary>
    public AppTutorialMovieElement find(int id)
    {
        for (int i = 0; i < element_count; i++)
        {
            if (elements[i].id == id)
            {
                return elements[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Indexes below element_count return the stored row, and any larger index returns null.
    /// </summary>
    public AppTutorialMovieElement GetElement(int index)
    {
        if (index < element_count)
        {
            return elements[index];
        }
        return null;
    }
}
