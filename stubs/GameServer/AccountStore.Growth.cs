// Stand-in for the game's servers: what a character keeps of its growth (job exp, released jobs, skill boost, reincarnation,
// the waiting time of its name and its name changes).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Character
    {
        public int JobExp;                 // job exp held (CHRSTAT); the skill boost and the job release spend it
        public readonly List<int> ReleasedJobs = new List<int>();  // jobs whose second job change is released (JOB_STRAGE)
        public int ReincarnationCount;
        public readonly List<int> ReincarnationBonusSkills = new List<int>();     // awakening skills learnt after a reincarnation
        public DateTime SkillBoostUntil;   // the boost of all skills lasts until then (BOOST_ALL_SKILL)
        public DateTime SkillBoostCoolUntil;
        public int SkillBoostTable;        // the SkillBoostTable row of the running boost
        public DateTime NextNameChange;    // the name may change again from then (CHANGE_NAME_BY_ITEM)
        public readonly List<NameChange> NameChanges = new List<NameChange>();   // its name changes, oldest first (CHANGE_NAME_GET_HISTORY)
    }

    // a name change: when (unix time, s), the name before and the name after
    public class NameChange
    {
        public long Time;
        public string OldName;
        public string NewName;
    }
}
