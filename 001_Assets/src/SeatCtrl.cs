/*
 * Movement packets: one request sends an exact position and direction as six floats, and several
 * responses report a seat's new position or rotation. Most responses read a low seat-number part
 * first, then the payload, then optional trailing data guarded by EndOfStream, so shorter replies
 * still parse and unread fields keep their earlier values. Compact forms carry coordinates and
 * angles as shorts in tenths. ForceWarp and the WvW weapon reply read each seat number with one
 * word-sized call instead.
 */
using UnityEngine;

/// <summary>
/// 座標移動(エイヤ).
/// </summary>
public class MoveDetailRequestPacket : RequestPacket
{
	public Vector3 pos;
	public Vector3 rot;

	public MoveDetailRequestPacket( float x, float y, float z, float directionX, float directionY, float directionZ )
	{
			pos.x = x;
			pos.y = y;
			pos.z = z;
			rot.x = directionX;
			rot.y = directionY;
			rot.z = directionZ;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MOVE_DETAIL; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	public void WriteRequestBody( BinaryOutputStream request )
	{
		// Position x, y, z goes first, then direction x, y, z, all through WriteJavaFloat.
		request.WriteJavaFloat( pos.x );
		request.WriteJavaFloat( pos.y );
		request.WriteJavaFloat( pos.z );
		request.WriteJavaFloat( rot.x );
		request.WriteJavaFloat( rot.y );
		request.WriteJavaFloat( rot.z );
	}
}

/// <summary>
/// 座標移動(エイヤ)レスポンス.
/// </summary>
public class MoveDetailResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;
	public Vector3 inPos;
	public Vector3 inRot;

	/// <summary>
	/// レスポンスボディ取得.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// The seat number arrives in two parts. The low part is always read. The high part is read
		// only if bytes remain after the payload; ReadSeatNoHi is given the low value, and its
		// result replaces it.
		inSeatNumber = response.ReadSeatNoLo();
		inPos.x = response.ReadJavaFloat();
		inPos.y = response.ReadJavaFloat();
		inPos.z = response.ReadJavaFloat();
		inRot.x = response.ReadJavaFloat();
		inRot.y = response.ReadJavaFloat();
		inRot.z = response.ReadJavaFloat();
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi( inSeatNumber );
		}

		return true;
	}
}

/// <summary>
/// 座標移動レスポンス.
/// </summary>
public class MovePosResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;
	public Vector3 pos;

	/// <summary>
	/// レスポンスボディ取得.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inSeatNumber = response.ReadSeatNoLo();
		pos = response.ReadVector3();
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi( inSeatNumber );
		}
		return true;
	}
}
/// <summary>
/// 座標移動レスポンス.
/// </summary>
public class MovePosShortResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;
	public Vector3 pos;
	public bool ignore_range;
	public bool force_prefer;
	/// <summary>
	/// レスポンスボディ取得.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inSeatNumber = response.ReadSeatNoLo();
		// Coordinates are shorts in tenths: a raw 1234 becomes 123.4f, so the range is about
		// -3276.8 to 3276.7.
		pos.x = response.ReadShort() / 10.0f;
		pos.y = response.ReadShort() / 10.0f;
		pos.z = response.ReadShort() / 10.0f;
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi( inSeatNumber );
		}
		
		// Each optional flag is checked on its own, in order. If the stream ends after
		// ignore_range, force_prefer keeps its earlier value, which is false on a new packet.
		if (!response.EndOfStream())
		{
			ignore_range = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			force_prefer = response.ReadBool();
		}
		return true;
	}
}

/// <summary>
/// 向きの変更レスポンス.
/// </summary>
public class MoveDirResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;
	public float inRotY;
	public bool ignore_range;
	public bool force_prefer;

	/// <summary>
	/// レスポンスボディ取得.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inSeatNumber = response.ReadSeatNoLo();
		// Only the Y rotation is sent, in tenths: a raw 900 gives 90.0f.
		inRotY = response.ReadShort() / 10.0f;
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi( inSeatNumber );
		}
		
		if (!response.EndOfStream())
		{
			ignore_range = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			force_prefer = response.ReadBool();
		}
		return true;
	}
}

/// <summary>
/// 座標移動レスポンス.
/// </summary>
public class MoveLightResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;
	public Vector3 inPos;
	public float inRotY;
	public float inRotX;
	public bool ignore_range;
	public bool force_prefer;
	/// <summary>
	/// レスポンスボディ取得.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		inSeatNumber = response.ReadSeatNoLo();
		inPos = response.ReadVector3();
		inRotY = response.ReadShort() / 10.0f;
		if (!response.EndOfStream())
		{
			inSeatNumber = response.ReadSeatNoHi( inSeatNumber );
		}
		
		if (!response.EndOfStream())
		{
			ignore_range = response.ReadBool();
		}
		if (!response.EndOfStream())
		{
			force_prefer = response.ReadBool();
		}
		//lightプロトは上下もある
		if (!response.EndOfStream())
		{
			// The X rotation comes last and only when bytes remain; otherwise inRotX keeps its
			// earlier value.
			inRotX = response.ReadShort() / 10.0f;
		}
		return true;
	}
}

/// <summary>
/// シームレスゾーンワープレスポンス.
/// </summary>
public class ForceWarpResponsePacket : ResponsePacket
{
	public SeatNo inSeatNumber;
	public Vector3 inPos;

	/// <summary>
	/// レスポンスボディ取得.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// The seat number is a single word-sized read with no optional high part, and there is no
		// optional tail.
		inSeatNumber = response.ReadSeatNoWord();
		inPos = response.ReadVector3();
		return true;
	}
}

/// <summary>
/// 座標移動(エイヤ)レスポンス.
/// </summary>
public class MoveWvWWeaponResponsePacket : ResponsePacket
{
	public SeatNo mobSeatNumber;
	public SeatNo crewSeatNumber;
	public Vector3 inPos;
	public float inRotX;
	public float inRotY;

	/// <summary>
	/// レスポンスボディ取得.
	/// </summary>
	public override bool ReadResponse( BinaryInputStream response )
	{
		// The mob seat number comes first, then the crew seat number, then the position and two
		// angles in tenths. No field is optional.
		mobSeatNumber = response.ReadSeatNoWord();
		crewSeatNumber = response.ReadSeatNoWord();
		inPos = response.ReadVector3();
		inRotX = response.ReadShort() / 10.0f;
		inRotY = response.ReadShort() / 10.0f;
		
		return true;
	}
}
