
/// <summary>
///アカウント称号一覧レスポンスパケット
/// </summary>
public class AchiveAccountListResponse : ResponsePacket
{
    /// <summary>実績クリア情報リスト</summary>
    public AchieveClearInfo[]   clearS  = new AchieveClearInfo[ 0 ];

    /// <summary>実績ステータス情報リスト</summary>
    public AchieveStatus[]      statusS = new AchieveStatus[ 0 ];
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AchiveAccountListResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // Clear entries carry only an achievement number here, so every other field of each entry
        // keeps its default.
        this.clearS = new AchieveClearInfo[response.ReadShortAsInt()];
        for(int j=0;j<this.clearS.Length;j++) {
            this.clearS[j].achive_no                = response.ReadInt();
        }

        // Status entries carry only the achievement number and value_a, each written in place;
        // value_b keeps its default.
        this.statusS = new AchieveStatus[response.ReadShortAsInt()];
        for(int j=0;j<this.statusS.Length;j++) {
            this.statusS[j].achive_no               = response.ReadInt();
            this.statusS[j].value_a                 = response.ReadLongLong();
        }
		return true;
	}

}
