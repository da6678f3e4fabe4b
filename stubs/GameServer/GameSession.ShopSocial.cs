// Stand-in for the game's servers: the requests and commands of the shop & trade and social jobs (GameSession's hooks).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // the places in a character's market box (SyvoDex) on this server
        const int SyvoDexDepositLimit = 20;

        // the items each in-game gacha (GameGachas.json: id) can give
        static readonly Dictionary<int, int[]> GachaLineups = new Dictionary<int, int[]>
        {
            { 1, new[] { 1001, 2001 } },           // the copper coin gacha: a potion, a bronze sword
        };

        partial void HandleShopSocial(PacketType type, BinaryInputStream request, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (type)
            {
                case PacketType.PACKET_TYPE_BUY_ITEM: BuyItem(request); break;
                case PacketType.PACKET_TYPE_SEL_ITEM: SelItem(request); break;
                case PacketType.PACKET_TYPE_GACHA_LIST_LINEUP: GachaLineup(request); break;
                case PacketType.PACKET_TYPE_GACHA_DO: GachaDo(request); break;
                case PacketType.PACKET_TYPE_FRIEND_MAIL_MULTI_POST: FriendMailPost(request); break;
                case PacketType.PACKET_TYPE_MAIL_POST: MailPost(request); break;
                case PacketType.PACKET_TYPE_GET_SEND_FRIEND_MAIL: SentFriendMail(request); break;
                case PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN: AuctionDisplayList(request); break;
                case PacketType.PACKET_TYPE_AUCTION_UPLOAD_KBN: AuctionUpload(request); break;
                case PacketType.PACKET_TYPE_AUCTION_DOWNLOAD_KBN: AuctionDownload(request); break;
                case PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN: AuctionItemDetail(request); break;
                case PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST: TradeList(request); break;
                case PacketType.PACKET_TYPE_TRADE_UPLOAD: TradeUpload(request); break;
                case PacketType.PACKET_TYPE_TRADE_EXCHANGE: TradeExchange(request); break;
                case PacketType.PACKET_TYPE_TRADE_DOWNLOAD: TradeDownload(request); break;
                case PacketType.PACKET_TYPE_SYVODEX_UI_OPEN:
                    // SyvodexUiOpenResponsePacket: the market box's places in use (the items deposited) and its size
                    Send(type, so =>
                    {
                        so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                        so.WriteInt(Character != null ? Character.SyvoDex.Count : 0);
                        so.WriteInt(SyvoDexDepositLimit);
                    });
                    break;
                case PacketType.PACKET_TYPE_SYVODEX_DEPOSIT:
                    {
                        // SyvodexDepositRequestPacket (bag item): one of the item (a stack gives one at a time), neither
                        // locked nor worn, leaves the bag for a place of the market box while one is free, under a serial
                        // code of its own; SyvodexDepositResponsePacket
                        BagItem item = Character != null ? Character.FindItem(request.ReadLongLong()) : null;
                        bool kept = item != null && !item.Locked && !Character.IsWorn(item.Uid) && Character.SyvoDex.Count < SyvoDexDepositLimit;
                        if (kept)
                        {
                            Character.Take(item, 1);
                            lock (Character.SyvoDex) Character.SyvoDex.Add(new BagItem { Uid = Character.NewItemUid(), No = item.No, Count = 1 });
                        }
                        Send(type, so => so.WriteInt((int)(kept ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
                    }
                    break;
                case PacketType.PACKET_TYPE_SYVODEX_ITEM_LIST:
                    {
                        // SyvodexItemListResponsePacket: the items waiting in the market box to be taken back, one a place,
                        // each by its serial code
                        BagItem[] kept = Character != null ? Character.SyvoDex.ToArray() : new BagItem[0];
                        Send(type, so =>
                        {
                            so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                            so.WriteByte(kept.Length);
                            foreach (BagItem item in kept)
                            {
                                so.WriteStdString(item.Uid.ToString(), true);
                                so.WriteInt(item.No);
                            }
                        });
                    }
                    break;
                case PacketType.PACKET_TYPE_SYVODEX_ITEM_RETRIEVE:
                    {
                        // SyvodexRetrieveRequestPacket (serial code): the item of the market box goes back into the bag;
                        // SyvodexRetrieveResponsePacket
                        string code = request.ReadStdString(true);
                        BagItem item = Character != null ? Character.SyvoDex.Find(b => b.Uid.ToString() == code) : null;
                        if (item != null)
                        {
                            lock (Character.SyvoDex) Character.SyvoDex.Remove(item);
                            Character.Give(item.No, item.Count);
                        }
                        Send(type, so => so.WriteInt((int)(item != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult._DATA_NOT_FOUND)));
                    }
                    break;
                case PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_ORDER:
                    {
                        // InspectionRankingBoardOrderResponsePacket: the characters with an inspection result, the highest
                        // first: rank, number, name, inspection
                        Character[] board = InspectionBoard();
                        Send(type, so =>
                        {
                            so.WriteShort(board.Length);
                            for (int i = 0; i < board.Length; i++)
                            {
                                so.WriteInt(i + 1);
                                so.WriteInt(board[i].No);
                                so.WriteStdString(board[i].Name, false);
                                so.WriteInt(board[i].Inspection);
                            }
                        });
                    }
                    break;
                case PacketType.PACKET_TYPE_GET_INSPECTION_RANKING_BOARD_MY_RANK:
                    {
                        // InspectionRankingBoardMyRankRequestPacket (character): InspectionRankingBoardMyRankResponsePacket, the
                        // character's place on the board (0 without an inspection result), name and inspection
                        request.ReadInt();
                        int rank = Character != null ? Array.IndexOf(InspectionBoard(), Character) + 1 : 0;
                        Send(type, so =>
                        {
                            so.WriteInt(rank);
                            so.WriteStdString(Character != null ? Character.Name : string.Empty, false);
                            so.WriteInt(Character != null ? Character.Inspection : 0);
                        });
                    }
                    break;
                case PacketType.PACKET_TYPE_CHAT: Chat(request); break;
                case PacketType.PACKET_TYPE_PUSH_NOTIFICATION_MESSAGE:
                    {
                        // PushNotificationMessageRequestPacket (message, friends, title): PushNotificationMessageResponsePacket
                        // (no body); this server reaches no device, so the notice is only logged
                        string message = request.ReadStdString(true);
                        int count = request.ReadInt();
                        var friends = new List<int>();
                        for (int i = 0; i < count; i++)
                        {
                            friends.Add(request.ReadInt());
                        }
                        m_Server.Log("[game] " + m_Name + " push notice to " + string.Join(",", friends) + ": " + message);
                        Send(type, so => { });
                    }
                    break;
                case PacketType.PACKET_TYPE_BLACKLIST_CHANGE:
                    {
                        // BlackListChangeRequest (character, on the list or off): the character's black list changes;
                        // BlackListChangeResponsePacket
                        int target = request.ReadInt();
                        bool enable = request.ReadBool();
                        if (Character != null)
                        {
                            lock (Character.BlackList)
                            {
                                Character.BlackList.Remove(target);
                                if (enable)
                                {
                                    Character.BlackList.Add(target);
                                }
                            }
                        }
                        Send(type, so => so.WriteInt((int)(Character != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)));
                    }
                    break;
                case PacketType.PACKET_TYPE_MAP_NEAR_SESSION: NearCharacters(); break;
                case PacketType.PACKET_TYPE_BLACKREPORT: BlackReport(request); break;
                case PacketType.PACKET_TYPE_FRIEND_ASK_KBN:
                    {
                        // FrinedAskRequest (character, message): the request is kept for that character (Server.AskFriend), and
                        // its answer is the asker's FriendAskRespons; no such character is answered at once
                        int target = request.ReadInt();
                        string message = request.ReadStdString(false);
                        Character asked = m_Server.Accounts.FindCharacter(target);
                        if (asked != null && Character != null)
                        {
                            m_Server.AskFriend(Character, asked, message);
                            break;
                        }
                        Send(type, so =>
                        {
                            so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
                            so.WriteInt(0);                // not accepted
                            so.WriteInt(target);
                        });
                    }
                    break;
                case PacketType.PACKET_TYPE_FRIEND_ANSWER_KBN:
                    {
                        // FrinedAnswerRequest (the character that asked, yes?): Server.AnswerFriend; FriendAnswerRespons
                        int asker = request.ReadInt();
                        bool yes = request.ReadBool();
                        ServerApiResult result = Character != null ? m_Server.AnswerFriend(Character, asker, yes) : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE;
                        Send(type, so => so.WriteInt((int)result));
                    }
                    break;
                case PacketType.PACKET_TYPE_FRIEND_DEL_KBN:
                    {
                        // FrinedDelRequest (character): FriendDelRespons; the two are friends no more: FRIEND_SET_SUCCEEDED (what
                        // the profile's remove takes), or OK when they were not friends (the black list's entry goes on with it)
                        int target = request.ReadInt();
                        bool removed = false;
                        Character other = m_Server.Accounts.FindCharacter(target);
                        if (Character != null)
                        {
                            lock (Character.Friends) removed = Character.Friends.Remove(target);
                        }
                        if (other != null && Character != null)
                        {
                            lock (other.Friends) other.Friends.Remove(Character.No);
                        }
                        m_Server.Log("[game] " + m_Name + " FRIEND_DEL " + target + ": " + removed);
                        Send(type, so => so.WriteInt((int)(removed ? ServerApiResult.FRIEND_SET_SUCCEEDED : ServerApiResult.GAMEAPIRESULT_OK)));
                    }
                    break;
                case PacketType.PARTY_CHARACTER_PROFILE_GET: ProfileGet(request); break;
                case PacketType.PARTY_CHARACTER_PROFILE_SET: ProfileSet(request); break;
                case PacketType.PACKET_TYPE_MAIL_GAIN_ITEM:
                    {
                        // MailGainItemRequest (group, mail, amount, to the garage): MailGainItemResponse; the amount of a shop
                        // mail's item goes into the bag (the mail goes when none is left); a friend's mail (numbered as the
                        // inbox lists it) gives all the items attached to it (MAIL_POST)
                        int group = request.ReadByte();
                        long no = request.ReadLongLong();
                        int amount = request.ReadShort();
                        ShopMail mail = group == (int)MailGroup.Shop && Character != null ? Character.ShopMails.Find(m => m.No == no) : null;
                        FriendMail friendMail = null;
                        if (group == (int)MailGroup.Friend && Character != null) lock (Character.Mails) friendMail = no >= 1 && no <= Character.Mails.Count ? Character.Mails[(int)no - 1] : null;
                        bool given = mail != null && amount > 0 && amount <= mail.Count;
                        if (given)
                        {
                            Character.Give(mail.ItemNo, amount);
                            mail.Count -= amount;
                            if (mail.Count == 0) lock (Character.ShopMails) Character.ShopMails.Remove(mail);
                        }
                        else if (friendMail != null && friendMail.ItemCount > 0)
                        {
                            Character.Give(friendMail.ItemNo, friendMail.ItemCount);
                            friendMail.ItemNo = friendMail.ItemCount = 0;
                            given = true;
                        }
                        Send(type, so => so.WriteInt((int)(given ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult._DATA_NOT_FOUND)));
                    }
                    break;
                case PacketType.PACKET_TYPE_MAIL_DELETE: MailDelete(request); break;
                case PacketType.PACKET_TYPE_MAIL_MODIFY:
                    {
                        // MailModifyRequest (group, mail, protected, read; -1 keeps it): MailModifyResponse; a friend's mail
                        // (numbered as the inbox lists it) is protected and read as asked, which the inbox lists then
                        int group = request.ReadByte();
                        long no = request.ReadLongLong();
                        int protect = (sbyte)request.ReadByte();
                        int read = (sbyte)request.ReadByte();
                        FriendMail mail = null;
                        if (group == (int)MailGroup.Friend && Character != null) lock (Character.Mails) mail = no >= 1 && no <= Character.Mails.Count ? Character.Mails[(int)no - 1] : null;
                        if (mail != null && protect >= 0) mail.Protected = protect == 1;
                        if (mail != null && read >= 0) mail.Read = read == 1;
                        Send(type, so => so.WriteInt((int)(mail != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult._DATA_NOT_FOUND)));
                    }
                    break;
                default: handled = false; break;
            }
        }

        partial void CommandShopSocial(string command, string args, ref bool handled)
        {
            if (handled)
            {
                return;
            }
            handled = true;
            switch (command)
            {
                case "GuildStyleUseCheck":
                    // result, style, two effects: the character is in no guild, so no guild style lowers a price
                    SendCommand(command, (int)ServerApiResult.GUILD_NOT_BELONGING + " 0 0 0");
                    break;
                case "GetTradeDailyUpCnt":
                    // the trades the character offered and the answers it made today (the trades this server keeps)
                    int me = Character != null ? Character.No : 0;
                    Trade[] today;
                    lock (m_Server.Trades) today = m_Server.Trades.Where(t => t.Owner == me && t.Created.ToLocalTime().Date == DateTime.Today).ToArray();
                    SendCommand(command, today.Count(t => t.RequestNo == 0) + " " + today.Count(t => t.RequestNo != 0));
                    break;
                default:
                    handled = false;
                    break;
            }
        }

        // the inspection board: the characters with an inspection result, the highest first
        Character[] InspectionBoard()
        {
            return m_Server.Accounts.AllCharacters().Where(c => c.Inspection > 0).OrderByDescending(c => c.Inspection).ToArray();
        }

        // BuyRequestPacket (item, amount): BuyResponsePacket. The price is the item's buy price (Items.json); money that does
        // not cover it is refused, else it is paid and the items go into the bag
        void BuyItem(BinaryInputStream request)
        {
            int itemNo = request.ReadInt();
            int amount = request.ReadInt();
            ItemRow row = ItemRows.Find(itemNo);
            long price = row != null ? (long)row.BuyPrice * amount : 0;
            ServerApiResult result;
            if (Character == null || row == null || amount <= 0)
            {
                result = ServerApiResult.BUY_COUNT_INVALID;
            }
            else if (Character.Money < price)
            {
                result = ServerApiResult.BUY_ERR_MONEYNOTENOUGH;
            }
            else
            {
                Character.Money -= (int)price;
                Character.Give(itemNo, amount);
                result = ServerApiResult.BUY_SUCCESS;
            }
            m_Server.Log("[game] " + m_Name + " BUY_ITEM " + itemNo + " x" + amount + " for " + price + ": " + result);
            Send(PacketType.PACKET_TYPE_BUY_ITEM, so => so.WriteInt((int)result));
        }

        // SelRequestPacket (item, amount): SelResponsePacket. The amount of a bag item, not worn nor locked, goes for the item's
        // sell price (Items.json) each; NO_SUCH_ITEMSTACK when the bag has not so many of it or it is worn or locked
        void SelItem(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            int amount = request.ReadInt();
            BagItem item = Character != null ? Character.FindItem(uid) : null;
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            bool sold = row != null && amount > 0 && amount <= item.Count && !item.Locked && !Character.IsWorn(uid);
            if (sold)
            {
                Character.Take(item, amount);
                Character.Money += row.SellPrice * amount;
            }
            m_Server.Log("[game] " + m_Name + " SEL_ITEM " + uid + " x" + amount + ": " + sold);
            Send(PacketType.PACKET_TYPE_SEL_ITEM, so => so.WriteInt((int)(sold ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK)));
        }

        // GameGachaListRequest (gacha): GameGachaListLineupResponse, the gacha's items, then their "new" marks (none)
        void GachaLineup(BinaryInputStream request)
        {
            int gachaNo = request.ReadInt();
            int[] items;
            if (!GachaLineups.TryGetValue(gachaNo, out items))
            {
                items = new int[0];
            }
            Send(PacketType.PACKET_TYPE_GACHA_LIST_LINEUP, so =>
            {
                so.WriteInt(gachaNo);
                so.WriteShort(items.Length);
                foreach (int item in items)
                {
                    so.WriteInt(item);
                }
                foreach (int item in items)
                {
                    so.WriteBool(false);
                }
            });
        }

        // GameGachaDoRequest (gacha, set): GameGachaDoResponse. A draw costs the gacha's cost item (GameGachas.json: the cost
        // amount, a set its set cost for its set count) from the bag; without enough of it the draw is refused, else each
        // draw gives one of the gacha's items into the bag
        void GachaDo(BinaryInputStream request)
        {
            int gachaNo = request.ReadInt();
            bool set = request.ReadBool();
            JArray gacha = TableRow("GameGachas", gachaNo);
            int[] lineup;
            Character c = Character;
            var gained = new List<int>();
            ServerApiResult result = ServerApiResult.ITEM_AMOUNT_SHORTAGE;
            if (c != null && gacha != null && GachaLineups.TryGetValue(gachaNo, out lineup))
            {
                int cost = set ? (int)gacha[6] : (int)gacha[4];
                int draws = set ? (int)gacha[5] : 1;
                lock (c.Bag)
                {
                    List<BagItem> coins = c.Bag.FindAll(b => b.No == (int)gacha[3] && !b.Locked);
                    if (coins.Sum(b => b.Count) >= cost)
                    {
                        foreach (BagItem coin in coins)
                        {
                            int taken = Math.Min(coin.Count, cost);
                            c.Take(coin, taken);
                            cost -= taken;
                        }
                        var random = new Random();
                        for (int i = 0; i < draws; i++)
                        {
                            gained.Add(lineup[random.Next(lineup.Length)]);
                            c.Give(gained[i], 1);
                        }
                        result = ServerApiResult.GAMEAPIRESULT_OK;
                    }
                }
            }
            m_Server.Log("[game] " + m_Name + " GACHA_DO " + gachaNo + (set ? " (set)" : string.Empty) + ": " + result + " " + string.Join(",", gained));
            Send(PacketType.PACKET_TYPE_GACHA_DO, so =>
            {
                so.WriteInt((int)result);
                so.WriteShort(0);                      // pets gained
                so.WriteShort(gained.Count);
                foreach (int item in gained)
                {
                    so.WriteInt(item);
                    so.WriteShort(1);
                }
            });
        }

        // ChatRequestPacket (name, message, type, whisper target, stamp): a ChatResponsePacket of the remark to the speaker and to
        // whom it reaches: the players in the same field (say, shout, world), the whispered character; a party, guild or
        // alliance of this server has no other member
        void Chat(BinaryInputStream request)
        {
            request.ReadStdString(false);              // name
            string message = request.ReadStdString(true);
            int chatType = request.ReadByte();
            int target = request.EndOfStream() ? 0 : request.ReadInt();
            int stamp = request.EndOfStream() ? 0 : request.ReadInt();
            Character speaker = Character;
            if (speaker == null || Seat == 0)
            {
                return;
            }
            if (chatType == (int)ChatType.SYSTEM && message.StartsWith("/map ", StringComparison.Ordinal))
            {
                // "/map <field> <x> <y> <z> <angle>": the tutorial's end sends the player to the lobby (TutorialManager.TutorialEnd)
                MapChangeCommand("mapchange", message.Substring(5));
                return;
            }
            if (chatType == (int)ChatType.SYSTEM && message.StartsWith("/item ", StringComparison.Ordinal))
            {
                // "/item <item> [count]": the item search debug page's give (ItemSearchDebug), into the bag
                string[] a = message.Substring(6).Split(' ');
                if (ItemRows.Find(int.Parse(a[0])) != null) speaker.Give(int.Parse(a[0]), a.Length > 1 ? int.Parse(a[1]) : 1);
                m_Server.Log("[game] " + m_Name + " " + message);
                return;
            }
            if (chatType == (int)ChatType.SYSTEM && message.StartsWith("/setPvPScore ", StringComparison.Ordinal))
            {
                // "/setPvPScore <points>": the PvP ranking debug page's setting of the character's PvP points (PvRankingDebug)
                speaker.PvpPoints = int.Parse(message.Substring(13));
                m_Server.Log("[game] " + m_Name + " " + message);
                return;
            }
            if (chatType == (int)ChatType.WVWFIXED || chatType == (int)ChatType.WVWFIXED_AREA)
            {
                // a WvW simple command (its number; the rescue call's with its field): the system's line of the fixed chat
                // (NetManager.DoSystemNotifyChatLog) to the speaker's force on the WvW world, an area command in the field alone
                string notice = (chatType == (int)ChatType.WVWFIXED ? "wvw_fixed_chat " : "wvw_fixed_chat_area ") + speaker.Name + " " + message;
                foreach (GameSession s in chatType == (int)ChatType.WVWFIXED ? m_Listener.InWorld() : m_Listener.InField(speaker.FieldNo, null))
                {
                    if (s.Character.WvWForce == speaker.WvWForce) s.SendCommand("syschatlog", notice);
                }
                return;
            }
            var hearers = new List<GameSession> { this };
            foreach (GameSession other in m_Listener.InField(speaker.FieldNo, this))
            {
                bool reached = chatType == (int)ChatType.WHIS ? other.Character.No == target
                    : chatType == (int)ChatType.SAY || chatType == (int)ChatType.SHOUT || chatType == (int)ChatType.WORLD;
                if (reached)
                {
                    hearers.Add(other);
                }
            }
            int seat = Seat;
            foreach (GameSession hearer in hearers)
            {
                hearer.Send(PacketType.PACKET_TYPE_CHAT, so =>
                {
                    so.WriteByte(0);                   // not a game master
                    so.WriteByte(0);
                    so.WriteByte(seat & 0xFF);
                    so.WriteStdString(speaker.Name, false);
                    so.WriteStdString(message, true);
                    so.WriteByte(chatType);
                    so.WriteInt(speaker.No);
                    so.WriteByte(seat >> 8);
                    so.WriteInt(target);
                    so.WriteInt(stamp);
                });
            }
        }

        // NearCharacterInfoRequest: NearCharacterInfoResponse, the other players in the same field
        void NearCharacters()
        {
            var near = new List<GameSession>();
            if (Character != null && Seat != 0)
            {
                near.AddRange(m_Listener.InField(Character.FieldNo, this));
            }
            Send(PacketType.PACKET_TYPE_MAP_NEAR_SESSION, so =>
            {
                so.WriteShort(near.Count);
                foreach (GameSession o in near)
                {
                    so.WriteStdString(o.Character.Name, false);
                    so.WriteShort(o.Character.Level);
                    so.WriteByte(o.Character.Job);
                    so.WriteInt(o.Character.No);
                    so.WriteByte(o.Seat & 0xFF);
                }
                foreach (GameSession o in near)
                {
                    so.WriteByte(o.Seat >> 8);
                }
            });
        }

        // GetCharacterProfileRequest (character): GetCharacterProfileRespons of a character of this account, of a player in
        // the same field (the ones this server knows), of another field or of a guild member, with its guild; no reincarnation
        void ProfileGet(BinaryInputStream request)
        {
            int characterNo = request.ReadInt();
            Character c = m_Account.Characters.Find(x => x.No == characterNo);
            Account account = m_Account;
            if (c == null && Character != null && Seat != 0)
            {
                foreach (GameSession other in m_Listener.InField(Character.FieldNo, this))
                {
                    if (other.Character.No == characterNo)
                    {
                        c = other.Character;
                        account = other.m_Account;
                    }
                }
            }
            if (c == null)
            {
                // a player in another field (a rescue's poster in its quest map): its account's age is not told
                c = m_Server.Accounts.FindCharacter(characterNo);
                account = null;
            }
            GuildMember member = c == null ? Guilds.FindMember(characterNo) : null;
            if (c == null && member == null)
            {
                SendError(PacketType.PARTY_CHARACTER_PROFILE_GET, ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER);
                return;
            }
            Guild guild = Guilds.GuildOf(characterNo);
            Send(PacketType.PARTY_CHARACTER_PROFILE_GET, so =>
            {
                so.WriteInt(characterNo);
                so.WriteStdString(c != null ? c.Name : member.Name, false);
                so.WriteByte(c != null ? c.Job : member.Job);
                so.WriteShort(c != null ? c.Level : member.Level);
                so.WriteShort(1);                      // job level
                so.WriteInt(guild != null ? guild.No : 0);
                so.WriteStdString(guild != null ? guild.Name : string.Empty, false);
                so.WriteShort(guild != null ? guild.Level : (short)0);
                so.WriteInt(guild != null ? guild.LeaderNo : 0);
                so.WriteStdString(c != null ? c.ProfileMessage : string.Empty, true);
                so.WriteInt(0);                        // alliance
                so.WriteInt(0);                        // reincarnations
                so.WriteBool(c != null);               // its 戦闘力 shown to others, as its status tells (CHRSTAT); a member's record has none
                so.WriteInt(c != null ? Power(c, new short[5]) : 0);   // 戦闘力, as its status reckons it
                so.WriteLongLong(c != null && account != null ? new DateTimeOffset(account.Created).ToUnixTimeSeconds() : 0L);
            });
        }

        // SetCharacterProfileRequest (character, message): the character's introduction is kept; SetCharacterProfileRespons
        void ProfileSet(BinaryInputStream request)
        {
            request.ReadInt();                         // character (0: the one playing)
            string message = request.ReadStdString(true);
            if (Character != null)
            {
                Character.ProfileMessage = message;
            }
            Send(PacketType.PARTY_CHARACTER_PROFILE_SET, so => so.WriteInt((int)(Character != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_STATE)));
        }

        // the row of a served table (ServerResources/dat/<name>.json) whose first column is no (null when there is none)
        JArray TableRow(string name, int no)
        {
            JObject table = JObject.Parse(File.ReadAllText(Path.Combine(m_Server.ResourceDir, "dat", name + ".json")));
            foreach (JArray row in (JArray)table["rows"])
            {
                if ((int)row[0] == no)
                {
                    return row;
                }
            }
            return null;
        }

        // AuctionDisplayListRequest (limit, own only, start, recent, item range, items, categories, order, start index, premium,
        // password, money range): AuctionDisplayListRespons. The own list holds the character's displays; a search the other
        // characters' displays this server keeps, of the items asked for (any without) at a lot's price in the range, the newest
        // first, up to the limit
        void AuctionDisplayList(BinaryInputStream request)
        {
            int limit = request.ReadByte();
            bool own = request.ReadBool();
            request.ReadLongLong();                    // start display
            request.ReadByte();                        // recent count
            request.ReadInt();                         // lowest item
            request.ReadInt();                         // highest item
            int[] items = new int[request.ReadByte()];
            for (int i = 0; i < items.Length; i++) items[i] = request.ReadInt();
            request.ReadShort();                       // categories (the client's)
            request.ReadShort();
            request.ReadByte();                        // order
            int from = request.ReadInt();
            request.ReadBool();                        // no premium buyers' displays
            request.ReadBool();                        // no displays with a password (none has one here)
            int minMoney = request.ReadInt();
            int maxMoney = request.ReadInt();
            var found = new List<KeyValuePair<Character, StallDisplay>>();
            foreach (Character owner in own ? (Character != null ? new[] { Character } : new Character[0]) : m_Server.Accounts.AllCharacters())
            {
                if (!own && owner == Character) continue;
                lock (owner.Displays)
                {
                    foreach (StallDisplay d in owner.Displays)
                    {
                        if (own || ((items.Length == 0 || items.Contains(d.ItemNo)) && d.Price >= minMoney && d.Price <= maxMoney))
                        {
                            found.Add(new KeyValuePair<Character, StallDisplay>(owner, d));
                        }
                    }
                }
            }
            found.Sort((a, b) => b.Value.No.CompareTo(a.Value.No));
            var page = found.Skip(own ? 0 : from).Take(limit).ToList();
            Send(PacketType.PACKET_TYPE_AUCTION_DISPLAY_LIST_KBN, so =>
            {
                so.WriteBool(found.Count > from + page.Count && !own);   // more to come
                so.WriteByte(page.Count);
                foreach (var p in page)
                {
                    StallDisplay d = p.Value;
                    so.WriteLongLong(d.No); so.WriteInt(p.Key.No); so.WriteInt(d.ItemNo); so.WriteLongLong(d.Uid);
                    so.WriteInt(d.FirstCount); so.WriteInt(d.Count); so.WriteInt(d.Price);
                    so.WriteByte(0); so.WriteShort(24); so.WriteInt(0); so.WriteInt(0);   // builds, hours left, limits
                }
                foreach (var p in page) so.WriteBool(false);                       // no password
                so.WriteBool(false);                                              // no password options
                foreach (var p in page) so.WriteByte(PlainWeaponType);             // uneven reduce (weapon type)
                foreach (var p in page) so.WriteBool(false);                       // not put up with a premium ticket
                foreach (var p in page) so.WriteInt((int)(DateTime.UtcNow - p.Value.Created).TotalMinutes);   // minutes since it was put up
                foreach (var p in page) so.WriteBool(false);                       // not for premium buyers alone
                foreach (var p in page) so.WriteInt(0);                            // builds
            });
        }

        // AuctionDownloadRequest (display, amount, to the garage, password, premium ticket): AuctionDownloadRespons. Amount -1
        // takes the character's own display back: its items return to the bag, which the code takes as 1030. Else the amount of
        // another character's display is bought (the client buys the whole lot): the buyer pays the display's price, the price
        // of its lot (StStallBuyDetailWindow shows it), the seller gets it less the stall's commission (StStallSellCompleteWindow)
        // and the items go into the buyer's bag (BuySuccess); BuyNotExist for a display gone or holding fewer, BuySeller for the
        // own one, BuyMoney without the money
        void AuctionDownload(BinaryInputStream request)
        {
            long no = request.ReadLongLong();
            int amount = request.ReadInt();
            ServerApiResult result = ServerApiResult.BuyNotExist;
            Character seller = null;
            StallDisplay display = null;
            foreach (Character c in m_Server.Accounts.AllCharacters())
            {
                lock (c.Displays) display = c.Displays.Find(d => d.No == no);
                if (display != null) { seller = c; break; }
            }
            if (Character == null || display == null)
            {
                result = amount == -1 ? ServerApiResult.GAMEAPIRESULT_FAIL : ServerApiResult.BuyNotExist;
            }
            else if (amount == -1)
            {
                if (seller == Character)
                {
                    lock (seller.Displays) seller.Displays.Remove(display);
                    if (display.Count > 0) Character.Give(display.ItemNo, display.Count);
                    result = ServerApiResult.kAlreadyBackedBullion;
                }
                else result = ServerApiResult.GAMEAPIRESULT_FAIL;
            }
            else if (seller == Character) result = ServerApiResult.BuySeller;
            else if (amount <= 0 || amount > display.Count) result = ServerApiResult.BuyNotExist;
            else if (Character.Money < (long)display.Price * amount / display.Count) result = ServerApiResult.BuyMoney;
            else
            {
                int paid = (int)((long)display.Price * amount / display.Count);
                lock (seller.Displays)
                {
                    display.Count -= amount;
                    if (display.Count == 0) seller.Displays.Remove(display);
                }
                Character.Money -= paid;
                seller.Money += paid - AuctionCommission(paid);
                Character.Give(display.ItemNo, amount).Upgrade = display.Upgrade;
                result = ServerApiResult.BuySuccess;
            }
            m_Server.Log("[game] " + m_Name + " AUCTION_DOWNLOAD " + no + " x" + amount + ": " + result);
            Send(PacketType.PACKET_TYPE_AUCTION_DOWNLOAD_KBN, so =>
            {
                so.WriteInt((int)result);
                so.WriteInt(0);                        // money gained (a buy pays the seller at once)
            });
        }

        // the commission of a street stall's sale at that price, as the client reckons it (StreetStallManager.GetCommissionPer:
        // the percent of the first Consts AuctionCommission row whose price reaches it, the row of -1 above them all)
        int AuctionCommission(int price)
        {
            var rows = m_Server.Table("Consts").FindAll(r => (string)r["const_name"] == "AuctionCommission")
                .Select(r => (int.Parse((string)r["value1"]), int.Parse((string)r["value2"]))).OrderBy(r => r.Item1).ToList();
            var row = rows.Where(r => r.Item1 != -1 && price <= r.Item1).Concat(rows.Where(r => r.Item1 == -1)).FirstOrDefault();
            return (int)(price * Math.Round(row.Item2 / 100.0, 2, MidpointRounding.AwayFromZero));
        }

        // AuctionItemDetailRequest (item, display): the values of an item of a street stall's display, of a trade or of the bag,
        // as ITEMINFO answers them (ItemInfoWeapon/ClothingResponsePacket, every other item as clothing); ERROR when none holds it
        void AuctionItemDetail(BinaryInputStream request)
        {
            long uid = request.ReadLongLong();
            long displayNo = request.ReadLongLong();
            BagItem item = null;
            foreach (Character c in m_Server.Accounts.AllCharacters())
            {
                lock (c.Displays)
                {
                    StallDisplay d = c.Displays.Find(x => displayNo != 0 ? x.No == displayNo : x.Uid == uid);
                    if (d != null) item = new BagItem { Uid = uid, No = d.ItemNo, Count = d.Count, Upgrade = d.Upgrade };
                }
                if (item != null) break;
            }
            lock (m_Server.Trades)
            {
                foreach (Trade t in m_Server.Trades) item = item ?? t.Items.Find(b => b.Uid == uid);
            }
            item = item ?? (Character != null ? Character.FindItem(uid) : null);
            ItemRow row = item != null ? ItemRows.Find(item.No) : null;
            if (row == null)
            {
                SendError(PacketType.PACKET_TYPE_AUCTION_ITEM_DETAIL_KBN, ServerApiResult.GAMEAPIRESULT_NO_SUCH_ITEMSTACK);
                return;
            }
            WriteItemInfo(uid, item, row);
        }

        // AuctionUploadRequest (from the garage, item, amount, unit price, ...): AuctionUploadRespons. The amount leaves the bag
        // for a display of the character's street stall at that price (the lot's); the code takes 1092 for the display made
        // (StStallSellConfirmWindow.PushOK)
        void AuctionUpload(BinaryInputStream request)
        {
            request.ReadBool();                        // from the garage (the bag's items are sold here)
            BagItem item = Character != null ? Character.FindItem(request.ReadLongLong()) : null;
            int amount = request.ReadInt();
            int price = request.ReadInt();
            bool kept = item != null && amount > 0 && amount <= item.Count && price > 0;
            if (kept)
            {
                Character.Take(item, amount);
                lock (Character.Displays) Character.Displays.Add(new StallDisplay { No = m_Server.NewTradeNo(), ItemNo = item.No, Uid = m_Server.NewTradeNo(), Upgrade = item.Upgrade, FirstCount = amount, Count = amount, Price = price });
            }
            m_Server.Log("[game] " + m_Name + " AUCTION_UPLOAD " + (item != null ? item.No : 0) + " x" + amount + " at " + price + ": " + kept);
            Send(PacketType.PACKET_TYPE_AUCTION_UPLOAD_KBN, so => so.WriteInt((int)(kept ? ServerApiResult._16_CANNOT_NEW_EQUIP_ITEM_AHEAD_EXCEEDED : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // TradeListRequest (own, recent, for me, by numbers, answers to numbers; start, amount, numbers): TradeListResponse of the
        // trades this server keeps: the character's own (not yet closed), those offered to it, those of the numbers and the
        // answers to them; none recent
        void TradeList(BinaryInputStream request)
        {
            var kind = (TradeListRequest.ListType)request.ReadByte();
            request.ReadInt();
            request.ReadByte();
            long[] numbers = new long[request.ReadByte()];
            for (int i = 0; i < numbers.Length; i++) numbers[i] = request.ReadLongLong();
            int me = Character != null ? Character.No : 0;
            Trade[] trades;
            lock (m_Server.Trades)
            {
                trades = m_Server.Trades.Where(t => kind == TradeListRequest.ListType.OWN ? t.Owner == me && !t.Closed
                    : kind == TradeListRequest.ListType.FOR_ME ? t.Partner == me && t.RequestNo == 0
                    : kind == TradeListRequest.ListType.ID ? numbers.Contains(t.No)
                    : kind == TradeListRequest.ListType.RESPONS_OF && numbers.Contains(t.RequestNo)).ToArray();
            }
            Send(PacketType.PACKET_TYPE_TRADE_DISPLAY_LIST, so =>
            {
                so.WriteBool(false);                   // more to come
                so.WriteShort(trades.Length);
                foreach (Trade t in trades)
                {
                    so.WriteLongLong(t.No); so.WriteLongLong(t.RequestNo); so.WriteInt(t.Owner); so.WriteInt(t.Partner);
                    so.WriteLongLong(t.ExchangeNo); so.WriteInt((int)new DateTimeOffset(t.Created).ToUnixTimeSeconds()); so.WriteInt(t.Money);
                    so.WriteByte(t.Items.Count);
                    foreach (BagItem item in t.Items)
                    {
                        so.WriteInt(item.No); so.WriteShort(item.Count); so.WriteLongLong(item.Uid);
                    }
                }
                foreach (Trade t in trades) so.WriteBool(false);                    // finished
                foreach (Trade t in trades) foreach (BagItem item in t.Items) so.WriteBool(false);   // premium tickets used
                foreach (Trade t in trades) so.WriteInt(TradeCommission(t.Money));  // commission
            });
        }

        // TradeUploadRequest (the offer answered or 0, the character it is for, from the garage, money, items (uid, amount),
        // premium tickets): TradeUploadResponse. The money and the items leave the character for a trade the server keeps: an
        // offer to that character (the code takes 1037 for it made) or the answer to that offer (the code takes 1046)
        void TradeUpload(BinaryInputStream request)
        {
            long answered = request.ReadLongLong();
            int partner = request.ReadInt();
            request.ReadBool();                        // from the garage (the bag's items are offered here)
            int money = request.ReadInt();
            var items = new List<(BagItem item, int amount)>();
            int count = request.ReadByte();
            for (int i = 0; i < count; i++)
            {
                BagItem item = Character != null ? Character.FindItem(request.ReadLongLong()) : null;
                items.Add((item, request.ReadShort()));
            }
            Trade offer = null;
            lock (m_Server.Trades) if (answered != 0) offer = m_Server.Trades.Find(t => t.No == answered && t.RequestNo == 0);
            bool kept = Character != null && money >= 0 && money <= Character.Money && (money > 0 || count > 0)
                && items.All(p => p.item != null && p.amount > 0 && p.amount <= p.item.Count)
                && (answered == 0 ? m_Server.Accounts.FindCharacter(partner) != null : offer != null && offer.Partner == Character.No);
            if (kept)
            {
                var trade = new Trade { No = m_Server.NewTradeNo(), RequestNo = answered, Owner = Character.No, Partner = answered == 0 ? partner : offer.Owner, Money = money };
                Character.Money -= money;
                foreach (var p in items)
                {
                    Character.Take(p.item, p.amount);
                    trade.Items.Add(new BagItem { Uid = m_Server.NewTradeNo(), No = p.item.No, Count = p.amount });
                }
                lock (m_Server.Trades) m_Server.Trades.Add(trade);
            }
            m_Server.Log("[game] " + m_Name + " TRADE_UPLOAD " + answered + " for " + partner + ", " + money + " G and " + count + " items: " + kept);
            Send(PacketType.PACKET_TYPE_TRADE_UPLOAD, so => so.WriteInt((int)(!kept ? ServerApiResult.TradeNotConditionError
                : answered == 0 ? ServerApiResult.TradeInterruptSucceeded : ServerApiResult.REQUEST_POST_COMPLETE)));
        }

        // TradeExchangeRequest (own trade, the answer to it): TradeExchangeResponse; the character takes the answer, and each
        // of the two is exchanged for the other
        void TradeExchange(BinaryInputStream request)
        {
            long no = request.ReadLongLong();
            long answerNo = request.ReadLongLong();
            bool done = false;
            lock (m_Server.Trades)
            {
                Trade own = m_Server.Trades.Find(t => t.No == no && Character != null && t.Owner == Character.No && t.ExchangeNo == 0);
                Trade answer = m_Server.Trades.Find(t => t.No == answerNo && t.RequestNo == no);
                if (own != null && answer != null)
                {
                    own.ExchangeNo = answerNo;
                    answer.ExchangeNo = no;
                    done = true;
                }
            }
            Send(PacketType.PACKET_TYPE_TRADE_EXCHANGE, so => so.WriteInt((int)(done ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // TradeDownloadRequest (own trade, the one it was exchanged for, to the garage): TradeDownloadResponse; the money (less its
        // commission) and items of the other go to the character (into the bag) and its own trade is closed
        void TradeDownload(BinaryInputStream request)
        {
            long no = request.ReadLongLong();
            long otherNo = request.ReadLongLong();
            Trade own, other;
            lock (m_Server.Trades)
            {
                own = m_Server.Trades.Find(t => t.No == no && Character != null && t.Owner == Character.No && t.ExchangeNo == otherNo && !t.Closed);
                other = m_Server.Trades.Find(t => t.No == otherNo && otherNo != 0);
                if (own != null && other != null)
                {
                    own.Closed = true;
                }
            }
            if (own != null && other != null)
            {
                Character.Money += other.Money - TradeCommission(other.Money);
                foreach (BagItem item in other.Items) Character.Give(item.No, item.Count);
            }
            m_Server.Log("[game] " + m_Name + " TRADE_DOWNLOAD " + no + " for " + otherNo + ": " + (own != null && other != null));
            Send(PacketType.PACKET_TYPE_TRADE_DOWNLOAD, so => so.WriteInt((int)(own != null && other != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // the commission a trade's money pays (Consts TradeCommission rows: up to value1 of money value2 percent, -1 for any
        // other money, as TradeMenuWindow.GetCommissionPer reads them): the receiver gets the money less it
        int TradeCommission(int money)
        {
            var rates = new SortedDictionary<int, int>();
            foreach (var row in m_Server.Table("Consts").Where(r => (string)r["const_name"] == "TradeCommission"))
            {
                rates[int.Parse((string)row["value1"])] = int.Parse((string)row["value2"]);
            }
            int per = rates.Any(r => money <= r.Key) ? rates.First(r => money <= r.Key).Value : rates.ContainsKey(-1) ? rates[-1] : 0;
            return (int)(money * Math.Round(per / 100.0f, 2, MidpointRounding.AwayFromZero));
        }

        // FriendMailMultiPostRequestPacket (addressees, subject, text): FriendMailMultiPostResponsePacket; each addressee,
        // a character this server keeps, is given the mail; OK when every one was found
        void FriendMailPost(BinaryInputStream request)
        {
            int[] to = new int[request.ReadByte()];
            for (int i = 0; i < to.Length; i++) to[i] = request.ReadInt();
            string subject = request.ReadStdString(false);
            string text = request.ReadStdString(false);
            Character[] addressees = to.Select(no => m_Server.Accounts.FindCharacter(no)).ToArray();
            bool found = addressees.Length > 0 && addressees.All(c => c != null);
            if (found)
            {
                foreach (Character c in addressees)
                {
                    lock (c.Mails) c.Mails.Add(new FriendMail { From = Character.No, To = c.No, Subject = subject, Text = text });
                }
            }
            Send(PacketType.PACKET_TYPE_FRIEND_MAIL_MULTI_POST, so => so.WriteInt((int)(found ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // MailPostRequest (group, addressee, subject, text, attached item's unique number (0: none) and count): MailPostResponse;
        // the addressee, a character this server keeps, is given the mail, and the attached count leaves the bag with it
        // (INVAILD_PARAMETER for no such character, or an item not in the bag in that count)
        void MailPost(BinaryInputStream request)
        {
            request.ReadByte();                        // group (a friend's mail)
            Character to = m_Server.Accounts.FindCharacter(request.ReadInt());
            string subject = request.ReadStdString(false);
            string text = request.ReadStdString(true);
            long uid = request.ReadLongLong();
            int count = request.ReadShort();
            BagItem item = uid != 0 && Character != null ? Character.FindItem(uid) : null;
            bool ok = to != null && Character != null && (uid == 0 || (item != null && count > 0 && item.Count >= count));
            if (ok)
            {
                var mail = new FriendMail { From = Character.No, To = to.No, Subject = subject, Text = text };
                if (item != null)
                {
                    mail.ItemNo = item.No;
                    mail.ItemCount = count;
                    Character.Take(item, count);
                }
                lock (to.Mails) to.Mails.Add(mail);
            }
            Send(PacketType.PACKET_TYPE_MAIL_POST, so => so.WriteInt((int)(ok ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER)));
        }

        // FriendSendMailRequestPacket (from, how many): FriendSendMailResponsePacket, the mails this character sent to the
        // characters this server keeps (each addressee's name, the text, the attached item and count, the subject), numbered
        // from 1 in the order they were sent
        void SentFriendMail(BinaryInputStream request)
        {
            int from = request.ReadShort();
            int count = request.ReadShort();
            var sent = new List<FriendMail>();
            if (Character != null)
            {
                foreach (Character c in m_Server.Accounts.AllCharacters())
                {
                    lock (c.Mails) sent.AddRange(c.Mails.Where(m => m.From == Character.No));
                }
            }
            FriendMail[] mails = sent.OrderBy(m => m.Sent).Skip(from).Take(count).ToArray();
            Send(PacketType.PACKET_TYPE_GET_SEND_FRIEND_MAIL, so =>
            {
                so.WriteInt((int)ServerApiResult.GAMEAPIRESULT_OK);
                so.WriteShort(mails.Length);
                for (int i = 0; i < mails.Length; i++)
                {
                    Character to = m_Server.Accounts.FindCharacter(mails[i].To);
                    so.WriteInt(from + i + 1);
                    so.WriteInt(mails[i].To);
                    so.WriteStdString(to != null ? to.Name : string.Empty, false);
                    so.WriteStdString(mails[i].Text, true);
                    so.WriteBool(false);               // protected
                    so.WriteInt(mails[i].ItemNo);
                    so.WriteShort(mails[i].ItemCount);
                    so.WriteStdString(mails[i].Subject, false);
                    so.WriteBool(false);               // opened
                    so.WriteBool(false);               // sent to several
                    so.WriteLongLong(new DateTimeOffset(mails[i].Sent).ToUnixTimeMilliseconds());
                }
            });
        }
    }

    public partial class Character
    {
        public string ProfileMessage = string.Empty;   // the introduction the profile shows (PARTY_CHARACTER_PROFILE_SET)
        public readonly List<int> BlackList = new List<int>();   // the characters on its black list (BLACKLIST_CHANGE)
        public readonly List<FriendMail> Mails = new List<FriendMail>();   // the mails other characters sent it (FRIEND_MAIL_MULTI_POST)
        public readonly List<BagItem> SyvoDex = new List<BagItem>();   // the items deposited in its market box, one a place (SYVODEX_DEPOSIT)
        public readonly List<int> FriendAsks = new List<int>();   // the characters that asked it for friendship (FRIEND_ASK_KBN)
        public readonly List<int> Friends = new List<int>();   // its friends, in the order they became friends (FRIEND_ANSWER_KBN)
        public readonly List<ShopMail> ShopMails = new List<ShopMail>();   // the items bought for it, waiting in its shop mail box
        public readonly List<StallDisplay> Displays = new List<StallDisplay>();   // its street stall's displays (AUCTION_UPLOAD_KBN)
        public int Inspection;   // its inspection result (0: none), which ranks it on the inspection board
        public int InspectionTold;   // the 戦闘力 INSPECTION_NOTIFY last told its client
    }

    public partial class Character
    {
        // its friends this server keeps
        public Character[] FriendList(Server server)
        {
            lock (Friends)
            {
                return Friends.Select(no => server.Accounts.FindCharacter(no)).Where(c => c != null).ToArray();
            }
        }
    }

    public sealed partial class Server
    {
        public readonly List<Trade> Trades = new List<Trade>();   // the trades characters offered one another and their answers
        long m_NextTradeNo = 1001;   // the number the next street stall display, trade or their lot takes, one count for all characters

        // a number for a street stall's display, a trade or the lot of items either holds that no other character's display,
        // trade or lot holds (the client asks for a lot's item by its number alone)
        internal long NewTradeNo()
        {
            lock (Trades) return m_NextTradeNo++;
        }

        // the session of a world in which this character plays now, or null
        internal GameSession SessionOf(int characterNo)
        {
            foreach (GameSession s in m_Game.InWorld().Concat(m_WvW.InWorld()))
            {
                if (s.Character.No == characterNo) return s;
            }
            return null;
        }

        // a character asks another for friendship (FRIEND_ASK_KBN): the request is kept for the one asked, whose client, when it
        // plays, is told (FriendPromptRespons)
        internal void AskFriend(Character asker, Character asked, string message)
        {
            lock (asked.FriendAsks)
            {
                if (!asked.FriendAsks.Contains(asker.No)) asked.FriendAsks.Add(asker.No);
            }
            GameSession session = SessionOf(asked.No);
            if (session != null)
            {
                session.Push(PacketType.PACKET_TYPE_FRIEND_PROMPT_KBN, so =>
                {
                    so.WriteInt(asker.No);
                    so.WriteStdString(asker.Name, false);
                    so.WriteStdString(message, false);
                });
            }
            Log("[game] " + asker.Name + " asks " + asked.Name + " for friendship");
        }

        // a character's yes or no to the friendship another asked it for (FRIEND_ANSWER_KBN): the request goes, a yes makes the
        // two friends, and the asker's client, when it plays, is told (FriendAskRespons: FREIND_LIST_ADD_SUCCESS, the answer, the
        // one who answered); INVAILD_PARAMETER for no such request
        internal ServerApiResult AnswerFriend(Character answering, int askerNo, bool yes)
        {
            bool asked;
            lock (answering.FriendAsks) asked = answering.FriendAsks.Remove(askerNo);
            Character asker = asked ? Accounts.FindCharacter(askerNo) : null;
            if (asker == null)
            {
                return ServerApiResult.GAMEAPIRESULT_INVAILD_PARAMETER;
            }
            if (yes)
            {
                lock (answering.Friends) if (!answering.Friends.Contains(asker.No)) answering.Friends.Add(asker.No);
                lock (asker.Friends) if (!asker.Friends.Contains(answering.No)) asker.Friends.Add(answering.No);
            }
            GameSession session = SessionOf(asker.No);
            if (session != null)
            {
                session.Push(PacketType.PACKET_TYPE_FRIEND_ASK_KBN, so =>
                {
                    so.WriteInt((int)ServerApiResult.FREIND_LIST_ADD_SUCCESS);
                    so.WriteInt(yes ? 1 : 0);
                    so.WriteInt(answering.No);
                });
            }
            Log("[game] " + answering.Name + (yes ? " accepts " : " declines ") + asker.Name + "'s friendship");
            return ServerApiResult.GAMEAPIRESULT_OK;
        }
    }

    // A trade: its number, the trade it answers (0: an offer), its owner, the character it is for, the trade it was
    // exchanged for, when it was made, the money and items it holds, and whether its owner has taken the other's.
    public class Trade
    {
        public long No;
        public long RequestNo;
        public int Owner;
        public int Partner;
        public long ExchangeNo;
        public DateTime Created = DateTime.UtcNow;
        public int Money;
        public readonly List<BagItem> Items = new List<BagItem>();
        public bool Closed;
    }

    // A shop mail: its number and the item bought (number, how many).
    public class ShopMail
    {
        public long No;
        public int ItemNo;
        public int Count;
    }

    // A display of a street stall: its number, the item (number, uid), how many were put up, how many are left, the unit
    // price and when it was put up.
    public class StallDisplay
    {
        public long No;
        public int ItemNo;
        public long Uid;
        public int Upgrade;                            // the item's level
        public int FirstCount;
        public int Count;
        public int Price;
        public DateTime Created = DateTime.UtcNow;
    }

    // A mail another character sent: the sender's and addressee's character numbers, the item attached (number, count; 0:
    // none), subject, text and when it was sent.
    public class FriendMail
    {
        public int From;
        public int To;
        public int ItemNo;
        public int ItemCount;
        public string Subject;
        public string Text;
        public DateTime Sent = DateTime.UtcNow;
        public bool Protected, Read;       // kept from deletion, opened (MAIL_MODIFY)
    }
}
