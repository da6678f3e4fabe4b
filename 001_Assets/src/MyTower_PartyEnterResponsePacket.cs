using UnityEngine;


public class MyTowerPartyEnterResponsePacket : ResponsePacket
{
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
		/// <summary>
		/// 定員オーバー
		/// </summary>
		NG_OVER = 0x0001,
		/// <summary>
		/// 受付開始レベル、受付終了レベルに該当しない
		/// </summary>
		NG_LEVEL = 0x0002,
		/// <summary>
		/// パスワード間違っている
		/// </summary>
		NG_PASSWORD = 0x0003,
		/// <summary>
		/// 募集終了している
		/// </summary>
		NG_CLOSED = 0x0004,
		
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
	public MyTowerPartyEnterResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inResult = (Result)response.ReadByte();

		return true;
	}
}
