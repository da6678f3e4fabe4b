/// <summary>
/// ショートカットの種別（マスタ・PlayerPrefs に byte で保存される。スキル/アイテムはサーバーの category と同じ番号）
/// </summary>
public enum ShortcutKind : byte
{
    Non = 0,        // なし
    Skill = 1,      // スキル
    Item = 2,       // アイテム
    Emotion,        // エモート
    Attack,         // 通常攻撃
    Jump,           // 空中攻撃
    Step,           // ステップ攻撃
    SkillBoost,     // スキルブースト
}
