// Stand-in for the game's servers: the requests of the title, character select and tutorial jobs (GameSession's hooks).
using System;

namespace GameServer
{
    public partial class GameSession
    {
        partial void HandleTitle(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_CHRDEL: CharacterDelete(request); break;
                case PacketType.PACKET_TYPE_DELETE_CHARACTER_LIST: DeletedCharacterList(); break;
                case PacketType.PACKET_TYPE_DELETE_CHARACTER_RESURRECTION: DeletedCharacterRestore(request); break;
                case PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET: CharacterReset(); break;
                case PacketType.PACKET_TYPE_TUTORIAL_SPECIAL: TutorialSpecial(request); break;
                default: handled = false; break;
            }
        }

        // CharaDelRequest (character number): the account's character leaves the list; CharaDelResponse (PacketResult)
        void CharacterDelete(BinaryInputStream request)
        {
            int no = request.ReadInt();
            Character c = m_Server.Accounts.FindCharacter(m_Account, no);
            if (c != null)
            {
                lock (m_Account.Characters)
                {
                    m_Account.Characters.Remove(c);
                    m_Account.DeletedCharacters.Add(c);
                }
                m_Server.Log("[game] " + m_Name + " CHRDEL \"" + c.Name + "\" no " + no);
            }
            Send(PacketType.PACKET_TYPE_CHRDEL, so => so.WriteByte((int)(c != null ? PacketResult.PACKET_RES_OK : PacketResult.PACKET_RES_NG)));
        }

        // EventCharacterResetRequest: the character's level, status and skills go back to a new character's (its job, items
        // and money stay); EventCharacterResetResponse (result)
        void CharacterReset()
        {
            Character c = Character;
            if (c != null)
            {
                var status = m_Server.Settings.NewCharacter;
                c.Level = status.Level;
                c.Hp = c.MaxHp = status.MaxHp;
                c.Sp = c.MaxSp = status.MaxSp;
                c.Str = status.Str;
                c.Dex = status.Dex;
                c.Int = status.Int;
                c.Vit = status.Vit;
                c.Men = status.Men;
                c.StatusPoints = status.StatusPoints;
                c.LearntSkills.Clear();
            }
            Send(PacketType.PACKET_TYPE_EVENT_CHARACTER_RESET, so => so.WriteInt((int)(c != null ? ServerApiResult.ERR_NONE : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)));
        }

        // TutorialSpecialRequest (command, arguments) of the tutorial NPC: "GetItem <item> <count>" puts the items into the
        // character's bag; "PopMob <monster> <level> <x> <y> <z>" calls up the monster there (from the character) and
        // "RemMobAll" sends those it called up away (GameSession.Monsters.cs); TutorialSpecialResponsePacket (result)
        void TutorialSpecial(BinaryInputStream request)
        {
            string command = request.ReadStdString(false);
            string[] args = request.ReadStdString(true).Split(' ');
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_OK;
            if (Character == null)
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
            }
            else if (command == "GetItem")
            {
                Character.Give(int.Parse(args[0]), int.Parse(args[1]));
            }
            else if (command == "PopMob")
            {
                PopMob(args);
            }
            else if (command == "RemMobAll")
            {
                RemoveMobs();
            }
            else
            {
                result = ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            m_Server.Log("[game] " + m_Name + " TUTORIAL_SPECIAL " + command + " " + string.Join(" ", args) + ": " + result);
            Send(PacketType.PACKET_TYPE_TUTORIAL_SPECIAL, so => so.WriteInt((int)result));
        }

        // DeleteChrListRequest: DeleteChrListResponse, the account's deleted characters with their looks (nothing worn)
        void DeletedCharacterList()
        {
            Character[] deleted;
            lock (m_Account.Characters)
            {
                deleted = m_Account.DeletedCharacters.ToArray();
            }
            int max = m_Server.Settings.MaxCharacters;
            Send(PacketType.PACKET_TYPE_DELETE_CHARACTER_LIST, so =>
            {
                so.WriteByte(max);
                so.WriteByte(Math.Max(0, max - m_Server.Accounts.CharactersOf(m_Account).Length));
                so.WriteByte(deleted.Length);
                foreach (Character c in deleted)
                {
                    so.WriteInt(c.No);
                    so.WriteStdString(c.Name, false);
                    so.WriteShort(c.Level);
                    so.WriteByte(c.Job);
                    so.WriteInt(c.ReincarnationCount);
                    so.WriteInt(c.Gender);
                    so.WriteInt(c.Face);
                    so.WriteInt(c.HairStyle);
                    so.WriteInt(0);                    // tops
                    so.WriteInt(0);                    // bottoms
                    so.WriteInt(c.SkinColor);
                    so.WriteInt(c.HairColor);
                    for (int i = 0; i < 13; i++)
                    {
                        so.WriteInt(0);                // weapons, head and the avatar's parts: nothing worn
                    }
                }
            });
        }

        // DeleteChrResurrectionRequest (character number, the restoration item's unique number): the deleted character
        // comes back to the list for one restoration item of the bag while the list has room; DeleteChrResurrectionResponse
        void DeletedCharacterRestore(BinaryInputStream request)
        {
            int no = request.ReadInt();
            long uid = request.ReadLongLong();
            ServerApiResult result = ServerApiResult.GAMEAPIRESULT_FAIL;
            BagItem item = Character != null ? Character.FindItem(uid) : null;
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            if (row != null && row.SubKind == (int)ItemElementBase.NewItemSubKind.RESTORATION_DELETED_CHARACTER)
            {
                lock (m_Account.Characters)
                {
                    Character c = m_Account.DeletedCharacters.Find(d => d.No == no);
                    if (c != null && m_Account.Characters.Count < m_Server.Settings.MaxCharacters)
                    {
                        m_Account.DeletedCharacters.Remove(c);
                        m_Account.Characters.Add(c);
                        Character.Take(item, 1);
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                }
            }
            Send(PacketType.PACKET_TYPE_DELETE_CHARACTER_RESURRECTION, so => so.WriteInt((int)result));
        }
    }
}
