/// <summary>
/// Holds a level capacity value, which starts at zero.
/// </summary>
public class GameStatus
{
	public int levelCapacity = 0;
}
