/*
 * Loads the tournament progress master table from a versioned binary stream into
 * SportProcessElement records and finds them by progress number. create clears old data, reads the
 * header version and the element count, then reads each record's fixed fields and eight round
 * times. It reads only the text fields that the header version includes. When the language is not
 * Japanese, up to five display strings per record are replaced from the localization table.
 */
using UnityEngine;
using System;



/// <summary>
/// スポーツ大会進行データクラス
/// 各大会のマスタを格納し、管理する
/// </summary>
public class SportProcessData
{
	public SportProcessElement[] elements;
	int element_count;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public SportProcessData()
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
		// Clearing first keeps stale records out. A count of zero or less leaves elements null,
		// which Find cannot iterate.
		dispose();

		FileDataInputStream dis = new FileDataInputStream(ist);
		short version;
		dis.readHeader(out version);
		element_count = dis.readInt();
		if(element_count > 0) {
			elements = new SportProcessElement[element_count];
		}
		for(int i=0; i<element_count; i++){
			dis.seekElementAt(i);
			
			SportProcessElement tmp = elements[i] = new SportProcessElement();
			
			tmp.tournament_process_no			= dis.readInt();	// 進行NO
			tmp.tournament_type					= dis.readByte();	// 大会タイプ
			tmp.recipt_map						= dis.readInt();	// 申込受付エントランスマップ(multi-line-limit)
			tmp.edit_map						= dis.readInt();	// 編成受付エントランスマップ(multi-line-limit)
			tmp.preliminary_waiting_map			= dis.readInt();	// 予選待機エントランスマップ(multi-line-limit)
			tmp.inspe_map						= dis.readInt();	// 観戦エントランスマップ(multi-line-limit)
			tmp.team_max_limit					= dis.readInt();	// エントリー可能最大参加数(multi-line)
			tmp.period_limit					= dis.readInt();	// 予選通過順位制限(multi-line)
			tmp.battle_map						= dis.readInt();	// 対戦マップ(multi-line)
			tmp.battle_time						= dis.readInt();	// 対戦時間
			tmp.battle_team_count				= dis.readShortAsInt();	// 対戦チーム値(multi-line)
			tmp.team_member_max					= dis.readShortAsInt();	// チームメンバー人数(multi-line)
			// Exactly eight round strings are read for every record, whatever their content.
			tmp.preliminary_tournament_rounds	= new TimeSpan[8];
			{	// 予選トーナメントラウンド(8行固定)
				for(int j=0;j<tmp.preliminary_tournament_rounds.Length;++j)
				{
					string dat = dis.readUtf8Len1();
					// Each string is split on commas and colons, and the first three parts feed
					// TimeSpan(days, hours, minutes, seconds) with seconds fixed at 0. So
					// "1,19:30" becomes 1 day, 19 hours and 30 minutes. Fewer than three parts, or
					// non-numeric text, throws.
					string[] dats = dat.Split(new char[]{',',':'});
					tmp.preliminary_tournament_rounds[j] = new TimeSpan(int.Parse(dats[0]),int.Parse(dats[1]),int.Parse(dats[2]),0);
				}
			}
			
			// 説明文、2013/07/18 新規クライアント用に追加
			if (version >= 1) 
			{
				// Fields are gated by the header version in rising order. Version 0 reads none of
				// the strings here, 1 adds the three descriptions, 2 adds the two notes and 3 adds
				// sub_member_max. Skipped fields keep their defaults of null or 0.
				tmp.pre_entry_description				= dis.readUtf8Len2();	// 申し込み画面内の説明文
				tmp.preliminary_description				= dis.readUtf8Len2();	// 予選の表示文言
				tmp.finals_description					= dis.readUtf8Len2();	// 決勝の表示文言
			}

			// sport team_entry_2dvp10b 2014/01/30 以降で追加
			if( version >= 2 )
			{
				tmp.not_individual_entry_notes					= dis.readUtf8Len2();	// 個人エントリー不可時の表示文言
				tmp.not_team_entry_notes						= dis.readUtf8Len2();	// チームエントリー不可時の表示文言
			}

			// 2014/12/12：サブメンバー人数追加
			if (version >= 3)
			{
				tmp.sub_member_max = dis.readShortAsInt();
			}

			//多言語対応
			if (StringTable.languageType != LanguageType.Japanese)
			{
				string str;
				// Suffixes _1 to _5 map to the pre-entry, preliminary and finals descriptions and
				// then to the individual and team notes. Each lookup tries the nine-digit
				// zero-padded key before the plain one, so process 7 checks
				// SportProcess000000007_1 and then SportProcess7_1. A hit sets the value even when
				// the header version skipped that field.
				if (StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + string.Format("{0:000000000}", tmp.tournament_process_no) + "_1", out str) ||
				    StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + tmp.tournament_process_no + "_1", out str))
				{
					tmp.pre_entry_description = str;
				}

				if (StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + string.Format("{0:000000000}", tmp.tournament_process_no) + "_2", out str) ||
				    StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + tmp.tournament_process_no + "_2", out str))
				{
					tmp.preliminary_description = str;
				}
				
				if (StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + string.Format("{0:000000000}", tmp.tournament_process_no) + "_3", out str) ||
				    StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + tmp.tournament_process_no + "_3", out str))
				{
					tmp.finals_description = str;
				}

				if (StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + string.Format("{0:000000000}", tmp.tournament_process_no) + "_4", out str) ||
				    StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + tmp.tournament_process_no + "_4", out str))
				{
					tmp.not_individual_entry_notes = str;
				}

				if (StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + string.Format("{0:000000000}", tmp.tournament_process_no) + "_5", out str) ||
				    StringTable.XlsDataDictionary.TryGetValue ("SportProcess" + tmp.tournament_process_no + "_5", out str))
				{
					tmp.not_team_entry_notes = str;
				}
			}
		}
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
	/// 進行マスタ検索補助処理
	/// </summary>
	/// <param name="id">進行マスタ番号</param>
	/// <returns>検索結果の進行マスタ。見つからない場合はnull。</returns>
	public SportProcessElement Find(int id)
	{
		// Linear scan in which the first record with a matching tournament_process_no wins.
		foreach(SportProcessElement element in this.elements){
			if( element.tournament_process_no == id ){
				return element;
			}
		}
		return null;
	}
}
