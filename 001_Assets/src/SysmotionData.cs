/*
 * Parses a versioned binary table of motion settings into an array of SysmotionElement and answers
 * lookups by sex number, weapon category and motion type. create(byte[], int) wraps the bytes in a
 * stream and passes it to create(InputStream). That method first calls dispose, then reads the
 * header version and element count, and seeks to each element to read its fields; it reads extra
 * fields only when the version allows. Rows whose weapon category is at or above the dual offset
 * also go into dualList, which findElem scans first when a dual type is given.
 */
using System.Collections.Generic;
using Avabel;

public class SysmotionData : ICreate
{

	/////////////////////////////////////////////////////////////////
	//		フィールド定義		:
	/////////////////////////////////////////////////////////////////

	//-----	インスタンス情報	:
	public	int						element_count;			// 要素の数
	public	SysmotionElement[]		elements;				// 要素データ
	public	List< SysmotionElement >	dualList;			// 二刀流モーション一覧

	/// <summary>
	/// Weapon categories at or above this value mark dual-wield rows. findElem adds it to the
	/// caller's dual type, so dual type 2 matches category 152.
	/// </summary>
	private readonly int DUAL_TYPE_OFFSET = 150;

	/////////////////////////////////////////////////////////////////
	//		コンストラクタ／デストラクタ		:
	/////////////////////////////////////////////////////////////////

	//-------------------------------------------------------------------------
	// 機　能：コンストラクタ
	// 引　数：なし
	// 返り値：なし
	// 備　考：なし
	//-------------------------------------------------------------------------
	public SysmotionData()
	{
		// 各情報初期化
		element_count   = 0;
		elements        = null;
		dualList        = null;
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

		// Clears any earlier load, so a second create call starts from empty state.
		dispose();

		FileDataInputStream fdis = new FileDataInputStream(ist);

		short version;
		fdis.readHeader(out version); // バージョン

		element_count = fdis.readInt();	// データの個数
		// With a count of zero or less, elements stays null and the loop below does not run.
		if (element_count > 0) {
			// 要素データを作成
			elements = new SysmotionElement[element_count];
		}

		// 2刀モーション格納用のリストを保持しておく
		dualList	= new List< SysmotionElement >();

		for (int i = 0; i < element_count; i++) {

			// Each element is read from its own seeked position rather than straight after the
			// previous one.
			fdis.seekElementAt(i);
			SysmotionElement elem = elements[i] = new SysmotionElement();
			// 性別番号
			elem.sex_no = fdis.readByte();

			// 武器カテゴリ
			elem.weapon_category = fdis.readByte();

			// モーション種別
			elem.motion_type = fdis.readUtf8Len1();

			// 格納先のファイルパス
			elem.file_path	= fdis.readUtf8Len1();
			// motion_name is the piece after the first '@', so "a@b@c" gives "b". A path with no
			// '@' yields a one-item array, and this index then throws IndexOutOfRangeException.
			elem.motion_name	= elem.file_path.Split('@')[1];
			elem.animClip	= null;

			// モーションタイプが150以上の場合は二刀モーションデータなので、二刀モーションリストに格納
			if(elem.weapon_category >= DUAL_TYPE_OFFSET)
			{
				dualList.Add(elem);
			}

			// Version 1 and later add the voice type and its start time; for older data these stay
			// at their defaults of null and 0.
			if (version >= 1) {
				//voice変化に伴い開始タイミングも変更可に
				elem.voiceType = fdis.readUtf8Len1();
				elem.voiceStartTime = fdis.readFloat();
			}

			// Version 2 and later add the load-first flag. For older data is_load_first keeps its
			// default of true, so GetFirstLoadMotionElements returns every row.
			if (version >= 2) {
				elem.is_load_first = fdis.readBool();
			}
		}

		return true;
	} // END : create

	/**
	 * 削除
	 */
	public void dispose()
	{
		// 二刀モーションリストを開放
		dualList = null;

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
	/// Search order: when dual_type is nonzero, dualList is scanned for category dual_type + 150.
	/// If nothing matches there, or dual_type is 0, the whole array is scanned. The first match in
	/// file order wins, and the method returns null if none is found.
	/// </summary>
	public SysmotionElement findElem(byte sex_no, byte weapon_category, byte dual_type, string motion_type)
	{
		// 武器カテゴリが二刀流なら、二刀モーションリストから検索
		if(dual_type > 0)
		{
			foreach(SysmotionElement elem in dualList)
			{
				if(elem.sex_no == sex_no && elem.weapon_category == dual_type + DUAL_TYPE_OFFSET && elem.motion_type == motion_type)
				{
					return ( elem );
				}

			}
		}
		for(int i = 0; i < element_count; i++)
		{
			if(elements[i].sex_no == sex_no)
			{
				// Category 255 matches any requested weapon category.
				if(elements[i].weapon_category == weapon_category || elements[i].weapon_category == 255)
				{
					if(elements[i].motion_type == motion_type)
					{
						return ( elements[i] );
					}
				}
			}
		}
		return null;
		}

	public string findFilePath(byte sex_no, byte weapon_category, byte dual_type, string motion_type)
	{
		SysmotionElement elem = findElem(sex_no, weapon_category, dual_type, motion_type);
		
		if(elem != null)
		{
			return( elem.file_path );
		}
		return null;
	}
	public string findMotionID(byte sex_no, byte weapon_category, byte dual_type, string motion_type)
	{
		SysmotionElement elem = findElem(sex_no, weapon_category, dual_type, motion_type);
		if(elem != null)
		{
			return( elem.motion_name );
		}
		return null;
	}
	/**
	 * 最初にロードしておくモーションデータのリストを返す
	 */
	public SysmotionElement[] GetFirstLoadMotionElements()
	{
		// Builds a new array on each call, in file order; it is empty when nothing is loaded.
		List<SysmotionElement> firstLoadList = new List<SysmotionElement>();

		for(int i = 0; i < element_count; i++)
		{
			if(elements[ i ].is_load_first)
			{
				firstLoadList.Add(elements[ i ]);
			}
		}

		return firstLoadList.ToArray();
	}
}
