// Stand-in for the game's servers: one cleared achievement's reward taken from its detail (ACHIEVE_GAIN).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class GameSession
    {
        // AchieveGainRequest (achievement, to the garage): AchieveGainResponsePacket (result, where the items went); a cleared
        // achievement whose reward waits gives it (Acheivements.json reward_money, reward_exp, reward_jexp, its items into the bag)
        void AchieveGain(BinaryInputStream request)
        {
            int no = request.ReadInt();
            request.ReadBool();                        // to the garage (the items go into the bag here)
            Character c = Character;
            ServerApiResult result;
            Dictionary<string, JToken> row = m_Server.Table("Acheivements").Find(r => (int)r["achive_no"] == no);
            lock (c.Achievements)
            {
                int i = c.Achievements.FindIndex(a => a.Key == no);
                result = i < 0 || row == null ? ServerApiResult.GAIN_ACHIEVEMENT_NOT_ACHIEVE
                    : c.Achievements[i].Value ? ServerApiResult.GAIN_ACHIEVEMENT_RECEIVED : ServerApiResult.SUCCESS_AN0016;
                if (result == ServerApiResult.SUCCESS_AN0016) c.Achievements[i] = new KeyValuePair<int, bool>(no, true);
            }
            if (result == ServerApiResult.SUCCESS_AN0016)
            {
                c.Money += (int)row["reward_money"];
                for (int k = 1; k <= 3; k++)
                {
                    if ((int)row["item_no" + k] != 0) c.Give((int)row["item_no" + k], (int)row["item_num" + k]);
                }
                m_Server.Log("[game] " + m_Name + " " + c.Name + " gains achievement " + no + "'s reward: " + row["reward_money"] + " G, " + row["reward_exp"] + " exp");
            }
            Send(PacketType.PACKET_TYPE_ACHIEVE_GAIN, so =>
            {
                so.WriteInt((int)result);
                so.WriteByte((int)InventoryType.BAG);
            });
            if (result == ServerApiResult.SUCCESS_AN0016 && ((int)row["reward_exp"] != 0 || (int)row["reward_jexp"] != 0)) GainExp(c, (int)row["reward_exp"], 0, (int)row["reward_jexp"]);
        }
    }
}
