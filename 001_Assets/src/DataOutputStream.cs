/// <summary>
/// データ出力ストリーム (Java 形式、ビッグエンディアン).
/// </summary>
public class DataOutputStream
{
	private OutputStream output;

	public DataOutputStream(OutputStream output)
	{
		this.output = output;
	}

	public void write(byte[] bytes, int offset, int length)
	{
		output.write(bytes, offset, length);
	}

	public void writeByte(int v)
	{
		output.write(v & 0xFF);
	}

	public void writeShort(int v)
	{
		output.write((v >> 8) & 0xFF);
		output.write(v & 0xFF);
	}

	public void writeInt(int v)
	{
		writeShort(v >> 16);
		writeShort(v);
	}

	public void writeLong(long v)
	{
		writeInt((int)(v >> 32));
		writeInt((int)v);
	}
}
