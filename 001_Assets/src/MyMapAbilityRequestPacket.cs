using UnityEngine;

/// <summary>
///マイマップ能力取得リクエスト.
/// </summary>
public class MyMapAbilityRequestPacket : RequestPacket
{
	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYMAPABILITY; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">out 送る情報</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
	}
}

/// <summary>
/// マイマップ能力取得応答.
/// </summary>
public class MyMapAbilityResponsePacket : ResponsePacket
{
	public int selectMapCount;		//登録数
	public int[] myMapFieldNo;		//FiledNoが入る
	public int monsterCount;		//モンスター種類数
	public int[] monsterNo;			//モンスターNoが入る
	public int registMaxCount;		//マイマップ最大登録数
	public int registIndex;

	public MyMapAbilityResponsePacket()
	{
		myMapFieldNo = new int[0];
		monsterNo = new int[0];
	}

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	/// <param name="response">in 返ってきた情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		selectMapCount = response.ReadInt();
		myMapFieldNo = new int[selectMapCount];
		for (int i = 0; i < selectMapCount; ++i) myMapFieldNo[i] = response.ReadInt();
		
		monsterCount = response.ReadInt();
		monsterNo = new int[monsterCount];
		for (int i = 0; i < monsterCount; ++i) monsterNo[i] = response.ReadInt();
		
		registMaxCount = response.ReadInt();

		return true;
	}
}
