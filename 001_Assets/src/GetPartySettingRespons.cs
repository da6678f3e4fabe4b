/// <summary>
/// Reads party settings into private fields exposed as read-only properties. The body holds a
/// result code, the shared-experience flag and, only if bytes remain, the level-sync flag. Without
/// that last byte, the level-sync flag stays false on a new instance.
/// </summary>
public class GetPartySettingRespons : ResponsePacket
{
	private ServerApiResult result;
	//グループ経験値の共有
	private bool isShareExp;
	//レベルの差がある場合のグループ経験値の許可
	private bool isLevelSync;

	public GetPartySettingRespons() : base()
	{
	}

	public ServerApiResult Result
	{
		get
		{
			return this.result;
		}
	}
	public bool IsShareExp
	{
		get
		{
			return this.isShareExp;
		}
	}
	public bool IsLevelSync
	{
		get
		{
			return this.isLevelSync;
		}
	}

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		this.isShareExp = response.ReadBool();

		//レベルシンク有効
		if(response.EndOfStream() == false) {
			this.isLevelSync = response.ReadBool();
		}

		return true;
	}
#endregion
}
