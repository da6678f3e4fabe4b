/// <summary>
///ユーザーの獲得済みジョブ一覧のレスポンスパケット
/// </summary>
public class JobStrageRespons : ResponsePacket
{
    public JobStrageInfo[] infoS = new JobStrageInfo[0];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public JobStrageRespons() : base()
    {
    }

    public override bool ReadResponse(BinaryInputStream response)
    {
        // Entries are written in place, each as a byte job number, an int experience value and an
        // int skill item number.
        this.infoS = new JobStrageInfo[response.ReadShortAsInt()];
        for ( int i = 0; i < infoS.Length; i++ ) {
            this.infoS[ i ].job_no = response.ReadByteAsInt();
            this.infoS[ i ].job_exp = response.ReadInt();
            this.infoS[ i ].master_skillitem_no = response.ReadInt();
        }
        // An optional trailing block holds one bool per job, in the same order as above. When it
        // is absent, is_skill_complete stays false.
        if ( !response.EndOfStream() ) {
            for ( int i = 0; i < infoS.Length; i++ ) {
                this.infoS[ i ].is_skill_complete = response.ReadBool();
            }
        }
        return true;
    }

    /// <summary>
    /// Being a struct, each array element exists as soon as the array is created, which is why
    /// fields can be assigned without constructing entries.
    /// </summary>
    public struct JobStrageInfo {
        public int job_no;
        public int job_exp;
        public int master_skillitem_no;
        public bool is_skill_complete;
    }
}
