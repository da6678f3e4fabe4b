/*
 * Builds a portal-touch request whose body is the x, y and z position as Java floats, followed by
 * a field number and an entrance number as ints.
 */
using UnityEngine;

/// <summary>
/// ポータル接触要求パケットクラス
/// </summary>
public class PortalTouchRequestPacket : RequestPacket
{
	//! 座標
	public Vector3 pos;
	
	public int m_field_no;
	
	public int m_entrance_no;
	
	/// <summary>
	/// Position-only form; the field and entrance numbers are sent as 0.
	/// </summary>
	public PortalTouchRequestPacket(float x, float y, float z)
	{
		pos.x = x;
		pos.y = y;
		pos.z = z;
		
		m_field_no = 0;
		
		m_entrance_no = 0;
	}
	
	public PortalTouchRequestPacket(float x, float y, float z, int field_no, int entrance_no)
	{
		pos.x = x;
		pos.y = y;
		pos.z = z;
		
		m_field_no = field_no;
		
		m_entrance_no = entrance_no;
	}
	
	//! パケット種別
	public new PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_PORTALTOUCH; }
	}
	
	//! PortalTouch BinaryOutputStream へ Request Body を書き込み
	public void WriteRequestBody(BinaryOutputStream request)
	{
		// X座標を書き込む
		request.WriteJavaFloat(pos.x);
		
		// Y座標を書き込む
		request.WriteJavaFloat(pos.y);
		
		// Z座標を書き込む
		request.WriteJavaFloat(pos.z);
		
		// These two ints follow the coordinates, so their order here must match the order in which
		// the receiver reads them.
		request.WriteInt(m_field_no);
		request.WriteInt(m_entrance_no);
	}
}
