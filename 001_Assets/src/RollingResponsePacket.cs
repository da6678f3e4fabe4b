using UnityEngine;

/// <summary>
/// ロール応答パケットクラス
/// </summary>
public class RollingResponsePacket : ResponsePacket
{
	// 座席番号
	public SeatNo inSeatNumber = 0;
	
	//! ローテーションX
	public float inRotationX = 0f;
	
	//! ローテーションY
	public float inRotationY = 0f;
	
	//! ローテーションZ
	public float inRotationZ = 0f;
	
	//! X軸
	public float inX = 0f;
	
	//! Y軸
	public float inY = 0f;
	
	//! Z軸
	public float inZ = 0f;
		
	//! コンストラクタ
	public RollingResponsePacket() 
	{
	}
	
	//! Rolling Response から Stream を読み込み
	public override bool ReadResponse(BinaryInputStream response)
	{		
		// 座席番号を取得
		inSeatNumber = ExtensionsApis.ReadSeatNoLo( response );
		
		//ローテーションX
		inRotationX = response.ReadJavaFloat();

		//ローテーションY
		inRotationY = response.ReadJavaFloat();

		//ローテーションZ
		inRotationZ = response.ReadJavaFloat();

		//X軸
		inX = response.ReadJavaFloat();
		
		//Y軸
		inY = response.ReadJavaFloat();

		//Z軸
		inZ = response.ReadJavaFloat();
		
		if( !response.EndOfStream() ){
			//座席番号が数値を超える人数だった場合は補っておく
			inSeatNumber = ExtensionsApis.ReadSeatNoHi( response, inSeatNumber );
		}
		
		return true;
	}
}
