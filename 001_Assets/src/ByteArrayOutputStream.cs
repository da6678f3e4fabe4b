using System;

/// <summary>
/// バイト配列への出力ストリーム.
/// </summary>
public class ByteArrayOutputStream : OutputStream
{
	private byte[] buf = new byte[64];
	private int count;

	public void write(int byteValue)
	{
		Reserve(1);
		buf[count++] = (byte)byteValue;
	}

	public void write(byte[] bytes, int offset, int length)
	{
		Reserve(length);
		Buffer.BlockCopy(bytes, offset, buf, count, length);
		count += length;
	}

	/// <summary>
	/// 書き込んだデータのコピーを返す.
	/// </summary>
	public byte[] toByteArray()
	{
		byte[] ret = new byte[count];
		Buffer.BlockCopy(buf, 0, ret, 0, count);
		return ret;
	}

	private void Reserve(int size)
	{
		if (count + size > buf.Length)
		{
			Array.Resize(ref buf, Math.Max(buf.Length * 2, count + size));
		}
	}
}
