/// <summary>
/// Holds one mob's display and stat values. scale starts at 1.0 while every other field starts at
/// 0, so rows without the version 1 stats keep those defaults.
/// </summary>
public class GuildGuardianInfoListElement
{
    public int mob_no;

    public int cost_gp;

    public float y_correction;

    public float scale;

    public float hp;

    public float atk;

    public float matk;

    public float def;

    public float mdef;

    public float cri;

    public GuildGuardianInfoListElement()
    {
        this.mob_no = 0;
        this.cost_gp = 0;
        this.y_correction = 0;
        this.scale = 1.0f;
        this.hp = 0.0f;
        this.atk = 0.0f;
        this.matk = 0.0f;
        this.def = 0.0f;
        this.mdef = 0.0f;
        this.cri = 0.0f;
    }
}
