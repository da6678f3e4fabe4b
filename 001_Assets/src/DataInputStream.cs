/// <summary>
/// データ入力ストリーム (Java 形式).
/// </summary>
public class DataInputStream
{
	private InputStream input;

	public DataInputStream(InputStream input)
	{
		this.input = input;
	}

	/// <summary>
	/// length バイトに達するか終端まで読み込む.
	/// </summary>
	/// <returns>読み込んだサイズ、終わりなら -1</returns>
	public int read(byte[] data, int index, int length)
	{
		int total = 0;
		while (total < length)
		{
			int n = input.read(data, index + total, length - total);
			if (n <= 0)
			{
				break;
			}
			total += n;
		}
		return (total == 0 && length > 0) ? -1 : total;
	}

	/// <summary>
	/// 読み込み可能なサイズ.
	/// </summary>
	public int available()
	{
		return input.available();
	}
}
