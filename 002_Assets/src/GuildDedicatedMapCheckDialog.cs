using UnityEngine;

/// <summary>
/// ギルド専用マップ確認ダイアログ
/// </summary>
public class GuildDedicatedMapCheckDialog : YesNoExec
{
    // メッセージ2段目のテキストラベル
    [SerializeField]
    protected UILabel m_Message2Label;
    
    /// <summary>
    /// ギルド専用マップ確認ダイアログの生成
    /// </summary>
    /// <param name="result">「はい」か「いいえ」が押された時の処理</param>
    /// <param name="title">タイトル文字列</param>
    /// <param name="message">説明文字列</param>
    /// <param name="message2">説明文字列</param>
    /// <returns>生成したギルド専用マップ確認ダイアログ</returns>
    public static GuildDedicatedMapCheckDialog Create(System.Action<bool> result, string title, string message, string message2)
    {
        return Create(result, title, message, message2, StringTable.GetStringTable(StringTable.TableData.TXT_YESNO_YES), StringTable.GetStringTable(StringTable.TableData.TXT_YESNO_NO));
    }

    /// <summary>
    /// ギルド専用マップ確認ダイアログの生成(ボタンのラベルのを指定)
    /// </summary>
    /// <param name="result">「はい」か「いいえ」が押された時の処理</param>
    /// <param name="title">タイトル文字列</param>
    /// <param name="message">説明文字列</param>
    /// <param name="message2">説明文字列</param>
    /// <param name="yesLabel">「はい」のボタンのラベル</param>
    /// <param name="noLabel">「いいえ」のボタンのラベル</param>
    /// <returns>生成したギルド専用マップ確認ダイアログ</returns>
    public static GuildDedicatedMapCheckDialog Create(System.Action<bool> result, string title, string message, string message2, string yesLabel, string noLabel)
    {
        GuildDedicatedMapCheckDialog YesNoDialog = CommonApiBase.CreateUi("UI Root (2D)", "ui/GuildDedicatedMap/GuildDedicatedMapCheckDialog").GetComponent<GuildDedicatedMapCheckDialog>();
        YesNoDialog.SetLabel(title, message, message2, yesLabel, noLabel);
        YesNoDialog.yes_noFlag = result;
        return YesNoDialog;
    }

    /// <summary>
    /// やめるか続けるかのラベルのセット
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="message">説明文</param>
    /// <param name="message2">説明文</param>
    public void SetLabel(string title, string message, string message2)
    {
        this.SetLabel(title, message);
        // ２行目の文字列のセット
        m_Message2Label.text = message2;
    }

    /// <summary>
    /// やめるか続けるかのラベルのセット(ボタンのラベルを変更)
    /// </summary>
    /// <param name="title">タイトル</param>
    /// <param name="message">説明文</param>
    /// <param name="message2">説明文</param>
    /// <param name="yesLabel">「はい」のボタンのラベル</param>
    /// <param name="noLabel">「いいえ」のボタンのラベル</param>
    public void SetLabel(string title, string message, string message2, string yesLabel, string noLabel)
    {
        this.SetLabel(title, message, yesLabel, noLabel);
        // ２行目の文字列のセット
        m_Message2Label.text = message2;
    }
}
