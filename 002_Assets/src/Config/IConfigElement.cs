namespace Config
{
/// <summary>
/// 設定ページの一項目
/// </summary>
public interface IConfigElement
{
    ConfigType type { get; }

    // 保存値と編集可否を読み直して表示に反映する
    void ValueUpdate();
}
}
