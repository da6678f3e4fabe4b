/// <summary>
///称号状態情報レスポンスパケット
/// </summary>
public class AchieveStatusListResponsePacket : ResponsePacket
{
    /// <summary> リスト </summary>
	public AchieveStatus[] dataS = new AchieveStatus[ 0 ];

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public AchieveStatusListResponsePacket() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // A short count, then per entry an int achievement number and two 64-bit values. For
        // example, a count of 2 reads six values in the order number, value_a, value_b, number,
        // value_a, value_b.
        this.dataS = new AchieveStatus[ response.ReadShortAsInt() ];
        for(int j=0;j< this.dataS.Length ; j++) {

            var dat = new AchieveStatus();

            dat.achive_no = response.ReadInt();
            dat.value_a = response.ReadLongLong();
            dat.value_b = response.ReadLongLong();

            this.dataS[ j ] = dat;
        }

        return true;
	}

}
