/*
 * Parses a list of party numbers: ReadResponse reads a count, then that many 64-bit numbers into
 * inMyTowerPartyNo, and always returns true.
 */
using UnityEngine;


public class MyTowerPartyGetListResponsePacket : ResponsePacket
{
	public int inCount = 0;

	public long[] inMyTowerPartyNo = new long[0];

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyGetListResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inCount = response.ReadInt();
		// When the count is zero or less, the array stays null rather than empty, and nothing more
		// is read.
		this.inMyTowerPartyNo = null;

		if (this.inCount > 0) {
			this.inMyTowerPartyNo = new long[this.inCount];
			for (int i = 0; i < this.inCount; ++i) {
				this.inMyTowerPartyNo[i] = response.ReadLongLong();
			}
		}

		return true;
	}
}
