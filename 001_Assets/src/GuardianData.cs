/// <summary>
/// ガーディアン情報.
/// </summary>
public struct GuardianData
{
    public long uid;
    public int mob_no;
    public string name;
    public int lock_flg;
    public int taking_state;
    public int mhp;
    public int atk;
    public int matk;
    public int def;
    public int mdef;
    public int cri;
    public int exp;
    public string status_text;
}

/// <summary>
/// ガーディアン受取情報.
/// </summary>
public struct GuardianGetData
{
    /// <summary>
    /// モブNO.
    /// </summary>
    public int mob_no;

    public bool first;
}

/// <summary>
/// ガーディアン広場配布物品データ.
/// </summary>
public struct GuardianDeliveData
{
    /// <summary> 物品NO.  </summary>
    public int item_no;
    /// <summary> 物品個数.  </summary>
    public int amout;
    /// <summary> ガーディアンのFLAG.  </summary>
    public int guardian;
}
