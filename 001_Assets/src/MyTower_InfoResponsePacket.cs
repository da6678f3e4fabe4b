/*
 * Parses the reply giving the player's current floor: ReadResponse reads the map name string
 * first, then the floor number as an int, and always returns true.
 */
using UnityEngine;


public class MyTowerInfoResponsePacket : ResponsePacket
{
	/// <summary>
	/// Both fields keep these defaults until ReadResponse runs.
	/// </summary>
	public int inFloorNo = 0;
	public string inMapName = string.Empty;

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerInfoResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		// 今いるフロアのマップ名ゲット
		this.inMapName = response.ReadStdString();
		// 今いるフロアの番号
		this.inFloorNo = response.ReadInt();

		return true;
	}
}
