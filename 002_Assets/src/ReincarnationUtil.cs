/// <summary>
/// Adds no members and is sealed, so all behavior comes from ReincarnationUtilBase.
/// </summary>
public sealed class ReincarnationUtil : ReincarnationUtilBase
{
}
