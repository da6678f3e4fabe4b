using System;
using System.IO;
using System.Text;

/// <summary>
/// パケット本体の読み込み (ビッグエンディアン、Java 形式).
/// </summary>
public class BinaryInputStream
{
	public DataInputStream mStream;

	private byte[] work = new byte[8];

	public BinaryInputStream(DataInputStream stream)
	{
		mStream = stream;
	}

	private byte[] Fill(int size)
	{
		if (mStream.read(work, 0, size) < size)
		{
			throw new EndOfStreamException();
		}
		return work;
	}

	public bool EndOfStream()
	{
		return mStream.available() <= 0;
	}

	public byte ReadByte()
	{
		return Fill(1)[0];
	}

	public int ReadByteAsInt()
	{
		return ReadByte();
	}

	public bool ReadByteAsBool()
	{
		return ReadByte() != 0;
	}

	/// <summary>
	/// bool は 1byte.
	/// </summary>
	public bool ReadBool()
	{
		return ReadByte() != 0;
	}

	public short ReadShort()
	{
		var b = Fill(2);
		return (short)((b[0] << 8) | b[1]);
	}

	public int ReadShortAsInt()
	{
		return ReadShort() & 0xFFFF;
	}

	public int ReadInt()
	{
		var b = Fill(4);
		return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
	}

	public long ReadLongLong()
	{
		long hi = (uint)ReadInt();
		long lo = (uint)ReadInt();
		return (hi << 32) | lo;
	}

	/// <summary>
	/// IEEE754 単精度 (ビッグエンディアン).
	/// </summary>
	public float ReadJavaFloat()
	{
		return BitConverter.Int32BitsToSingle(ReadInt());
	}

	public float ReadFloat()
	{
		return ReadJavaFloat();
	}

	/// <summary>
	/// UTF-8 文字列. 長さは lengthUseTwoBytes が true なら 2byte、false なら 1byte.
	/// </summary>
	public string ReadStdString(bool lengthUseTwoBytes = false)
	{
		int length = lengthUseTwoBytes ? ReadShortAsInt() : ReadByteAsInt();
		byte[] bytes = new byte[length];
		if (mStream.read(bytes, 0, length) < length)
		{
			throw new EndOfStreamException();
		}
		return Encoding.UTF8.GetString(bytes);
	}
}
