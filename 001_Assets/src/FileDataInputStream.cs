using System;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// マスターデータ(.dat/.bytes)の読み込み (ビッグエンディアン).
/// 形式:
///   ヘッダ   short バージョン, int 要素位置表のオフセット (0 = 位置表なし)
///   int      要素数
///   要素     要素数分の可変長データ (先頭から順に並ぶ)
///   位置表   要素数分の int (各要素の先頭オフセット、ファイル先頭から)
/// 要素 i の終わりは要素 i+1 の先頭 (最後の要素は位置表の先頭).
/// </summary>
public class FileDataInputStream
{
	private InputStream input;
	private int tableOffset;
	private int elementEnd = -1;

	public FileDataInputStream(InputStream input)
	{
		this.input = input;
	}

	public FileDataInputStream(ByteArrayInputStream input) : this((InputStream)input)
	{
	}

	public FileDataInputStream(Stream stream)
	{
		input = stream as InputStream;
		if (input == null)
		{
			var bytes = new MemoryStream();
			stream.CopyTo(bytes);
			input = new ByteArrayInputStream(bytes.ToArray(), (int)bytes.Length);
		}
	}

	/// <summary>
	/// ヘッダを読み込む.
	/// </summary>
	public void readHeader()
	{
		short version;
		readHeader(out version);
	}

	/// <summary>
	/// ヘッダを読み込む.
	/// </summary>
	/// <param name="version">データのバージョン</param>
	public void readHeader(out short version)
	{
		version = readShort();
		tableOffset = readInt();
	}

	/// <summary>
	/// 要素 index の先頭へ移動する.
	/// </summary>
	public void seekElementAt(int index)
	{
		if (tableOffset <= 0)
		{
			throw new IOException("no element table");
		}
		input.seek(tableOffset + index * 4);
		int start = readInt();
		int end = tableOffset;
		if (tableOffset + (index + 1) * 4 < input.length())
		{
			end = readInt();
		}
		input.seek(start);
		elementEnd = end;
	}

	/// <summary>
	/// 読み込み可能なサイズ. 要素へ移動した後はその要素の残り.
	/// </summary>
	public int available()
	{
		if (elementEnd < 0)
		{
			return input.available();
		}
		return Math.Max(0, elementEnd - (input.length() - input.available()));
	}

	private byte[] read(int size)
	{
		byte[] b = new byte[size];
		int total = 0;
		while (total < size)
		{
			int n = input.read(b, total, size - total);
			if (n <= 0)
			{
				throw new EndOfStreamException();
			}
			total += n;
		}
		return b;
	}

	public byte readByte()
	{
		return read(1)[0];
	}

	public int readByteAsInt()
	{
		return readByte();
	}

	public bool readByteAsBool()
	{
		return readByte() != 0;
	}

	public bool readBool()
	{
		return readByte() != 0;
	}

	public short readShort()
	{
		var b = read(2);
		return (short)((b[0] << 8) | b[1]);
	}

	public int readShortAsInt()
	{
		return readShort() & 0xFFFF;
	}

	public int readInt()
	{
		var b = read(4);
		return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
	}

	public long readLongLong()
	{
		long hi = (uint)readInt();
		long lo = (uint)readInt();
		return (hi << 32) | lo;
	}

	public float readFloat()
	{
		return BitConverter.Int32BitsToSingle(readInt());
	}

	/// <summary>
	/// UTF-8 文字列 (長さ 1byte).
	/// </summary>
	public string readUtf8Len1()
	{
		return Encoding.UTF8.GetString(read(readByteAsInt()));
	}

	/// <summary>
	/// UTF-8 文字列 (長さ 2byte).
	/// </summary>
	public string readUtf8Len2()
	{
		return Encoding.UTF8.GetString(read(readShortAsInt()));
	}

	/// <summary>
	/// 文字列で書かれた整数. 空か数値でなければ defaultValue.
	/// </summary>
	public int readUtf8Len1AsInt(int defaultValue)
	{
		int value;
		return int.TryParse(readUtf8Len1(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}

	/// <summary>
	/// 文字列で書かれた小数. 空か数値でなければ defaultValue.
	/// </summary>
	public float readUtf8Len1AsFloat(float defaultValue)
	{
		float value;
		return float.TryParse(readUtf8Len1(), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}
}
