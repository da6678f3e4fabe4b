/// <summary>
/// ワードNG名データコンテナクラス
/// </summary>
public class WordNGNameData {

	/// <summary> 要素数 </summary>
	public int element_count;
	/// <summary> ワード要素 </summary>
	public WordNGNameElement [] elements;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public WordNGNameData ()
	{
		// 初期化
		element_count = 0;
		elements = null;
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
		
		// The header version is not kept, since each record holds only one name.
		dis.readHeader();
		
		element_count = dis.readInt();
		
		if (element_count > 0) {
			elements = new WordNGNameElement  [element_count];
		}
		for (int i = 0; i < element_count; i++) {
			dis.seekElementAt(i);
			
			WordNGNameElement element = elements[i] = new WordNGNameElement();
			
			element.NGName = dis.readUtf8Len1();
			
			if(StringTable.languageType != LanguageType.Japanese) {
				string data;

				// Localized keys use the 1-based record position, not a stored id: the first
				// record tries "WordNGNames0001_1" and then "WordNGNames1_1", so reordering the
				// data changes which translation applies.
				if((StringTable.XlsDataDictionary.TryGetValue("WordNGNames" + string.Format("{0:0000}", (i+1)) + "_1", out data)) 
				   || (StringTable.XlsDataDictionary.TryGetValue("WordNGNames" + (i+1) + "_1", out data))) {
					element.NGName = data;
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
		// Only resets element_count when an array exists; a count of zero already means no array
		// was made.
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
		// Returns true when the given name contains any NG word as a substring; for example, the
		// name "fooBAR" matches the word "BAR". Contains(string) compares ordinally, so the check
		// is case-sensitive.
		for (int i = 0; i < element_count; i++) {

			if(name.Contains(elements[i].NGName)) {
				return true;
			}
		}
		return (false);
	}
}

public class WordNGNameElement
{
	public string NGName;
}
