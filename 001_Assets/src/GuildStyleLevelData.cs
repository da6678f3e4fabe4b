/*
 * Loads guild style level rows and maps an experience total to the level row reached for a style.
 * Create fills the base element array and, as it goes, records the highest need_exp of each
 * style_no. Both find overloads rely on __findIndex, which expects each style's rows to be
 * adjacent and sorted by rising need_exp. The four-argument overload also reports progress toward
 * the next row. Dispose clears the per-style map after the base releases its data.
 */
using UnityEngine;

public class GuildStyleLevelData : MasterData<GuildStyleLevelElement>
{
    /// <summary>
    /// Maps each style_no to the largest need_exp among its rows, which is the experience of that
    /// style's top row. Only Create fills it.
    /// </summary>
    private CompactDictionary<int, int> StyleMaxLvExp;

    //----------------------------------------------------
    public GuildStyleLevelData()
    {
    }
    //----------------------------------------------------
    override protected void Create(FileDataInputStream dis, short version, int element_count)
    {
        GuildStyleLevelElement[] _elements = elements = new GuildStyleLevelElement[element_count];
        StyleMaxLvExp = new CompactDictionary<int, int>();

        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);

            GuildStyleLevelElement _element = _elements[i] = new GuildStyleLevelElement();

            _element.style_no = dis.readInt();
            _element.style_lv = dis.readInt();
            _element.need_exp = dis.readInt();
            _element.effect_bonus1 = dis.readFloat();
            _element.effect_bonus2 = dis.readFloat();

            // Keeping the maximum makes this value independent of the order rows appear in the
            // file.
            if (StyleMaxLvExp.ContainsKey(_element.style_no))
            {
                StyleMaxLvExp[_element.style_no] = Mathf.Max(StyleMaxLvExp[_element.style_no], _element.need_exp);
            }
            else
            {
                StyleMaxLvExp.Add(_element.style_no, _element.need_exp);
            }
        }
    }

    //----------------------------------------------------
    public override void Dispose()
    {
        base.Dispose();

        if (StyleMaxLvExp != null)
        {
            StyleMaxLvExp.Clear();
            StyleMaxLvExp = null;
        }
    }

    //----------------------------------------------------
    public GuildStyleLevelElement find(int _style_no, int _current_exp)
    {
        if (_style_no <= 0)
        {
            return null;
        }
        GuildStyleLevelElement[] __elements = elements;
        if (__elements == null)
        {
            return null;
        }

        int index = __findIndex(_style_no, _current_exp);

        if (index >= 0)
        {
            return __elements[index];
        }
        return null;
    }
    /// <summary>
    /// Returns the row for the experience, plus _restExp (experience past that row) and _nextExp
    /// (the gap to the next row). Both outputs stay -1 at the top row or when no row is found. With
    /// rows needing 0, 100 and 250 and an experience of 130, it picks the 100 row and gives rest 30
    /// and next 150.
    /// </summary>
    public GuildStyleLevelElement find(int _style_no, int _current_exp, out int _restExp, out int _nextExp)
    {
        _restExp = -1;
        _nextExp = -1;
        if (_style_no <= 0)
        {
            return null;
        }
        GuildStyleLevelElement[] __elements = elements;
        if (__elements == null)
        {
            return null;
        }

        int maxLvExp = 0;
        StyleMaxLvExp.TryGetValue(_style_no, out maxLvExp);

        int index = __findIndex(_style_no, _current_exp);

        if (index >= 0)
        {
            if (__elements[index].need_exp > 0)
            {
                if ( __elements[index].need_exp == maxLvExp)
                {
                    _nextExp = -1;
                    _restExp = -1;
                }
                else
                { 
                    _nextExp = __elements[index + 1].need_exp - __elements[index].need_exp;
                    _restExp = _current_exp - __elements[index].need_exp;
                }
            }
            else
            {
                // On a row needing no experience, all experience counts as progress and the next
                // row's need_exp is the whole gap. With an experience of 50 and a next row needing
                // 100, rest is 50 and next is 100.
                _restExp = _current_exp;
                _nextExp = __elements[index + 1].need_exp;
            }

            return __elements[index];
        }
        return null;
    }

    /// <summary>
    /// Walks the style's rows and stops at the first one whose need_exp exceeds the experience,
    /// then steps back one when the previous row is the same style. If that first exceeding row
    /// opens its style, it is returned as is. Returns -1 when style_no is not positive, no data is
    /// loaded, or no row matches.
    /// </summary>
    private int __findIndex(int _style_no, int _current_exp)
    {
        if (_style_no <= 0)
        {
            return -1;
        }
        GuildStyleLevelElement[] __elements = elements;
        if (__elements == null)
        {
            return -1;
        }

        int maxLvExp = 0;
        StyleMaxLvExp.TryGetValue(_style_no, out maxLvExp);

        int count = __elements.Length;
        for (int i = 0; i < count; i++)
        {
            if (__elements[i].style_no == _style_no)
            {
                if (__elements[i].need_exp > _current_exp)
                {
                    if (i > 0 && __elements[i].style_no == __elements[i - 1].style_no)
                    {
                        i--;
                    }
                    return i;
                }

                // When experience has reached the style's maximum, no later row can exceed it, so
                // the top row itself is returned.
                if (__elements[i].need_exp == maxLvExp && _current_exp >= maxLvExp)
                {
                    return i;
                }
            }
        }
        return -1;
    }
}

public class GuildStyleLevelElement
{
    public int style_no;
    public int style_lv;
    public int need_exp;
    public float effect_bonus1;
    public float effect_bonus2;

    public GuildStyleLevelElement()
    {
        style_no = 0;
        style_lv = 0;
        need_exp = 0;
        effect_bonus1 = 0.0f;
        effect_bonus2 = 0.0f;
    }

    public override string ToString()
    {
        return string.Format(
            "no:{0} lv:{1} exp:{2} efbonus1:{3} efbonus2:{4}"
            , style_no, style_lv, need_exp, effect_bonus1, effect_bonus2
            );
    }
}
