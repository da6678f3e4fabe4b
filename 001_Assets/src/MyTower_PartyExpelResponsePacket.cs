/*
 * Parses the reply to an expel request: ReadResponse reads a one-byte result, then the target's
 * name string, and always returns true.
 */
using UnityEngine;


public class MyTowerPartyExpelResponsePacket : ResponsePacket
{
	public int				inResult = 0;
	public string			inTargetName = string.Empty;

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyExpelResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		// ReadByte yields a byte, which widens into the int field, so inResult ranges from 0 to
		// 255.
		this.inResult = response.ReadByte();
		this.inTargetName = response.ReadStdString();

		return true;
	}
}
