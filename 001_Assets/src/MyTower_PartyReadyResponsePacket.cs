/*
 * Parses the reply to a ready request: ReadResponse reads one byte and casts it to Result, and
 * always returns true.
 */
using UnityEngine;


public class MyTowerPartyReadyResponsePacket : ResponsePacket
{
	/// <summary>
	/// 0x10 means the request was accepted and 0 means it was rejected as invalid.
	/// </summary>
	public enum Result : int
	{
		/// <summary>
		/// リクエストを受付けた
		/// </summary>
		OK = 0x0010,
		
		/// <summary>
		/// リクエスト不正
		/// </summary>
		NG = 0x0000,
		
	}

	/// <summary>
	/// 受付成功
	/// </summary>
	public Result inResult = 0;

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyReadyResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		// Only one byte is read. A byte other than 0x10 or 0 still casts without error but matches
		// neither member.
		this.inResult = (Result)response.ReadByte();
		return true;
	}
}
