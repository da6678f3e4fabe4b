namespace Avabel.AutoGuide.ActionNode
{
    /// <summary>
    /// Keys of the global parameters that the node presets read ({P:Name} in a preset).
    /// </summary>
    public enum ParameterType
    {
        PlayerHPRate,
        PlayerSPRate,
        CurrentFieldNo,
        DestinationFieldNo,
        DestinationNPCNo,
        DestinationPortalId,
        UsePortal,
        QuestId,
        AutoOriginPosition,
        DungeonNo,
        FloorNo,
    }
}
