/*
 * Parses a guild's details and its member roster, then a long series of optional tails that add
 * fields either to the guild or to every member. Each tail is read only while bytes remain, and
 * the per-member tails hold one value per member in roster order, so their sequence cannot change.
 * Some tails start with a bool saying whether their data follows, and a local flag ties a later
 * tail to an earlier one.
 */
using System;

public class GuildInfoGetRespons : ResponsePacket
{
    public GuildInfo info;
    public GuildMemberInfo[] member_infoS = new GuildMemberInfo[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.info.enable = response.ReadBool();
        this.info.guild_no = response.ReadInt();
        this.info.name = response.ReadStdString(false);
        this.info.lv = response.ReadShort();
        this.info.exp = response.ReadInt();
        this.info.leader_no = response.ReadInt();
        this.info.message = response.ReadStdString(true);
        // The member count is one byte, capping the roster at 255 entries.
        this.member_infoS = new GuildMemberInfo[response.ReadByte()];
        for (int i = 0; i < this.member_infoS.Length; i++)
        {
            GuildMemberInfo member_info;
            member_info = new GuildMemberInfo();
            member_info.charactor_no = response.ReadInt();
            member_info.name = response.ReadStdString(false);
            member_info.lv = response.ReadShort();
            member_info.job_no = response.ReadByte();
            member_info.job_lv = response.ReadShort();
            member_info.permission_scout = response.ReadBool();
            member_info.permission_garage = response.ReadByte();
            this.member_infoS[i] = member_info;
        }
        // The bool is consumed even when false; only a true value means a login state and channel
        // follow for each member.
        if (!response.EndOfStream() && response.ReadBool())
        {
            int iIndex_ = 0;
            while (iIndex_ < this.member_infoS.Length)
            {
                this.member_infoS[iIndex_].login_active = response.ReadBool();
                this.member_infoS[iIndex_].login_channel = response.ReadByte();
                iIndex_ = iIndex_ + 1;
            }
        }
        // flag records whether the level block was sent, because the facility and guardian levels
        // further down depend on it.
        bool flag = false;
        if (!response.EndOfStream() && response.ReadBool())
        {
            flag = true;
            this.info.garage_lv = response.ReadByteAsInt();
            this.info.extend_member_lv = response.ReadByteAsInt();
            this.info.ability_power_lv = response.ReadByteAsInt();
            this.info.ability_guard_lv = response.ReadByteAsInt();
            // The second group of ability levels may be cut off after the first four levels.
            if (!response.EndOfStream())
            {
                this.info.ability_dex_lv = response.ReadByteAsInt();
                this.info.ability_int_lv = response.ReadByteAsInt();
                this.info.ability_men_lv = response.ReadByteAsInt();
                this.info.ability_mhp_lv = response.ReadByteAsInt();
                this.info.ability_msp_lv = response.ReadByteAsInt();
            }
        }
        if (!response.EndOfStream())
        {
            for (int j = 0; j < this.member_infoS.Length; j++)
            {
                this.member_infoS[j].sub_leader_flg = response.ReadByteAsInt();
            }
        }
        // Read only when the earlier level block was present, even if bytes remain.
        if (!response.EndOfStream() && flag)
        {
            this.info.ability_facility_lv = response.ReadByteAsInt();
            this.info.ability_gardian_lv = response.ReadByteAsInt();
        }
        if (!response.EndOfStream())
        {
            for (int k = 0; k < this.member_infoS.Length; k++)
            {
                long num = response.ReadLongLong();
                // Zero or negative timestamps become a default DateTime instead of being
                // converted.
                this.member_infoS[k].login_date = ((num <= 0L) ? new DateTime() : CommonUtilBase.UnixTimeStampToDateTime(num));
            }
        }
        if (!response.EndOfStream())
        {
            for (int l = 0; l < this.member_infoS.Length; l++)
            {
                // The signed int is cast to uint, so -1 would become 4294967295.
                this.member_infoS[l].total_payment = (uint) response.ReadInt();
            }
        }
        if (!response.EndOfStream())
        {
            this.info.deliveryPoint = response.ReadLongLong();
        }
        if (!response.EndOfStream())
        {
            for (int m = 0; m < this.member_infoS.Length; m++)
            {
                // A 64-bit payment total per member, read in addition to the 32-bit one.
                this.member_infoS[m].total_payment_new = response.ReadLongLong();
            }
        }
        if (!response.EndOfStream())
        {
            this.info.guild_inspection = response.ReadLongLong();
        }
        if (!response.EndOfStream())
        {
            this.info.create_date = response.ReadLongLong();
        }
        if (!response.EndOfStream())
        {
            int n = 0;
            while (n < this.member_infoS.Length)
            {
                // Checked per member, so a stream ending mid-list leaves the later members with a
                // zero autohunt_flag.
                if (!response.EndOfStream())
                {
                    this.member_infoS[n].autohunt_flag = response.ReadByte();
                }
                n = n + 1;
            }
        }
        return true;
    }
}
