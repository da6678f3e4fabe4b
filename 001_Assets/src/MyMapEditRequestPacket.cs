using UnityEngine;

/// <summary>
/// マイマップ編集リクエスト.
/// </summary>
public class MyMapEditRequestPacket : RequestPacket
{
	private int outIndex;						//登録カードIndex
	private int outMyMapFieldNo;				//FieldNo
	private string outMyMapName;				//マイマップ名
	private int outMonsterKindCount;			//モンスター出現数
	private int[] outMonsterNo;					//モンスターNo
	private int[] outMonsterPutCount;			//出現モンスター数

	public MyMapEditRequestPacket(int in_Index, int in_FieldNo, string in_MapName,
		int in_MonsterKindCount, int[] in_MonsterNo, int[] in_MonsterPutCount)
	{
		outIndex = in_Index;
		outMyMapFieldNo = in_FieldNo;
		outMyMapName = in_MapName;
		outMonsterKindCount = in_MonsterKindCount;
		outMonsterNo = in_MonsterNo;
		outMonsterPutCount = in_MonsterPutCount;
	}


	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYMAPEDIT; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	/// <param name="request">out 送る情報</param>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(outIndex);						//登録カードIndex
		request.WriteInt(outMyMapFieldNo);				//FiledNo
		request.WriteStdString(outMyMapName, false);	//マイマップ名
		request.WriteInt(outMonsterKindCount);			//モンスター出現数

		for (int i = 0; i < outMonsterKindCount; ++i)
		{
			request.WriteInt(outMonsterNo[i]);			//モンスターNo
			request.WriteInt(outMonsterPutCount[i]);	//出現モンスター数
		}
	}
}

/// <summary>
/// マイマップ編集応答.
/// </summary>
public class MyMapEditResponsePacket : ResponsePacket
{
	public byte inResult;	//結果

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	/// <param name="response">in 返ってきた情報</param>
	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadByte();
		return true;
	}
}
