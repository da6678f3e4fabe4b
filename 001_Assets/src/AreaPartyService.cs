/// <summary>
/// Decodes a party acceptance setting: amount, minimum and maximum level, comment and password in
/// that fixed order, then a 64-bit party number only when bytes remain, otherwise party_no keeps
/// the value new PartyAcceptInfo() gave it.
/// </summary>
public class AreaPartyGetMyAcceptPartyResponse : ResponsePacket
{
    public PartyAcceptInfo AcceptInfo;

    public AreaPartyGetMyAcceptPartyResponse() { }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.AcceptInfo = new PartyAcceptInfo();
        this.AcceptInfo.amount = response.ReadInt();
        this.AcceptInfo.minLv = response.ReadInt();
        this.AcceptInfo.maxLv = response.ReadInt();
        this.AcceptInfo.comment = response.ReadStdString();
        this.AcceptInfo.password = response.ReadStdString();

        if (!response.EndOfStream()) {
            this.AcceptInfo.party_no = response.ReadLongLong();
        }
        return true;
    }
}
