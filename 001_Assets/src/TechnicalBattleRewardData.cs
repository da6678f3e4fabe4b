/*
 * Parses a versioned binary table of technical battle reward rows into an array and returns every
 * row that matches an id. Create passes through create(byte[], int), which wraps the bytes in a
 * stream, to create(InputStream). That method disposes earlier data, reads the header version and
 * count, then seeks to and reads each element. find scans the array linearly, so one id can map to
 * several rows.
 */
using System.Collections.Generic;

using Avabel;



//テクニカルバトル報酬マスタデータ

public class TechnicalBattleRewardData : ICreate
{
	/////////////////////////////////////////////////////////////////
	//		フィールド定義		:
	/////////////////////////////////////////////////////////////////

	//-----	インスタンス情報	:
	public	int			element_count;			// 要素の数
	public	TechnicalBattleRewardElement[]	elements;	// 要素データ


	/////////////////////////////////////////////////////////////////
	//		コンストラクタ／デストラクタ		:
	/////////////////////////////////////////////////////////////////

	public TechnicalBattleRewardData()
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
	 * byte配列から初期化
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
		dispose();

		FileDataInputStream fdis = new FileDataInputStream(ist);

		short version;
		fdis.readHeader(out version); // バージョン

		element_count = fdis.readInt();	// データの個数
		// A count of zero or less leaves elements null; the loop then does nothing, and find
		// returns an empty list.
		if(element_count > 0)
		{
			// 要素データを作成
			elements = new TechnicalBattleRewardElement[element_count];
		}

		for(int i = 0; i < element_count; i++)
		{
			fdis.seekElementAt(i);

			TechnicalBattleRewardElement elem = elements[i] = new TechnicalBattleRewardElement();

			elem.id			= fdis.readInt();
			elem.rank		= fdis.readByte();
			elem.judge		= fdis.readInt();

			// 編み忘れ、というかini側との調整
			if ( version < 1 )
			{
				fdis.readInt();
				fdis.readInt();
				fdis.readInt();
			}

			// The number of item pairs read comes from the length of the element's item array, so
			// the binary layout follows that array's size.
			for( int j = 0 ; j < elem.item.Length ; j++ )
			{
				elem.item[ j ]		= fdis.readInt();
				elem.item_num[ j ]	= fdis.readByte();
			}
		}

		return true;
	} // END : create

	//テクニカルバトルIDに一致する要素を全て検索
	public List<TechnicalBattleRewardElement> find(int in_id)
	{
		// Returns an empty list rather than null when nothing matches.
		List<TechnicalBattleRewardElement> retVal = new List<TechnicalBattleRewardElement>();

		for(int i = 0 ; i < element_count ; i ++)
		{
			if(elements[i].id == in_id)
			{
				retVal.Add(elements[i]);
			}
		}

		return retVal;
	}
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

}
