
/// <summary>
/// Decodes the guild-battle result: a count-prefixed list of score entries, each with its own
/// count-prefixed list of guild rows, then the reader's own leader guild number, rank, total core
/// kills and leader guild name.
/// </summary>
public class AsfGuildBattleGetResultResponsePacket : ResponsePacket
{
	public EventPacketDefine.AsfGuildBattleScoreInfo[] infoS;

	public int myLeaderGuildNo;

	public int myRank;

	public int myTotalCoreKill;

	public string myLeaderGuildName;

	public override bool ReadResponse(BinaryInputStream response)
	{
		infoS = new EventPacketDefine.AsfGuildBattleScoreInfo[response.ReadInt()];
		for (int i = 0; i < infoS.Length; i++)
		{
			infoS[i].rank = response.ReadInt();
			infoS[i].leaderGuildNo = response.ReadInt();
			infoS[i].leaderGuildName = response.ReadStdString();
			infoS[i].totalCoreKillCount = response.ReadInt();
			// Each entry carries its own guild count, so the inner loop must consume exactly that
			// many rows before the next entry's rank is read.
			infoS[i].guildData = new EventPacketDefine.AsfGuildBattleGuildInfo[response.ReadInt()];
			for (int j = 0; j < infoS[i].guildData.Length; j++)
			{
				infoS[i].guildData[j].guildNo = response.ReadInt();
				infoS[i].guildData[j].guildName = response.ReadStdString();
				infoS[i].guildData[j].coreKillCount = response.ReadInt();
			}
		}
		myLeaderGuildNo = response.ReadInt();
		myRank = response.ReadInt();
		myTotalCoreKill = response.ReadInt();
		myLeaderGuildName = response.ReadStdString();
		return true;
	}
}
