/*
 * Builds the request that asks the server for one my-map entry by deck index, and parses the reply
 * into that entry's field number, name and monster list. The request body is a single int, and the
 * reply fields must be read in the order the server writes them.
 */
using UnityEngine;

/// <summary>
/// マイマップ取得リクエスト.
/// </summary>
public class MyMapGetRequestPacket : RequestPacket
{
	public int deckIndex;

	public MyMapGetRequestPacket(int in_deckIndex)
	{
		deckIndex = in_deckIndex;
	}


	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYMAPGET; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">out 送る情報</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(deckIndex);
	}
}

/// <summary>
/// マイマップ取得応答.
/// </summary>
public class MyMapGetResponsePacket : ResponsePacket
{
	public int deckIndex;
	public int myMapFieldNo;
	public string mapName;
	public int monsterKindCount;
	public int[] monsterNo;
	public int[] monsterPutCount;
	/// <summary>
	/// Defaults give callers an empty name and empty arrays before ReadResponse runs.
	/// </summary>
	public MyMapGetResponsePacket()
	{
		myMapFieldNo = 0;
		mapName = string.Empty;
		monsterNo = new int[0];
		monsterPutCount = new int[0];
	}

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	/// <param name="response">in 返ってきた情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		deckIndex = response.ReadInt();
		myMapFieldNo = response.ReadInt();
		mapName = response.ReadStdString(false);
		monsterKindCount = response.ReadInt();
		// Both arrays are sized from one count and filled in pairs, so monsterNo[i] and
		// monsterPutCount[i] describe the same monster; a count of 0 gives two empty arrays.
		monsterNo = new int[monsterKindCount];
		monsterPutCount = new int[monsterKindCount];

		for (int i = 0; i < monsterKindCount; ++i)
		{
			monsterNo[i] = response.ReadInt();
			monsterPutCount[i] = response.ReadInt();
		}
		
		return true;
	}
}
