/*
 * Decodes a result code and the ids of the quests that were placed, with the count read as a full
 * int rather than a short.
 */
using UnityEngine;

/// <summary>
/// ランダムクエスト(クエスト配置)応答パケットクラス
/// </summary>
public class QuestRandomAutoAcceptResponse : ResponsePacket {
	// レスポンス
	public ServerApiResult	result;
	public int[] acceptQuestIdS = new int[0];
	
	//! レスポンスを読み込む
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		// 配列データ読み出し
		var cnt = response.ReadInt();
		acceptQuestIdS = new int[cnt];
		for( int i=0; i<cnt; i++ )
		{
			acceptQuestIdS[i] = response.ReadInt();
		}
		return true;
	}
}
