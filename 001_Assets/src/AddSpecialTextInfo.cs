/// <summary>
/// 名前に付け足す文字列 (AddSpecialTextToName の1行)
/// </summary>
public class AddSpecialTextInfo
{
    public int id;
    public string add_text;
}
