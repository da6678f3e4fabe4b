using UnityEngine;

/// <summary>
/// ポータル接触レスポンスパケットクラス
/// </summary>
public class PortalTouchResposePacket : ResponsePacket
{
	//処理の結果
	public byte inResult = 0;
	
	//! コンストラクタ
	public PortalTouchResposePacket()
	{
	}
	
	
	//! ポータル接触 Response から Stream を読み込み
	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadByte();
		
		return true;
	}
}
