/// <summary>
/// Reads a result code and, when bytes remain, a count-prefixed list of failures. Each failure is
/// an int slot index, an avatar flag and an int reason code. Without that tail, failList stays the
/// empty array.
/// </summary>
public class EquipSetEquipResponse : ResponsePacket
{
	public ServerApiResult result;
	public EquipSetEquipFailInfo[] failList = new EquipSetEquipFailInfo[0];

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.result = (ServerApiResult)response.ReadInt();
		if(response.EndOfStream() == false) {
			this.failList = new EquipSetEquipFailInfo[response.ReadInt()];
			for(var i = 0; i < this.failList.Length; i++) {
				this.failList[i].eqIndex = (EquipSetEquipFailInfo.EquipIndex)response.ReadInt();
				this.failList[i].isAvatar = response.ReadBool();
				this.failList[i].ngReason = (EquipSetEquipFailInfo.EquipNgReason)response.ReadInt();
			}
		}
		return true;
	}
#endregion
}
