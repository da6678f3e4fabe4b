/*
 * Loads player-versus-player rule records from a binary table into PvRuleElement objects and
 * offers lookups over them. Create passes the whole byte array to create(bytes, size), which wraps
 * it in a stream for create(InputStream). That method clears earlier records, then reads a header
 * version and a record count. Each record is read field by field, and later fields are read only
 * when the header version is high enough. For non-Japanese languages, the Japanese name and
 * description are replaced from StringTable where keys exist, and the find methods scan the loaded
 * array in order.
 */
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

//----------------------------
//
// PvRuleData : 対人戦ルール設定
//
//----------------------------
public class  PvRuleData : Avabel.ICreate
{
	/// <summary>
	/// element_count bounds every loop over elements, so the two must stay in step; create sets
	/// both and dispose clears both.
	/// </summary>
	public int element_count;
	public PvRuleElement[] elements;
    
    public PvRuleData()
    {
        element_count = 0 ;
        elements      = null ;
    }
	
	public bool Create( byte[] bytes )
	{
        // The full array length is used as the size, so the whole buffer is read.
        return( create( bytes, bytes.Length ));
    }
    public bool create( byte[] bytes,int size )
    {
        ByteArrayInputStream bistream = new ByteArrayInputStream( bytes,size );
        if(    bistream == null ){
            return( false );
        }
        bool ret = create( bistream );
        bistream = null;
        return( ret );
    }

    public bool create( InputStream ist )
    {
        // Records from an earlier load are cleared before the new count is read, so a second call
        // replaces the table rather than adding to it.
        dispose();
        FileDataInputStream istream = new FileDataInputStream( ist );
        short header_version;
        // header_version decides which optional blocks are read below: 5 or more adds shortcut and
        // player-type fields, 6 or more adds the edit locks, 7 or more adds permitLanguage. Every
        // read advances the stream, so the read order must match the file layout exactly.
        istream.readHeader(out header_version);

        this.element_count = istream.readInt();
        // With a count of zero or less, elements stays null and the loop never runs, so find
        // returns null and findShopNoList returns an empty list.
        if( element_count  > 0 ){
            elements           = new PvRuleElement[ element_count ];
        }
        for( int i = 0;i < element_count;i++){
            // Each record's reads begin after seekElementAt is called with that record's index.
            istream.seekElementAt(i);
            PvRuleElement element = elements[i] = new PvRuleElement();
            element.id          = istream.readInt      ();           //対人戦ルールNO
            element.mapNo       = istream.readInt      ();           //対人戦マップNO
            element.enName      = istream.readUtf8Len1 ();           //対人戦ルール名(英語指定):人数:撃破数:制限時間
            element.jpName      = istream.readUtf8Len1 ();           //対人戦ルール名(日本語指定):人数:撃破数:制限時間
            element.enDesc      = istream.readUtf8Len2 ();           //対人戦ルール説明文(英語指定)
            element.jpDesc      = istream.readUtf8Len2 ();           //対人戦ルール説明文(日本語指定)
            element.isJoin      = istream.readByte     ();           //参加申請フラグ 0:なし 1:有り
        
            // 1 ~ 5 までのプレイ人数
            for( int index = 0; index < PvRuleElement.PLAY_MAX; index++ ) {
                // Each of these three loops reads exactly PLAY_MAX values, so after a load every
                // list holds five entries: person and kill counts take one byte each, time limits
                // four bytes.
                byte num = istream.readByte();
                element.personNumList.Add( num );
            }
            // 1 ~ 5 までの撃破数
            for( int index=0; index < PvRuleElement.PLAY_MAX; index++ ){
                byte num = istream.readByte();
                element.killNumList.Add( num );
            }
            // 1 ~ 5 までの制限時間
            for( int minute = 0; minute < PvRuleElement.PLAY_MAX; minute++ ) {
                int limit = istream.readInt();
                element.limitTimeList.Add( limit );
            }
            
            element.isWatch = istream.readByte();  //観戦可否フラグ

            // マップ群
            int map2No = istream.readInt();
            int map3No = istream.readInt();
            int map4No = istream.readInt();
            int map5No = istream.readInt();
            // mapList holds five map numbers with the primary mapNo first, so the two-argument
            // findMapNo can match any of the five.
            element.mapList.Add(element.mapNo);
            element.mapList.Add(map2No);
            element.mapList.Add(map3No);
            element.mapList.Add(map4No);
            element.mapList.Add(map5No);

            // 戦闘参加条件:個人(0)・パーティ(1)・ギルド(2)
            element.teamType = istream.readByte();
            // 表示ショップID
            element.shopNo = istream.readInt();

            // th5 v007追加分
            if (header_version >= 5)
            {
                // チームチェンジ時に作られるショートカットNo
                element.team1ShortcutNo = istream.readInt();
                element.team2ShortcutNo = istream.readInt();

                // チーム1のプレイヤーのタイプ
                element.team1playerType   = (PvRuleElement.PlayerType)istream.readByte();
                element.team1PlayerTypeId = istream.readInt();
                // チーム2のプレイヤーのタイプ
                element.team2playerType   = (PvRuleElement.PlayerType)istream.readByte();
                element.team2PlayerTypeId = istream.readInt();
            }

            // th5 v008追加分
            //  ルール編集制限
            if (header_version >= 6)
            {
                element.isNotEditRoomName = istream.readBool();     // 部屋名：編集不可
                element.isNotEditPassword = istream.readBool();     // 合言葉：編集不可
                element.isNotEditLevel    = istream.readBool();     // レベル：編集不可
                element.isNotEditRein     = istream.readBool();     // 輪廻制限：編集不可
                element.isNotEditPlayTime = istream.readBool();     // ﾌﾟﾚｲ時間：編集不可
            }

            // 以下th5 v009追加分
            //  使用 入力方法
            if (header_version >= 7)
            {
                element.permitLanguage = istream.readUtf8Len1();    // 許可表示言語
            }


            //  対人戦登録リストのタイトルを上書き
            if ( StringTable.languageType != LanguageType.Japanese )
            {
                string tmpName;
                // Keys are built from the rule id, e.g. id 12 gives "PvRules12_1" for the name and
                // "PvRules12_2" for the description; when a key is missing, the value read from
                // the file stays.
                if ( StringTable.XlsDataDictionary.TryGetValue( "PvRules" + element.id.ToString() + "_1", out tmpName))
                {
                    element.jpName = tmpName;
                }
                if ( StringTable.XlsDataDictionary.TryGetValue( "PvRules" + element.id.ToString() + "_2", out tmpName))
                {
                    element.jpDesc = tmpName;
                }
            }
        }
        // Returns true whenever the loop finishes; no read result is checked here.
        return( true );
    }

    public void dispose()
    {
        if( elements != null ){
            // element_count is reset only inside this branch, that is, only when elements was
            // non-null.
            for(int i = 0;i < element_count;i++){
                if( elements[ i ] != null ){
                    elements[  i ] = null;
                }
            }
            elements      = null;
            element_count = 0;
        }
    }
    /// <summary>
    /// Linear scan by id; with duplicate ids the first record in array order wins, and null is
    /// returned when none matches.
    /// </summary>
    public PvRuleElement find( int id )
    {
        for( int i = 0;i < element_count;i++){
            if( elements[ i ].id == id ){
                return( elements[ i ] );
            }
        }
        return( null );
    }

    /// <summary>
    /// Compares only the primary mapNo of each record, not the other four entries in mapList.
    /// </summary>
    public PvRuleElement findMapNo( int mapNo )
    {
        for( int i = 0;i < element_count;i++){
            if( elements[ i ].mapNo == mapNo ){
                return( elements[ i ] );
            }
        }
        return( null );
    }

    /// <summary>
    /// Records whose teamType differs are skipped before any map is checked, then all five entries
    /// of mapList are compared.
    /// </summary>
    public PvRuleElement findMapNo( int mapNo, byte teamType )
    {
        for( int i = 0;i < element_count;i++){
            if( elements[i].teamType != teamType ){
                continue;
            }
            foreach( int mapKey in elements[i].mapList ){
                if( mapKey == mapNo ){
                    return( elements[i] );
                }
            }
        }
        return( null );
    }
    
    /// <summary>
    ///  指定したshopNo(shopNo==0を含む)を持つPvRuleElementを検索して
    /// shopNo=0はデフォルトを除く場合を想定する
    /// </summary>
    /// <param name="shopNo">表示するショップ番号</param>
    /// <returns></returns>
    public List<PvRuleElement> findShopNoList( int shopNo )
    {
        var elementList = new List<PvRuleElement>();
        for (int i = 0; i < element_count; i++)
        {
            // Records with shopNo 0 are included for any requested shop, so findShopNoList(3)
            // returns the shop 3 records plus every shop 0 record, in array order.
            if ((elements[i].shopNo == shopNo) || (elements[i].shopNo == 0))
            {
                elementList.Add( elements[i] );
            }
        }
        return elementList;
    }
}

/// <summary>
/// One rule record; its fields are filled in by PvRuleData.create in file order.
/// </summary>
public class PvRuleElement
{
    /// <summary>レベル制限(MIN)デフォルト値</summary>
    public static readonly int DEFAULT_LOW_LIMIT_LEVEL    = 1;
    /// <summary>レベル制限(MAX)デフォルト値</summary>
    public static readonly int DEFAULT_HIGH_LIMIT_LEVEL   = 100;

    /// <summary>プレイ設定人数(設定最大個数)</summary>
    public const  int PLAY_MAX          = 5;

    /// <summary>参加申請フラグ</summary>
    private enum Join
    { 
        FALSE = 0,                              // 無し
        TRUE,                                   // 有り
    }

    /// <summary>予約フリー戦の参加条件</summary>
    public enum TeamType
    {
        FREE = 0,							// 個人(FREE)
        PARTY = 1,							// パーティ(PARTY)
        GUILD = 2,							// ギルド(GUILD)
        SEACH_ALL = 254,					// 検索のみ:クラ対戦以外全て
        SEACH_INVALID = 255,                // 検索のみ:初期値
        IndividualGuild = 3,
    }
    
    /// <summary>プレイヤーのタイプ</summary>
    public enum PlayerType : byte
    {
        /// <summary>1.検知なし</summary>
        None = 0,
        /// <summary>2.アバター検知</summary>
        Avatar,
        /// <summary>3.モンスター検知</summary>
        Monster,
    }

    public int   id;                            // id
    public byte  teamType;                      // 対人戦ルールのタイプ
    public int   mapNo;                         // マップNO
    public string enName;						// 対人戦ルール名英語
    public string jpName;						// 対人戦ルール名日本語
    public string enDesc;						// 対人戦ルール説明文英語
    public string jpDesc;						// 対人戦ルール説明文日本語
    /// <summary>
    /// isJoin and isWatch are kept as raw bytes, 0 or 1 per the loader's comments, rather than
    /// converted to bool.
    /// </summary>
    public byte  isJoin;                        // 参加申請フラグ
    public byte  isWatch;                       // 観戦フラグ
    public int   shopNo;                        // 表示ショップNO
    public int   team1ShortcutNo;               // チームチェンジ時に作られるショートカットNo
    public int   team2ShortcutNo;               // チームチェンジ時に作られるショートカットNo
    public PlayerType team1playerType;          // チーム1のプレイヤーのタイプ
    public int   team1PlayerTypeId;             // チーム1のプレイヤーのモンスター時のモンスターNo
    public PlayerType team2playerType;          // チーム2のプレイヤーのタイプ
    public int   team2PlayerTypeId;             // チーム2のプレイヤーのモンスター時のモンスターNo
    public bool  isNotEditRoomName;             // 部屋名：編集不可
    public bool  isNotEditPassword;             // 合言葉：編集不可
    public bool  isNotEditLevel;                // レベル：編集不可
    public bool  isNotEditRein;                 // 輪廻制限：編集不可
    public bool  isNotEditPlayTime;             // ﾌﾟﾚｲ時間：編集不可
    public string permitLanguage;               // 許可表示言語

    // プレイ設定人数
    public List<int> mapList;                   // マップリスト
    public List<byte> personNumList;            // 人数リスト
    public List<byte> killNumList;              // 撃破数リスト
    public List<int> limitTimeList;             // 制限時間リスト

    /// <summary>
    /// The four lists start empty so the loader can Add to them directly.
    /// </summary>
    public PvRuleElement()
    {
        mapList = new List<int>();
        personNumList = new List<byte>();
        killNumList = new List<byte>();
        limitTimeList = new List<int>();
    }

    /// <summary>
    /// 人数が指定されているかを確認
    /// </summary>
    /// <returns></returns>
    public bool isEnablePersonNum( int _member_cnt )
    {
        foreach ( byte num in personNumList )
        {
            // 申請されてる人数から割合で行う
            if( num != 0 && _member_cnt >= (num/2) )
            {
                return true;
            }
        }
        return false;
    }

    //=======================================
    // 表示可能な言語かチェック
    //=======================================
    public bool isPermitLocale()
    {
        // permitLanguage stays null when the table's header version is below 7, so the check
        // receives null in that case.
        return CommonUtilBase.CheckPermitLocale( permitLanguage );
    }
}
