/*
 * Decodes a reply holding only a result code, read as an int and cast to ServerApiResult.
 */
using UnityEngine;

/// <summary>
/// クエスト修錬予約応答パケットクラス
/// </summary>
public class QuestClearReserveResponse : ResponsePacket {
	// レスポンス
	public ServerApiResult	result;
	
	//! レスポンスを読み込む
	public override bool ReadResponse( BinaryInputStream response )
	{
		result = (ServerApiResult)response.ReadInt();
		return true;
	}
}
