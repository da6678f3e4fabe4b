/// <summary>
/// Holds a skill's name, level, SP use and texture name in public fields that the constructor sets
/// together.
/// </summary>
public class SkillInfo
{
    public string skillName;
    public int skillLevel;
    public int skillUseSp;
    public string textureName;

    /// <summary>
    /// The constructor leaves these two at 0 until assigned.
    /// </summary>
    public int skillNo;
    public int skillItemNo;

    public SkillInfo(string in_skillName, int in_skillLevel, int in_skillUseSp, string in_textureName)
    {
        this.skillName = in_skillName;
        this.skillLevel = in_skillLevel;
        this.skillUseSp = in_skillUseSp;
        this.textureName = in_textureName;
    }
}
