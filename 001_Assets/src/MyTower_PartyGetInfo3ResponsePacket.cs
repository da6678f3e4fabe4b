/*
 * Parses a party's member list. ReadResponse reads the party number and member count, then one
 * name string and two ints per member into a Member, and fills inMembers in the order the members
 * are read.
 */
using UnityEngine;


public class MyTowerPartyGetInfo3ResponsePacket : ResponsePacket
{
	/// <summary>
	/// 構造体
	/// </summary>
	public struct Member
	{
		public string characterName;
		public int    featureNo;
		public int    level;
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

	public long inMyTowerPartyNo = 0;
	public int inCurrentNumMember = 0;
	public Member[] inMembers = new Member[0];

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyGetInfo3ResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inMyTowerPartyNo = response.ReadLongLong();
		this.inCurrentNumMember = response.ReadInt();

		// When the count is zero or negative, inMembers ends up null rather than empty, so callers
		// must check for null. The initial empty array lasts only until the first read.
		this.inMembers = null;
		if (this.inCurrentNumMember > 0) {
			// For example, a count of 3 allocates three slots and reads three groups of string,
			// int and int.
			this.inMembers = new Member[ this.inCurrentNumMember ];
			for (int i = 0; i < this.inCurrentNumMember; ++i) {
				// 複合データ
				Member _member = new Member();
				
				_member.characterName = response.ReadStdString();
				_member.featureNo = response.ReadInt();
				_member.level = response.ReadInt();

				this.inMembers[i] = _member;
			}
		}

		return true;
	}
}
