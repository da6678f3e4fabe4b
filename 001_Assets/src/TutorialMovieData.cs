/*
 * Loads tutorial movie records from a binary master data stream into an array and looks them up by
 * id. Create passes the whole byte array to create(bytes, size), which wraps it in a stream for
 * create(InputStream). That method first releases any previous contents, then reads a header, a
 * count and one record per index. Outside Japanese, each name may be replaced from StringTable's
 * localized dictionary. find and addIdList scan the array in order and rely on create having run
 * first.
 */
using System.Collections.Generic;

/// <summary>
/// チュートリアルチャプター動画データコンテナクラス
/// </summary>
public class TutorialMovieData : Avabel.ICreate
{
	/// <summary> 要素数 </summary>
	public int element_count;
	/// <summary> 動画要素 </summary>
	public TutorialMovieElement [] elements;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public TutorialMovieData ()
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
	/// <param name="ist">Ist.</param>
	public bool create (InputStream ist)
	{
		//	解放しておく
		dispose();
		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		if (element_count > 0) {
			// When the count is zero or negative the array stays null and the loop below never
			// runs, so find returns null and addIdList adds nothing.
			elements = new TutorialMovieElement  [element_count];
		}
		for (int i = 0; i < element_count; i++) {
			dis.seekElementAt(i);
			
			TutorialMovieElement element = elements[i] = new TutorialMovieElement();
			
			element.Id = dis.readInt();
			element.Name = dis.readUtf8Len1();
			element.Path = dis.readUtf8Len1();
			element.PlayTime = dis.readInt();
			element.ControlMode = dis.readInt();
			element.PlayStyle = dis.readInt();
			
			if(StringTable.languageType != LanguageType.Japanese) {
				string name;

				// Two key forms are tried in turn: for Id 42, first "TutorialMovie000042_1" and
				// then "TutorialMovie42_1"; if neither exists, the name read from the stream is
				// kept.
				if(StringTable.XlsDataDictionary.TryGetValue("TutorialMovie" + string.Format("{0:000000}", element.Id) + "_1", out name)
					|| StringTable.XlsDataDictionary.TryGetValue("TutorialMovie" + (element.Id).ToString() + "_1", out name)) {
					element.Name = name;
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
	public TutorialMovieElement find (int Id)
	{
		// Returns the first element whose Id matches, so with duplicate ids the later entries are
		// never found.
		for (int i = 0; i < element_count; i++) {
			if (elements[i].Id == Id) {
				return elements[i];
			}
		}

		return (null);
	}
	/// <summary>
	/// idListを作成
	/// </summary>
	public void addIdList(ref List<int> idList)
	{
		for(int i = 0; i < element_count; i ++)
		{
			idList.Add(elements[i].Id);
		}
	}
}

/// <summary>
/// チュートリアル動画要素クラス
/// </summary>
public class TutorialMovieElement
{
	public string Name;
	public string Path;

	public int Id;
	public int PlayTime;
	public int ControlMode;
	public int PlayStyle;
}
