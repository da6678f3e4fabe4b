/*
 * Drives a builder through a fixed sequence: create the window, fill team info, wire the back
 * button, then return the finished window.
 */
namespace PvPRanking
{
    public class TeamMemberWindowDirector
    {
        public TeamMemberWindowDirector()
        {
        }

        public TeamMemberWindow Create(ITeamMemberWindowBuilder builder)
        {
            builder.CreateWindow();
            builder.SetTeamInfo();
            builder.SetBackButtonCommand();
            return builder.GetWindow();
        }
    }
}
