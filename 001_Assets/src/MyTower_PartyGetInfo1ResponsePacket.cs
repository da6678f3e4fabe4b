/*
 * Parses the summary of one party. ReadResponse reads, in order, the party number, subject, member
 * limit, difficulty, level range, password flag, leader name and leader level. This order differs
 * from the order of the fields in the class, so the read sequence alone defines the layout.
 */
using UnityEngine;


public class MyTowerPartyGetInfo1ResponsePacket : ResponsePacket
{
	public enum Difficulty : int {
		Normal = 0,
		High = 1,
		HighStatusUp = 2, 
	}

	public long inMyTowerPartyNo = 0;
	public int inMaxNumMember = 0;
	public Difficulty inDifficulty = Difficulty.Normal;
	public int inLevelLow = 0;
	public int inLevelHigh = 0;
	public bool inNeedPassword = false;
	public int inLeaderLevel = 0;
	public string inSubject = string.Empty;
	public string inLeaderName = string.Empty;
	

	//===========================================================
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	//===========================================================
	public MyTowerPartyGetInfo1ResponsePacket() : base() {
	}

	//===========================================================
	/// <summary>
	/// レスポンスのボディをパース.
	/// </summary>
	//===========================================================
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.inMyTowerPartyNo = response.ReadLongLong();
		this.inSubject = response.ReadStdString();
		this.inMaxNumMember = response.ReadInt();
		// An int outside 0 to 2 still casts to Difficulty without error.
		this.inDifficulty = (Difficulty)response.ReadInt();
		this.inLevelLow = response.ReadInt();
		this.inLevelHigh = response.ReadInt();
		// Any positive int means a password is needed, and zero or a negative value means none.
		this.inNeedPassword = response.ReadInt() > 0;
		// Unlike the subject above, the leader name is read with the false argument.
		this.inLeaderName = response.ReadStdString( false );
		this.inLeaderLevel = response.ReadInt();
		return true;
	}
}
