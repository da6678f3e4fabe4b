/// <summary>
/// 2つの値の組
/// </summary>
public class PairValue<T1, T2>
{
	public T1 value1;
	public T2 value2;

	public PairValue(T1 value1, T2 value2)
	{
		this.value1 = value1;
		this.value2 = value2;
	}
}
