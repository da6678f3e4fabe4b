namespace Avabel
{
    /// <summary>
    /// スキル管理の定義
    /// </summary>
    public static class SkillManageData
    {
        /// <summary>
        /// 習得なしで追加されるスキルの種類 (SkillItemElement.trigger の値)
        /// </summary>
        public enum ADD_DATA_TRIGGER : byte
        {
            SKILL_CHARM = 29,       // チャームで付くスキル
            JOB_CHANGE = 30,        // 転職で付くスキル
            REINCARNATION = 31,     // 輪廻で付くスキル
        }
    }
}
