/*
 * Parses delivery records: an int count, then up to that many three-int records (item number,
 * amount, guardian), collected in a list and copied into infoS.
 */
using System.Collections.Generic;

/// <summary>納品アイテム情報取得レスポンスパケット</summary>
public class GuildGuardianGetDeliveResponse : ResponsePacket
{
    // 納品アイテム情報取得
    public GuardianDeliveData[] infoS = new GuardianDeliveData[] { };


    public override bool ReadResponse(BinaryInputStream response)
    {
        //情報件数
        int count = response.ReadInt();
        List<GuardianDeliveData> list = new List<GuardianDeliveData>();

        // Because the loop stops at end of stream, a count larger than the data yields fewer
        // records.
        for (int ii = 0; ii < count && false == response.EndOfStream(); ++ii)
        {

            GuardianDeliveData data = new GuardianDeliveData();
            data = new GuardianDeliveData();
            data.item_no = response.ReadInt();
            data.amout = response.ReadInt();
            data.guardian = response.ReadInt();

            list.Add(data);
        }
        this.infoS = list.ToArray();
        return true;
    }
}
