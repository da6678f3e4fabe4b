/// <summary>
/// One row of a pet exp table, giving the total exp and points at a level.
/// </summary>
public class PetLevelsElement
{
	public int	table_no;
	public short level;
	public int	total_exp;
	public int	point;
	
	public PetLevelsElement() 
	{
		this.table_no = 0; this.level = 0; this.total_exp = 0; this.point = 0;
	}
}
