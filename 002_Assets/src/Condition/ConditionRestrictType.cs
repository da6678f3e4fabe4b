namespace Condition
{
    /// <summary>
    /// 状態異常で制限される行動（組み合わせ可）
    /// </summary>
    [System.Flags]
    public enum ConditionRestrictType
    {
        None        = 0,
        Move        = 1 << 0,   // 移動
        Attack      = 1 << 1,   // 通常攻撃
        Skill       = 1 << 2,   // スキル
        Item        = 1 << 3,   // アイテム
        Jump        = 1 << 4,   // ジャンプ
        Step        = 1 << 5,   // ステップ
        Dash        = 1 << 6,   // ダッシュ
        SkillBoost  = 1 << 7,   // スキルブースト
        Emotion     = 1 << 8,   // エモート
        All         = Move | Attack | Skill | Item | Jump | Step | Dash | SkillBoost | Emotion,
    }
}
