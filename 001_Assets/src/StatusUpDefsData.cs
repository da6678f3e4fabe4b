/*
 * Loads stat bonus definitions from a binary record file into an array and lets callers look one
 * up by its type code. create(byte[]) wraps the bytes in a stream, and create(InputStream) first
 * drops any earlier array via dispose. It then reads the header and the count and fills one
 * element per index with a type, a name and seven stat values. StatusUpDefsElement maps the
 * StatusUpType enum to a display label and to the matching field, and it can add another element's
 * stats into its own, for example to total several bonuses.
 */
using System;
using Avabel;

public class StatusUpDefsData : ICreate
{
	/// <summary>
	/// 要素数
	/// </summary>
	public int element_count;

	/// <summary>
	/// 各要素
	/// </summary>
	public StatusUpDefsElement[] elements;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public StatusUpDefsData()
	{
		// A zero count and a null array mark an unloaded object, and Find returns null in that
		// state.
		element_count = 0;
		elements = null;
	}

	/// <summary>
	/// クリエイト
	/// </summary>
	/// <param name="bytes"></param>
	/// <returns></returns>
	public bool Create( byte[] bytes ){ return create( bytes, bytes.Length ) ; }

	/// <summary>
	/// クリエイト
	/// </summary>
	/// <param name="bytes"></param>
	/// <param name="size"></param>
	/// <returns></returns>
	public bool create( byte[] bytes , int size )
	{
		ByteArrayInputStream ist=new ByteArrayInputStream( bytes , size ) ;
	  	if(ist==null) return false ;
	  	bool bRet = create(ist) ;
	  	ist=null ;
	  	return bRet ;
	}

	/// <summary>
	/// クリエイト
	/// </summary>
	/// <param name="ist"></param>
	/// <returns></returns>
	public bool create( InputStream ist )
	{
		// dispose runs first so a reload never leaves entries from an earlier load behind.
		dispose() ;
		FileDataInputStream fdis = new FileDataInputStream( ist ) ;
		short lastModified ;
		fdis.readHeader( out lastModified ) ;
		element_count = fdis.readInt() ;
		// With a count of zero or less no array is created and elements stays null, which Find
		// treats as empty.
		if( element_count>0 ) elements = new StatusUpDefsElement[ element_count ] ;
		for( int e=0 ; e<element_count ; e++ )
		{
			fdis.seekElementAt( e ) ;
			StatusUpDefsElement element = elements[ e ] = new StatusUpDefsElement() ;
			// The reads must follow the record's field order: type, name, then Str, Int, Vit, Men,
			// Dex, Hp, Sp.
			element.Type = fdis.readShort() ;
			element.Name = fdis.readUtf8Len1() ;
			element.Str = fdis.readInt() ;
			element.Int = fdis.readInt() ;
			element.Vit = fdis.readInt() ;
			element.Men = fdis.readInt() ;
			element.Dex = fdis.readInt() ;
			element.Hp = fdis.readInt() ;
			element.Sp = fdis.readInt() ;
			elements[ e ] = element ;
		}
		return true ;
	}

	/// <summary>
	/// 廃棄処理
	/// </summary>
	public void dispose()
	{
		// The reset happens only when an array exists, and element_count goes back to zero with it
		// so later loops see an empty set.
		if( elements != null )
		{
			for( int i = 0 ; i < element_count ; i++ )
			{
				if( elements[ i ] != null ) elements[ i ] = null ;
			}
			elements = null ;
			element_count = 0 ;
		}
	}

	/// <summary>
	/// 検索処理
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public StatusUpDefsElement Find(int type)
	{
		if (elements == null) return null;
		// A linear scan returns the first element whose type matches, so if two records share a
		// type the earlier one wins.
		foreach( var element in elements )
		{
			if (element.Type == type){ return element; }
		}
		return null;
	}
}

public class StatusUpDefsElement
{
	/// <summary>
	/// タイプ
	/// </summary>
	public short Type;

	/// <summary>
	/// 名称
	/// </summary>
	public string Name;

	/// <summary>
	/// 力
	/// </summary>
	public int Str;

	/// <summary>
	/// 知力
	/// </summary>
	public int Int;

	/// <summary>
	/// 体力
	/// </summary>
	public int Vit;

	/// <summary>
	/// 精神
	/// </summary>
	public int Men;

	/// <summary>
	/// 素早さ
	/// </summary>
	public int Dex;

	/// <summary>
	/// HP
	/// </summary>
	public int Hp;

	/// <summary>
	/// SP
	/// </summary>
	public int Sp;

	/// <summary>
	/// The members follow the field order Str through Sp; ENUM_COUNT equals seven, the number of
	/// stat members, and neither switch below handles it.
	/// </summary>
	public enum StatusUpType
	{
		Str,
		Int,
		Vit,
		Men,
		Dex,
		Hp,
		Sp,
		ENUM_COUNT,
	}

	/// <summary>
	/// The label is the string table entry for the stat followed by "+"; ENUM_COUNT or any other
	/// value gives an empty string.
	/// </summary>
	public static string GetStateName(StatusUpType stateType)
	{
		switch (stateType)
		{
			case StatusUpType.Str: return StringTable.GetStringTable(StringTable.TableData.StatusMainUI12)  + "+";
			case StatusUpType.Int: return StringTable.GetStringTable(StringTable.TableData.StatusMainUI13)  	+ "+";
			case StatusUpType.Vit: return StringTable.GetStringTable(StringTable.TableData.StatusMainUI14)  + "+";
			case StatusUpType.Men: return StringTable.GetStringTable(StringTable.TableData.StatusMainUI15)  + "+";
			case StatusUpType.Dex: return StringTable.GetStringTable(StringTable.TableData.StatusMainUI16)  + "+";
			case StatusUpType.Hp : return StringTable.GetStringTable(StringTable.TableData.StatusStrUI1)+ "+";
			case StatusUpType.Sp : return StringTable.GetStringTable(StringTable.TableData.StatusStrUI2)  + "+";
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns the field that matches the enum value; ENUM_COUNT or any out-of-range value gives 0.
	/// </summary>
	public int GetStateValue(StatusUpType stateType)
	{
		switch (stateType)
		{
			case StatusUpType.Str: return Str;
			case StatusUpType.Int: return Int;
			case StatusUpType.Vit: return Vit;
			case StatusUpType.Men: return Men;
			case StatusUpType.Dex: return Dex;
			case StatusUpType.Hp : return Hp;
			case StatusUpType.Sp : return Sp;
		}
		return 0;
	}

	/// <summary>
	/// Adds field by field and leaves Type and Name untouched, so Str 5 plus Str 3 gives 8; the
	/// sums are plain int additions.
	/// </summary>
	public void AddState(StatusUpDefsElement addEle)
	{
		Str += addEle.Str;
		Int += addEle.Int;
		Vit += addEle.Vit;
		Men += addEle.Men;
		Dex += addEle.Dex;
		Hp += addEle.Hp;
		Sp += addEle.Sp;
	}
}
