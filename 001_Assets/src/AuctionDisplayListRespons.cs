/// <summary>
/// Parses an auction listing whose core is a one-byte count of display records, then applies up to
/// six optional trailing sections, each read only if the stream still has bytes left. Every
/// trailing section carries one value per record in the same order as the core list, so the
/// sections must be read in exactly this sequence.
/// </summary>
public class AuctionDisplayListRespons : ResponsePacket
{
    public bool exist_repeat;
    public AuctionDisplayInfo[] infoS = new AuctionDisplayInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.exist_repeat = response.ReadBool();
        this.infoS = new AuctionDisplayInfo[response.ReadByte()];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            AuctionDisplayInfo info;
            info = new AuctionDisplayInfo();
            info.display_no = (AuctionDisplayNo) response.ReadLongLong();
            info.owner_no = response.ReadInt();
            info.item_no = response.ReadInt();
            info.item_uid = response.ReadLongLong();
            info.first_item_count = response.ReadInt();
            info.current_item_count = response.ReadInt();
            info.unitprice = response.ReadInt();
            info.build_count = response.ReadByte();
            info.rest_hour = response.ReadShort();
            info.limit_guild_no = response.ReadInt();
            info.limit_character_no = response.ReadInt();
            this.infoS[i] = info;
        }
        // Password data comes as one flag per record, then a single bool that decides whether a
        // password option string follows for every record.
        if (!response.EndOfStream())
        {
            for (int j = 0; j < this.infoS.Length; j++)
            {
                this.infoS[j].has_password = response.ReadBool();
            }
            if (response.ReadBool())
            {
                for (int k = 0; k < this.infoS.Length; k++)
                {
                    this.infoS[k].password_option = response.ReadStdString(false);
                }
            }
        }
        // From here each section is one array of values covering all records; a section cut off at
        // the end leaves the values from the core read untouched.
        if (!response.EndOfStream())
        {
            for (int l = 0; l < this.infoS.Length; l++)
            {
                this.infoS[l].uneven_type = response.ReadByte();
            }
        }
        if (!response.EndOfStream())
        {
            int iIndex_ = 0;
            while (iIndex_ < this.infoS.Length)
            {
                this.infoS[iIndex_].premium_flg = response.ReadBool();
                iIndex_ = iIndex_ + 1;
            }
        }
        if (!response.EndOfStream())
        {
            for (int n = 0; n < this.infoS.Length; n++)
            {
                this.infoS[n].created_time_span = response.ReadInt();
            }
        }
        if (!response.EndOfStream())
        {
            for (int num = 0; num < this.infoS.Length; num++)
            {
                this.infoS[num].premium_buyer_flg = response.ReadBool();
            }
        }
        // Replaces the one-byte build_count read in the core loop with a four-byte value when the
        // sender includes it.
        if (!response.EndOfStream())
        {
            for (int num2 = 0; num2 < this.infoS.Length; num2++)
            {
                this.infoS[num2].build_count = response.ReadInt();
            }
        }
        return true;
    }
}
