/// <summary>オフィシャルPVPチーム申請一覧抽出 レスポンスパケット</summary>
public class OPvPappListResponse : ResponsePacket
{
    /// <summary>情報 </summary>
    public OfficialPvpAppData[] infoS = new OfficialPvpAppData[] { };

    public override bool ReadResponse(BinaryInputStream response)
    {
        // A one-byte count sets how many applications follow.
        int listCount = response.ReadByte();
        this.infoS = new OfficialPvpAppData[listCount];

        for (int i = 0; i < this.infoS.Length; ++i)
        {
            OfficialPvpAppData committee = new OfficialPvpAppData();

            // Each application carries only a character number, so each record is a single int.
            committee.char_no = response.ReadInt();

            this.infoS[i] = committee;
        }

        return true;
    }
}
