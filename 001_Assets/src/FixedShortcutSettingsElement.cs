using System.Collections.Generic;

/// <summary>
/// 固定ショートカット設定情報.
/// </summary>
/// <remarks>
/// このクラスはよく変更されるため、非暗号化していますのでご注意下さい。
/// </remarks>
public struct FixedShortcutSettingsElement
{
    public int fieldid;
    public List<ChangeData> changeList;
    /// <summary>
    /// 複合指定されるアイテムショートカットの変更情報.
    /// </summary>
    public struct ChangeData {
        public byte kind;       //< 設定種類.
        public int targetId;    //< 置き換え先ID.
        public int originalId;  //< 元ID.
    }
}
