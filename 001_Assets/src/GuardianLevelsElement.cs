/// <summary>
/// Holds one level row: the level number, the experience needed to reach it, and the status points
/// granted.
/// </summary>
public class GuardianLevelsElement
{
	public short level;

	public int exp;
    
    /// <summary>
    /// 獲得ステータスポイント数.
    /// </summary>
    public int point;
    
    public GuardianLevelsElement()
    {
        this.level = 0;
        this.exp = 0;
        this.point = 0;
    }
}
