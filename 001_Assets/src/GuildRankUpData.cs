/*
 * Loads guild rank rows and returns the skill list and title tied to a guild level.
 */
using Avabel;
using System;

public class GuildRankUpData : MasterData<GuildRankUpElement>
{
    public GuildRankUpData()
    {
    }

    protected override void Create(FileDataInputStream dis, short version, int element_count)
    {
        GuildRankUpElement[] array = this.elements = new GuildRankUpElement[element_count];
        for (int i = 0; i < element_count; i++)
        {
            dis.seekElementAt(i);
            GuildRankUpElement ele = array[i] = new GuildRankUpElement();
            ele.guild_lv = dis.readInt();
            // Skips a byte and three strings that this table reads but does not keep, so the
            // stream reaches the version 1 fields.
            dis.readByte();
            dis.readUtf8Len2();
            dis.readUtf8Len2();
            dis.readUtf8Len1();
            if (version >= 1)
            {
                ele.levelUpReleaseSkill = dis.readUtf8Len2();
                ele.levelUpWordingTitle = dis.readUtf8Len1();
            }
        }
    }

    /// <summary>
    /// Searches from the last row back and returns the first row with the given level and a
    /// non-empty title; a level of 0 or less gives null. Skills are semicolon separated. Empty
    /// parts are skipped but still count toward the array length, so '3;;5' gives [3, 5, 0], and an
    /// empty skill string gives a one-entry array holding 0.
    /// </summary>
    public GuildRankUpElement find_WordingInfo(int _guild_lv, out string _wordingTitle, out int[] _skillArray)
    {
        _skillArray = null;
        _wordingTitle = string.Empty;
        if (_guild_lv <= 0) {
            return null;
        }

        GuildRankUpElement[] list = this.elements;
        if (list == null)
        {
            return null;
        }

        for (int i = list.Length - 1; i >= 0; --i)
        {
            if (list[i].guild_lv == _guild_lv && list[i].levelUpWordingTitle != string.Empty)
            {
                string[] _splits = list[i].levelUpReleaseSkill.Split(new char[] { ';' });
                if (_splits.Length > 0)
                {
                    int count = 0;
                    _skillArray = new int[_splits.Length];
                    foreach (string str in _splits)
                    {
                        if (str != string.Empty)
                        {
                            _skillArray[count++] = int.Parse(str);
                        }
                    }
                }
                
                _wordingTitle = list[i].levelUpWordingTitle;
                return list[i];
            }
        }
        return null;
    }
}
