/*
 * A list bar that shows one team member through a serialized CharacterBar, while BarMetaData
 * carries the member's number, name, level and job. Assigning MetaData both stores the data and at
 * once pushes name, level and job to the character bar.
 */
namespace PvPRanking
{
    using UnityEngine;

    public class TeamMemberBar : BarBase
    {
        [SerializeField]
        private CharacterBar m_character_bar;
        private BarMetaData m_meta_data;

        public TeamMemberBar()
        {
        }

        public override object MetaData
        {
            get
            {
                return this.m_meta_data;
            }
            set
            {
                // A value that is not a BarMetaData throws here, and null passes the cast but
                // fails on the field reads below.
                this.m_meta_data = (BarMetaData)value;
                this.m_character_bar.SetInfo(this.m_meta_data.name, this.m_meta_data.level, this.m_meta_data.job_id);
            }
        }

        public class BarMetaData
        {
            public int character_no;
            public string name;
            public int level;
            public int job_id;

            public BarMetaData()
            {
            }

            public BarMetaData(int character_no, string name, int level, int job_id)
            {
                this.character_no = character_no;
                this.name = name;
                this.level = level;
                this.job_id = job_id;
            }
        }
    }
}
