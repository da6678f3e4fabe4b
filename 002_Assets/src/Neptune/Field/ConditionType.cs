namespace Neptune.Field
{
    /// <summary>
    /// 状態異常の種類
    /// </summary>
    public enum ConditionType
    {
        Stun,               // スタン
        Sleep,              // 睡眠
        SealedSkill,        // スキル封印
        Poison,             // 毒
        Frostbite,          // 凍傷
        Sick,               // 病
        AntiHeal,           // アンチヒール
        ResistCondition,    // 状態異常無効
        Bleed,              // 出血
        Silence,            // 沈黙
        Petrify,            // 石化
        Stop,               // 静止
        Shock,              // 衝撃
        Flash,              // 閃光
        Blind,              // 盲目
        Detain,             // 拘束
        Confuse,            // 混乱
        Fear,               // 恐怖
        Curse,              // 呪い
        BreakWeapon,        // 武器破壊
        BreakArmor,         // 防具破壊
    }
}
