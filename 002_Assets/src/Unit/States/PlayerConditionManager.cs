namespace Unit.States
{
    /// <summary>
    /// 自キャラの状態異常管理
    /// </summary>
    public class PlayerConditionManager : Condition.FieldPlayerConditionManager
    {
        public PlayerConditionManager(FieldPlayerController owner) : base(owner)
        {
        }
    }
}
