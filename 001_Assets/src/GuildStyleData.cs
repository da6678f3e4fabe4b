/*
 * Guild style master data built on the MasterData base, which hands this override the reader, file
 * version and record count. Create allocates the element array, stores it in the base before
 * filling it, then reads each record after seeking to its index. Files of version 1 or later add
 * an unlock requirement (style number and level), and non-Japanese languages overwrite the name
 * and description from the string table. find scans the loaded array for a style number and
 * returns null for non-positive numbers or no match.
 */
using UnityEngine;

public class GuildStyleData : MasterData<GuildStyleElement>
{
    //----------------------------------------------------
    public GuildStyleData()
    {
    }
    //---------------------------------------------------
    public GuildStyleElement[] elements
    {
        get
        {
            return base.elements;
        }
    }

    //----------------------------------------------------
    override protected void Create(FileDataInputStream dis, short version, int element_count)
    {
        // The array is stored in the base before the loop fills it, so the base and this loop
        // share one array; a count of zero leaves an empty array rather than null.
        GuildStyleElement[] _elements;
        GuildStyleElement[] __elements = new GuildStyleElement[element_count];
        base.elements = __elements;
        _elements = __elements;

        for (int i = 0; i < element_count; i++)
        {
            // Repositions the reader to record i before its fields are read.
            dis.seekElementAt(i);

            GuildStyleElement _element = _elements[i] = new GuildStyleElement();

            _element.style_no = dis.readInt();
            _element.style_name = dis.readUtf8Len1();
            _element.min_day = dis.readInt();
            _element.max_day = dis.readInt();
            _element.base_cost = dis.readInt();
            _element.effect_type = dis.readByte();
            _element.effect_value1 = dis.readFloat();
            _element.effect_value2 = dis.readFloat();
            _element.style_description = dis.readUtf8Len2();

            // Version 0 files leave unlock_info at the zeros set by the element constructor.
            if (version >= 1)
            {
                _element.unlock_info.style_no = dis.readInt();
                _element.unlock_info.style_lv = dis.readInt();
            }

            if (StringTable.languageType != LanguageType.Japanese)
            {
                string texData;
                // Name uses the "_1" key and description the "_2" key; style 3 looks up
                // "GuildStyle3_1" and "GuildStyle3_2", and a missing key keeps the loaded text.
                if (StringTable.XlsDataDictionary.TryGetValue("GuildStyle" + _element.style_no + "_1", out texData))
                {
                    _element.style_name = texData;
                }
                if (StringTable.XlsDataDictionary.TryGetValue("GuildStyle" + _element.style_no + "_2", out texData))
                {
                    _element.style_description = texData;
                }
            }
        }
    }
    //----------------------------------------------------
    public GuildStyleElement find(int _style_no)
    {
        // Style numbers of zero or below return null at once, so a default element with style_no 0
        // can never be found.
        if (_style_no <= 0)
        {
            return null;
        }
        GuildStyleElement[] __elements = base.elements;
        if (__elements == null)
        {
            return null;
        }
        // Scans from the last record backwards, so with duplicate style numbers the later record
        // is returned.
        for (int i = __elements.Length - 1; i >= 0; i--)
        {
            if (__elements[i].style_no == _style_no)
            {
                return __elements[i];
            }
        }

        return null;
    }
}

/// <summary>
/// Requirement for unlocking a style: another style's number and the level it must reach; ToString
/// renders 3 and 2 as "3:2".
/// </summary>
public class StyleUnlockInfo
{
    public int style_no;
    public int style_lv;

    public StyleUnlockInfo()
    {
        style_no = 0;
        style_lv = 0;
    }

    public override string ToString()
    {
        return string.Format("{0}:{1}", style_no, style_lv);
    }
}

public class GuildStyleElement
{
    //----------------------------------------------------
    public enum EffectType : byte
    {
        MERCENARY = 1,
        MERCHANT,
        INQUIRY,
        SELF_PROTECT,
        GUARD,
    };

    //----------------------------------------------------
    public int style_no;
    public string style_name;
    public int min_day;
    public int max_day;
    public int base_cost;
    public byte effect_type;
    public float effect_value1;
    public float effect_value2;
    public string style_description;

    /// <summary>
    /// Always constructed with the element, so it is non-null even when the file version carries no
    /// unlock data.
    /// </summary>
    public StyleUnlockInfo unlock_info;

    //----------------------------------------------------
    public GuildStyleElement()
    {
        style_no = 0;
        style_name = string.Empty;
        min_day = 0;
        max_day = 0;
        effect_type = 0;
        effect_value1 = 0.0f;
        effect_value2 = 0.0f;
        style_description = string.Empty;

        unlock_info = new StyleUnlockInfo();
    }

    public override string ToString()
    {
        // Debug text listing every field, with the unlock requirement in parentheses.
        return string.Format(
            "no:{0} name:{1} min:{2} max:{3} bcost:{4} eftype:{5} efval1:{6} efval1:{7} desc:{8} unlock:({9})"
            , style_no, style_name, min_day, max_day, base_cost, effect_type, effect_value1, effect_value2, style_description, unlock_info.ToString()
            );
    }
}
