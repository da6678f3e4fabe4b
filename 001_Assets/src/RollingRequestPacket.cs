/*
 * Sends a roll as the rotation x, y, z and then the position x, y, z, each written as a Java float
 * in that fixed order.
 */
using UnityEngine;


/// <summary>
/// ロール要求パケットクラス
/// </summary>
public class RollingRequestPacket : RequestPacket
{
	//! ローテーションX
	public float outRotationX;
	
	//! ローテーションY
	public float outRotationY;
	
	//! ローテーションZ
	public float outRotationZ;
	
	//! X軸
	public float outPositionX;
	
	//! Y軸
	public float outPositionY;
	
	//! Z軸
	public float outPositionZ;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RollingRequestPacket(float rotationX, float rotationY, float rotationZ, float x, float y, float z)
	{
		// The constructor takes rotation first and position second, matching the write order in
		// WriteRequestBody; passing a position as the first three arguments would send it as
		// rotation.
		outRotationX = rotationX;
		outRotationY = rotationY;
		outRotationZ = rotationZ;
		outPositionX = x;
		outPositionY = y;
		outPositionZ = z;
	}
	
	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_ROLLING; }
	}
	
	//! ローテーションと座標をサーバーに教える
	public void WriteRequestBody(BinaryOutputStream request)
	{
		//ローテーションX
		request.WriteJavaFloat(outRotationX);
		
		//ローテーションY
		request.WriteJavaFloat(outRotationY);
		
		//ローテーションZ
		request.WriteJavaFloat(outRotationZ);
		
		//X軸
		request.WriteJavaFloat(outPositionX);
		
		//Y軸
		request.WriteJavaFloat(outPositionY);
		
		//Z軸
		request.WriteJavaFloat(outPositionZ);
	}
}
