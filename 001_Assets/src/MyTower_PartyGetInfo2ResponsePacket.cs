/*
 * Parses a short party update: ReadResponse reads the party number as a 64-bit value, then the
 * current member count as an int, and always returns true.
 */
using UnityEngine;


public class MyTowerPartyGetInfo2ResponsePacket : ResponsePacket
{
	public long inMyTowerPartyNo = 0;
	/// <summary>
	/// Both fields stay 0 until a response is read.
	/// </summary>
	public int inCurrentNumMember = 0;

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyGetInfo2ResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inMyTowerPartyNo = response.ReadLongLong();
		this.inCurrentNumMember = response.ReadInt();

		return true;
	}
}
