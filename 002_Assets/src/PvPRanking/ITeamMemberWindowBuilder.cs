namespace PvPRanking
{
	public interface ITeamMemberWindowBuilder
	{
		void CreateWindow();

		void SetTeamInfo();

		void SetBackButtonCommand();

		TeamMemberWindow GetWindow();
	}
}
