/// <summary>
/// Reads one byte as the registration result code, stored as a plain int.
/// </summary>
public class PartyOrganizeResponse : ResponsePacket
{
	/// <summary>登録結果</summary>
	public int result;// : リザルトコード
	public override bool ReadResponse(BinaryInputStream response)
	{
		//登録結果
		result = response.ReadByte();// : リザルトコード
		return true;
	}
}
