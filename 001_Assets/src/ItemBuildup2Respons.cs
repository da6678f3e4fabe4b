/*
 * Reads an item build-up result: a result code, the resulting value, and an optional one-byte
 * success code.
 */
using System.Runtime.CompilerServices;

public class ItemBuildup2Respons : ResponsePacket
{
	public ServerApiResult result;

	//結果
	public int buildup_value;

	//成功コード
	public SUCCESS_CODE success_code;

#region- enum -
	public enum SUCCESS_CODE
	{
		SUCCESS_CODE_NOMAL		= 0x0,	//通常の成功
		SUCCESS_CODE_GREAT		= 0x1,	//2倍の成功
		SUCCESS_CODE_TOTAL_FAILUR	= 0x2,
	};
#endregion

	// コンストラクタ
	public ItemBuildup2Respons() : base()
	{
	}

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.buildup_value = response.ReadInt();
		// A payload without the trailing byte leaves success_code at its default,
		// SUCCESS_CODE_NOMAL (0), on a new instance.
		if(response.EndOfStream() == false) {
			this.success_code = (SUCCESS_CODE)response.ReadByte();
		}
		return true;
	}
#endregion
}
