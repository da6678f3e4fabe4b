namespace MyRoom
{
	/// <summary>
	/// モデルルーム
	/// </summary>
	public interface IGoModelRoomManager
	{
		/// <summary>
		/// フィールド番号
		/// </summary>
		int field_no { get; set; }

		/// <summary>
		/// モデルルームへ移動
		/// </summary>
		void GoModelRoom();
	}
}
