/// <summary>
/// Reads a round number, four team ints, and start and finish long long values into a new
/// TournamentData, in that fixed order.
/// </summary>
public class OTPvPGetNextBattleInfoResponse : ResponsePacket
{
    public TournamentData info;

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.info = new TournamentData();
        this.info.round_no = response.ReadInt();
        this.info.team1 = response.ReadInt();
        this.info.team2 = response.ReadInt();
        this.info.team3 = response.ReadInt();
        this.info.team4 = response.ReadInt();
        this.info.start = response.ReadLongLong();
        this.info.finish = response.ReadLongLong();

        return true;
    }
}
