/// <summary>
/// 擬似入力ストリーム.
/// </summary>
public interface InputStream
{
	/// <summary>
	/// 読み込み.
	/// </summary>
	/// <returns>読み込んだデータ、終わりなら -1</returns>
	int read();

	/// <summary>
	/// 読み込み.
	/// </summary>
	/// <returns>読み込んだデータ、終わりなら -1</returns>
	int read(byte[] data, int index, int length);

	/// <summary>
	/// 読み込み可能なサイズ.
	/// </summary>
	int available();

	/// <summary>
	/// 読み飛ばし.
	/// </summary>
	int skip(int x);

    /// <summary>
    /// 再生位置の変更.
    /// </summary>
    /// <param name="pos">再生位置 (byte). </param>
    /// <returns>成否 </returns>
    bool seek(int pos);

    /// <summary>
    /// 長さの取得 (byte).
    /// </summary>
    int length();
}
