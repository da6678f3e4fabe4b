// スキル使用の進行状態
public enum SkillState {
	SkillReady,		// 待機（使用可能）
	AutoApproach,	// 対象へ接近中
	Casting,		// 詠唱中
	Appears,		// 発動中
	DelayAfterCast,	// 発動後の硬直
	SkillForbid,	// 使用禁止
}
