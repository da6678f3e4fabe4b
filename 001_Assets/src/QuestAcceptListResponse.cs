/*
 * Decodes the quest accept list: a result code and one record per accepted quest, then up to four
 * optional trailing sections, each read only if bytes remain. World accept counts and grand raid
 * join counts from those sections are also copied into the matching accept records by quest id, so
 * a later section relies on the earlier ones having been read. The two optional arrays end as null
 * when they are absent or empty.
 */
using UnityEngine;
using System;

/// <summary>
/// クエスト受注リスト応答パケットクラス
/// </summary>
public class QuestAcceptListResponse : ResponsePacket {
	// レスポンス
	public ServerApiResult	result;
	public QuestAcceptInfo[] infoS = new QuestAcceptInfo[0];
	public QuestWorldAcceptInfo[] world_infoS;
	public QuestWorldServerStatusInfo[] wld_server_infoS;
	
	//! レスポンスを読み込む
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		int retCount = response.ReadShortAsInt();
		infoS = new QuestAcceptInfo[retCount];
		for( int i=0; i<retCount; i++ )
		{
			infoS[i].quest_id = response.ReadInt();
			infoS[i].mob1_defeat = response.ReadInt();
			infoS[i].mob2_defeat = response.ReadInt();
			infoS[i].mob3_defeat = response.ReadInt();
			long enableLungTime = response.ReadLongLong();
			
			// The value is a millisecond Unix timestamp; a value of 0 or less means no time is
			// set, and the field becomes default(DateTime).
			if(enableLungTime > 0)
			{
				DateTime unixTime = CommonUtilBase.UnixTimeStampToDateTime_msec(enableLungTime);
				infoS[i].enable_time = CommonUtilBase.GetTimeOnLocale(unixTime);
			}
			else
			{
				infoS[i].enable_time = new DateTime();
			}
			
			infoS[i].clear_reserve = response.ReadBool();
			infoS[i].world_item1_total_col = response.ReadInt();
			infoS[i].world_item2_total_col = response.ReadInt();
			infoS[i].world_item3_total_col = response.ReadInt();
			infoS[i].world_clear = response.ReadBool();
			infoS[i].accept_reserve = response.ReadBool();
		}
		
		//旧サーバ対応。レスポンスに存在するかどうかチェック
		if( !response.EndOfStream() )
		{
			//ワールドクエスト受注状況
			retCount = response.ReadShortAsInt();
			world_infoS = new QuestWorldAcceptInfo[retCount];
			for( int i=0; i<retCount; i++ )
			{
				world_infoS[i].quest_id = response.ReadInt();
				world_infoS[i].accept_cnt = response.ReadInt();

				// 既に格納されているクエストリストに対して紐づけて保存しておく
				for( int j=0; j<infoS.Length; j++ )
				{
					if( infoS[j].quest_id == world_infoS[i].quest_id )
					{
						infoS[j].world_accept_info = world_infoS[i];
					}
				}
			}
		}

		//旧サーバ対応。レスポンスに存在するかどうかチェック
		if( !response.EndOfStream() )
		{
			//ワールドクエスト状態情報
			retCount = response.ReadShortAsInt();
			wld_server_infoS = new QuestWorldServerStatusInfo[retCount];
			for( int i=0; i<retCount; i++ )
			{
				wld_server_infoS[i].quest_id = response.ReadInt();
				wld_server_infoS[i].force_start = response.ReadBool();
			}
		}

		//旧サーバ対応。レスポンスに存在するかどうかチェック
		if( !response.EndOfStream() )
		{
			//グランドクエストクリアフラグ
			retCount = response.ReadShortAsInt();
			for( int i=0; i<retCount; i++ )
			{
				int recvQid = response.ReadInt();
				int recvCnt = response.ReadInt();
				
				// Join counts are matched to the status entries by quest id; an id that is absent
				// from the status section is not stored in that array.
				int idx = Array.FindIndex<QuestWorldServerStatusInfo>(wld_server_infoS,(QuestWorldServerStatusInfo _obj)=>{return _obj.quest_id == recvQid;});
				if(idx >= 0){
					wld_server_infoS[idx].graid_join_num = recvCnt;
				}
				
				// 既に同一クエスト受注情報と結合済みであれば取得
				int ofsIdx = Array.FindIndex<QuestAcceptInfo>(infoS,(QuestAcceptInfo _obj)=>{return _obj.quest_id == recvQid;});
				// The record copy is made after the join count is stored, so it carries that
				// count.
				if( ofsIdx >= 0 && idx >= 0 )
				{
					infoS[ofsIdx].world_server_info = wld_server_infoS[idx];
				}
			}
		}

		//旧サーバ対応。レスポンスに存在するかどうかチェック
		if( !response.EndOfStream() )
		{
			//グランドクエストの進行度
			retCount = response.ReadShortAsInt();
			for( int i=0; i<retCount; i++ )
			{
				// Progress values are positional: the i-th value goes to the i-th accept record,
				// so this count must not exceed infoS.Length.
				infoS[i].graid_quest_progress = response.ReadInt();
			}
		}
		
		// Callers test for null rather than length to learn that a section was missing or empty.
		if(world_infoS == null || world_infoS.Length < 1)
		{
			world_infoS = null;	//情報なしを明示的にnullにしておく
		}

		if(wld_server_infoS == null || wld_server_infoS.Length < 1)
		{
			wld_server_infoS = null;	//情報なしを明示的にnullにしておく
		}
		
		return true;
	}
}
