/// <summary>
/// Team identifiers numbered 1 to 5, so zero maps to no named team.
/// </summary>
internal enum PacketTeam : int
{
    TEAM_A = 1,
    TEAM_B = 2,
    TEAM_C = 3,
    TEAM_D = 4,
    TEAM_E = 5,
}
