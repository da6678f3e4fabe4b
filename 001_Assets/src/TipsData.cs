/*
 * Loads tip texts from a versioned binary stream into an array, then picks or lists the tips that
 * match a player level. Create wraps the bytes in a stream. The stream overload calls dispose
 * first, then reads the header, the count and each element at its indexed position. Fields added
 * in later versions are read only when the header version allows, and the text is replaced by a
 * localized string outside Japanese.
 */
using System.Collections.Generic;

using Avabel;

using UnityEngine;



//TIPSマスタデータ

public class TipsData : ICreate

{

	/////////////////////////////////////////////////////////////////

	//		フィールド定義		:

	/////////////////////////////////////////////////////////////////



	//-----	インスタンス情報	:

	public	int		element_count;		// 要素の数

	/// <summary>
	/// Stays null when the count read is zero or negative, and GetRandomTips and FindAll treat that
	/// as having no tips.
	/// </summary>
	public	TipsElement[]	elements;		// 要素データ





	/////////////////////////////////////////////////////////////////

	//		コンストラクタ／デストラクタ		:

	/////////////////////////////////////////////////////////////////



	//-------------------------------------------------------------------------

	// 機　能：コンストラクタ

	// 引　数：なし

	// 返り値：なし

	// 備　考：なし

	//-------------------------------------------------------------------------

	public TipsData()

	{

		// 各情報初期化

		element_count   = 0;

		elements        = null;

	}



	/////////////////////////////////////////////////////////////////

	//		パブリック関数		:

	/////////////////////////////////////////////////////////////////

	/**

	 * 生成.

	 * @param bytes 読み込んだBytes.

	 * @return 成功したらtrue

	 */

	public bool Create(byte[] bytes)

	{

		return create(bytes, bytes.Length); // 単純に読んでそのまま渡す

	}



	/// <summary>
	/// size bounds how much of bytes the stream exposes, and Create passes the full array length.
	/// </summary>
	public bool create(byte[] bytes, int size)

	{

		ByteArrayInputStream bis = new ByteArrayInputStream(bytes, size);

		if (bis == null)

		{

			return false;

		}

		bool ret = create( bis );

		

		bis = null;

		

		return ret;

	}



	public bool create(InputStream ist)

	{



		// Clearing first means a reload whose count is zero leaves elements null rather than
		// keeping the previous array.
		dispose();



		FileDataInputStream fdis = new FileDataInputStream(ist);



		short version;

		fdis.readHeader(out version); // バージョン



		element_count = fdis.readInt();	// データの個数

		if(element_count > 0)

		{

			// 要素データを作成

			elements = new TipsElement[element_count];

		}



		for(int i = 0; i < element_count; i++)

		{



			fdis.seekElementAt(i);

			TipsElement elem = elements[i] = new TipsElement();



			// ID

			elem.id = fdis.readShort();



			// 文字列

			elem.text = fdis.readUtf8Len2();



			// Version 0 data has no level range, version 1 adds lv_min and lv_max, and version 2
			// also adds an image path; older data leaves these fields at their defaults.
			if (version >= 1)

			{

				elem.lv_min = fdis.readShort();

				elem.lv_max = fdis.readShort();

			}

			

			if (version >= 2)

			{

				elem.image_resource_path = fdis.readUtf8Len1();

			}

			string str;

			// ローカル言語版なら変更

			if(StringTable.languageType != LanguageType.Japanese &&

			   StringTable.XlsDataDictionary.TryGetValue("Tips" + elem.id + "_" + "1", out str)

			   )

			{

				// The localized text comes from the key Tips<id>_1, so id 7 gives Tips7_1, and a
				// missing key keeps the stored text.
				elem.text				 = str;

			}

		}



		return true;

	} // END : create



	/**

	 * 削除

	 */

	public void dispose()

	{

		// 要素削除

		if( elements != null )

		{

			for( int i = 0 ; i < element_count ; i ++ )

			{

				if( elements[ i ] != null )

				{

					elements[ i ] = null;

				}

			}

			elements = null;

			element_count = 0;

		}

	} // END : dispose



	/// <summary>

	/// ランダムな文字列の取得

	/// </summary>

	/// <returns></returns>

	public string GetRandomTips( int nowPlLv )

	{

		// Returns an empty string when there are no elements or when no tip matches the level.
		string elemString = string.Empty;



		if( elements != null ) {

			// プレイヤーレベルは 1~ 999を入れたこととする

			nowPlLv = Mathf.Clamp(nowPlLv, 1, 999);



			List<int> validIdList = new List<int>();

			for (int i = 0; i < elements.Length; i++)

			{

				TipsElement checkElement = elements[i];

				if(checkElement.IsMatchPlayerLevel(nowPlLv))

				{

					validIdList.Add(i);

				}

			}



			if(validIdList.Count > 0)

			{

				// Random.Range with int bounds excludes the upper bound, so each matching tip is
				// equally likely. With 3 matches, for example, the index is 0, 1 or 2.
				int index = UnityEngine.Random.Range(0, validIdList.Count);



				int idx = validIdList[index];



				elemString = elements[ idx ].text;

			}

		}



		return elemString;

	}



	/// <summary>
	/// Unlike GetRandomTips, the level is not clamped here. When nothing matches, the elements
	/// array itself is returned instead of an empty one, and when elements is null the result is an
	/// empty array.
	/// </summary>
	public TipsElement[] FindAll(int player_level)

	{

		List<TipsElement> retVal = new List<TipsElement>();



		if( elements != null )

		{

			foreach (var element in elements)

			{

				if (element.IsMatchPlayerLevel(player_level))

				{

					retVal.Add(element);

				}

			}



			if (retVal.Count == 0)

			{

				return elements;

			}

		}



		return retVal.ToArray();

	}

}
