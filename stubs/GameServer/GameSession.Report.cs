// Stand-in for the game's servers: a player reported by another (BLACKREPORT), kept for the operators.
using System.Collections.Generic;

namespace GameServer
{
    public partial class Character
    {
        // the reports other characters made of this one: the reporter, its comment and the words it quoted
        public readonly List<(int From, string Comment, string Words)> Reports = new List<(int, string, string)>();
    }

    public partial class GameSession
    {
        // BlackReportRequest (character, comment, words said): BlackReportResponsePacket; the report is kept with the reported
        // character and logged (the operators read them; nothing else follows here); not found for a character unknown
        void BlackReport(BinaryInputStream request)
        {
            int target = request.ReadInt();
            string comment = request.ReadStdString(true);
            string words = request.ReadStdString(true);
            Character reported = m_Server.Accounts.FindCharacter(target);
            if (reported != null && Character != null)
            {
                lock (reported.Reports) reported.Reports.Add((Character.No, comment, words));
                m_Server.Log("[game] " + m_Name + " report of " + reported.Name + ": " + comment);
            }
            Send(PacketType.PACKET_TYPE_BLACKREPORT, so => so.WriteInt((int)(reported != null && Character != null ? ServerApiResult.GAMEAPIRESULT_OK : ServerApiResult._DATA_NOT_FOUND)));
        }
    }
}
