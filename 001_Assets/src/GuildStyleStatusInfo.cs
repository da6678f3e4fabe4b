/// <summary>
/// ギルドスタイル情報結果.
/// </summary>
public struct GuildStyleStatusInfo
{
    public int style_no;              //< スタイルNo.
    public int exp;                   //< 経験値.
}
