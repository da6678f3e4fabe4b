using System;
using System.Text;

/// <summary>
/// パケット本体の書き込み (ビッグエンディアン、Java 形式).
/// </summary>
public class BinaryOutputStream
{
	private DataOutputStream mStream;

	public BinaryOutputStream(DataOutputStream stream)
	{
		mStream = stream;
	}

	public void WriteByte(int b)
	{
		mStream.writeByte(b);
	}

	/// <summary>
	/// bool は 1byte.
	/// </summary>
	public void WriteBool(bool b)
	{
		mStream.writeByte(b ? 1 : 0);
	}

	public void WriteShort(int s)
	{
		mStream.writeShort(s);
	}

	public void WriteInt(int i)
	{
		mStream.writeInt(i);
	}

	public void WriteLongLong(long l)
	{
		mStream.writeLong(l);
	}

	/// <summary>
	/// IEEE754 単精度をビッグエンディアンで書き込む.
	/// </summary>
	public void WriteJavaFloat(float f)
	{
		mStream.writeInt(BitConverter.SingleToInt32Bits(f));
	}

	public void WriteDouble(double d)
	{
		mStream.writeLong(BitConverter.DoubleToInt64Bits(d));
	}

	/// <summary>
	/// UTF-8 文字列. 長さは lengthUseTwoBytes が true なら 2byte、false なら 1byte.
	/// </summary>
	public void WriteStdString(string str, bool lengthUseTwoBytes = false)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		if (lengthUseTwoBytes)
		{
			mStream.writeShort(bytes.Length);
		}
		else
		{
			mStream.writeByte(bytes.Length);
		}
		mStream.write(bytes, 0, bytes.Length);
	}
}
