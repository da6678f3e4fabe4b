
/// <summary>
/// Reads the caller's own result row first, then a short-count-prefixed list of ranking rows with
/// the same four fields in the same order: rank, kill count, name, level.
/// </summary>
public class Event201509GetResultResponse : ResponsePacket
{
	public EventPacketDefine.Event201509ResultInfo myInfo;

	public EventPacketDefine.Event201509ResultInfo[] InfoS;

	public override bool ReadResponse(BinaryInputStream response)
	{
		// Resetting myInfo keeps no field from an earlier read.
		myInfo = default(EventPacketDefine.Event201509ResultInfo);
		myInfo.rank = response.ReadInt();
		myInfo.kill_cnt = response.ReadInt();
		myInfo.name = response.ReadStdString();
		myInfo.level = response.ReadInt();
		InfoS = new EventPacketDefine.Event201509ResultInfo[response.ReadShortAsInt()];
		for (int i = 0; i < InfoS.Length; i++)
		{
			InfoS[i].rank = response.ReadInt();
			InfoS[i].kill_cnt = response.ReadInt();
			InfoS[i].name = response.ReadStdString();
			InfoS[i].level = response.ReadInt();
		}
		return true;
	}
}
