using UnityEngine;

/// <summary>
/// ポータルスポーン応答パケットクラス
/// </summary>
public class PortalSpawnResponsePacket : ResponsePacket
{
	//! スポーンX座標
	public float inX = 0f;
	
	//! スポーンY座標
	public float inY = 0f;
	
	//! スポーンZ座標
	public float inZ = 0f;
	
	//! コンストラクタ
	public PortalSpawnResponsePacket()
	{
	}
	
	// PortalSpawn Response から Stream を読み込み
	public override bool ReadResponse(BinaryInputStream response)
	{
		// スポーンX座標を読み込む
		inX = response.ReadJavaFloat();
		
		// スポーンY座標を読み込む
		inY = response.ReadJavaFloat();
		
		// スポーンZ座標を読み込む
		inZ = response.ReadJavaFloat();
		
		return true;
	}
}
