
/// <summary>
///ギルドレベルアップ条件チェックするためにレスポンスパケットを作成する
/// </summary>
public class GuildLevelUpCheckResponse : ResponsePacket
{
	/// <summary> クエリが成功したかどうか(エラーコード) </summary>
	public ServerApiResult result;
    /// <summary>情報リスト</summary>
    public GuildLevelUpCheckInfo[] infoS = new GuildLevelUpCheckInfo[0];

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GuildLevelUpCheckResponse() : base()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
        // クエリが成功したかどうか(エラーコード)
        this.result = (ServerApiResult)response.ReadInt();

        
        // The entry count is a single byte, so at most 255 conditions are read.
        this.infoS = new GuildLevelUpCheckInfo[response.ReadByteAsInt()];
        for(int j=0;j< this.infoS.Length ; j++) {
            
            var info = new GuildLevelUpCheckInfo();
            // The condition type decides what follows. MEMBER adds a short member count,
            // SKILL_LEARN adds an int-counted list of skill numbers and a byte learn count, and
            // any other type adds nothing before the title. For example, SKILL_LEARN with two
            // skills reads a byte, int 2, two ints, a byte, then the string.
            info.condType               = (GuildLevelUpCondType)response.ReadByteAsInt();
            if (info.condType == GuildLevelUpCondType.MEMBER) {
                info.member_cnt = response.ReadShortAsInt();
            
            } else if (info.condType == GuildLevelUpCondType.SKILL_LEARN) {
                info.skillarray = new int[ response.ReadInt() ];
                for(int idx = 0; idx < info.skillarray.Length; idx++) {
                    info.skillarray[idx] = response.ReadInt();
                }
                info.skill_learn_cnt    = response.ReadByteAsInt();
            }
            // The title string ends every entry, whatever its type.
            info.wordingTitle           = response.ReadStdString(false);

            this.infoS[j] = info;
        }

		return true;
	}
}
