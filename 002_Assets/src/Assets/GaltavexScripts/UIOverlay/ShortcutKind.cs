/// <summary>
/// ショートカットの種別（マスタ・PlayerPrefs に byte で保存される）
/// </summary>
public enum ShortcutKind : byte
{
    Non = 0,        // なし
    Item,           // アイテム
    Skill,          // スキル
    Emotion,        // エモート
    Attack,         // 通常攻撃
    Jump,           // 空中攻撃
    Step,           // ステップ攻撃
    SkillBoost,     // スキルブースト
}
