/// <summary>
/// バイト配列操作.
/// </summary>
public static class BinUtil
{
	/// <summary>
	/// 2バイトの値をビッグエンディアンで書き込む.
	/// </summary>
	public static void SetShortBe(byte[] buf, int offset, int value)
	{
		buf[offset] = (byte)(value >> 8);
		buf[offset + 1] = (byte)value;
	}
}
