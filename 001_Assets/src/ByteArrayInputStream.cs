using System;
using System.IO;

/// <summary>
/// バイト配列の入力ストリーム.
/// 擬似入力ストリーム(InputStream)であり、System.IO.Stream としても読める.
/// </summary>
public class ByteArrayInputStream : Stream, InputStream
{
	private byte[] buf;
	private int count;
	private int pos;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="buf">データ</param>
	/// <param name="size">有効なサイズ (byte)</param>
	public ByteArrayInputStream(byte[] buf, int size)
	{
		this.buf = buf;
		this.count = Math.Min(size, buf.Length);
		this.pos = 0;
	}

	public int read()
	{
		return (pos < count) ? buf[pos++] : -1;
	}

	public int read(byte[] data, int index, int length)
	{
		if (pos >= count)
		{
			return (length == 0) ? 0 : -1;
		}
		int n = Math.Min(length, count - pos);
		Buffer.BlockCopy(buf, pos, data, index, n);
		pos += n;
		return n;
	}

	public int available()
	{
		return count - pos;
	}

	public int skip(int x)
	{
		int n = Math.Max(0, Math.Min(x, count - pos));
		pos += n;
		return n;
	}

	public bool seek(int pos)
	{
		if (pos < 0 || pos > count)
		{
			return false;
		}
		this.pos = pos;
		return true;
	}

	public int length()
	{
		return count;
	}

	// System.IO.Stream

	public override bool CanRead { get { return true; } }
	public override bool CanSeek { get { return true; } }
	public override bool CanWrite { get { return false; } }
	public override long Length { get { return count; } }

	public override long Position
	{
		get { return pos; }
		set { Seek(value, SeekOrigin.Begin); }
	}

	public override int Read(byte[] buffer, int offset, int size)
	{
		return Math.Max(0, read(buffer, offset, size));
	}

	public override int ReadByte()
	{
		return read();
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		long to = (origin == SeekOrigin.Begin) ? offset : (origin == SeekOrigin.Current) ? pos + offset : count + offset;
		if (!seek((int)to))
		{
			throw new IOException("seek out of range: " + to);
		}
		return pos;
	}

	public override void Flush()
	{
	}

	public override void SetLength(long value)
	{
		throw new NotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int size)
	{
		throw new NotSupportedException();
	}
}
