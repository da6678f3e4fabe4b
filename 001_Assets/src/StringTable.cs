/*
 * Holds the current language and fills two lookups from binary tables read with
 * FileDataInputStream: WordingDataDictionary, keyed by TableData, and XlsDataDictionary, keyed by
 * strings. Names map to TableData through ConvertTable in GetDefined. StringTableLoad and
 * WordingDataLoad are coroutines that give up a frame after about 8 ms of work.
 * SystemWordingDataLoad reads the wording file for the current language in one pass, so
 * languageType must be set before it runs. The label helpers shrink a UILabel's scale so its text
 * fits a size.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

// 文字table、文字テーブル設定
// データをxlsから文字列データテーブルにも読み込んでおく。

public static partial class StringTable
{
	public static LanguageType	languageType {
		get {
			return m_languageType;
		}
		// The setter also passes the language to NguiDynamicFont, so changes should go through
		// this property or SetLanguageType; writing m_languageType directly leaves the font on the
		// old language.
		set{
			m_languageType = value;
			NguiDynamicFont.SetLanguageType(value);
		}
	}
	
	// 定義名からTableDataを引き出す
	static public TableData		GetDefined(string tableData)
	{
		TableData data = TableData.NONE_DATA;
		// On a miss TryGetValue sets data to default(TableData), which need not be NONE_DATA, so
		// the else branch returns NONE_DATA explicitly.
		if(ConvertTable.TryGetValue(tableData, out data))
		{
			return data;
		}
		else
		{
			return TableData.NONE_DATA;
		}
	}

	// 言語セット
	static public void SetLanguageType(LanguageType langType)
	{
		languageType = langType;
	}


	static public string	GetStringTable(TableData tableData)
	{
		string val = null;

		try {
			// The indexer throws KeyNotFoundException for an absent key; the catch turns any
			// failure into an empty string, so callers never get null here.
			val = WordingDataDictionary[tableData];
		}
		catch {
			val = string.Empty;
		}

		return val;
	}

	static public string	GetStringTable(int tableData)
	{
		return GetStringTable((TableData)tableData);
	}

	static public string	GetStringTable(ulong tableData)
	{
		return GetStringTable((TableData)tableData);
	}

	// 分類と文言番号で文言を引く
	static public string	Get(STRING_CATEGORY category, int tableData)
	{
		// The category is not used; the lookup depends only on the number.
		return GetStringTable((TableData)tableData);
	}

	// 強化済みアイテム名の色
	public static readonly string WHITE_COLOR = "FFFFFF";

	public static string	GetEnhanceItemColor()
	{
		return "00FF00";
	}

	static public void SetStringTable(TableData tableData, string text)
	{
		// The indexer adds a new entry or overwrites an existing one, unlike the Add calls used
		// while loading, which throw on a duplicate key.
		WordingDataDictionary[tableData] = text;
	}

	// ゲーム初期のStringTableセット
	static public void StringTableSetValue(string name, string val)
	{
		// Names starting with "@" go straight to the table. Other names are first tried as a
		// public static field of StringTable through reflection, and the table is used only if
		// that throws, for example an ArgumentException when the field is not a string. If no
		// field has the name, GetField returns null and nothing is stored.
		if(name.StartsWith("@"))
		{
			TableData tdata = GetDefined(name);

			if(tdata != TableData.NONE_DATA)
			{
				// Dictionary.Add throws ArgumentException if tdata is already present; it is not
				// caught here.
				WordingDataDictionary.Add(tdata, val);
			}
		}
		else
		{
			System.Type type = typeof(StringTable);

			try{
				var fInf = type.GetField(name);

				if(fInf != null)
				{
					fInf.SetValue(type, val);
				}
			}
			catch
			{
				TableData tdata = GetDefined(name);

				if(tdata != TableData.NONE_DATA)
				{
					WordingDataDictionary.Add(tdata, val);
				}
			}
		}
	}
	
	static public void StringTableSetValue2(string name, string val)
	{
		TableData tdata = GetDefined(name);

		if(tdata != TableData.NONE_DATA)
		{
			// Duplicate ids throw from Add. WordingDataLoad clears the table first, so only a
			// repeat within one file reaches this.
			WordingDataDictionary.Add(tdata, val);
		}
	}

	// 項目指定で設定された値を文字列として取り出す
	static public string	StringTableGetValue(string name)
	{
		TableData tdata = GetDefined(name);

		return GetStringTable(tdata);
	}

	/// <summary>
	/// Each record holds a file name, an id and five values. Each non-empty value is stored under
	/// file name + id + "_n", for example "item" + "10" + "_3" gives "item10_3".
	/// </summary>
	static public IEnumerator	StringTableLoad(byte[] bytes, int size)
	{
		// file open
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes,size);
		if(null == bis)
		{
			yield break;
		}

		// reader初期設定
		FileDataInputStream dis = new FileDataInputStream(bis);

		// ヘッダ部分読み飛ばし
		dis.readHeader();

		// データ数取得
		int num = dis.readInt();

		System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch ();
		sw.Start ();
		// データをXLS定義装置に格納する
		for(int i=0; i<num; ++i)
		{
			// 指定エレメントまで移動
			dis.seekElementAt(i);

			// データ取得
			string file_name = dis.readUtf8Len1();
			string id = dis.readUtf8Len1();
			string val1 = dis.readUtf8Len2();
			string val2 = dis.readUtf8Len2();
			string val3 = dis.readUtf8Len2();
			string val4 = dis.readUtf8Len2();
			string val5 = dis.readUtf8Len2();

			// A duplicate key makes Add throw, and the catch ends that record, so its later
			// columns are not added.
			try {
				if(val1 != string.Empty)
				{
					XlsDataDictionary.Add(file_name+id+"_1",val1);
				}
				if(val2 != string.Empty)
				{
					XlsDataDictionary.Add(file_name+id+"_2",val2);
				}
				if(val3 != string.Empty)
				{
					XlsDataDictionary.Add(file_name+id+"_3",val3);
				}
				if(val4 != string.Empty)
				{
					XlsDataDictionary.Add(file_name+id+"_4",val4);
				}
				if(val5 != string.Empty)
				{
					XlsDataDictionary.Add(file_name+id+"_5", val5);
				}

			}
			catch(System.ArgumentException)
			{
			}
			catch(Exception)
			{
			}

			// Time slicing: once 8 ms have passed, yield one frame and restart the clock. If 100
			// records take 1 ms, it yields about every 800 records.
			if (sw.ElapsedMilliseconds >= 8) {
				yield return null;
				sw.Reset();
				sw.Start();
			}
		}
		sw.Stop ();
	}

	public static IEnumerator WordingDataLoad(byte[] bytes, int size, Action<float> dst)
	{
		// Cleared first so a reload starts empty, since Add would otherwise throw on ids loaded
		// before.
		WordingDataDictionary.Clear ();

		// file open
		ByteArrayInputStream bis = new ByteArrayInputStream(bytes,size);
		if(null == bis)
		{
			yield break;
		}

		// reader初期設定
		FileDataInputStream dis = new FileDataInputStream(bis);

		// ヘッダ部分読み飛ばし
		dis.readHeader();

		// データ数取得
		int num = dis.readInt();

		System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch ();
		sw.Start ();
		// データを文言テーブルに格納する
		for(int i=0; i<num; ++i)
		{
			// 指定エレメントまで移動
			dis.seekElementAt(i);

			// データ取得
			string id = dis.readUtf8Len1();
			string wording = dis.readUtf8Len2();

			StringTableSetValue2(""+id, wording);

			if (sw.ElapsedMilliseconds >= 8) {
				// Reports progress before yielding, e.g. i = 250 of num = 1000 gives 0.25. If num
				// is 0 the loop is skipped and only 1.0 is sent, so there is no division by zero.
				dst (i / (float)num);
				yield return null;
				sw.Reset();
				sw.Start();
			}
		}
		sw.Stop ();
		dst (1.0f);
		yield break;
	}

	static private string	GetSystemWordingsPathOnLanguage()
	{
		string path = string.Empty;

		if(languageType == LanguageType.Japanese)
		{
			path = "data/JapaneseWordings";
		}
		else if(languageType == LanguageType.Korean)
		{
			path = "data/KoreanWordings";
		}
		else if(languageType == LanguageType.Chinese)
		{
			path = "data/ChineseWordings";
		}
		else if (languageType == LanguageType.Taiwanese) {
			path = "data/TaiwaneseWordings";
		} else if (languageType == LanguageType.Thai) {
			path = "data/ThaiWordings";
		} else if (languageType == LanguageType.French) {
			path = "data/FrenchWordings";
		} else if (languageType == LanguageType.German) {
			path = "data/GermanWordings";
		} else if (languageType == LanguageType.Portuguese) {
			path = "data/PortugueseWordings";
		} else if (languageType == LanguageType.Russian) {
			path = "data/RussianWordings";
		} else if (languageType == LanguageType.Spanish) {
			path = "data/SpanishWordings";
		}
		else if(languageType == LanguageType.English)
		{
			path = "data/EnglishWordings";
		}
		else
		{
			// Any language without its own branch falls back to the Japanese file.
			path = "data/JapaneseWordings";
		}
		return path;
	}

	public static string	GetLanguageZipName()
	{
		string name = string.Empty;

		switch (languageType) {
		case LanguageType.Korean:
			name = "KoreanLanguage.zip";
			break;
		case LanguageType.Chinese:
			name = "ChineseLanguage.zip";
			break;
		case LanguageType.Taiwanese:
			name = "TaiwaneseLanguage.zip";
			break;
		case LanguageType.Thai:
			name = "ThaiLanguage.zip";
			break;
		case LanguageType.French:
			name = "FrenchLanguage.zip";
			break;
		case LanguageType.German:
			name = "GermanLanguage.zip";
			break;
		case LanguageType.Portuguese:
			name = "PortugueseLanguage.zip";
			break;
		case LanguageType.Russian:
			name = "RussianLanguage.zip";
			break;
		case LanguageType.Spanish:
			name = "SpanishLanguage.zip";
			break;
		case LanguageType.English:
			name = "EnglishLanguage.zip";
			break;
		default:
			// Japanese has no case of its own and is covered by the default, as are any other
			// values.
			name = "JapaneseLanguage.zip";
			break;
		}

		return name;
	}

	public static void SystemWordingDataLoad()
	{
		string path = GetSystemWordingsPathOnLanguage();

		FileDataInputStream dis = CommonUtilBase.OpenFileDataInputStream(path);
		dis.readHeader();

		int num = dis.readInt();
		for(int i=0; i<num; ++i)
		{
			dis.seekElementAt(i);
			string id = dis.readUtf8Len1();
			string wording = dis.readUtf8Len2();
			
			// Uses StringTableSetValue, so ids without "@" may set a static string field instead
			// of a table entry.
			StringTableSetValue(""+id, wording);
		}
	}

	public static void	LabelSizeCheck(ref UILabel label, float x_maxSize, float y_maxSize, bool flag)
	{
		Vector3 scale = label.transform.localScale;
		// The drawn size is relativeSize times localScale on each axis. If relativeSize.x is 200,
		// scale.x is 1 and x_maxSize is 150, scale.x becomes 0.75.
		Vector3 new_size = new Vector3(label.relativeSize.x*scale.x,
		                               label.relativeSize.y*scale.y);

		bool adjust_flag = false;

		if(new_size.x > x_maxSize)
		{
			scale.x *= (x_maxSize/new_size.x);
			adjust_flag = true;
		}
		if(new_size.y > y_maxSize)
		{
			scale.y *= (y_maxSize/new_size.y);
			adjust_flag = true;
		}

		// With flag set, both axes take the smaller factor, so the text keeps its aspect ratio.
		if((flag==true)&&(adjust_flag==true)) {
			float min = Mathf.Min(scale.x, scale.y);
			scale = new Vector3 (min, min, scale.z);
		}

		// The scale is only ever reduced; a label that already fits is not enlarged.
		if(adjust_flag) {
			label.transform.localScale = scale;
		}
	}
	
	public static void	ButtonLabelSizeCheck(GameObject button, float offset, bool flag)
	{
		Transform parent = button.transform;
		// GetComponentInChildren also searches the button itself and returns only the first match,
		// so the first UILabel and UISlicedSprite found are used.
		UILabel lab = parent.GetComponentInChildren<UILabel>();
		UISlicedSprite sprite = parent.GetComponentInChildren<UISlicedSprite>();

		if(lab == null || sprite == null) {
			return;
		}

		Vector3 scale = lab.transform.localScale;
		Vector3 scale2 = sprite.transform.localScale;
		Vector3 new_size = new Vector3(lab.relativeSize.x*scale.x,
		                               lab.relativeSize.y*scale.y);
		
		// The sprite's localScale, reduced by offset on each axis, is the size limit: a 120 by 40
		// sprite with offset 10 allows 110 by 30.
		scale2 = new Vector3(scale2.x-offset, scale2.y-offset, scale2.z);

		bool adjust_flag = false;
		
		if(new_size.x > scale2.x)
		{
			scale.x *= (scale2.x/new_size.x);
			adjust_flag = true;
		}
		if(new_size.y > scale2.y)
		{
			scale.y *= (scale2.y/new_size.y);
			adjust_flag = true;
		}

		if((flag==true)&&(adjust_flag==true)) {
			float min = Mathf.Min(scale.x, scale.y);
			scale = new Vector3 (min, min, scale.z);
		}

		if(adjust_flag) {
			lab.transform.localScale = scale;
		}
	}

	public static string TrimDoubleQuotes(string _base_text)
	{
		// Removes at most one double quote at the start and one at the end; quotes inside the text
		// stay, so "\"a\"b\"" becomes a"b.
		return System.Text.RegularExpressions.Regex.Replace(_base_text, "^\"|\"$", "");
	}
}
