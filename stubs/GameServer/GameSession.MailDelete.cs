// Stand-in for the game's servers: a mail of the inbox deleted by its reader (MAIL_DELETE).
namespace GameServer
{
    public partial class GameSession
    {
        // MailDeleteRequest (group, mail): MailDeleteResponse; a friend's mail (numbered as the inbox lists it) that is not
        // protected leaves the inbox, as does a shop mail; any other is not found
        void MailDelete(BinaryInputStream request)
        {
            int group = request.ReadByte();
            long no = request.ReadLongLong();
            bool deleted = false;
            if (group == (int)MailGroup.Friend && Character != null)
                lock (Character.Mails)
                    if (no >= 1 && no <= Character.Mails.Count && !Character.Mails[(int)no - 1].Protected)
                    {
                        Character.Mails.RemoveAt((int)no - 1);
                        deleted = true;
                    }
            if (group == (int)MailGroup.Shop && Character != null)
                lock (Character.ShopMails) deleted = Character.ShopMails.RemoveAll(m => m.No == no) > 0;
            Send(PacketType.PACKET_TYPE_MAIL_DELETE, so => so.WriteInt((int)(deleted ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult._DATA_NOT_FOUND)));
        }
    }
}
