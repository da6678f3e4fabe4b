/*
 * Builds an entry request for one sport: the sport number, then the main players, then the
 * substitute players. Each list is written as a one-byte count followed by one int per player
 * number.
 */
using UnityEngine;

// 본선 등록
public class SportEntryRequest : RequestPacket
{
	private int SportNo;
	private int[] MainPlayerNoS;
	private int[] SubPlayerNoS;

	/// <summary>
	/// Both arrays must be non-null, because WriteRequestBody reads their Length.
	/// </summary>
	public SportEntryRequest( int sportNo, int[] MainPlayerNoS, int[] SubPlayerNoS )
	{
		SportNo = sportNo;
		this.MainPlayerNoS = MainPlayerNoS;
		this.SubPlayerNoS = SubPlayerNoS;
	}

	public PacketType packetType
	{
		get { return PacketType.PACKET_TYPE_SPORT_ENTRY; }
	}

	public void WriteRequestBody( BinaryOutputStream request )
	{
		request.WriteInt( SportNo );

		// 팀원 정보
		request.WriteByte( MainPlayerNoS.Length );
		for( int i = 0; i < MainPlayerNoS.Length; ++i )
		{
			request.WriteInt( MainPlayerNoS[i] );
		}

		// 서브 인원 정보
		request.WriteByte( SubPlayerNoS.Length );
		for( int i = 0; i < SubPlayerNoS.Length; ++i )
		{
			request.WriteInt( SubPlayerNoS[i] );
		}
	}
}
