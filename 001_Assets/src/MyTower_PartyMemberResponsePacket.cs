/*
 * Parses the full member roster. ReadResponse reads the member limit and the current count, then
 * five values for each member into a Member: character number, ready state, name string, and two
 * more ints. The members are stored in inMembers in the order they are read.
 */
using UnityEngine;


public class MyTowerPartyMemberResponsePacket : ResponsePacket
{
	/// <summary>
	/// 構造体
	/// </summary>
	public struct Member
	{
		public int					characterNo;
		public ReadyState			readyState;
		public string				characterName;
		public int					featureNo;
		public int					level;
	}

	/// <summary>
	/// 準備状況
	/// </summary>
	public enum ReadyState : int {
		/// <summary>
		/// 未準備
		/// </summary>
		NotReady = 0,
		/// <summary>
		/// 準備OK
		/// </summary>
		Ready = 1,
	}

	/// <summary>
	/// The limit and the count are separate, so a party of 2 out of 4 reads 4 first, then 2.
	/// </summary>
	public int inMaxNumMember = 0;
	public int inCurrentNumMember = 0;
	public Member[] inMembers = new Member[0];

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyMemberResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inMaxNumMember = response.ReadInt();
		this.inCurrentNumMember = response.ReadInt();

		// When the count is zero or negative, inMembers is set to null, not an empty array.
		this.inMembers = null;
		if (this.inCurrentNumMember > 0) {
			this.inMembers = new Member[ this.inCurrentNumMember ];
			for (int i = 0; i < this.inCurrentNumMember; ++i) {
				Member _member = new Member();

				_member.characterNo = response.ReadInt();
				// The ready state arrives as a full int, where 0 is not ready and 1 is ready. Any
				// other value casts without error.
				_member.readyState = (ReadyState)response.ReadInt();
				_member.characterName = response.ReadStdString();
				_member.featureNo = response.ReadInt();
				_member.level = response.ReadInt();

				this.inMembers[i] = _member;
			}
		}

		return true;
	}
}
