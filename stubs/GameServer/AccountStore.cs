// Stand-in for the game's servers: the accounts, characters and sign-in tokens, kept in memory while the server runs.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace GameServer
{
    // A game account: made by the sign-in service the first time a platform id (gid) signs in.
    public partial class Account
    {
        public string Gid;                 // "<platform>_<user id>" the sign-in hash was made over
        public string GarnorexId;          // 10 characters: the id the web API and AUTH carry
        public string Token;               // the current 32-character token (a new sign-in replaces it)
        public DateTime Created;
        public readonly List<Character> Characters = new List<Character>();
        public int LastLoginCharacterNo;   // 0 until a character entered a field
        public bool FacebookRewardGained;  // the rewards received once (FACEBOOK_GAIN, GOOGLEREVIEW_GAIN, IOSREVIEW_GAIN)
        public bool GoogleReviewRewardGained;
        public bool IosReviewRewardGained;
        public readonly List<int> Emotions = new List<int>();   // the item emotions the account holds (EMOTION_LIST)
        public int PushNotificationMode = 1;   // whose push notices the account takes (PUSH_NOTIFICATION_MODE; 1 until it chose)
    }

    // A character of an account, as CHRADD made it.
    public partial class Character
    {
        public int No;
        public string Name;
        public byte Gender;
        public byte HairStyle;
        public byte HairColor;
        public byte SkinColor;
        public byte Job;
        public byte Face;
        public int SetNo;                  // the equipment set chosen at creation (no items are handed out)
        public short Level;
        public int Hp, MaxHp, Sp, MaxSp;
        public short Str, Dex, Int, Vit, Men;
        public int Money;
        public int MaxWeight;
        public float ChargeSpeed;
        public float MoveSpeedRate;
        public int FieldNo;                // 0 until the character first entered a field
        public float[] Position = new float[3];
        public float[] Rotation = new float[3];
        public int HomeFieldNo;            // 0 until a home is saved (ChangeHome)
        public int HomeEntrance;
        public int StatusPoints;           // status points not yet placed (STATUSAPPLY places them)
        public readonly List<int> LearntSkills = new List<int>();   // skill items learnt (LERNING_SKILL_LERN_KBN)
        public readonly List<BagItem> Garage = new List<BagItem>();  // the warehouse's items (moved from and to the bag)
        public int MyRoomType = 1;         // the room of MyRoomType.json the character lives in (every character has the first)
        public int HousingLevel = 1;
        public int HousingExp;
        public int MyRoomMaxObjects = 20;  // the furniture the room holds
        public bool MyRoomFriendsMayEnter; // others may enter the room
        public long RoomUid;               // the room last entered (0: none)
        public byte AutoHuntStatus;        // 0 stopped, 1 hunting, 2 paused (AUTO_HUNT_CHANGE_STATUS)

        // a unique number for an item split off a stack (the numbers the bag gives out)
        public long NewItemUid()
        {
            lock (Bag)
            {
                return m_NextItemUid++;
            }
        }
    }

    // A Norvelin platform account (phone number and password), made by /game/register.
    public class NorvelinUser
    {
        public long MobilePhone;
        public string Password;
        public int UserId;
        public string Token;
        public string DeviceId;
    }

    public class AccountStore
    {
        readonly object m_Lock = new object();
        readonly Dictionary<string, Account> m_ByGid = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> m_ByToken = new Dictionary<string, Account>();
        readonly Dictionary<string, Account> m_ByGarnorexId = new Dictionary<string, Account>();
        readonly Dictionary<string, Character> m_ByName = new Dictionary<string, Character>();
        readonly Dictionary<long, NorvelinUser> m_NorvelinByPhone = new Dictionary<long, NorvelinUser>();
        readonly Dictionary<long, KeyValuePair<string, DateTime>> m_VerifyCodes = new Dictionary<long, KeyValuePair<string, DateTime>>();
        long m_NextGarnorexId = 1000000001L;
        int m_NextCharacterNo = 1;
        int m_NextNorvelinUserId = 100001;

        // A sign-in with a checked hash: the account of gid (made on first sign-in) gets a new token.
        public string IssueToken(string gid)
        {
            lock (m_Lock)
            {
                Account account;
                if (!m_ByGid.TryGetValue(gid, out account))
                {
                    account = new Account();
                    account.Gid = gid;
                    account.GarnorexId = (m_NextGarnorexId++).ToString();
                    account.Created = DateTime.Now;
                    m_ByGid[gid] = account;
                    m_ByGarnorexId[account.GarnorexId] = account;
                }
                if (account.Token != null)
                {
                    m_ByToken.Remove(account.Token);
                }
                account.Token = NewToken(32);
                m_ByToken[account.Token] = account;
                return account.Token;
            }
        }

        // the account whose current token this is, or null
        public Account FindByToken(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            lock (m_Lock)
            {
                Account account;
                return m_ByToken.TryGetValue(token, out account) ? account : null;
            }
        }

        // the account of this garnorex id when the token is its current one, or null
        public Account FindSignedIn(string garnorexId, string token)
        {
            Account account = FindByToken(token);
            return (account != null && account.GarnorexId == garnorexId) ? account : null;
        }

        // CHRADD: the result the client reads; the new character's number in characterNo when it was made
        public ChrAddResponsePacket.ChrAddResult AddCharacter(Account account, Character character, int maxCharacters, out int characterNo)
        {
            characterNo = 0;
            lock (m_Lock)
            {
                if (string.IsNullOrWhiteSpace(character.Name))
                {
                    return ChrAddResponsePacket.ChrAddResult.NAME_FAILED;
                }
                if (m_ByName.ContainsKey(character.Name))
                {
                    return ChrAddResponsePacket.ChrAddResult.NAME_EXIST;
                }
                if (account.Characters.Count >= maxCharacters)
                {
                    return ChrAddResponsePacket.ChrAddResult.FAILED;
                }
                character.No = m_NextCharacterNo++;
                account.Characters.Add(character);
                m_ByName[character.Name] = character;
                characterNo = character.No;
                return ChrAddResponsePacket.ChrAddResult.SUCCESS;
            }
        }

        public Character FindCharacter(Account account, int characterNo)
        {
            lock (m_Lock)
            {
                return account.Characters.Find(c => c.No == characterNo);
            }
        }

        // a character of any account, or null
        public Character FindCharacter(int characterNo)
        {
            lock (m_Lock)
            {
                foreach (Character c in m_ByName.Values)
                {
                    if (c.No == characterNo) return c;
                }
                return null;
            }
        }

        // every character of every account
        public Character[] AllCharacters()
        {
            lock (m_Lock)
            {
                return new List<Character>(m_ByName.Values).ToArray();
            }
        }

        // the character takes a new name; false when another character has it
        public bool Rename(Character character, string name)
        {
            lock (m_Lock)
            {
                Character holder;
                if (m_ByName.TryGetValue(name, out holder))
                {
                    return holder == character;
                }
                m_ByName.Remove(character.Name);
                character.Name = name;
                m_ByName[name] = character;
                return true;
            }
        }

        public Character[] CharactersOf(Account account)
        {
            lock (m_Lock)
            {
                return account.Characters.ToArray();
            }
        }

        // ---- Norvelin platform accounts ----

        // a new verification code for a phone number, valid for 10 minutes
        public string NewVerifyCode(long mobilePhone)
        {
            lock (m_Lock)
            {
                string code = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
                m_VerifyCodes[mobilePhone] = new KeyValuePair<string, DateTime>(code, DateTime.Now.AddMinutes(10));
                return code;
            }
        }

        // 0 = the code is right (and used up), 112 = wrong code, 113 = expired (the Norvelin error codes)
        public int CheckVerifyCode(long mobilePhone, string code)
        {
            lock (m_Lock)
            {
                KeyValuePair<string, DateTime> sent;
                if (!m_VerifyCodes.TryGetValue(mobilePhone, out sent) || sent.Key != code)
                {
                    return 112;
                }
                m_VerifyCodes.Remove(mobilePhone);
                return sent.Value < DateTime.Now ? 113 : 0;
            }
        }

        // null when the phone number is taken
        public NorvelinUser RegisterNorvelin(long mobilePhone, string password, string deviceId)
        {
            lock (m_Lock)
            {
                if (m_NorvelinByPhone.ContainsKey(mobilePhone))
                {
                    return null;
                }
                var user = new NorvelinUser();
                user.MobilePhone = mobilePhone;
                user.Password = password;
                user.DeviceId = deviceId;
                user.UserId = m_NextNorvelinUserId++;
                user.Token = NewToken(32);
                m_NorvelinByPhone[mobilePhone] = user;
                return user;
            }
        }

        public NorvelinUser FindNorvelin(long mobilePhone)
        {
            lock (m_Lock)
            {
                NorvelinUser user;
                return m_NorvelinByPhone.TryGetValue(mobilePhone, out user) ? user : null;
            }
        }

        public NorvelinUser FindNorvelinByToken(string token)
        {
            lock (m_Lock)
            {
                foreach (var user in m_NorvelinByPhone.Values)
                {
                    if (user.Token == token)
                    {
                        return user;
                    }
                }
                return null;
            }
        }

        // a fresh login token for a Norvelin user
        public string RenewNorvelinToken(NorvelinUser user)
        {
            lock (m_Lock)
            {
                user.Token = NewToken(32);
                return user.Token;
            }
        }

        public void SetNorvelinPassword(NorvelinUser user, string password)
        {
            lock (m_Lock)
            {
                user.Password = password;
            }
        }

        // lower-case letters and digits, as the client's token check (^[a-z0-9]{32}$) expects
        static string NewToken(int length)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
            var buf = new char[length];
            for (int i = 0; i < length; i++)
            {
                buf[i] = chars[RandomNumberGenerator.GetInt32(chars.Length)];
            }
            return new string(buf);
        }
    }
}
