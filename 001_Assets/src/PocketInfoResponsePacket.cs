/*
 * Decodes a pocket item list: a one-byte count followed by that many entries, each an int item
 * number and a one-byte quantity.
 */
using UnityEngine;

public class PocketInfoResponsePacket : ResponsePacket 
{	
	// レスポンス
	public byte inPocketItemCount = 0;
	public PocketItem[] inPocketItem = new PocketItem[]{};
	
	// ポケット道具データ
	public struct PocketItem
	{
		public int pocketItemNo;
		public byte pocketItemCount;
	}
	
	// レスポンスを読み込む
	public override bool ReadResponse(BinaryInputStream response)
	{
		inPocketItemCount = response.ReadByte();
		// With a count of zero the array is not replaced, so a fresh packet keeps its empty array.
		if(inPocketItemCount > 0)
		{
			inPocketItem = new PocketItem[inPocketItemCount];
			for(int i = 0; i < inPocketItemCount; i++)
			{
				inPocketItem[i].pocketItemNo = response.ReadInt();
				inPocketItem[i].pocketItemCount = response.ReadByte();
			}
		}
		return true;
	}
}
