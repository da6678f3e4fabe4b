using UnityEngine;

/// <summary>
/// ping応答パケットクラス
/// </summary>
public class PingResponsePacket : ResponsePacket
{
	//! コンストラクタ
	public PingResponsePacket() 
	{
	}

	// Ping Response から Stream を読み込み
	public override bool ReadResponse(BinaryInputStream response)
	{
		return true;
	}
}
