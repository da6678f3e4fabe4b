using System.Text;

namespace PaidShop
{
/// <summary>
/// StringBuilderの拡張
/// </summary>
public static class StringBuilderExtension
{
    // 書式付きで1行追加
    public static StringBuilder AppendLineFormat(this StringBuilder builder, string format, params object[] args)
    {
        return builder.AppendFormat(format, args).AppendLine();
    }
}
}
