namespace Unit.States
{
    public static class TYPE_GROUP
    {
        /// <summary>
        /// スキルの実行種別（SkillControler.StartSkill の chainType）
        /// </summary>
        public enum SkillExecuteType : byte
        {
            TouchType   = 0,    // タッチ入力
            ChainType   = 1,    // チェイン入力
            PreReserve  = 2,    // 先行予約
        }
    }
}
