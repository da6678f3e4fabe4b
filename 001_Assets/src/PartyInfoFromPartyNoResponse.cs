/*
 * Parses a party member reply: a result code and, only if that code is OK, a member count followed
 * by each member's number, name, experience and job. An optional block of levels, one per member,
 * comes after that. The values are collected into parallel lists and then zipped into MemberInfo
 * structs, which callers read through MemberInfos or turn into PartyMemberInfo. On any other
 * result code, member_infos is not rebuilt.
 */
using System.Collections.Generic;

public class PartyInfoFromPartyNoResponse : ResponsePacket
{
    private ServerApiResult result;

    private List<MemberInfo> member_infos;

    public struct MemberInfo
    {
        private int character_no;

        private string name;

        private long exp;

        private int job_no;

        private int level;

        public MemberInfo(int character_no, string name, long exp, int job_no, int level)
        {
            this.character_no = character_no;
            this.name = name;
            this.exp = exp;
            this.job_no = job_no;
            this.level = level;
        }

        /// <summary>キャラクター番号</summary>
        public int CharacterNo
        {
            get { return this.character_no; }
        }

        /// <summary>名前</summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>経験値</summary>
        public long Exp
        {
            get { return this.exp; }
        }

        /// <summary>ジョブ番号</summary>
        public int JobNo
        {
            get { return this.job_no; }
        }

        /// <summary>Lv</summary>
        private int Level
        {
            get { return this.level; }
        }

        /// <summary>
        /// Copies number, name, job and level into a PartyMemberInfo. Experience is not carried
        /// over.
        /// </summary>
        public PartyMemberInfo GetPartyMemberInfo()
        {
            return new PartyMemberInfo
            {
                playerNo = this.character_no,
                name = this.name,
                jobNo = this.job_no,
                lv = this.level
            };
        }
    }

    /// <summary>結果</summary>
    public ServerApiResult Result
    {
        get { return this.result; }
    }

    /// <summary>メンバー情報</summary>
    public List<MemberInfo> MemberInfos
    {
        get { return this.member_infos; }
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        this.result = (ServerApiResult)response.ReadInt();
        // Only an OK result has a member body, so no other bytes are read for any other code.
        if (this.result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            this.member_infos = new List<MemberInfo>();

            // メンバー数
            int size = response.ReadInt();

            // 各メンバー
            List<int> character_nos = new List<int>();
            List<string> names = new List<string>();
            List<long> exps = new List<long>();
            List<int> job_nos = new List<int>();
            List<int> levels = new List<int>();

            // Each iteration reads one member's four fields in wire order. Experience is read as a
            // 64-bit value.
            for (int i = 0; i < size; i++)
            {
                // キャラクター番号
                character_nos.Add(response.ReadInt());

                // 名前
                names.Add(response.ReadStdString());

                // 経験値
                exps.Add(response.ReadLongLong());

                // ジョブ番号
                job_nos.Add(response.ReadInt());
            }

            // レベル
            if (!response.EndOfStream())
            {
                // The levels come as a separate block after all the members and are read only if
                // bytes remain. Without that block, levels stays empty.
                for (int i = 0; i < size; i++)
                {
                    levels.Add(response.ReadInt());
                }
            }


            for (int i = 0; i < size; i++)
            {
                // Stops zipping once any required list is shorter than the index.
                if (character_nos.Count <= i || names.Count <= i || exps.Count <= i || job_nos.Count <= i) break;

                // A member without a level gets 0. For example, a reply that has 3 members and no
                // level block gives all 3 members level 0.
                this.member_infos.Add(new MemberInfo(character_nos[i], names[i], exps[i], job_nos[i], levels.Count > i ? levels[i] : default(int)));
            }
        }

        return true;
    }
}
