/// <summary>
/// One facility row. Its type holds an eType value as an int, which
/// GuildGuardianFacilityExpElement.GetExp and GuildGuardianFacilityExpData.find compare against the
/// enum values 0 through 7. UNKNOWN uses 99999, which lies outside that range.
/// </summary>
public class GuildGuardianFacilityElement
{
    public enum eType
    {
        // サーバーと情報を合わせる必要がある
        UNKNOWN     = 99999,
        HP          = 0,
        ATK         = 1,
        MATK        = 2,
        DEF         = 3,
        MDEF        = 4,
        CRI         = 5,
        CAGE        = 6,        // 攻撃停止無効
        REVIVAL_GP  = 7,
    }

    public int no;

    public string name;

    public int rank;

    public int check_skill_type;

    public int check_skill_lv;

    public long exp_long;

    public int type;

    public int value;

    public string text;

    public GuildGuardianFacilityElement()
    {
        this.name = string.Empty;
        this.text = string.Empty;
        this.no = 0;
        this.rank = 0;
        this.check_skill_type = 0;
        this.check_skill_lv = 0;
        this.exp_long = 0;
        this.type = 0;
        this.value = 0;
    }
}
