/*
 * Parses a notice whose body is a single name string: ReadResponse reads that string into inName
 * and always returns true.
 */
using UnityEngine;


public class MyTowerPartyExpelReportResponsePacket : ResponsePacket
{
	/// <summary>
	/// 文字列の長さ
	/// </summary>
	public byte inNameLength = 0;
	/// <summary>
	/// 文字列
	/// </summary>
	public string inName = " ";

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyExpelReportResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		// The name is the whole body, so nothing is read after it, and the one-space default is
		// replaced here.
		this.inName = response.ReadStdString();

		return true;
	}
}
