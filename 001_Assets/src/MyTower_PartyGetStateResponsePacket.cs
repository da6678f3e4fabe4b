/*
 * Parses the player's party state: ReadResponse reads one int and casts it to State, and always
 * returns true.
 */
using UnityEngine;


public class MyTowerPartyGetStateResponsePacket : ResponsePacket
{
	/// <summary>
	/// The values start at 1, not 0: 1 is no party, 2 is recruiting and 3 is entered.
	/// </summary>
	public enum State : int
	{
		/// <summary>
		/// 未パーティ
		/// </summary>
		None	= 1,
		/// <summary>
		/// 募集中
		/// </summary>
		Recruit = 2,
		/// <summary>
		/// 入場中
		/// </summary>
		Enter	= 3,
	}

	/// <summary>
	/// The default is None, which is 1, not the enum's zero value.
	/// </summary>
	public State inState = State.None;

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyGetStateResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inState = (State)response.ReadInt();

		return true;
	}
}
