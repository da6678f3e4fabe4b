/*
 * Parses a notice that someone joined the party: ReadResponse reads the joiner's name string, then
 * the current and maximum party counts as ints, and always returns true.
 */
using UnityEngine;


public class MyTowerPartyEnterReportResponsePacket : ResponsePacket
{
	/// <summary>
	/// 文字列の長さ
	/// </summary>
	public byte inNameLength = 0;
	/// <summary>
	/// Both counts stay 0 until ReadResponse runs. For example, a party of 3 out of 4 reads 3 here
	/// and 4 below.
	/// </summary>
	public int inNowPartyCount = 0;
	public int inMaxPartyCount = 0;
	/// <summary>
	/// 文字列
	/// </summary>
	public string inJoinName = " ";

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyEnterReportResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inJoinName = response.ReadStdString();
		this.inNowPartyCount = response.ReadInt();
		this.inMaxPartyCount = response.ReadInt();
		return true;
	}
}
