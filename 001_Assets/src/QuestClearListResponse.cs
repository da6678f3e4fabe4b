/*
 * Decodes a result code and a list of quest ids whose count is read through ReadShortAsInt; each
 * id fills one QuestClearInfo entry.
 */
using UnityEngine;

/// <summary>
/// クエスト修錬リスト応答パケットクラス
/// </summary>
public class QuestClearListResponse : ResponsePacket {
	// レスポンス
	public ServerApiResult	result;
	
	public QuestClearInfo[] infoS = new QuestClearInfo[0];
	
	//! レスポンスを読み込む
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		
		int retCount = response.ReadShortAsInt();
		infoS = new QuestClearInfo[retCount];
		for( int i=0; i<retCount; i++ )
		{
			infoS[i].quest_id = response.ReadInt();
		}
		return true;
	}
}
