using UnityEngine;

/// <summary>
/// マイマップ選択リクエスト.
/// </summary>
public class MyMapSelectRequestPacket : RequestPacket
{
	private int outIndex;
	public MyMapSelectRequestPacket(int in_Index)
	{
		outIndex = in_Index;
	}

	/// <summary>
	/// パケットタイプ取得.
	/// </summary>
	public PacketType packetType { get { return PacketType.PACKET_TYPE_MYMAPSELECT; } }

	/// <summary>
	/// リクエストボディ作成.
	/// </summary>
	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteInt(outIndex);
	}
}

/// <summary>
/// マイマップ選択応答.
/// </summary>
public class MyMapSelectResponcePacket : ResponsePacket
{
	public byte inResult;	//結果

	/// <summary>
	/// レスポンス読み込み.
	/// </summary>
	public override bool ReadResponse(BinaryInputStream response)
	{
		inResult = response.ReadByte();
		return true;
	}
}
