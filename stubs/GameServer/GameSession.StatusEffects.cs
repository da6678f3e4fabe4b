// Stand-in for the game's servers: what the status effects window asks of the character's effects. The kills of this
// server give no party or link bonus, and it runs no effect item (BuffEx holds none): both lists answer nothing running.
namespace GameServer
{
    public partial class GameSession
    {
        // PartyGetBonusInfoResponse: the full party's and the link buff's exp, job exp and drop bonus (percent), none here
        void PartyBonusInfo()
        {
            Send(PacketType.PACKET_TYPE_PARTY_GET_BONUS_INFO, so =>
            {
                for (int i = 0; i < 6; i++)
                {
                    so.WriteInt(0);
                }
            });
        }

        // BuffExListResponsePacket: the effect items running on the character, none
        void BuffExList()
        {
            Send(PacketType.PACKET_TYPE_BUFFEX_LIST, so => so.WriteByte(0));
        }
    }
}
