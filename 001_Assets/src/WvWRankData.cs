/// <summary>
/// Loads the WvW rank table from binary data keyed by rank id and answers rank queries against it.
/// Each record is six ints passed to WvWRankElement, then a name and a RankCondition; on
/// non-Japanese clients the name is swapped for a string-table entry when one exists. The rank with
/// id 1 (RankTable.Nothing) serves as the default: it is cached on its first successful lookup and
/// left out by GetElementsExceptDetault. GetNextRank finds the rank whose RankCondition equals a
/// given rank id.
/// </summary>
public class WvWRankData : Avabel.DataDicAbstract<int, WvWRankElement>
{
    WvWRankElement defaultElement;

    public WvWRankData()
    {
    }

    public WvWRankElement DefaultElement
    {
        get
        {
            // Caches the lookup of key 1; if that lookup gives null, the field stays null and the
            // lookup repeats on the next access.
            return defaultElement != null ? defaultElement : defaultElement = FindInternal( (int)RankTable.Nothing );
        }
    }

    public override bool Create(byte[] bytes)
    {
        return Create(bytes, ReadKey, ReadElement, KeyGet);
    }

    int KeyGet(WvWRankElement element)
    {
        return element.RankId;
    }

    private int ReadKey( Avabel.BinaryStreamReader reader )
    {
        return reader.ReadInt();
    }

    private WvWRankElement ReadElement( Avabel.BinaryStreamReader reader )
    {
        // C# evaluates arguments left to right, so the six ints are read in parameter order: rank
        // id, defeated players, destroyed obelisks, destroyed cores, play time, crystal cost.
        WvWRankElement element = new WvWRankElement(
            reader.ReadInt(),
            reader.ReadInt(),
            reader.ReadInt(),
            reader.ReadInt(),
            reader.ReadInt(),
            reader.ReadInt()
        );
        element.Name = reader.ReadShortString();
        element.RankCondition = reader.ReadInt();
        string str;
        if (StringTable.languageType != LanguageType.Japanese)
        {
            // The key is WvWRank, then the rank id, then _1, e.g. WvWRank3_1; with no entry, the
            // name read from the record stays.
            if (StringTable.XlsDataDictionary.TryGetValue("WvWRank" + element.RankId + "_1", out str))
            {
                element.Name = str;
            }
        }
        return element;
    }

    public WvWRankElement GetOrDefault( int rank_id )
    {
        return FindInternal( rank_id );
    }

    public bool IsExist(int rank_id)
    {
        return GetOrDefault( rank_id ) != null;
    }

    /// <summary>
    /// Returns false whenever no default rank can be found, so with no id-1 record no rank counts
    /// as default.
    /// </summary>
    public bool IsDefault( int rank_id )
    {
        return DefaultElement == null ? false : (rank_id == DefaultElement.RankId);
    }

    public bool IsDefault( WvWRankElement ele )
    {
        return DefaultElement == null ? false : (ele.RankId == DefaultElement.RankId);
    }

    public WvWRankElement[] GetElementsExceptDetault()
    {
        // With no default rank found, every element is returned.
        return FindAllInternal( (check) => !IsDefault( check ) ).ToArray();
    }

    public int GetNextRank( int rank_id )
    {
        // Returns the rank whose RankCondition equals rank_id, or -1 when none does; e.g. if rank
        // 3 has RankCondition 2, GetNextRank(2) returns 3.
        WvWRankElement ele = FindInternal( ( check ) => check.RankCondition == rank_id );

        if ( ele != null )
        {
            return ele.RankId;
        }
        return -1;
    }

    public enum RankTable
    {
        /// <summary>
        /// Starting at 1 makes the members run from 1 to 6; Nothing is the id that DefaultElement
        /// looks up.
        /// </summary>
        Nothing = 1,
        Adventurer,
        Researcher,
        Knight,
        Commander,
        Ultimater
    }

}

/// <summary>
/// The six stats are set once by the constructor; only Name and RankCondition have setters, which
/// lets the loader fill them afterwards and overwrite the name with a translation.
/// </summary>
public class WvWRankElement
{
    private int rank_id;
    private int defeat_player_count;
    private int destroy_obelisk_count;
    private int destroy_core_count;
    private int play_time;
    private int cost_crystal;

    private string name;

    private int rank_condition;

    public WvWRankElement( int rank_id, int defeat_player_count, int destroy_obelisk_count, int destroy_core_count, int play_time, int cost_crystal )
    {
        this.rank_id = rank_id;
        this.defeat_player_count = defeat_player_count;
        this.destroy_obelisk_count = destroy_obelisk_count;
        this.destroy_core_count = destroy_core_count;
        this.play_time = play_time;
        this.cost_crystal = cost_crystal;
    }

    public int RankId
    {
        get
        {
            return rank_id;
        }
    }

    public int DefeatPlayerCount
    {
        get
        {
            return defeat_player_count;
        }
    }

    public int DestroyObeliskCount
    {
        get
        {
            return destroy_obelisk_count;
        }
    }

    public int DestroyCoreCount
    {
        get
        {
            return destroy_core_count;
        }
    }

    public int PlayTime
    {
        get
        {
            return play_time;
        }
    }

    public int CostCrystal
    {
        get
        {
            return cost_crystal;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public int RankCondition
    {
        get
        {
            return rank_condition;
        }
        set
        {
            rank_condition = value;
        }
    }

}
