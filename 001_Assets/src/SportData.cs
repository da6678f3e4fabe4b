/*
 * Loads the sport tournament master table from a versioned binary stream into SportElement records
 * and answers lookups against them. create calls dispose to drop any previous contents, then reads
 * a header and an element count and fills each record field by field. When the language is not
 * Japanese, it substitutes localized tournament names. Find and FindInSession iterate the loaded
 * array directly, so they need a create that loaded at least one element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// スポーツ大会データクラス
/// 各大会のマスタを格納し、管理する
/// </summary>
public class SportData
{
	public SportElement[] elements;
	int element_count;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SportData()
	{
	}
	
	/// <summary>
	/// データ生成
	/// </summary>
	/// <param name="bytes">バイト列</param>
	/// <param name="size">サイズ</param>
	/// <returns>true:生成成功 / false:生成失敗</returns>
	public bool create(byte[] bytes ,int size)
	{
		ByteArrayInputStream ist = new ByteArrayInputStream(bytes,size);
		if(ist == null){
			return false;
		}
		
		bool result = create(ist);
		ist = null;
		
		return result;
	}
	
	/// <summary>
	/// データ生成
	/// </summary>
	/// <param name="ist">インプットストリーム</param>
	/// <returns>true:生成成功 / false:生成失敗</returns>
	public bool create(InputStream ist)
	{
		// Clearing first keeps old records from surviving a reload. A count of zero or less leaves
		// elements null.
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);

		element_count = dis.readInt();
		if(element_count > 0) {
			elements = new SportElement[element_count];
		}
		for(int i=0; i<element_count; i++){
			dis.seekElementAt(i);

			SportElement tmp = elements[i] = new SportElement();

			tmp.tournament_no			= dis.readInt();		// スポーツ大会NO
			tmp.tournament_type			= dis.readByte();		// 大会タイプ
			tmp.tournament_name			= dis.readUtf8Len1();	// 大会名
			tmp.announcement_dates		= dis.readByte();		// 告知日数
			tmp.entry_period			= dis.readByte();		// 受付日数
			// The fixed yyyyMMdd pattern requires an eight-digit string. Any other text throws
			// FormatException, and that exception escapes create.
			tmp.preliminary_start_date	= DateTime.ParseExact(dis.readUtf8Len1(),"yyyyMMdd",null);	// 予選開始日
			tmp.preliminary_held_days	= dis.readShortAsInt();	// 予選開催日数
			tmp.finals_start_date		= DateTime.ParseExact(dis.readUtf8Len1(),"yyyyMMdd",null);	// 決勝開始日
			tmp.finals_held_days		= dis.readShortAsInt();	// 決勝開催日数	 
			tmp.process_no				= dis.readInt();		// 進行NO
			tmp.tournament_process		= null;

			// sport team_entry_2dvp10b 2014/01/30 以降で追加
			if( version >= 2 )
			{
				tmp.entry_cancel_period							= dis.readInt();										// エントリー受付キャンセル可能日数
			}

			//多言語対応
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string str;
				// Tries the zero-padded key first and then the plain one, so tournament_no 42
				// checks Sport000000042_1 and then Sport42_1. If neither key exists, the name read
				// from the stream stays.
				if (StringTable.XlsDataDictionary.TryGetValue ("Sport" + string.Format("{0:000000000}", tmp.tournament_no) + "_1", out str) ||
				    StringTable.XlsDataDictionary.TryGetValue ("Sport" + tmp.tournament_no + "_1", out str))
				{
					tmp.tournament_name = str;
				}
			}
		}
		// Returns true whenever reading completes. Read errors surface as exceptions, not as
		// false.
		return true;
	}
	
	/// <summary>
	/// データ破棄
	/// </summary>
	public void dispose()
	{
		// A second call finds elements null and does nothing.
		if(elements != null){
			for(int i=0;i<element_count;++i){
				if(elements[i] != null){
					elements[i] = null;
				}
			}
			elements = null;
			element_count = 0;
		}
	}

	/// <summary>
	/// スポーツデータ検索補助処理
	/// </summary>
	/// <param name="id">大会マスタ番号</param>
	/// <returns>検索結果の大会マスタ。見つからない場合はnull。</returns>
	public SportElement Find(int id)
	{
		// Linear scan that returns the first record with a matching tournament_no. Later
		// duplicates are never returned.
		foreach(SportElement element in this.elements){
			if( element.tournament_no == id ){
				return element;
			}
		}
		return null;
	}

	/// <summary>
	/// 現在時刻上にあるスポーツ大会データ一覧を取得する補助処理
	/// </summary>
	/// <param name="now_time">現在時刻</param>
	/// <param name="tournament_type">スポーツ大会タイプ</param>
	/// <param name="is_entry">エントリー期間中か</param>
	/// <param name="is_preliminary">予選期間中か</param>
	/// <param name="is_finlas">決勝期間中か</param>
	/// <param name="is_reward_acceptance">報酬受取期間中か</param>
	/// <returns>スポーツ大会データ</returns>
	public SportElement[] FindInSession(DateTime now_time, byte tournament_type, bool is_entry, bool is_preliminary, bool is_finlas, bool is_reward_acceptance)
	{
		List<SportElement> sport_array = new List<SportElement> ();
		
		// Skips records of any other tournament type. A record is kept if any requested flag's
		// period check holds at now_time, and the result is an empty array when none match.
		foreach (SportElement tmp in this.elements)
		{
			if (tmp.tournament_type != tournament_type)
			{
				continue;
			}
			if( (is_entry && tmp.IsEntryPeriod (now_time)) ||														
			   (is_preliminary && tmp.IsPreliminaryPeriod (now_time)) ||											
			   (is_finlas && tmp.IsFinlasPeriod (now_time)) ||														
			   (is_reward_acceptance && tmp.IsRewardAcceptancePeriod (now_time)) )
			{
				sport_array.Add (tmp);
			}
		}
		
		return sport_array.ToArray ();
	}
}
