/// <summary>オフィシャルPVPチームメンバーリスト抽出 レスポンスパケット</summary>
public class OPvPTeamMemberInfoResponse : ResponsePacket
{
    /// <summary>チームメンバー情報 </summary>
    public OfficialPvPteamMemberData[] infoS = new OfficialPvPteamMemberData[] { };

    public override bool ReadResponse(BinaryInputStream response)
    {
        // A one-byte member count sizes the array up front, and each slot is filled by the loop
        // below.
        int listCount = response.ReadByte();
        this.infoS = new OfficialPvPteamMemberData[listCount];

        for (int i = 0; i < this.infoS.Length; ++i)
        {
            OfficialPvPteamMemberData committee = new OfficialPvPteamMemberData();

            // Each member takes four values in this order: number, name, feature number and level.
            committee.char_no = response.ReadInt();
            committee.charName = response.ReadStdString();
            committee.featureNo = response.ReadInt();
            committee.level = response.ReadInt();

            this.infoS[i] = committee;
        }

        return true;
    }
}
