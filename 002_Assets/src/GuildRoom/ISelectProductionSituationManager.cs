namespace GuildRoom
{
	// 選択している作成枠
	public interface ISelectProductionSituationManager
	{
		ProductionSituation situation { get; set; }
	}
}
