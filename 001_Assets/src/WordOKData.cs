/// <summary>
/// ワードOKデータコンテナクラス
/// </summary>
public class WordOKData : Avabel.ICreate
{
	/// <summary> 要素数 </summary>
	public int element_count;
	/// <summary> ワード要素 </summary>
	public WordOKElement [] elements;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public WordOKData ()
	{
		// 初期化
		element_count = 0;
		elements = null;
	}
	/// <summary>
	/// 生成(Avabel.ICreateの実装部)
	/// </summary>
	/// <param name="bytes">バイト配列</param>
	public bool Create (byte [] bytes)
	{
		// Uses the whole array length as the size, then follows the same stream path as
		// create(bytes, size).
		return create (bytes, bytes.Length);
	}
	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="bytes">バイト配列</param>
	/// <param name="size">バイト配列のサイズ</param>
	public bool create (byte [] bytes, int size)
	{
		ByteArrayInputStream bis = new ByteArrayInputStream (bytes, size);
		if (bis == null) {
			return false;
		}
		bool s = create (bis);
		bis = null;
		return s;
	}
	/// <summary>
	/// 生成
	/// </summary>
	public bool create (InputStream ist)
	{
		//	解放しておく
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);
		
		// Records here have no version-dependent fields, so the header version is not read out.
		dis.readHeader();
		
		element_count = dis.readInt();
		
		if (element_count > 0) {
			elements = new WordOKElement  [element_count];
		}
		for (int i = 0; i < element_count; i++) {
			dis.seekElementAt(i);
			
			WordOKElement element = elements[i] = new WordOKElement();
			
			element.OKWord = dis.readUtf8Len1();

			if(StringTable.languageType != LanguageType.Japanese) {
				string data;

				// Keys use the 1-based position: the fifth record tries "WordOKs0005_1" and then
				// "WordOKs5_1", and a match replaces the word before any lookup sees it.
				if((StringTable.XlsDataDictionary.TryGetValue("WordOKs" + string.Format("{0:0000}", (i + 1)) + "_1", out data))
					|| (StringTable.XlsDataDictionary.TryGetValue("WordOKs" + (i + 1).ToString() + "_1", out data))) {
					element.OKWord = data;
				}
			}
		}
		return true;
	}
	/// <summary>
	/// 解放
	/// </summary>
	public void dispose ()
	{
		// Clears each slot and drops the array; afterwards find returns false for every input
		// because element_count is zero.
		if(elements != null) {
			for(int i = 0; i < element_count; i ++) {
				if(elements[i] != null) {
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}
	/// <summary>
	/// 検索
	/// </summary>
	/// <param name="name"></param>
	public bool find (string name)
	{
		for (int i = 0; i < element_count; i++) {
			
			// Unlike the NG word check, this needs an exact, case-sensitive match of the whole
			// name, so "ok" does not match "OK".
			if(elements[i].OKWord == name) {
				return true;
			}
		}
		return (false);

	}
}

public class WordOKElement
{
	public string OKWord;
}
