/*
 * Parses learned skills: a short-counted list of skill numbers, then optional charge details, a
 * player number with slot skills, and reincarnation bonus skills. Charge details replace matching
 * list entries rather than adding new ones. skillitem_noS is rebuilt from the final list at the
 * end, so it mirrors the order of infoS.
 */
using System;

public class LerningSkillLoadResponsePacket : ResponsePacket
{
    public int player_no;
    public int[] skillitem_noS = new int[0];
    public LerningSkillInfo[] infoS = new LerningSkillInfo[0];
    public int[] slot_skillitem_noS = new int[0];
    public int[] reincarnation_bonus_skillitem_noS = new int[0];

    public override bool ReadResponse(BinaryInputStream response)
    {
        // These entries hold only a skill number; charged_time stays zero and enable stays null
        // unless an entry is replaced below.
        this.infoS = new LerningSkillInfo[response.ReadShortAsInt()];
        for (int i = 0; i < this.infoS.Length; i++)
        {
            this.infoS[i].skillitem_no = response.ReadInt();
        }
        if (!response.EndOfStream() && response.ReadBool())
        {
            int num2 = response.ReadShortAsInt();
            int num3 = 0;
            while (num3 < num2)
            {
                LerningSkillInfo info = new LerningSkillInfo {
                    skillitem_no = response.ReadInt(),
                    charged_time = TimeSpan.FromMilliseconds((double) response.ReadInt()),
                    enable = new bool?(response.ReadBool())
                };

                // Only the first entry with the same skill number is replaced; a record with no
                // match is still read and then dropped.
                int num5 = Array.FindIndex(this.infoS, (obj) => obj.skillitem_no == info.skillitem_no);
                if (num5 >= 0)
                {
                    this.infoS[num5] = info;
                }
                num3++;
            }
        }
        if (!response.EndOfStream())
        {
            this.player_no = response.ReadInt();
            // Slot skills are read only after the player number, and only if bytes remain.
            if (!response.EndOfStream())
            {
                this.slot_skillitem_noS = new int[response.ReadInt()];
                for (int j = 0; j < this.slot_skillitem_noS.Length; j++)
                {
                    this.slot_skillitem_noS[j] = response.ReadInt();
                }
            }
        }
        if (!response.EndOfStream())
        {
            this.reincarnation_bonus_skillitem_noS = new int[response.ReadInt()];
            for (int k = 0; k < this.reincarnation_bonus_skillitem_noS.Length; k++)
            {
                this.reincarnation_bonus_skillitem_noS[k] = response.ReadInt();
            }
        }

        // Built after all reads so that it reflects the final infoS.
        this.skillitem_noS = new int[this.infoS.Length];
        for (int k = 0; k < this.infoS.Length; k++)
        {
            this.skillitem_noS[k] = this.infoS[k].skillitem_no;
        }

        return true;
    }

    public struct LerningSkillInfo
    {
        public int skillitem_no;
        public TimeSpan charged_time;
        public bool? enable;
    }
}
