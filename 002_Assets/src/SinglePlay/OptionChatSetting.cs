namespace SinglePlay
{
    /// <summary>
    /// 定型チャット設定
    /// </summary>
    public static class OptionChatSetting
    {
        /// <summary>
        /// 定型文の種類(設定画面のページ順)
        /// </summary>
        public enum MessageKindType
        {
            Normal = 0,       // 通常
            Challenge,        // チャレンジ
            SkynetBattle,     // スカイネットバトル
            BattleStart,      // 戦闘開始
            EquipLost,        // 装備ロスト
            EquipUp,          // 装備強化
        }
    }
}
