// Stand-in for the game's servers: the guilds of one server, made by a character (GUILD_MAKE) or joined, and what the guild jobs keep in them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServer
{
    public partial class Character
    {
        public int MyRoomCapacity;             // the room capacity the publish setting sent (MYROOM_REGIST_CAPACITY)
        public readonly List<BagItem> Furniture = new List<BagItem>();   // the furniture garage (MYROOM_HOUSE_GARAGE_GET)
        public readonly List<int> MyRoomsBought = new List<int>();       // the MyRoomType rooms bought (MYROOM_OPEN)
        public readonly List<MyRoomPiece> MyRoomLayout = new List<MyRoomPiece>();   // the furniture placed in the room (MYROOM_CHANGE_LAYOUT)
        public readonly List<int> MyRoomAllowed = new List<int>();       // the friends the room lets in (MYROOM_ADD_FRIENDS)
        public readonly HashSet<int> FortBoxesTaken = new HashSet<int>();   // the held forts whose box the character emptied (GainFortRewardList)
    }

    // a piece of furniture placed in a room: where and how (MyRoomLayoutInfo)
    public class MyRoomPiece
    {
        public BagItem Item;
        public int Direction;
        public long ParentUid;
        public int PlacementNo;
        public int X;
        public int Y;
    }

    public class GuildMember
    {
        public int No;
        public string Name;
        public short Level = 1;
        public byte Job;
        public bool SubLeader;
        public bool MayScout;
        public bool MayUseGarage;
    }

    public class GuildBoardMessage
    {
        public int CharacterNo;
        public string Name;
        public string Text;
        public long Posted;                    // unix time (ms)
    }

    public class GuildGuardian
    {
        public long Uid;
        public int MobNo;
        public string Name;
        public bool Taken;                     // appointed to guard (taking state)
        public int Exp;                        // the guild points raised into it (its GuardianLevels row)
        public int[] Points = new int[6];      // the status points placed: hp, atk, matk, def, mdef, cri
    }

    public class GuildRoomFrame
    {
        public int Section;                    // GuildRoomRentalSection id
        public int Facility;                   // GuildRoomFacility id rented there (0: none)
        public long RentedUntil;               // unix time (s)
        public int Exp;
        public long RoomUid;                   // the room of the facility's map its members enter (GUILD_ROOM_FACILITY_ENTRY)
        public readonly List<GuildRoomPlot> Plots = new List<GuildRoomPlot>();   // what grows in the facility's sections
    }

    // a seed planted in a section of a facility (GuildRoomFarmKind, its index): the seed's item and when it is grown
    public class GuildRoomPlot
    {
        public int Kind;
        public int Index;
        public int Seed;
        public long Ready;                     // unix time (s)
        public List<int[]> Harvest;            // what it yielded and was not taken yet: harvest index, item, count (null: not harvested)
    }

    public class Guild
    {
        public int No;
        public string Name;
        public short Level = 1;
        public int Exp;
        public int LeaderNo;
        public string Message = string.Empty;
        public long Created;                   // unix time (s)
        public long Points;                    // contribution points (delivery)
        public int CoreKills;                  // the cores its members destroyed in the guild battle (ASF_GUILD_BATTLE_GET_SCORE)
        public readonly List<GuildMember> Members = new List<GuildMember>();
        public readonly List<GuildBoardMessage> Board = new List<GuildBoardMessage>();
        public readonly List<GuildGuardian> Guardians = new List<GuildGuardian>();
        public readonly List<GuildRoomFrame> Frames = new List<GuildRoomFrame>();   // the guild room's opened sections
        public readonly List<int> Skills = new List<int>();                              // the skills learnt (GuildSkills rows)
        public readonly Dictionary<int, byte> Abilities = new Dictionary<int, byte>();   // a passive skill's kind -> its level
        public readonly Dictionary<int, int> Materials = new Dictionary<int, int>();     // the guild room's materials: item -> count
        public readonly List<BagItem> Furniture = new List<BagItem>();                   // the guild's furniture garage (GUILD_ROOM_HOUSE_GARAGE_GET)
        public readonly List<MyRoomPiece> RoomLayout = new List<MyRoomPiece>();          // the furniture placed in the guild room (GUILD_ROOM_HOUSE_LAYOUT_CHANGE)
        public readonly Dictionary<int, GuildHouseSlot> HouseSlots = new Dictionary<int, GuildHouseSlot>();  // the housing's production slots by index (GUILD_ROOM_HOUSE_SLOT_INFO)
        public readonly Dictionary<int, long> SkillsInUse = new Dictionary<int, long>();  // an active skill used -> until (unix time, ms)
        public int MasterAskedNo;                                                        // the member the leader asked to take the lead (0: none)
        public readonly Dictionary<int, long> Styles = new Dictionary<int, long>();      // the styles in use: GuildStyle no -> until (unix time, s)
        public readonly List<int[]> GuardianDeliveries = new List<int[]>();             // the items delivered to employ a guardian: GuildGuardian id, item, count
        public readonly Dictionary<int, long> GuardianFacilities = new Dictionary<int, long>();   // a guardian facility's type -> the exp delivered to it
        public long NextGuardianUid = 1;

        // recruiting: how many, the level range, the words, the policy (Amount 0: not recruiting)
        public byte RecruitAmount;
        public short RecruitMinLevel, RecruitMaxLevel;
        public string RecruitMessage = string.Empty;
        public int RecruitPolicy;

        public GuildMember Member(int characterNo)
        {
            return Members.Find(m => m.No == characterNo);
        }
    }

    // the guilds of one server and the characters' applications to them
    public class GuildBook
    {
        static readonly ConditionalWeakTable<Server, GuildBook> s_Books = new ConditionalWeakTable<Server, GuildBook>();

        readonly object m_Lock = new object();
        readonly List<Guild> m_Guilds = new List<Guild>();
        readonly Dictionary<int, int> m_Applications = new Dictionary<int, int>();    // character -> guild applied to
        readonly Dictionary<int, bool> m_Answers = new Dictionary<int, bool>();       // character -> the guild's answer to its application
        int m_NextNo = 1;

        public static GuildBook Of(Server server)
        {
            return s_Books.GetValue(server, s => new GuildBook());
        }

        public object Lock { get { return m_Lock; } }

        // a new guild led by the leader, its only member
        public Guild Found(string name, int leaderNo, string leaderName)
        {
            lock (m_Lock)
            {
                var guild = new Guild { No = m_NextNo++, Name = name, LeaderNo = leaderNo, Created = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                guild.Members.Add(new GuildMember { No = leaderNo, Name = leaderName, MayScout = true, MayUseGarage = true });
                m_Guilds.Add(guild);
                return guild;
            }
        }

        public Guild Find(int guildNo)
        {
            lock (m_Lock)
            {
                return m_Guilds.Find(g => g.No == guildNo);
            }
        }

        public Guild FindByName(string name)
        {
            lock (m_Lock)
            {
                return m_Guilds.Find(g => g.Name == name);
            }
        }

        // the member of any guild with this character number, or null
        public GuildMember FindMember(int characterNo)
        {
            lock (m_Lock)
            {
                Guild guild = m_Guilds.Find(g => g.Member(characterNo) != null);
                return guild != null ? guild.Member(characterNo) : null;
            }
        }

        // the guild the character belongs to, or null
        public Guild GuildOf(int characterNo)
        {
            lock (m_Lock)
            {
                return m_Guilds.Find(g => g.Member(characterNo) != null);
            }
        }

        public Guild[] All()
        {
            lock (m_Lock)
            {
                return m_Guilds.ToArray();
            }
        }

        public Guild[] Recruiting()
        {
            lock (m_Lock)
            {
                return m_Guilds.Where(g => g.RecruitAmount > 0).ToArray();
            }
        }

        public void Remove(Guild guild)
        {
            lock (m_Lock)
            {
                m_Guilds.Remove(guild);
            }
        }

        // the guild the character applied to (0: none)
        public int ApplicationOf(int characterNo)
        {
            lock (m_Lock)
            {
                int guildNo;
                return m_Applications.TryGetValue(characterNo, out guildNo) ? guildNo : 0;
            }
        }

        public void Apply(int characterNo, int guildNo)
        {
            lock (m_Lock)
            {
                if (guildNo == 0) m_Applications.Remove(characterNo);
                else m_Applications[characterNo] = guildNo;
                m_Answers.Remove(characterNo);
            }
        }

        // the characters waiting for the guild's answer to their application
        public int[] ApplicantsOf(int guildNo)
        {
            lock (m_Lock)
            {
                return m_Applications.Where(a => a.Value == guildNo && !m_Answers.ContainsKey(a.Key)).Select(a => a.Key).ToArray();
            }
        }

        // the guild's answer to the character's application, kept until the character asks for it; null: none yet
        public bool? AnswerOf(int characterNo)
        {
            lock (m_Lock)
            {
                bool accepted;
                return m_Answers.TryGetValue(characterNo, out accepted) ? accepted : null;
            }
        }

        public void Answer(int characterNo, bool accepted)
        {
            lock (m_Lock)
            {
                m_Answers[characterNo] = accepted;
            }
        }
    }
}
