/// <summary>
/// 擬似出力ストリーム.
/// </summary>
public interface OutputStream
{
	void write(int byteValue);
	void write(byte[] bytes, int offset, int length);
}
