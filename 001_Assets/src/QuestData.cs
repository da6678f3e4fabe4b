/*
 * Loads the quest master table from a binary stream into a dictionary keyed by quest ID, and
 * checks single quest entries against other loaded tables. Create hands the base loader ReadKey
 * and ReadElement. ReadKey also adds the ID of each quest whose category byte marks a guerrilla
 * raid to a shared list, which Clear empties and guerrillaRaidQuestIdArray copies out. ReadElement
 * reads every field in a fixed order, turns date and time strings into DateTime values, reads some
 * trailing fields only while the stream has data, and swaps in localized texts outside Japanese.
 * ErrorCheck runs a chain of private checks on one element, which use find and the tables in
 * GlobalResources, and joins their messages.
 */
using Avabel;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// クエスト
/// </summary>
public class QuestData : DataDicAbstract<int, QuestElement>
{
    /// <summary>
    /// 討伐、収集、高難易度討伐以外のゲリラレイドクエストID
    /// </summary>
    private List<int> _guerrillaRaidQuestIds = new List<int>();

    /// <summary>
    /// 討伐、収集、高難易度討伐以外のゲリラレイドクエストID
    /// </summary>
    protected virtual List<int> guerrillaRaidQuestIds
    {
        // Virtual so a derived class can supply its own list; every read and write of the raid IDs
        // in this class goes through this property, not the field.
        get
        {
            return _guerrillaRaidQuestIds;
        }
    }
    /// <summary>
    /// 討伐、収集、高難易度討伐以外のゲリラレイドクエストID
    /// </summary>
    public virtual int[] guerrillaRaidQuestIdArray
    {
        get
        {
            // ToArray builds a new array on each call, so callers get a snapshot and changing it
            // does not touch the list that ReadKey fills and Clear empties.
            return guerrillaRaidQuestIds.ToArray();
        }
    }

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public override bool Create( byte[] bytes )
    {
        // The three delegates are the key reader, the record reader and a selector that takes the
        // dictionary key from a built element's quest_id.
        return Create
            (
                bytes,
                ReadKey,
                ReadElement,
                element => element.quest_id
            );
    }

    /// <summary>
    /// 辞書用キー読み取り
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private int ReadKey( BinaryStreamReader reader )
    {
        // クエスト番号
        int questID = reader.ReadInt();
        // Moves past four bytes so that the next byte read is the category passed to the raid
        // check.
        reader.Skip( 4 );
        // カテゴリ
        byte category = reader.ReadByte();

        // ゲリラレイドクエスト
        if ( QuestElement.CheckGuerrillaRaidQuest( category ) )
        {
            // ゲリラレイドクエストに追加
            guerrillaRaidQuestIds.Add( questID );
        }
        // The raid list is a side effect of key reading, so it only holds IDs from records that
        // went through this method since the last Clear.
        return questID;
    }

    /// <summary>
    /// クラスの読み取り
    /// </summary>
    /// <param name="reader"></param>
    /// <returns></returns>
    private QuestElement ReadElement( BinaryStreamReader reader )
    {
        // Fields must be read in exactly the order they are stored: each call moves the reader
        // forward, and one missing or extra read shifts every field after it.
        QuestElement element = new QuestElement();

        //--------------------------------------------------------------------------------
        element.quest_id = reader.ReadInt();                        // 1;クエスト番号
        element.category = reader.ReadByte();                       // 2;クエストカテゴリ
        //--------------------------------------------------------------------------------
        element.quest_name = reader.ReadShortString();              // 5;クエスト名
        element.quest_description = reader.ReadString();            // 6;クエスト詳細
        element.trig_quest_id1 = reader.ReadInt();                  // 7;前提クエスト1
        element.trig_quest_id2 = reader.ReadInt();                  // 8;前提クエスト2
        element.trig_quest_id3 = reader.ReadInt();                  //21;前提クエスト3
        element.trig_lv = reader.ReadInt();                         // 9;前提レベル
        element.quest_type = reader.ReadByte();                     //10;クエストタイプ

        // The start date is stored as text split on '/', in year, month, day order.
        string eventDate = reader.ReadShortString();                //11;イベント開始日
        // When the string is empty, eventStartDate keeps whatever value QuestElement gives it, and
        // that value later feeds startDateTime.
        if ( eventDate != string.Empty )
        {
            string[] ymd = eventDate.Split( new char[] { '/' } );

            // A missing or empty part falls back to 1, so a string with only year and month gets
            // day 1. int.Parse throws on a part that is not a number, and the DateTime constructor
            // throws on an out-of-range month or day.
            int year = ( ( ymd.Length > 0 ) && ( ymd[0] != string.Empty ) ) ? int.Parse( ymd[0] ) : 1;
            int month = ( ( ymd.Length > 1 ) && ( ymd[1] != string.Empty ) ) ? int.Parse( ymd[1] ) : 1;
            int date = ( ( ymd.Length > 2 ) && ( ymd[2] != string.Empty ) ) ? int.Parse( ymd[2] ) : 1;

            element.eventStartDate = new DateTime( year, month, date );
        }
        // enable_day is the number of days added to startDateTime to get the default endDateTime
        // further down.
        element.enable_day = reader.ReadInt();                      //12;有効日

        element.special_trigger = reader.ReadByte();                //13;特殊トリガー　0:なし 1:技メダル
        element.defeat_field_no = reader.ReadInt();                 //14;討伐フィールド番号
        //--------------------------------------------------------------------------------
        element.quest_kind = reader.ReadByte();                     //15;クエスト種類
        element.targetMob1.id = reader.ReadInt();                   //16;討伐目標1:モンスターID
        element.targetMob1.num = reader.ReadInt();                  //17;討伐目標1:数
        element.targetMob2.id = reader.ReadInt();                   //18;討伐目標2:モンスターID
        element.targetMob2.num = reader.ReadInt();                  //19;討伐目標2:数
        element.targetMob3.id = reader.ReadInt();                   //20;討伐目標3:モンスターID
        element.targetMob3.num = reader.ReadInt();                  //21;討伐目標3:数
        element.targetItem1.id = reader.ReadInt();                  //22;収集目標1:アイテムID
        element.targetItem1.num = reader.ReadInt();                 //23;収集目標1:数
        element.targetItem2.id = reader.ReadInt();                  //24;収集目標2:アイテムID
        element.targetItem2.num = reader.ReadInt();                 //25;収集目標2:数
        element.targetItem3.id = reader.ReadInt();                  //26;収集目標3:アイテムID
        element.targetItem3.num = reader.ReadInt();                 //27;収集目標3:数
        element.reward_min_exp = reader.ReadInt();                  //28;報酬経験値(少ない)
        element.reward_max_exp = reader.ReadInt();                  //29;報酬経験値(多い)
        element.reward_min_jexp = reader.ReadInt();                 //30;報酬生活経験値(少ない)
        element.reward_max_jexp = reader.ReadInt();                 //31;報酬生活経験値(多い)
        element.reward_min_money = reader.ReadInt();                //32;報酬金額(少ない)
        element.reward_max_money = reader.ReadInt();                //33;報酬金額(多い)
        element.rewardItem1.id = reader.ReadInt();                  //34;報酬品1:アイテムID
        element.rewardItem1.num = reader.ReadInt();                 //35;報酬品1:数
        element.rewardItem1.rate = reader.ReadFloat();              //36;報酬品1:確率
        element.rewardItem2.id = reader.ReadInt();                  //37;報酬品2:アイテムID
        element.rewardItem2.num = reader.ReadInt();                 //38;報酬品2:数
        element.rewardItem2.rate = reader.ReadFloat();              //39;報酬品2:確率
        element.rewardItem3.id = reader.ReadInt();                  //40;報酬品3:アイテムID
        element.rewardItem3.num = reader.ReadInt();                 //41;報酬品3:数
        element.rewardItem3.rate = reader.ReadFloat();              //42;報酬品3:確率
        //--------------------------------------------------------------------------------
        element.special_defeat_field_no = reader.ReadInt();         //43;特殊討伐フィールド番号
        //--------------------------------------------------------------------------------
        element.portalPos = new Vector3();
        element.portalPos.x = reader.ReadFloat();                   //44;クエスト発生ポータルX
        element.portalPos.y = reader.ReadFloat();                   //45;クエスト発生ポータルY
        element.portalPos.z = reader.ReadFloat();                   //46;クエスト発生ポータルZ
        //--------------------------------------------------------------------------------
        element.totalRewardItem1.exp = reader.ReadInt();            //47;報酬経験値
        element.totalRewardItem1.jexp = reader.ReadInt();           //48;報酬生活経験値
        element.totalRewardItem1.money = reader.ReadInt();          //49;報酬金額
        element.totalRewardItem2.exp = reader.ReadInt();            //50;報酬経験値
        element.totalRewardItem2.jexp = reader.ReadInt();           //51;報酬生活経験値
        element.totalRewardItem2.money = reader.ReadInt();          //52;報酬金額
        element.totalRewardItem3.exp = reader.ReadInt();            //53;報酬経験値
        element.totalRewardItem3.jexp = reader.ReadInt();           //54;報酬生活経験値
        element.totalRewardItem3.money = reader.ReadInt();          //55;報酬金額
        element.rankingReward.rank = reader.ReadInt();              //56;報酬品:順位
        element.rankingReward.itemID = reader.ReadInt();            //57;報酬品:アイテムID
        element.rankingReward.num = reader.ReadInt();               //58;報酬品:数
        //--------------------------------------------------------------------------------
        element.genre = reader.ReadShortString();                   //59;クエスト情報：大まかな指定場所、属性など

        element.world_start_num = reader.ReadInt();                 //60;ワールドを開始するのに必要なギルド人数

        // The recruiting start time is text in hour:minute form split on ':'.
        string startTime = reader.ReadShortString();                //61;募集受付開始時間
        if ( startTime != string.Empty )
        {
            string[] hm = startTime.Split( new char[] { ':' } );

            // Missing parts default to 0, so "9" gives 9:00 and "9:30" gives 9:30.
            int hour = ( ( hm.Length > 0 ) && ( hm[0] != string.Empty ) ) ? int.Parse( hm[0] ) : 0;
            int minute = ( ( hm.Length > 1 ) && ( hm[1] != string.Empty ) ) ? int.Parse( hm[1] ) : 0;

            // Only the hour and minute of this value are used; they are merged with
            // eventStartDate's date when startDateTime is built.
            element.guerrillaStartTime = new System.DateTime( 1, 1, 1, hour, minute, 0 );
        }

        element.costDP = reader.ReadInt();                          //62;ゲリラクエストＤＰ消費量
        element.shop_no = reader.ReadInt();                         //63;ゲリラショップNo
        string etc = reader.ReadShortString();                      //64;その他
        // Only the exact text "vip_event" sets the flag; any other value leaves it as it was.
        if ( etc == "vip_event" )
        {
            element.etc_is_vip_event = true;	//  イベントはVIPメンバーのみ？
        }


        element.graid_btl_time = reader.ReadInt();                  //65;ゲリラ制限時間
        element.graid_min_lv = reader.ReadInt();                    //66;ゲリラ出現制限レベル（小さい方）
        element.graid_max_lv = reader.ReadInt();                    //67;ゲリラ出現制限レベル（大きい方）
        element.graid_capacity = reader.ReadInt();                  //68;ゲリラ初期募集人数

        element.graid_next_quest = reader.ReadInt();                //69;クリア後移動用クエスト番号
        element.graid_next_portalPos = new Vector3();
        element.graid_next_portalPos.x = reader.ReadFloat();        //70;クリア後移動用ポータル位置X
        element.graid_next_portalPos.y = reader.ReadFloat();        //71;クリア後移動用ポータル位置Y
        element.graid_next_portalPos.z = reader.ReadFloat();        //72;クリア後移動用ポータル位置Z

        element.trig_item_id = reader.ReadInt();                    //73;前提アイテム
        element.trig_item_num = reader.ReadInt();                   //74;前提アイテム数

        element.open_item_id = reader.ReadInt();                    //75;クエスト生成魔石解放アイテムID

        element.total_reward_limit_exp = reader.ReadInt();          //76;報酬経験値 総限界値
        element.total_reward_limit_jexp = reader.ReadInt();         //77;報酬生活経験値 総限界値
        element.total_reward_limit_money = reader.ReadInt();        //78;報酬金額 総限界値

        // Read only to move past these bytes; the values are not kept.
        reader.ReadByte();                                          //79;参加ギルド数の上限
        reader.ReadInt();                                           //80;チャンピオン交易メダル数

        element.rewardGachaTicket = reader.ReadInt();               //81;ガチャチケット付与数
        element.rewardShopCoin = reader.ReadInt();                  //82;ショップコイン付与数

        element.transferMap = reader.ReadInt();                     //83;クエスト専用マップ転送場所
        element.returnMap = reader.ReadInt();                       //84;クリア後強制戻される場所
        // The display window defaults to the whole DateTime range, from year 1 to the last second
        // of year 9999, so a quest with no display dates set is never outside it.
        element.disp_flg = true;
        element.disp_flg = reader.ReadBool();                       //85; 期間指定が無い場合の表示フラグ
        element.dispStartDate = new System.DateTime( 1, 1, 1, 0, 0, 0 );
        element.dispEndDate = new System.DateTime( 9999, 12, 31, 23, 59, 59 );

        string dispStartDate = reader.ReadShortString();            //86; クエスト表示 開始日
        if ( dispStartDate != string.Empty )
        {
            // A non-empty string must match "yyyy/MM/dd HH:mm:ss" exactly under the invariant
            // culture; otherwise the start falls back to midnight of year 1, day 1.
            if ( !DateTime.TryParseExact( dispStartDate, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.dispStartDate ) )
            {
                element.dispStartDate = new System.DateTime( 1, 1, 1, 0, 0, 0 );
            }
        }

        string dispEndDate = reader.ReadShortString();              //87; クエスト表示 終了日
        if ( dispEndDate != string.Empty )
        {
            // Same exact format as the start. An empty string keeps the year-9999 end, but a
            // string that fails to parse sets the end to year 1 instead.
            if ( !DateTime.TryParseExact( dispEndDate, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.dispEndDate ) )
            {
                element.dispEndDate = new System.DateTime( 1, 1, 1, 0, 0, 0 );
            }
        }

        //88, //クエストイベントID
        reader.ReadBool();

        element.limit_reincarnation_count_min = reader.ReadInt();   // 91; 輪廻制限開始回数
        // The maximum count is read and dropped; only the minimum is kept.
        reader.ReadInt();                                           // 92; 輪廻制限最大回数
		element.AutoAcceptQuestID = reader.ReadInt();				// 93;	自動受注クエストID
		element.permitLangCSV = reader.ReadShortString();			// 94 表示可能言語リスト
        element.level_upper_limit = reader.ReadInt();               // 95 : レベル上限
        // 0 in the data means no limit and becomes 999, so 0 stays 999 and 80 stays 80.
        element.level_upper_limit = element.level_upper_limit == 0 ? 999 : element.level_upper_limit;

        element.recommend_Level = reader.ReadShortString();         // 96 : 推奨レベル

        // Split on "" returns a single empty entry, so a blank field gives a one-element array
        // holding 0.
        string[] feature_csv = reader.ReadShortString().Split(',');
        element.feature_nos = new byte[feature_csv.Length];
        for( int i=0; i< element.feature_nos.Length; i++)
        {
            // Entries that are not a number from 0 to 255 leave their slot at 0, so "3,x,5" gives
            // 3, 0, 5.
            byte no = 0;
            if( byte.TryParse( feature_csv[i], out no ) ){ element.feature_nos[i] = no;}
        }

        element.is_job_master   = reader.ReadBool();            // 98 : 職匠クエストか
        element.is_rein_job     = reader.ReadBool();            // 99 : 転生して始まる職匠クエストか

        // The default start combines eventStartDate's year, month and day with
        // guerrillaStartTime's hour and minute; seconds are always 0.
        element.startDateTime = new System.DateTime(
            element.eventStartDate.Year,
            element.eventStartDate.Month,
            element.eventStartDate.Day,
            element.guerrillaStartTime.Hour,
            element.guerrillaStartTime.Minute,
            0
        );
        // With enable_day 3, the end is exactly three days after that start; with 0 or less, the
        // end is the start or earlier.
        element.endDateTime = element.startDateTime.AddDays(element.enable_day);

        string startDateTimeStr = reader.ReadShortString();         // 99 : 開始日時
        if (startDateTimeStr != string.Empty)
        {
            // An explicit start in "yyyy/MM/dd HH:mm:ss" form replaces the computed one, and a
            // parse failure sets it to midnight of year 1, day 1. The end below is not
            // recalculated from it.
            if (!DateTime.TryParseExact(startDateTimeStr, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.startDateTime))
            {
                element.startDateTime = new System.DateTime(1, 1, 1, 0, 0, 0);
            }
        }

        string endDateTimeStr = reader.ReadShortString();           // 100 : 終了日時
        if (endDateTimeStr != string.Empty)
        {
            // An explicit end replaces start plus enable_day. A parse failure sets it to year 1,
            // which is also the value ErrorCheckEnableDay tests.
            if (!DateTime.TryParseExact(endDateTimeStr, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out element.endDateTime))
            {
                element.endDateTime = new System.DateTime(1, 1, 1, 0, 0, 0);
            }
        }
        // These trailing fields are read only while data remains, so shorter records leave them at
        // the values QuestElement gives them.
        if (!reader.endOfStream)
        {
            element.showRewardType = (QuestElement.ShowRewardType)reader.ReadByte();
        }

        if( ! reader.endOfStream ){
            element.accept_npc = reader.ReadInt();                      // 101
        }

        if( !reader.endOfStream )
        {
            element.campaignId = reader.ReadInt();                      // 102
        }

        // Unlike the fields around them, these three are read with no end-of-stream check.
        element.rewardOthers.type = reader.ReadInt();                   // 103 : 報酬その他:種別
        element.rewardOthers.id = reader.ReadInt();                     // 104 : 報酬その他:ID
        element.rewardOthers.quantity = reader.ReadInt();               // 105 : 報酬その他:個数
        
        if( ! reader.endOfStream ){
            element.isAutoQuest = reader.ReadBool();                    // 106 : 自動進行クエストフラグ
        }
        //--------------------------------------------------------------------------------
        // クエストのタイトルを上書き
        if( StringTable.languageType != LanguageType.Japanese ){
            string tmpName;
            if( StringTable.XlsDataDictionary.TryGetValue( "Quests" + element.quest_id.ToString() + "_1", out tmpName )){
                element.genre = tmpName;
            }
            if( StringTable.XlsDataDictionary.TryGetValue( "Quests" + element.quest_id.ToString() + "_2", out tmpName )){
                element.quest_name = tmpName;
            }
            if( StringTable.XlsDataDictionary.TryGetValue( "Quests" + element.quest_id.ToString() + "_3", out tmpName )){
                element.quest_description = tmpName;
            }
        }
        return element;
    }

    /// <summary>
    /// 消去
    /// </summary>
    public override void Clear()
    {
        // 基底クラスの消去
        base.Clear();

        // ゲリラレイドクエスト辞書の消去
        guerrillaRaidQuestIds.Clear();
    }

    /// <summary>
    /// 検索
    /// </summary>
    /// <param name="quest_id">クエストID</param>
    /// <returns></returns>
    public QuestElement find( int quest_id )
    {
        // Lookup goes through the base dictionary, which ErrorCheckTrigger and
        // ErrorCheckGraidNextQuest also use to resolve linked quest IDs.
        return FindInternal( quest_id );
    }

    //----------------------------------------------------
    // クエストの設定チェック
    //----------------------------------------------------
    public string ErrorCheck( QuestElement _ele )
    {
        // Each check returns an empty string when it finds nothing, so an empty result means no
        // problems were found. Any other result is the messages joined in the order the checks
        // run.
        string _str = string.Empty;
        _str += ErrorCheckNpc( _ele );
        _str += ErrorCheckCategory( _ele );
        _str += ErrorCheckTrigger( _ele );
        _str += ErrorCheckType( _ele );
        _str += ErrorCheckEnableDay( _ele );
        _str += ErrorCheckQuestKind( _ele );
        // Item target stack limits are not checked for world, world boss, guerrilla raid or
        // event-collection quests.
        if ( !_ele.isWorldQuest && !_ele.isWorldBossQuest && !_ele.isGuerrillaRaidQuest && !_ele.isEventColQuest )
        {
            _str += ErrorCheckTarget( _ele.targetItem1 );
            _str += ErrorCheckTarget( _ele.targetItem2 );
            _str += ErrorCheckTarget( _ele.targetItem3 );
        }
        _str += ErrorCheckDupeTarget( _ele );
        _str += ErrorCheckReward( _ele.rewardItem1 );
        _str += ErrorCheckReward( _ele.rewardItem2 );
        _str += ErrorCheckReward( _ele.rewardItem3 );
        // Ranking rewards are only checked for the three quest categories that have them.
        if ( _ele.isWorldQuest || _ele.isWorldBossQuest || _ele.isGuerrillaRaidQuest )
        {
            _str += ErrorCheckRankingReward( _ele.rankingReward );
        }
        _str += ErrorCheckSetReward( _ele );

        if ( _ele.isGuerrillaRaidQuest )
        {
            _str += ErrorCheckGraidLimitLevel( _ele );
        }
        // Monster targets must appear in the special defeat field only for world boss and
        // guerrilla raid quests.
        if ( _ele.isWorldBossQuest || _ele.isGuerrillaRaidQuest )
        {
            _str += ErrorCheckMobTarget( _ele, _ele.targetMob1 );
            _str += ErrorCheckMobTarget( _ele, _ele.targetMob2 );
            _str += ErrorCheckMobTarget( _ele, _ele.targetMob3 );
        }
        if ( _ele.isGuerrillaRaidQuest )
        {
            _str += ErrorCheckGraidNextQuest( _ele );
        }
        // Runs for every quest; it returns nothing when no open item is set.
        _str += ErrorCheckOpenQuestItem( _ele );
        return _str;
    }
    private string ErrorCheckNpc(QuestElement element)
    {
        string _str = string.Empty;

        //-----------------------------------------------------
        // 受注NPCチェック 
        //-----------------------------------------------------
        if (element.accept_npc != 0)
        {
            //　指定されているNPCがいるかチェック
            var npc = GlobalResources.instance.npcData.find(element.accept_npc);
            // No NPC is required when accept_npc is 0; a non-zero ID must resolve in the NPC
            // table.
            if (npc == null)
            {
                _str = string.Format("  受注NPC #{0:D} がいない\n", element.accept_npc);
            }
        }
        return _str;
    }
    private string ErrorCheckCategory(QuestElement _ele)
    {
        string _str = string.Empty;

        //----------------------------
        // カテゴリ
        // 未設定
        //----------------------------
        if (_ele.isInvalidQuest)
        {
            _str = string.Format("  クエストカテゴリが設定されていない\n");
        }

        //----------------------------
        // カテゴリ
        // ワールドクエスト
        // or
        // ワールドボスクエスト
        //----------------------------
        if (_ele.isWorldQuest || _ele.isWorldBossQuest)
        {
            // Repeating world quests are reported, and world boss quests also need a positive
            // special defeat field number.
            if (_ele.isRepeatType)
            {
                _str = string.Format("  ワールドクエストに繰り返しが指定されている\n");
            }

            if (_ele.isWorldBossQuest)
            {
                if (_ele.special_defeat_field_no <= 0)
                {
                    _str = string.Format("  特殊討伐用フィールド番号が設定されていない\n");
                }
            }
        }

        //----------------------------
        // カテゴリ
        // ゲリラレイドクエスト
        //----------------------------
        if (_ele.isGuerrillaRaidQuest)
        {
            // A guerrilla raid quest needs a positive special defeat field number, because
            // ErrorCheckMobTarget looks up that field's monsters.
            if (_ele.special_defeat_field_no <= 0)
            {
                _str = string.Format("  特殊討伐用フィールド番号が設定されていない\n");
            }
        }

        return _str;
    }
    // 前提トリガー
    private string ErrorCheckTrigger( QuestElement _ele )
    {
        // The three prerequisite IDs are checked in order, and index 1 to 3 in the message tells
        // which one is wrong.
        int[] trigger = { _ele.trig_quest_id1, _ele.trig_quest_id2, _ele.trig_quest_id3 };

        int index = 1;
        string _str = string.Empty;
        foreach ( int trig in trigger )
        {
            // IDs of 0 or less mean no prerequisite and are skipped.
            if ( trig > 0 )
            {
                QuestElement eleTrig = find( trig );
                if ( eleTrig == null )
                {
                    // D10 pads the ID to ten digits, so 45 is shown as 0000000045.
                    _str += "前提クエストID"+index+"は存在しないクエスト番号を指定している(" + trig.ToString("D10") + ")\n";
                }
            }
            index++;
        }
        // For quests that need an item to start, the item ID must exist and its count must be from
        // 1 up to the item's maxStack.
        if ( _ele.isItemUseQuest ){
            ItemElement itmEle = GlobalResources.instance.itemData.find( _ele.trig_item_id );
            if( itmEle != null ){
                if ( _ele.trig_item_num <= 0 )
                {
                    _str += String.Format("  前提アイテム[{0}]の個数が指定されていない\n",itmEle.jpName);
                }
                if ( _ele.trig_item_num > itmEle.maxStack )
                {
                    _str += String.Format("  前提アイテム[{0}]の個数が最大スタック数を超えている(個数:{1} 最大スタック:{2})\n",itmEle.jpName,_ele.trig_item_num,itmEle.maxStack );
                }
            }
            else{
                _str += String.Format("  前提アイテムに存在しないIDが指定されている(ID:{0} 数:{1})\n",_ele.trig_item_id,_ele.trig_item_num );
            }
        }

        return _str;
    }
    // クエストタイプ
    private string ErrorCheckType( QuestElement _ele )
    {
        string _str = string.Empty;
        // The branches are exclusive: an invalid type is reported on its own, daily types must be
        // event quests, and weekly types must be normal, event or account quests.
        if ( _ele.isInvalidType )
        {
            _str = string.Format("  クエストタイプが設定されていない\n");
        }
        else if( _ele.isDailyType ){
            if ( !_ele.isEventQuest )
            {
                _str = string.Format("  デイリータイプはイベントクエストのみ想定\n");
            }
        }
        else if( _ele.isWeeklyType ){
            if ( !_ele.isNormalQuest && !_ele.isEventQuest && !_ele.isAccountQuest )
            {
                _str = string.Format("  ウィークリータイプは通常/イベント/アカウントクエストのみ想定\n");
            }
        }
        return _str;
    }
    // 有効期限
    private string ErrorCheckEnableDay( QuestElement _ele )
    {
        string _str = string.Empty;
        // Daily and event quests are reported only when enable_day is 0 or less and endDateTime is
        // exactly midnight of year 1, day 1. That value comes from a failed end-date parse, or
        // from a computed end with no explicit end string.
        if ( _ele.isDailyQuest || _ele.isEventQuest )
        {
            if ( ( _ele.enable_day <= 0 )&& ( _ele.endDateTime.CompareTo( new System.DateTime( 1, 1, 1, 0, 0, 0 ) ) ==0 ) )
            {
                _str = string.Format("  有効期限が設定されていない\n");
            }
        }
        return _str;
    }
    // クエスト種類
    private string ErrorCheckQuestKind( QuestElement _ele )
    {
        string _str = string.Empty;
        // Only the first kind that matches is checked: defeat quests must not list item targets,
        // collect quests must not list monster targets, and special defeat quests need a field
        // number.
        if ( _ele.isInvalidKind )
        {
            _str = string.Format("  クエスト種類が設定されていない\n");
        }
        else if ( _ele.isDefeatKind )
        {
            if ( _ele.targetItem1.id > 0 || _ele.targetItem2.id > 0 || _ele.targetItem3.id > 0 )
            {
                _str = string.Format("  クエスト種類は討伐だが収集対象が設定されている\n");
            }
        }
        else if ( _ele.isCollectKind )
        {
            if ( _ele.targetMob1.id > 0 || _ele.targetMob2.id > 0 || _ele.targetMob3.id > 0 )
            {
                _str = string.Format("  クエスト種類は収集だが討伐対象が設定されている\n");
            }
        }
        else if ( _ele.isSpecialDefeatKind )
        {
            if ( _ele.special_defeat_field_no <= 0 )
            {
                _str = string.Format("  クエスト種類は特殊討伐だが特殊討伐用フィールド番号が設定されていない\n");
            }
        }

        return _str;
    }
    // 対象
    private string ErrorCheckTarget( QuestTargetInfo _target )
    {
        string _str = string.Empty;
        // An ID that is not in the item table, including 0, gives no message; only counts above
        // the item's maxStack are reported.
        ItemElement itmEle = GlobalResources.instance.itemData.find( _target.id );
        if ( itmEle != null )
        {
            if ( _target.num > itmEle.maxStack )
            {
                _str = String.Format("  対象アイテム[{0}]が最大スタック数を超えている(個数:{1} 最大スタック:{2})\n",itmEle.jpName,_target.num,itmEle.maxStack );
            }
        }
        return _str;
    }
    // 対象重複チェック
    private string ErrorCheckDupeTarget( QuestElement _ele )
    {
        string _str = string.Empty;

        // 収集
        {
            QuestTargetInfo[] targets = { _ele.targetItem1, _ele.targetItem2, _ele.targetItem3 };

            // Each target is compared with every later one, and only IDs that resolve in the item
            // table count. The break stops after the first match for a given i, so three equal IDs
            // give two messages: slot 1 matches slot 2, then slot 2 matches slot 3.
            for ( int i = 0 ; i < targets.Length-1 ; i++ )
            {
                ItemElement itmEle = GlobalResources.instance.itemData.find( targets[i].id );
                if ( itmEle != null )
                {
                    for ( int j = i+1 ; j < targets.Length ; j++ )
                    {
                        ItemElement itmEle2 = GlobalResources.instance.itemData.find( targets[j].id );
                        if ( itmEle2 != null )
                        {
                            if ( targets[i].id == targets[j].id )
                            {
                                _str += String.Format("  収集対象に同じ物が指定されている\n");
                                break; // 次の対象へ
                            }
                        }
                    }
                }
            }
        }

        // 討伐
        if( !_ele.isWorldBossQuest && !_ele.isGuerrillaRaidQuest ){
            QuestTargetInfo[] targets = { _ele.targetMob1, _ele.targetMob2, _ele.targetMob3 };

            for ( int i = 0 ; i < targets.Length-1 ; i++ )
            {
                Monster mobEle = GlobalResources.instance.monsterData.find(targets[i].id);
                if ( mobEle != null )
                {
                    for ( int j = i+1 ; j < targets.Length ; j++ )
                    {
                        Monster mobEle2 = GlobalResources.instance.monsterData.find(targets[j].id);
                        if ( mobEle2 != null )
                        {
                            if ( targets[i].id == targets[j].id )
                            {
                                _str += String.Format("  討伐対象に同じ物が指定されている\n");
                                break; // 次の対象へ
                            }
                        }
                    }
                }
            }
        }
        return _str;
    }
    // 報酬品
    private string ErrorCheckReward( QuestRewardItemInfo _reward )
    {
        string _str = string.Empty;
        // Only reward IDs found in the item table are checked; empty slots with ID 0 give no
        // message unless 0 resolves to an item.
        ItemElement itmEle = GlobalResources.instance.itemData.find( _reward.id );
        if ( itmEle != null )
        {
            // The stack check is skipped for this item sub kind, but the rate check below still
            // applies to it.
            if ( itmEle.itemsubKind != 56 )   // 魔石解放アイテムは除く
            {
                if ( _reward.num > itmEle.maxStack )
                {
                    _str += String.Format("  報酬アイテム[{0}]の個数が最大スタック数を超えている(個数:{1} 最大スタック:{2})\n",itmEle.jpName,_reward.num,itmEle.maxStack );
                }
            }
            // A rate of 0 or less counts as unset.
            if ( _reward.rate <= 0.0F )
            {
                _str += String.Format("  報酬アイテム[{0}]の確率が設定されていない\n",itmEle.jpName);
            }
        }
        return _str;
    }
    // ランキング報酬品
    private string ErrorCheckRankingReward( WorldQuestRankingRewardInfo _reward )
    {
        string _str = string.Empty;
        ItemElement itmEle = GlobalResources.instance.itemData.find( _reward.itemID );
        if ( itmEle != null )
        {
            if ( _reward.num > itmEle.maxStack )
            {
                _str += String.Format("  ランキング報酬アイテム[{0}]の個数が最大スタック数を超えている(個数:{1} 最大スタック:{2})\n",itmEle.jpName,_reward.num,itmEle.maxStack );
            }
        }
        return _str;
    }
    // 全体報酬
    private string ErrorCheckSetReward( QuestElement _ele )
    {
        string _str = string.Empty;
        // World, world boss and guerrilla raid quests pay through the total rewards and ranking
        // item, so any positive exp, jexp or money in the three total slots, or a positive ranking
        // item ID, is enough.
        if ( _ele.isWorldQuest || _ele.isWorldBossQuest || _ele.isGuerrillaRaidQuest )
        {
            if ( _ele.totalRewardItem1.exp <= 0 && _ele.totalRewardItem1.jexp <= 0 && _ele.totalRewardItem1.money <= 0 &&
                 _ele.totalRewardItem2.exp <= 0 && _ele.totalRewardItem2.jexp <= 0 && _ele.totalRewardItem2.money <= 0 &&
                 _ele.totalRewardItem3.exp <= 0 && _ele.totalRewardItem3.jexp <= 0 && _ele.totalRewardItem3.money <= 0 &&
                 _ele.rankingReward.itemID <= 0 )
            {
                _str += "  報酬が設定されていない\n";
            }
        }
        else
        {
            // Other quests need at least one positive min or max exp, jexp or money, a positive
            // reward item ID, or a positive other-reward ID.
            if ( _ele.reward_min_exp <= 0 && _ele.reward_max_exp <= 0 && _ele.reward_min_jexp <= 0 && _ele.reward_max_jexp <= 0 && _ele.reward_min_money <= 0 && _ele.reward_max_money <= 0 &&
                 _ele.rewardItem1.id <= 0 && _ele.rewardItem2.id <= 0 && _ele.rewardItem3.id <= 0 && _ele.rewardOthers.id<=0 )
            {
                _str += "  報酬が設定されていない\n";
            }
        }
        return _str;
    }
    // ゲリラレイド出現制限レベル
    private string ErrorCheckGraidLimitLevel( QuestElement _ele )
    {
        string _str = string.Empty;
        // An unset bound of 0 or less widens the range: the minimum becomes 0 and the maximum
        // 9999. A minimum of 50 with no maximum gives 50 to 9999 and passes; 60 and 40 is reported
        // as "(60-40)".
        if ( _ele.graid_min_lv > 0 || _ele.graid_max_lv > 0 )
        {
            int minLv = _ele.graid_min_lv > 0 ? _ele.graid_min_lv : 0;
            int maxLv = _ele.graid_max_lv > 0 ? _ele.graid_max_lv : 9999;
            if ( minLv > maxLv )
            {
                _str += String.Format("  制限Lv範囲が正しく指定されていない({0}-{1})\n",_ele.graid_min_lv,_ele.graid_max_lv);
            }
        }
        return _str;
    }
    // 討伐対象
    private string ErrorCheckMobTarget( QuestElement _ele, QuestTargetInfo _targetMob )
    {
        string _str = string.Empty;
        // Empty slots with ID 0 or less are skipped.
        if ( _targetMob.id > 0 )
        {
            // Guerrilla raid quests are only checked while the current local time is before
            // endDateTime; world boss quests are always checked.
            if ( !_ele.isGuerrillaRaidQuest || ( _ele.isGuerrillaRaidQuest && DateTime.Now < _ele.endDateTime ) )
            {
                FieldMonsterData fieldMobData = GlobalResources.instance.fieldMonsterData;
                // The target passes if any monster placed in the special defeat field has the
                // target's monster number.
                FieldMonster[] monsters = fieldMobData.GetMobsInField( _ele.special_defeat_field_no ).ToArray();

                bool chk = false;
                foreach ( FieldMonster mob in monsters )
                {
                    if ( mob.monster_no == _targetMob.id )
                    {
                        chk = true;
                        break;
                    }
                }

                if ( !chk )
                {
                    FieldElement eleField = GlobalResources.instance.fieldData.find( _ele.special_defeat_field_no );
                    // Field and monster names fall back to "not found", so the message can still
                    // be built when either lookup fails.
                    string fieldName = eleField != null ? eleField.field_jname : "not found"; 

                    MonsterData monsterData = GlobalResources.instance.monsterData;
                    Monster mobEle = monsterData.find( _targetMob.id );
                    string monsterName = mobEle != null ? mobEle.monster_jname : "not found";

                    _str = string.Format("  指定されたフィールド[{0}:{1}]にターゲット[{2}:{3}]が存在しない\n",_ele.special_defeat_field_no,fieldName,_targetMob.id,monsterName);
                }
            }
        }
        return _str;
    }
    // ゲリラレイド遷移クエスト
    private string ErrorCheckGraidNextQuest( QuestElement _ele )
    {
        string _str = string.Empty;
        // 0 or less means no follow-up quest; a positive ID must exist and must not be this
        // quest's own ID.
        if ( _ele.graid_next_quest > 0 )
        {
            QuestElement eleTrig = find( _ele.graid_next_quest );
            if ( eleTrig == null )
            {
                _str += " クリア後移動用クエストIDが存在しないクエスト番号を指定している(" + _ele.graid_next_quest.ToString("D10") + ")\n";
            }
            else if ( _ele.quest_id == eleTrig.quest_id )
            {
                _str += " クリア後移動用クエストIDがこのクエスト番号を指定している(" + eleTrig.quest_id.ToString("D10") + ")\n";
            }
        }
        return _str;
    }

    private string ErrorCheckOpenQuestItem(QuestElement _ele)
    {
        string _str = string.Empty;
        // Only a positive open item ID is checked: the item must exist, this quest must allow open
        // items, and the ID must match a QUEST_OPEN_ITEM constant.
        if (_ele.open_item_id > 0)
        {
            ItemElement itemEle = GlobalResources.instance.itemData.find(_ele.open_item_id);
            if (itemEle == null)
            {
                _str += " 指定された魔石開放アイテムIDは存在しない(" + _ele.open_item_id + ")\n";
            }
            else
            {
                if (!_ele.isEnableOpenQuest)
                {
                    _str += " 魔石開放アイテムを使用できるクエストではない\n";
                }

                int chk = 0;
                var chkConstElementList = GlobalResources.instance.constData.FindList(GameConstants.QUEST_OPEN_ITEM);
                foreach (var constEle in chkConstElementList)
                {
                    // Compares with the first value of each constant entry; int.Parse throws if
                    // that value is not a number.
                    if (_ele.open_item_id == int.Parse(constEle.value[0]))
                    {
                        chk = int.Parse(constEle.value[0]);
                    }
                }
                // chk stays 0 when no constant entry matches, since open_item_id is positive here.
                if (chk <= 0)
                {
                    _str += " 設定された魔石開放アイテムが Consts.xls にない(" + _ele.open_item_id + ")\n";
                }
            }
        }
        return _str;
    }
}


/// <summary>
/// クエストターゲット情報
/// </summary>
public class QuestTargetInfo
{
    /// <summary>モンスターID・アイテムID</summary>
    public int id;
    /// <summary>必要数</summary>
    public int num;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public QuestTargetInfo()
    {
        // Zero in both fields means an empty slot; the checks skip IDs of 0 or less.
        id = 0;
        num = 0;
    }

    /// <summary>
    /// 文字列変換
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Formats as "id:num", so monster 7 with count 3 gives "7:3".
        return string.Format("{0}:{1}",this.id,this.num);
    }
}

/// <summary>
/// クエスト報酬アイテム情報
/// </summary>
public class QuestRewardItemInfo 
{
    /// <summary>アイテムID</summary>
    public int id;															
    /// <summary>個数</summary>
    public int num;
    /// <summary>出現確率</summary>
    public float rate;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public QuestRewardItemInfo()
    {
        // A zero ID means an empty reward slot, and a zero rate counts as unset in
        // ErrorCheckReward.
        id = 0;
        num = 0;
        rate = 0;
    }

    /// <summary>
    /// 文字列変換
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Formats as "id:num:rate", so item 12, count 2, rate 0.5 gives "12:2:0.5".
        return string.Format("{0}:{1}:{2}",this.id,this.num,this.rate);
    }
}

/// <summary>
/// Holds the reward of another type read from the stream. ErrorCheckSetReward counts it as a reward
/// when its id is positive.
/// </summary>
public class QuestRewardOthersInfo
{
    public int type;                                                      // 報酬その他:種別
    public int id;                                                         // 報酬その他:ID
    public int quantity;                                                  // 報酬その他:個数
    public QuestRewardOthersInfo()
    {
        type = 0;
        id = 0;
        quantity = 0;
    }
}

/// <summary>
/// ワールドクエスト全体報酬
/// </summary>
public class WorldQuestTotalRewardInfo
{
    /// <summary>報酬経験値</summary>
    public   int exp;
    /// <summary>報酬生活経験値</summary>
    public   int jexp;
    /// <summary>報酬金額</summary>
    public   int money;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public WorldQuestTotalRewardInfo()
    {
        // All three start at 0, and ErrorCheckSetReward treats 0 or less in every field as no
        // reward in this slot.
        exp = 0;
        jexp = 0;
        money = 0;
    }

    /// <summary>
    /// 文字列変換
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // Formats as "exp:jexp:money", for example "100:50:1000".
        return string.Format("{0}:{1}:{2}",this.exp,this.jexp,this.money);
    }
}
