/*
 * Sends a skill adjustment move and reads back the server's version of it. The request carries a
 * skill number, a target position, a position and a target flag. The response reads the same kinds
 * of fields, led by a seat number. Both sides depend on a fixed field order: an int, six floats
 * written with WriteJavaFloat, then a bool. The response treats the seat number's high part and
 * the flag as optional trailing fields.
 */
using UnityEngine;

/// <summary>
/// スキル調整移動　リクエスト
/// </summary>
public class AdjustMoveRequestPacket : RequestPacket
{
	private int outSkillNo;
	
	private float outTargetX;
	
	private float outTargetY;
	
	private float outTargetZ;
	
	private float outX;

	private float outY;

	private float outZ;

	private bool targetPostSelected;

	/// <summary>
	/// This overload always sets targetPostSelected to true, while the eight-argument overload lets
	/// the caller choose.
	/// </summary>
	public AdjustMoveRequestPacket ( int skillNo , float targetX ,float targetY ,float targetZ ,float x ,float y ,float z )
	{
		//入力
		this.outSkillNo = skillNo;
		
		this.outTargetX = targetX;
		
		this.outTargetY = targetY;
		
		this.outTargetZ = targetZ;
		
		this.outX = x;
		
		this.outY = y;
		
		this.outZ = z;

		this.targetPostSelected = true;
	}

	public AdjustMoveRequestPacket ( int skillNo , float targetX ,float targetY ,float targetZ ,float x ,float y ,float z , bool targetPostSelected)
	{
		//入力
		this.outSkillNo = skillNo;
		
		this.outTargetX = targetX;
		
		this.outTargetY = targetY;
		
		this.outTargetZ = targetZ;
		
		this.outX = x;
		
		this.outY = y;
		
		this.outZ = z;
		
		this.targetPostSelected = targetPostSelected;
	}
	/// <summary>
	/// パケットタイプの取得
	/// </summary>
	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_ADJUSTMOVE; }
	}
	/// <summary>
	/// パケットボディのシリアライズ
	/// </summary>
	public void WriteRequestBody ( BinaryOutputStream request )
	{
		// The write order here is the body layout, so moving any of these calls shifts every later
		// field for the reader.
		request.WriteInt( this.outSkillNo );

		request.WriteJavaFloat( this.outTargetX );

		request.WriteJavaFloat( this.outTargetY );

		request.WriteJavaFloat( this.outTargetZ );

		request.WriteJavaFloat( this.outX );

		request.WriteJavaFloat( this.outY );

		request.WriteJavaFloat( this.outZ );

		request.WriteBool( this.targetPostSelected );
	}
}
/// <summary>
/// スキル調整移動　レスポンス
/// </summary>
public class AdjustMoveResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;

	public int inSkillID;

	public float inTargetX;

	public float inTargetY;

	public float inTargetZ;

	public float inX;

	public float inY;

	public float inZ;

	public bool targetPostSelected;

	/// <summary>
	/// レスポンスボディのリード
	/// </summary>
	public override bool ReadResponse ( BinaryInputStream response )
	{
		// Only the low part of the seat number is read here, and the high part is merged in below
		// if it was sent.
		this.inSeatNumber = response.ReadSeatNoLo ();

		this.inSkillID = response.ReadInt();
		
		this.inTargetX = response.ReadJavaFloat();
		
		this.inTargetY = response.ReadJavaFloat();
		
		this.inTargetZ = response.ReadJavaFloat();
		
		this.inX = response.ReadJavaFloat();

		this.inY = response.ReadJavaFloat();

		this.inZ = response.ReadJavaFloat();

		// When the stream ends here, inSeatNumber keeps just its low part.
		if ( !response.EndOfStream() )
		{
			this.inSeatNumber = response.ReadSeatNoHi( this.inSeatNumber );
		}

		// If the flag was not sent, targetPostSelected keeps its prior value, which is false on a
		// new instance.
		if ( !response.EndOfStream()) {
			this.targetPostSelected = response.ReadBool ();
		}
		
		return true;
		
	}
}
